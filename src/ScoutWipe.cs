/*
 * Keeps the page passed to Init and forwards EventChangeBGM, which must come after Init, to the
 * page's enemy-entry music.
 */
using UnityEngine;

public class ScoutWipe : MonoBehaviour 
{
    private ScoutPage m_Page;

    public void Init(ScoutPage page)
    {
        this.m_Page = page;
    }

    public void EventChangeBGM()
    {
        this.m_Page.PlayEnterEnemyBGM();
    }
}
