/*
 * Drives two countdown gauges in a header: a critical gauge and a scout power gauge. Callers pass
 * the remaining and full times as DateTime values on each update. Each update method first toggles
 * its gauge's visibility when the remaining time reaches or leaves zero, then sets the fill ratio
 * and an mm:ss label. Hiding the critical gauge slides the scout power root to a fixed left X, and
 * showing it slides the root back to the X captured in Awake. The first visibility change snaps
 * the position instead of tweening.
 */
using UnityEngine;
using Holoville.HOTween;
using System;

public class ScoutVariousGaugeHeader : MonoBehaviour
{
    /// <summary>
    /// Local X the scout power root moves to while the critical gauge is hidden.
    /// </summary>
    private const float m_savedScoutPowerRootX_left = 46.0f;

    [SerializeField] GameObject m_CriticalRoot;
    [SerializeField] UILabel m_CriticalTimeLabel;
    [SerializeField] UISprite m_CriticalIcon;
    [SerializeField] UILabel m_CriticalTimeFrameLabel;
    [SerializeField] UISprite m_CriticalGaugeValue;
    [SerializeField] UISprite m_CriticalGaugeFrame;

    [SerializeField] GameObject m_ScoutPowerRoot;
    [SerializeField] UILabel m_ScoutPowerTimeLabel;
    [SerializeField] UISprite m_ScoutPowerIcon;
    [SerializeField] UILabel m_ScoutPowerTimeFrameLabel;
    [SerializeField] UISprite m_ScoutPowerGaugeValue;
    [SerializeField] UISprite m_ScoutPowerGaugeFrame;

    [SerializeField] UILabel m_UsedMemberNameLabel;
    [SerializeField] GameObject m_UsedMemberGameObject;

    public Color m_InActiveColor;
    public Color m_ActiveColor;

    bool m_IsUseSpUpOwn;

    string m_SpUpUserName;
    /// <summary>
    /// X the root returns to while the critical gauge is shown.
    /// </summary>
    float m_savedScoutPowerRootX;
    /// <summary>
    /// Both flags start true, so the first call with zero remaining time hides its gauge, and a
    /// first call with time left changes nothing.
    /// </summary>
    bool m_IsVisibleCriticalRush = true;
    bool m_IsVisibleScoutPowerUp = true;
    /// <summary>
    /// Stays true until the first setVisibleCriticalGauge call; until then, that method sets the
    /// position directly instead of tweening.
    /// </summary>
    bool firstUpdate = true;
    /// <summary>
    /// The show tween and the hide tween each kill the other before starting, so the two never move
    /// the root at the same time.
    /// </summary>
    Tweener m_inVisibleTweener;
    Tweener m_unVisibleTweener;

   void Awake ()
    {
        // Captured before any call can move the root, so it records the position from the scene.
        m_savedScoutPowerRootX = m_ScoutPowerRoot.transform.localPosition.x;
    }

	void Start () 
	{
    }

    void Update () 
	{
    }

    public void OnUpdateCriticalGauge(System.DateTime time_remain, System.DateTime time_full)
    {
        // DateTime ticks are never negative, so this matches only a DateTime of tick zero. The
        // early return leaves the fill amount and label unchanged while the gauge is hidden.
        if (time_remain.Ticks <= 0 && m_IsVisibleCriticalRush)
        {
            setVisibleCriticalGauge(false);
            return;
        }
        if (time_remain.Ticks > 0 && !m_IsVisibleCriticalRush)
        {
            setVisibleCriticalGauge(true);
        }
        // Guards against division by zero. For example, 90 s remaining of a 180 s full time gives
        // 0.5. The label formats only minutes and seconds, so 1 h 05 min shows as "05:00".
        m_CriticalGaugeValue.fillAmount = (time_full.Ticks > 0.0f) ? (float)((double)time_remain.Ticks / (double)time_full.Ticks) : 0.0f;
        m_CriticalTimeLabel.text = time_remain.ToString("mm:ss");
    }

    public void OnUpdateScoutPowGauge(System.DateTime time_remain, System.DateTime time_full, string use_username = null)
    {
        // Only null hides the name; an empty string still shows the object, with a blank label.
        if (use_username == null)
        {
            m_UsedMemberGameObject.SetActive(false);
        }
        else
        {
            m_UsedMemberGameObject.SetActive(true);
            m_UsedMemberNameLabel.text = use_username;
        }

        // There is no early return here, so the fill amount and label keep updating while the
        // gauge is greyed out.
        if (time_remain.Ticks <= 0 && m_IsVisibleScoutPowerUp)
        {
           setVisibleScoutPowGauge(false);
        }
        if (time_remain.Ticks > 0 && !m_IsVisibleScoutPowerUp)
        {
            setVisibleScoutPowGauge(true);
        }
        m_ScoutPowerGaugeValue.fillAmount = (time_full.Ticks > 0.0f) ? (float)((double)time_remain.Ticks / (double)time_full.Ticks) : 0.0f;
        m_ScoutPowerTimeLabel.text = time_remain.ToString("mm:ss");
    }

