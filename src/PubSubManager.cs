/*
 * Fills the base class's per-environment pub/sub URL fields from LocalSetting, one getter for each
 * environment.
 */
using UnityEngine;


public class PubSubManager : WhNetworkApiManagerBase<PubSubManager> {
	private PubSubManager() {
	}

	/// <summary>
	/// Assigned in Awake, so these URLs are set before this object's Start runs.
	/// </summary>
	void Awake()
	{
		Develop1Url = LocalSetting.GetDevelop1PubSubUrl();
		Develop2Url = LocalSetting.GetDevelop2PubSubUrl();
		LocalUrl = LocalSetting.GetLocalPubSubUrl();
		StagingUrl = LocalSetting.GetStgPubSubUrl();
		ShareUrl = LocalSetting.GetShrPubSubUrl();
		HomeUrl = LocalSetting.GetHomePubSubUrl();
		GachaUrl = LocalSetting.GetGachaPubSubUrl();
		InputUrl = LocalSetting.GetInputPubSubUrl();
		ReleaseUrl = LocalSetting.GetReleasePubSubUrl();
	}
}
