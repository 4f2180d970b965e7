/*
 * Controls one stamp slot in the picker grid. UpdateStamp either hides the image for an empty slot
 * or loads the group's atlas and shows the stamp's sprite, and clicks are forwarded only while
 * both a stamp and a callback are set.
 */
using System;
using UnityEngine;


public class StampItemCtrl : MonoBehaviour
{

	[SerializeField]
	private UISprite stampImage;



	private Stamp stamp;

	private Action onClickStamp;



	/// <summary>
	/// Starts the slot empty and unclickable.
	/// </summary>
	public void Init()
	{
		UpdateStamp(null, null);
	}

	public void UpdateStamp(Stamp stamp, Action onClickStamp)
	{
		this.stamp = stamp;
		this.onClickStamp = onClickStamp;

		if (stamp == null)
		{
			stampImage.gameObject.SetActive(false);
		}
		else
		{
			stampImage.gameObject.SetActive(true);
			ImageDownloadManager.Instance.StartCoroutine(
				ImageDownloadManager.Instance.CreateAtlas(
					stamp.StampGroup, (atlas) =>
					{
						stampImage.atlas = atlas;
						stampImage.spriteName = stamp.SpriteName;
					}));
		}
	}

	public void OnClickStamp()
	{
		if (stamp != null && onClickStamp != null)
		{
			onClickStamp();
		}
	}
}
