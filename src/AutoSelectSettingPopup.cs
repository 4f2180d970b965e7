/*
 * Edits four auto-selection filters for power-up feed items. Init copies them from
 * Setting.PowerupFeedAuto into local fields, and each toggle flips one field and redraws its check
 * mark. Only OnClickDecide writes them back and runs auto-selection on the power-up page, so
 * cancelling discards any edits.
 */
using System.Collections;
using UnityEngine;

public class AutoSelectSettingPopup : BasePopup
{
	public GameObject level1Check;
	public GameObject evoledCheck;
	public GameObject r2Check;
	public GameObject r3Check;
	
	/// <summary>
	/// This flag is static, so it outlives each popup instance. While it is true, opening the
	/// non-orb page forces the r2 check on. The first decide on that page clears it for the rest of
	/// the process.
	/// </summary>
	static bool _enableDragonRFiltering = true;
	
	private bool isOrbPage;
	
	bool level1 = false;
	bool evoled = false;
	bool r2 = false;
	bool r3 = false;

	public override void Init(Hashtable param = null)
	{
		// If the "isOrb" key is absent, the popup treats itself as the orb page.
		this.isOrbPage = param.GetValueOrDefault<bool>("isOrb", true);
		this.level1 = Setting.PowerupFeedAuto.Level1;
		this.evoled = Setting.PowerupFeedAuto.Evoled;
		this.r2 = Setting.PowerupFeedAuto.R2;
		this.r3 = Setting.PowerupFeedAuto.R3;
		
		if(!this.isOrbPage && _enableDragonRFiltering)
		{
			this.r2 = true;
		}
		
		UpdateCheck();
	}

	void UpdateCheck()
	{
		level1Check.SetActive(level1);
		evoledCheck.SetActive(evoled);
		r2Check.SetActive(r2);
		r3Check.SetActive(r3);
	}
	
	public void OnClickLevel1()
	{
		this.level1 = !this.level1;
		UpdateCheck();
	}

	public void OnClickEvoled()
	{
		this.evoled = !this.evoled;
		UpdateCheck();
	}

	public void OnClickR2()
	{
		this.r2 = !this.r2;
		UpdateCheck();
	}

	public void OnClickR3()
	{
		this.r3 = !this.r3;
		UpdateCheck();
	}

	public void OnClickCancel()
	{
		PopupManager.Instance.DestroyPopup(this.gameObject);
	}

	public void OnClickDecide()
	{
		Setting.PowerupFeedAuto.Level1 = this.level1;
		Setting.PowerupFeedAuto.Evoled = this.evoled;
		Setting.PowerupFeedAuto.R2 = this.r2;
		Setting.PowerupFeedAuto.R3 = this.r3;

		if(this.isOrbPage)
		{
			// The isOrb flag picks which controller gets the auto-select call, PowerupTabCtrl or
			// BeastPowerupTabCtrl, found under the same page object.
			GameObject.Find("Prefab/Page/PowerupPage").GetComponent<PowerupTabCtrl>().AutoSelectPowerupFeed();
		}
		else
		{
			_enableDragonRFiltering = false;
			GameObject.Find("Prefab/Page/PowerupPage").GetComponent<BeastPowerupTabCtrl>().AutoSelectPowerupFeed();
		}

		PopupManager.Instance.DestroyPopup(this.gameObject);
	}
}
