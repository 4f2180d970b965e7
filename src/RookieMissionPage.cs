/*
 * Shows the rookie missions under a header banner. Open rookie missions come first, sorted by
 * MissionId, and completed rookie missions from HomeApi.CompletedMissions follow. Init loads the
 * row prefab before starting the coroutine that creates rows from it. Rows are named with one
 * running index across both groups.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class RookieMissionPage : BasePage {
	
	[SerializeField]
	private UITexture headerImageTexture; 
	
	[SerializeField]
	private UITable table;
	
	[SerializeField]
	private UIScrollView scrollView;
	
	/// <summary>
	/// Loaded in Init; CreateMissionItem depends on it.
	/// </summary>
	private GameObject itemPrefab;
	
	public override IEnumerator Init (Hashtable param) {
		itemPrefab = ResourceUtil.LoadPrefab("Prefab/HomeQuest/Popup/HomeMissionListItemCtrl");
		LoadHeaderImage();
		StartCoroutine(CreateMissionItems());
		return base.Init(param);
	}
	
	private void LoadHeaderImage () {
		// Only the first MissionRookie banner is used; without one the header texture is left
		// alone.
		var banner = Banner.FindByKind(Banner.KIND.MissionRookie).FirstOrDefaultSafe();
		if (banner != null) {
			WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.StartCoroutine(WhSingletonMonoBehaviour<ImageDownloadManager>.Instance.LoadTexture(banner, headerImageTexture));
		}
	}
	
	private IEnumerator CreateMissionItems () {
		var coroutine = HomeApi.CompletedMissions();
		yield return coroutine.Wait;
		var data = coroutine.Value;
		
		// Completed missions are filtered to rookie ones only.
		var userMissionsCompleted = data["completed_missions"].As<System.Collections.Generic.List<UserMission>>().Where(a => a.Mission.IsRookie).ToList();
		var userMissions = UserMission.MyRookieMissions().OrderBy(a => a.MissionId).ToList();
		
		// The index carries over from the first loop to the second, e.g. 3 open and 2 completed
		// give names 000–002 for open rows and 003–004 for completed ones.
		var index = 0;
		for (var i = 0; i < userMissions.Count; i++) {
			var userMission = userMissions [i];
			CreateMissionItem(userMission, index++, false);
		}
		for (var i = 0; i < userMissionsCompleted.Count; i++) {
			var userMission = userMissionsCompleted [i];
			CreateMissionItem(userMission, index++, true);
		}
		table.Reposition();
		scrollView.ResetPosition();
	}
	
	private void CreateMissionItem (UserMission userMission, int index, bool isCompleted) {
		var itemObj = NGUITools.AddChild(table.gameObject, itemPrefab);
		itemObj.name = string.Format("02_mission_{0:000}", index);
		var itemCtrl = itemObj.GetComponent<HomeMissionListItemCtrl>();
		// Only the isCompleted flag differs between open and completed rows.
		itemCtrl.InitMission(userMission, false, isCompleted);
	}
}
