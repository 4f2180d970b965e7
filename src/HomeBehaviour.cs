/*
 * Gives home scene behaviours a HomeQuestCtrl looked up once and then cached.
 */
using UnityEngine;

public class HomeBehaviour : MonoBehaviour
{
	protected HomeQuestCtrl homeQuestCtrl;
	
	protected HomeQuestCtrl HomeQuestCtrl
	{
		get
		{
			return homeQuestCtrl ?? (homeQuestCtrl = FindObjectOfType<HomeQuestCtrl>());
		}
	}
}
