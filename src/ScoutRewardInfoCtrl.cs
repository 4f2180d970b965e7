/*
 * Only stores inspector references for the next-reward panel and the names of its enter and exit
 * animation states; it has no behaviour of its own.
 */
using UnityEngine;

public class ScoutRewardInfoCtrl : MonoBehaviour
{
	public UILabel m_NextNumLabel;
	public UIProgressBar m_ProgressBar;
	public UILabel m_NextRewardLabel;			// 次のスカウトまでに得られる報酬(リストが複数の場合は最初の報酬).
	public UILabel m_NextRewardAmount;
	public UITexture m_NextRewardIcon;
	public GameObject m_NextRewardThumRoot;		// 報酬サムネイルのRoot.
	public Animator m_Animator;


	public static readonly string ANIM_ENTER = "ScoutEventInfoEnter";
	public static readonly string ANIM_EXIT = "ScoutEventInfoExit";
}
