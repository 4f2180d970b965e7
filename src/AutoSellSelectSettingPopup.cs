/*
 * Popup for editing the four auto-sell filters. Init copies them from Setting.UnitSellSelectAuto
 * into local fields, and the click handlers toggle those copies and refresh the check marks
 * through UpdateCheck. Only OnClickDecide writes the copies back, so cancelling discards the
 * edits. Both buttons run the caller's callback and then destroy the popup.
 */
using System;
using UnityEngine;

public class AutoSellSelectSettingPopup : BasePopup {

	[SerializeField]
	public GameObject Level1Check;
	[SerializeField]
	public GameObject EvoledCheck;
	[SerializeField]
	public GameObject R2Check;
	[SerializeField]
	public GameObject HasSkillCheck;

	[SerializeField]
	public UILabel CautionLabel;
	
	bool _level1;
	bool _evoled;
	bool _r2;
	bool _hasSkill;

	bool _isBeastView;
	private static bool _enableDragonRFiltering = true;

	Action _onClickDecideAction;
	Action _onClickCancelAction;
	
	public override void Init( System.Collections.Hashtable param = null )
	{
		// Defaults to true when the key is absent, which locks the R2 and skill toggles and shows
		// both as checked.
		_isBeastView = param.GetValueOrDefault<bool>("isBeast", true);


		_onClickDecideAction = param.GetValueOrDefault<Action>("onClickDecide", () => {});
		_onClickCancelAction = param.GetValueOrDefault<Action>("onClickCancel", () => {});

		_level1 = Setting.UnitSellSelectAuto.Level1;
		_evoled = Setting.UnitSellSelectAuto.Evoled;
		_r2 = Setting.UnitSellSelectAuto.R2;
		_hasSkill = Setting.UnitSellSelectAuto.HasSkill;

		CautionLabel.text = string.Format("◆一括選択では最大{0}体まで選択できます。\n◆一括選択ではNとRのユニットが選択できます。", 100);

		UpdateCheck();
	}

	void UpdateCheck()
	{
		Level1Check.SetActive(_level1);
		EvoledCheck.SetActive(_evoled);

		// R以上 or 固有カード持ちのユニットを一括選択できないようにしているため
		// トグルオフの時は常にオフを表示するように処理する
		R2Check.SetActive(_isBeastView || _r2);
		// In beast view both marks show active whatever the stored flags say.
		HasSkillCheck.SetActive(_isBeastView || _hasSkill);
	}

	public void OnClickLevel1()
	{
		_level1 = !_level1;
		UpdateCheck();
	}

	public void OnClickEvoled()
	{
		_evoled = !_evoled;
		UpdateCheck();
	}

	/// <summary>
	/// In beast view the click is ignored, so _r2 keeps the loaded setting and is saved back
	/// unchanged on decide.
	/// </summary>
	public void OnClickR2()
	{
		if (_isBeastView)
			return;
		_r2 = !_r2;
		UpdateCheck();
	}

	public void OnClickHasSkill()
	{
		if (_isBeastView)
			return;

		_hasSkill = !_hasSkill;
		UpdateCheck();
	}

	public void OnClickCancel()
	{
		_onClickCancelAction ();
		WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyPopup(this.gameObject);
	}

	public void OnClickDecide()
	{
		Setting.UnitSellSelectAuto.Level1 = _level1;
		Setting.UnitSellSelectAuto.Evoled = _evoled;
		Setting.UnitSellSelectAuto.R2 = _r2;
		Setting.UnitSellSelectAuto.HasSkill = _hasSkill;
		
		_onClickDecideAction ();
		WhSingletonMonoBehaviour<PopupManager>.Instance.DestroyPopup(this.gameObject);
	}
}
