/*
 * Lets the user spend unallocated points (UpCost) on one of three caps: the Orb cap is
 * MaxDeckCost, the Dragon cap is MaxDeckCostBeast and the Skill cap is MaxSkillCost. Each cap has
 * a picker that sets a pending amount and toggles its button between the disabled sprite, which
 * shows the current cap, and the enabled sprite, which shows the cap before and after. The
 * Update*Cost methods pass the before, after and gain values to a confirm popup together with
 * initImpl. The popup can then reset the page from the current User.Me. Init waits briefly, shows
 * a random hint if one exists, and then calls initImpl.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StatusAllocatePage : BasePage
{
	////////////////////////////////////////////////////////////////////////////////////////
	// 型
	////////////////////////////////////////////////////////////////////////////////////////
	public enum AllocateStatusType : int
	{
		/// <summary>
		/// Sent to the confirm popup as "statusType" to say which cap the amount applies to.
		/// </summary>
		Orb,
		Dragon,
		Skill,
	}
	
    /// <summary>
    /// Shows User.Me.UpCost, the points still available to allocate.
    /// </summary>
    [SerializeField]
    private UILabel RemainPoint;
    /// <summary>
    /// Each cap has an enabled and a disabled sprite with a value label; the page keeps exactly one
    /// of each pair active.
    /// </summary>
    [SerializeField]
    private UISprite OrbAllocateButtonEnable;
    [SerializeField]
    private UISprite OrbAllocateButtonDisable;
    [SerializeField]
    private UILabel OrbAllocateButtonEnableValue;
    [SerializeField]
    private UILabel OrbAllocateButtonDisableValue;
    [SerializeField]
    private UISprite DragonAllocateButtonEnable;
    [SerializeField]
    private UISprite DragonAllocateButtonDisable;
    [SerializeField]
    private UILabel DragonAllocateButtonEnableValue;
    [SerializeField]
    private UILabel DragonAllocateButtonDisableValue;
    [SerializeField]
    private UISprite SkillAllocateButtonEnable;
    [SerializeField]
    private UISprite SkillAllocateButtonDisable;
    [SerializeField]
    private UILabel SkillAllocateButtonEnableValue;
    [SerializeField]
    private UILabel SkillAllocateButtonDisableValue;
    [SerializeField]
    private UISprite OrbPicker;
    [SerializeField]
    private UISprite DragonPicker;
    [SerializeField]
    private UISprite SkillPicker;
    [SerializeField]
    private UILabel OrbPickerValue;
    [SerializeField]
    private UILabel DragonPickerValue;
    [SerializeField]
    private UILabel SkillPickerValue;
    [SerializeField]
    private UISprite AutoAllocateButton;
    /// <summary>
    /// Activated only when Hint.Sample returns a hint; nothing on this page deactivates it.
    /// </summary>
    [SerializeField]
    private GameObject _HintRoot;
    [SerializeField]
    private UITexture _CharaTexture;
    [SerializeField]
    private UITexture _HintFrame;
    [SerializeField]
    private UILabel _HintText;

    /// <summary>
    /// Pending amounts chosen in the pickers, reset to 0 by initImpl. Each picker offers values up
    /// to the full UpCost regardless of what the other two hold.
    /// </summary>
    private int AllocateOrbCostValue = 0;
    private int AllocateDragonCostValue = 0;
    private int AllocateSkillCostValue = 0;

    public override IEnumerator Init(Hashtable param = null)
    {
	    yield return StartCoroutine(base.Init(param));
        
        // The page waits 0.3 s after base initialisation before the hint and the values are filled
        // in.
        yield return new WaitForSeconds(0.3f);
        // When Hint.Sample returns null, the hint panel is left as it is.
        Hint hint = Hint.Sample(Hint.PAGE.Status);
        if (hint != null) {
            _HintRoot.SetActive(true);
            _CharaTexture.mainTexture = ResourceUtil.LoadTexture(hint.MainTexture());
            _HintText.text = hint.Text;
            _HintFrame.mainTexture = ResourceUtil.LoadTexture(hint.FukidashiTexture());
        }
        
        initImpl();
		
	}
    
    /// <summary>
    /// Reads User.Me again on every call, so when a popup runs this after a change, the labels show
    /// the new caps and all pending amounts return to 0.
    /// </summary>
    private void initImpl()
    {
        
        User me = User.Me;
        
        RemainPoint.text = me.UpCost.ToString();

        // 各ボタン無効化
        OrbAllocateButtonEnable.gameObject.SetActive(false);
        DragonAllocateButtonEnable.gameObject.SetActive(false);
        SkillAllocateButtonEnable.gameObject.SetActive(false);
        OrbAllocateButtonDisable.gameObject.SetActive(true);
        DragonAllocateButtonDisable.gameObject.SetActive(true);
        SkillAllocateButtonDisable.gameObject.SetActive(true);
        // The disabled sprites show the current caps, since no amount has been picked yet.
        OrbAllocateButtonDisableValue.text = me.MaxDeckCost.ToString();
        DragonAllocateButtonDisableValue.text = me.MaxDeckCostBeast.ToString();
        SkillAllocateButtonDisableValue.text = me.MaxSkillCost.ToString();
        // 各値初期化
        OrbPickerValue.text = "0";
        DragonPickerValue.text = "0";
        SkillPickerValue.text = "0";
        AllocateOrbCostValue = 0;
        AllocateDragonCostValue = 0;
        AllocateSkillCostValue = 0;
    }

    /// <summary>
    /// Builds the popup values from the pending amount: with MaxDeckCost 50 and 5 pending, before
    /// is 50, after is 55 and gain is 5. The method does not check the pending amount itself, so
    /// with 0 it passes a gain of 0.
    /// </summary>
    public void UpdateOrbCost()
    {
        Hashtable param = new Hashtable();
        param.Add("statusType", AllocateStatusType.Orb);
        param.Add("before", User.Me.MaxDeckCost);
        param.Add("after", User.Me.MaxDeckCost + AllocateOrbCostValue);
        param.Add("gain", AllocateOrbCostValue);
        // Wrapped as System.Action so the popup can reset this page after it closes, without
        // referencing the page type.
        param.Add("initImpl", new System.Action(() => {
            initImpl();
        }));
        PopupManager.Instance.CreatePopup("Prefab/StatusAllocate/StatusAllocateConfirmPopup", param);
    }

    /// <summary>
    /// Same as UpdateOrbCost, but for MaxDeckCostBeast.
    /// </summary>
    public void UpdateDragonCost()
    {
        Hashtable param = new Hashtable();
        param.Add("statusType", AllocateStatusType.Dragon);
        param.Add("before", User.Me.MaxDeckCostBeast);
        param.Add("after", User.Me.MaxDeckCostBeast + AllocateDragonCostValue);
        param.Add("gain", AllocateDragonCostValue);
        param.Add("initImpl", new System.Action(() => {
            initImpl();
        }));
        PopupManager.Instance.CreatePopup("Prefab/StatusAllocate/StatusAllocateConfirmPopup", param);
    }

    /// <summary>
    /// Same as UpdateOrbCost, but for MaxSkillCost.
    /// </summary>
    public void UpdateSkillCost()
    {
        Hashtable param = new Hashtable();
        param.Add("statusType", AllocateStatusType.Skill);
        param.Add("before", User.Me.MaxSkillCost);
        param.Add("after", User.Me.MaxSkillCost + AllocateSkillCostValue);
        param.Add("gain", AllocateSkillCostValue);
        param.Add("initImpl", new System.Action(() => {
            initImpl();
        }));
        PopupManager.Instance.CreatePopup("Prefab/StatusAllocate/StatusAllocateConfirmPopup", param);
    }

    /// <summary>
    /// The auto-allocation popup receives only the reset callback; no amounts from this page are
    /// passed to it.
    /// </summary>
    public void OpenAutoAllocatePopup(){
        Hashtable param = new Hashtable();
        param.Add("initImpl", new System.Action(() => {
            initImpl();
        }));
        PopupManager.Instance.CreatePopup("Prefab/StatusAllocate/AutoStatusAllocateConfirmPopup", param);
    }

    /// <summary>
    /// Pickerを立ち上げ
    /// </summary>
    public void OpenOrbCostPicker()
    {
        // The picker opens at index 0 and returns the chosen index, which is mapped back through
        // itemList. With UpCost 35, choosing index 12 gives "30", so 30 points are pending.
        var itemList = this.arrayForPicker(User.Me.UpCost);
        Picker picker = new Picker();
        System.Action<long> callback = (long val) =>
        {
            Debug.Log("callback " + itemList[val]);
            this.AllocateOrbCostValue = int.Parse(itemList[val]);
            this.OrbPickerValue.text = itemList[val];

            if (this.AllocateOrbCostValue > 0)
            {
                this.OrbAllocateButtonEnable.gameObject.SetActive(true);
                this.OrbAllocateButtonDisable.gameObject.SetActive(false);
                // With cap 50 and 30 pending, the label reads 50 ⇒ 55-style text such as "50 ⇒
                // 80", with an NGUI colour tag on the new value.
                this.OrbAllocateButtonEnableValue.text = string.Format("{0} ⇒ [FEF500]{1}", User.Me.MaxDeckCost, User.Me.MaxDeckCost + this.AllocateOrbCostValue);
            }
            else
            {
                // Choosing "0" returns the button to its disabled state; the disabled label still
                // shows the current cap.
                this.OrbAllocateButtonEnable.gameObject.SetActive(false);
                this.OrbAllocateButtonDisable.gameObject.SetActive(true);
            }
            
        };
        picker.show(itemList, 0, callback, "ふりわけＰ");
    }

    public void OpenDragonCostPicker()
    {
        // Same as OpenOrbCostPicker, but it sets the Dragon amount and compares against
        // MaxDeckCostBeast.
        var itemList = this.arrayForPicker(User.Me.UpCost);
        Picker picker = new Picker();
        System.Action<long> callback = (long val) =>
        {
            Debug.Log("callback " + itemList[val]);
            this.AllocateDragonCostValue = int.Parse(itemList[val]);
            this.DragonPickerValue.text = itemList[val];

            if (this.AllocateDragonCostValue > 0)
            {
                this.DragonAllocateButtonEnable.gameObject.SetActive(true);
                this.DragonAllocateButtonDisable.gameObject.SetActive(false);
                this.DragonAllocateButtonEnableValue.text = string.Format("{0} ⇒ [FEF500]{1}", User.Me.MaxDeckCostBeast, User.Me.MaxDeckCostBeast + this.AllocateDragonCostValue);
            }
            else
            {
                this.DragonAllocateButtonEnable.gameObject.SetActive(false);
                this.DragonAllocateButtonDisable.gameObject.SetActive(true);
            }
            
        };
        picker.show(itemList, 0, callback, "ふりわけＰ");
    }

    public void OpenSkillCostPicker()
    {
        // Same as OpenOrbCostPicker, but it sets the Skill amount and compares against
        // MaxSkillCost.
        var itemList = this.arrayForPicker(User.Me.UpCost);
        Picker picker = new Picker();
        System.Action<long> callback = (long val) =>
        {
            Debug.Log("callback " + itemList[val]);
            this.AllocateSkillCostValue = int.Parse(itemList[val]);
            this.SkillPickerValue.text = itemList[val];

            if (this.AllocateSkillCostValue > 0)
            {
                this.SkillAllocateButtonEnable.gameObject.SetActive(true);
                this.SkillAllocateButtonDisable.gameObject.SetActive(false);
                this.SkillAllocateButtonEnableValue.text = string.Format("{0} ⇒ [FEF500]{1}", User.Me.MaxSkillCost, User.Me.MaxSkillCost + this.AllocateSkillCostValue);
            }
            else
            {
                this.SkillAllocateButtonEnable.gameObject.SetActive(false);
                this.SkillAllocateButtonDisable.gameObject.SetActive(true);
            }
            
        };
        picker.show(itemList, 0, callback, "ふりわけＰ");
    }

    /// <summary>
    /// ピッカー配列生成　10まで、10飛ばし、最大値
    /// </summary>
    /// <returns>配列.</returns>
    private string[] arrayForPicker(int value)
    {
        List<string> wList = new List<string>();
        for (int i = 0; i <= value; i++)
        {
            if (i <= 10)
            {
                wList.Add(i.ToString());
            }
            else if (10 < i && i % 10 == 0)
            {
                wList.Add(i.ToString());
            }
            else if (i == value)
            {
                wList.Add(i.ToString());
            }
        }
        
        return wList.ToArray();
    }
}
