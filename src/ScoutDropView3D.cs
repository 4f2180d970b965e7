/*
 * Holds inspector-assigned references and timing values for the 3D item-drop view and exposes them
 * read-only, along with the animator state names for the view and hero fall sequences.
 */
using UnityEngine;

public class ScoutDropView3D : MonoBehaviour
{
	[SerializeField]
	private Camera  m_3DViewCamera;
	[SerializeField]
	private Animator m_DropViewAnimator;
	[SerializeField]
	private Animator m_HeroAnimator;
	[SerializeField]
	private Transform  m_ItemFallCreatePoint;
	[SerializeField]
	private Transform m_HeroCenterPos;
	/// <summary>
	/// The Header labels give each timing value's meaning; the initializers are only defaults that
	/// serialized inspector values replace.
	/// </summary>
	[SerializeField]
	[Header("落下アニメーションが開始されてからチュートリアルもしくはアイテムアイコン取得までの時間")]
	private float m_FallEnterDuration = 1.0f;
	[SerializeField]
	[Header("アイテム飛んでくる時の玉が動き出してからアイテムアイコンが出てくるまでの時間")]
	private float m_ItemPopToBurstDuration = 1.0f;
	[SerializeField]
	[Header("アイコンが主人公に向かって動く時間")]
	private float m_IconPopToMoveEndDuration = 0.4f;
	[SerializeField]
	[Header("アイコンが主人公の上で待機する時間")]
	private float m_IconStayDuration = 0.5f;
	[SerializeField]
	[Header("アイコンが消えていく間の時間")]
	private float m_IconMeltDuration = 2.0f;
	[SerializeField]
	[Header("主人公が画面外にはけていくアニメのスタートから画面切り替えまでの時間")]
	private float m_FallExitStartToEndDuration = 1.0f;


	/// <summary>
	/// State names come in enter, exit and loop phases, one set for the drop view animator and one
	/// for the hero animator.
	/// </summary>
	public static readonly string ANIME_DROPVIEW_FALL_ENTER = "ScoutFallEnter";
	public static readonly string ANIME_DROPVIEW_FALL_EXIT = "ScoutFallExit";
	public static readonly string ANIME_DROPVIEW_FALL_LOOP = "ScoutFallLoop";
	public static readonly string ANIME_HERO_FALL_ENTER = "ScoutHeroFallEnter";
	public static readonly string ANIME_HERO_FALL_EXIT = "ScoutHeroFallExit";
	public static readonly string ANIME_HERO_FALL_LOOP = "ScoutHeroFallLoop";

	/// <summary>
	/// Getters only, so callers cannot reassign the serialized references.
	/// </summary>
	public Animator DropViewAnimator { get { return m_DropViewAnimator; } }
	public Animator HeroAnimator { get { return m_HeroAnimator; } }

	public Transform ItemCreatePoint { get { return m_ItemFallCreatePoint; } }

	public Camera Camera3D { get { return m_3DViewCamera; } }
	public Transform HeroTransform { get { return m_HeroCenterPos; } }

	public float FallEnterDuration { get { return m_FallEnterDuration; } }
	public float ItemPopToBurstDuration { get { return  m_ItemPopToBurstDuration; } }
	public float IconPopToMoveEndDuration { get { return  m_IconPopToMoveEndDuration; } }
	public float IconStayDuration { get { return  m_IconStayDuration; } }
	public float IconMeltDuration { get { return  m_IconMeltDuration; } }
	public float ExitStartToEndDuration { get { return  m_FallExitStartToEndDuration; } }

}
