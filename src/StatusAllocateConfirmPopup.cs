/*
 * Confirms raising a single cost type by a given gain. Init shows the before, after and gain
 * values from param and keeps the type, the gain and the callback. finishImpl sends CostUp with
 * the gain in the argument slot for that type. The popup closes after the call whether or not it
 * failed, and only on success does it play a sound, run initImpl and open
 * StatusAllocateFinishPopup with the same param.
 */
using System;
using System.Collections;
using UnityEngine;

public class StatusAllocateConfirmPopup : BasePopup
{

	[SerializeField]
	private UILabel HeadlineLabel;

	[SerializeField]
	private UILabel ContentLabel;

	[SerializeField]
	private UISprite CloseButton;

	[SerializeField]
	private UISprite FinishButton;



	private Hashtable param;

	private StatusAllocatePage.AllocateStatusType allocateType;

	private Action initImpl;

	private int gainValue;


	public override void Init(Hashtable param = null)
	{
		base.Init();

		// statusType must be Orb, Dragon or Skill. Any other value leaves the headline unchanged
		// here and leaves coroutine null in finishImpl.
		allocateType = (StatusAllocatePage.AllocateStatusType)param["statusType"];
		if (allocateType == StatusAllocatePage.AllocateStatusType.Orb)
		{
			HeadlineLabel.text = "オーブコスト";
		}
		else if (allocateType == StatusAllocatePage.AllocateStatusType.Dragon)
		{
			HeadlineLabel.text = "ドラゴンコスト";
		}
		else if (allocateType == StatusAllocatePage.AllocateStatusType.Skill)
		{
			HeadlineLabel.text = "スキルコスト";
		}

		ContentLabel.text = string.Format(
			"{0}→[fff481]{1}(+{2})[-]",
			param["before"].ToString(),
			param["after"].ToString(),
			param["gain"].ToString());

		initImpl = (Action)param["initImpl"];
		// This is an unboxing cast, so "gain" must be stored as an int.
		gainValue = (int)param["gain"];
		this.param = param;
	}

	public void Finish()
	{
		StartCoroutine(finishImpl());
	}

	private IEnumerator finishImpl()
	{
		Coroutine<Data> coroutine = null;
		if (allocateType == StatusAllocatePage.AllocateStatusType.Orb)
		{
			coroutine = MyApi.CostUp(gainValue, 0, 0);
		}
		else if (allocateType == StatusAllocatePage.AllocateStatusType.Dragon)
		{
			coroutine = MyApi.CostUp(0, gainValue, 0);
		}
		else if (allocateType == StatusAllocatePage.AllocateStatusType.Skill)
		{
			coroutine = MyApi.CostUp(0, 0, gainValue);
		}

		yield return coroutine.Wait;
		PopupManager.Instance.DestroyPopup(gameObject);

		if (ApiCommon.HasError(coroutine.Value))
		{
			yield break;
		}

		AudioManager.Instance.PlayHomeSE(AudioManager.HOME_SE.LevelUp);
		initImpl();
		PopupManager.Instance.CreatePopup("Prefab/StatusAllocate/StatusAllocateFinishPopup", param);
	}

	public void Close()
	{
		PopupManager.Instance.DestroyPopup(gameObject);
	}


}