    /// <summary>
    /// Shows or hides the critical gauge by moving the scout power root. When shown, the critical
    /// root is recoloured and activated only when the delayed tween completes. When hidden, the
    /// critical root is deactivated at once.
    /// </summary>
    private void setVisibleCriticalGauge(bool isVisible)
    {
        if (isVisible)
        {
            if (m_unVisibleTweener != null)
            {
                m_unVisibleTweener.Kill();
            }

            m_IsVisibleCriticalRush = true;

            if (firstUpdate)
            {
                m_ScoutPowerRoot.transform.localPosition = new Vector3(m_savedScoutPowerRootX,
                    m_ScoutPowerRoot.transform.localPosition.y, m_ScoutPowerRoot.transform.localPosition.z);
            }
            else
            {
                var tween_parms = new TweenParms().
                   Prop("localPosition", new Vector3(m_savedScoutPowerRootX,
                   m_ScoutPowerRoot.transform.localPosition.y, m_ScoutPowerRoot.transform.localPosition.z)).
                   Delay(0.3f).
                   Ease(EaseType.EaseOutSine).
                   OnComplete(() =>
                   {
                       m_CriticalGaugeFrame.color = m_ActiveColor;
                       m_CriticalTimeFrameLabel.color = m_ActiveColor;
                       m_CriticalIcon.color = m_ActiveColor;
                       m_CriticalGaugeValue.color = m_ActiveColor;
                       m_CriticalTimeLabel.color = m_ActiveColor;
                       m_CriticalRoot.SetActive(true);
                   }
                );
                // Waits 0.3 s and then moves over 0.6 s, so the root reaches its saved X about 0.9
                // s after the call.
                m_inVisibleTweener = HOTween.To(m_ScoutPowerRoot.transform, 0.6f, tween_parms);
            }
        }
        else
        {
            if (m_inVisibleTweener != null)
            {
                m_inVisibleTweener.Kill();
            }

            m_IsVisibleCriticalRush = false;

            if (firstUpdate)
            {
                m_ScoutPowerRoot.transform.localPosition = new Vector3(m_savedScoutPowerRootX_left,
                    m_ScoutPowerRoot.transform.localPosition.y, m_ScoutPowerRoot.transform.localPosition.z);
            }
            else
            {
                var tween_parms = new TweenParms().
                   Prop("localPosition", new Vector3(m_savedScoutPowerRootX_left,
                   m_ScoutPowerRoot.transform.localPosition.y, m_ScoutPowerRoot.transform.localPosition.z)).
                   Delay(0.3f).
                   Ease(EaseType.EaseOutSine);
                m_unVisibleTweener = HOTween.To(m_ScoutPowerRoot.transform, 0.6f, tween_parms);
            }

            // This runs whether or not the position was tweened, so the critical gauge disappears
            // before the slide finishes.
            m_CriticalRoot.SetActive(false);
        }
        // Cleared on both paths, so every later call tweens.
        firstUpdate = false;
    }

    /// <summary>
    /// Changes the colours and active state of the scout power gauge at once, with no tween. Hiding
    /// it also hides the member-name object.
    /// </summary>
    private void setVisibleScoutPowGauge(bool isVisible)
    {
        if (isVisible)
        {
            m_IsVisibleScoutPowerUp = true;
            m_ScoutPowerGaugeFrame.color = m_ActiveColor;
            m_ScoutPowerGaugeValue.color = m_ActiveColor;
            m_ScoutPowerIcon.color = m_ActiveColor;
            m_ScoutPowerTimeFrameLabel.color = m_ActiveColor;
            m_ScoutPowerTimeLabel.color = m_ActiveColor;
            m_ScoutPowerRoot.SetActive(true);
        }
        else
        {
            m_IsVisibleScoutPowerUp = false;
            m_ScoutPowerGaugeFrame.color = m_InActiveColor;
            m_ScoutPowerGaugeValue.color = m_InActiveColor;
            m_ScoutPowerIcon.color = m_InActiveColor;
            m_ScoutPowerTimeFrameLabel.color = m_InActiveColor;
            m_ScoutPowerTimeLabel.color = m_InActiveColor;
            m_ScoutPowerRoot.SetActive(false);
            m_UsedMemberGameObject.SetActive(false);
        }
    }
}
