/*
 * 3D part of the scout touchdown sequence. It holds the hero and camera animators and the hero
 * object, and plays a fixed landing state on each when told. AnimationDuration tells the
 * controller how long to wait before switching screens.
 */
using UnityEngine;

public class ScoutTouchDownView3D : MonoBehaviour
{
    [SerializeField]
    UnityEngine.Animator m_HeroAnimator;
    [SerializeField]
    UnityEngine.Animator m_CameraAnimator;

    //ヒーローのGO
    [SerializeField]
    GameObject m_HeroInnerGameObject;
    public GameObject HeroGO { get { return m_HeroInnerGameObject; } }


    [SerializeField, Header("アニメーションの始まりから画面切り替えまでの時間")]
    float m_AnimationDuration = 2.1f;

    /// <summary>
    /// Read-only; the value comes from the inspector, with 2.1 seconds as the default.
    /// </summary>
    public float AnimationDuration { get { return m_AnimationDuration; } }

    //ノーティスアニメーション名
    private readonly string ANIME_NOTICE = "ScoutHeroLanding";
    private readonly string ANIME_CAMERA_NOTICE = "camera_EventScout_Notice";

    // Use this for initialization
    void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    //アニメーション開始
    public void StartAnimation()
    {
        this.m_HeroAnimator.Play(ANIME_NOTICE);
    }

    public void StartCameraAnimation()
    {
        this.m_CameraAnimator.Play(ANIME_CAMERA_NOTICE);
    }
}
