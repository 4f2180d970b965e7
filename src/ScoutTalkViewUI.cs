/*
 * Exposes the scout screen's serialized UI parts (orb status and text, prepare and scouting
 * footers, gauge header, full-force root and exit object) through read-only properties. It also
 * names the animation states for the prepare and scout transitions.
 */
using UnityEngine;

public class ScoutTalkViewUI : MonoBehaviour 
{
    

    [SerializeField] ScoutOrbStatus m_OrbStatus;
    [SerializeField] ScoutOrbText m_OrbText;
    [SerializeField] ScoutPrepareFooter m_PrepareFooter;
    [SerializeField] ScoutVariousGaugeHeader m_GaugeHeader;
    [SerializeField] ScoutScoutingFooter m_ScoutingFooter;

    [SerializeField] GameObject m_FullForceRoot;

    [SerializeField] GameObject m_Exit;

    public ScoutOrbStatus OrbStatus { get { return m_OrbStatus; } }
    public ScoutOrbText OrbText { get { return m_OrbText; } }
    public ScoutPrepareFooter PrepareFooter { get { return m_PrepareFooter; } }
    public ScoutVariousGaugeHeader GaugeHeader { get { return m_GaugeHeader; } }
    public ScoutScoutingFooter ScoutingFooter { get { return m_ScoutingFooter; } }
    public GameObject ExitObject { get { return m_Exit; } }
    public GameObject FullForceRoot { get { return m_FullForceRoot; } }

    //アニメーション
    public static readonly string ANIME_PREPARE_IN = "ScoutPrepare_in";
    /// <summary>
    /// These are plain string names checked only at run time, so each must exactly match a state
    /// name in the animation assets.
    /// </summary>
    public static readonly string ANIME_PREPARE_OUT = "ScoutPrepare_out";
    public static readonly string ANIME_PREPARE_IN_ONEMORE = "ScoutPrepare_in_onemore";
    public static readonly string ANIME_SCOUT_IN = "Scout_in";
    public static readonly string ANIME_SCOUT_OUT = "Scout_out";
}
