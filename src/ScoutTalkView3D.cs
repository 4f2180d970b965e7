/*
 * Holds inspector-assigned references to an enemy character's transform, skinned mesh and animator
 * and to a camera animator, and exposes them through read-only properties. It also declares string
 * constants for character and camera names and a public ScoutEnemyCtrl field that any caller can
 * set.
 */
using UnityEngine;

public class ScoutTalkView3D : MonoBehaviour 
{
    [SerializeField] Transform m_EnemyCharaTransform;
    [SerializeField] SkinnedMeshRenderer m_EnemyCharaMeshRenderer;
    [SerializeField] Animator m_EnemyCharaAnimator;
    [SerializeField] Animator m_CameraAnimator;

    /// <summary>
    /// Unlike the serialized references above, this field is public, so any code holding the
    /// component can replace it at run time.
    /// </summary>
    public ScoutEnemyCtrl m_EnemyCtrl;

    /// <summary>
    /// Declared static readonly rather than const, so other code reads the value from this field at
    /// run time instead of compiling a copy in.
    /// </summary>
    public static readonly string ANIME_CHARACTER_IDLE = "CharaIdle";
    public static readonly string ANIME_CHARACTER_ENTER = "CharaEnter";
    public static readonly string ANIME_CHARACTER_DAMEGE = "CharaDamNormal";
    public static readonly string ANIME_CHARACTER_DAMAGE_CRITICAL = "CharaDamCritical";
    public static readonly string ANIME_CAHRACTER_THINK_FAIL = "CharaFail";
    public static readonly string ANIME_CAHRACTER_THINK_SUCCESS= "CharaSuccess";
    public static readonly string ANIME_CAHRACTER_THINK_FAIL_SAMPLE = "ScoutCharacter_think_Fail_Sample";

    public static readonly string ANIME_CAMERA_DEFAULT = "Default";
    public static readonly string ANIME_CAMERA_NOTICE = "camera_EventScout_Notice";
    public static readonly string ANIME_CAMERA_TALK = "Camera_TalkDefault";

	/// <summary>
	/// The backing fields are private and serialized, so callers can read these references but
	/// cannot reassign them.
	/// </summary>
	public Animator EnemyAnimator
    {
        get
        {
            return m_EnemyCharaAnimator;
        }
    }

    public Animator CameraAnimator
    {
        get
        {
            return m_CameraAnimator;
        }
    }

    public SkinnedMeshRenderer EnemyMeshRenderer
    {
        get
        {
            return m_EnemyCharaMeshRenderer;
        }
    }

    public Transform EnemyCharaTransform
    {
        get
        {
            return m_EnemyCharaTransform;
        }
    }
}
