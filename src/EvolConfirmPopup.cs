/*
 * Confirm popup for evolving a card: shows a message and runs the OnDecide action passed in by the
 * caller.
 */
using System.Collections.Generic;
using UnityEngine;

public class EvolConfirmPopup : BasePopup
{
	UserCard evolUserCard;

	[SerializeField] public UILabel evolLabel;

	protected System.Action OnDecide;

	public override void Init(System.Collections.Hashtable param = null)
	{
		evolUserCard = (UserCard)param["evolUserCard"];
		OnDecide = (System.Action)param["OnDecide"];
		// The cost line appears only when feedCards is non-null; needPenny defaults to 0.
		if (param ["feedCards"] != null) {
			evolLabel.text = string.Format("進化させますか？\n{0}ギルが必要です。\n\n素材オーブはなくなります。\n最終進化するとレア度が上がります。", param.GetValueOrDefault<int>("needPenny", 0));
		} else {
			evolLabel.text = "進化させますか？\n\n素材オーブはなくなります。\n最終進化するとレア度が上がります。";
		}
	}

	public void OnClickCancel()
	{
		WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyPopup(this.gameObject);
	}

	/// <summary>
	/// Does not close the popup itself; OnDecide must handle that.
	/// </summary>
	public void OnClickDecide()
	{
		OnDecide();
	}
}
