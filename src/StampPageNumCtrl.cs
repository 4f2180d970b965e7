/*
 * A page indicator that keeps its own page index from Init and shows the on sprite only when
 * UpdatePageNum receives that same index.
 */
using UnityEngine;


public class StampPageNumCtrl : MonoBehaviour
{

	[SerializeField]
	private UISprite pageNumSprite;



	private int pageNum;



	public void Init(int pageNum)
	{
		this.pageNum = pageNum;
	}

	public void UpdatePageNum(int pageNum)
	{
		pageNumSprite.spriteName = (pageNum == this.pageNum) ? "stamp_page_on" : "stamp_page_off";
	}
}
