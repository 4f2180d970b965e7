/*
 * Keeps the news button's badge at the user's letter count, polling each second after Init. The
 * button is hidden when there are no letters and during the tutorial.
 */
using UnityEngine;
using System.Collections;
using UniLinq;
using System.Collections.Generic;

public class NewsButtonCtrl : MonoBehaviour
{
    [SerializeField] GameObject buttonObj;
    [SerializeField] BadgeCtrl badgeCtrl;
    [SerializeField] Animator animator;

    public void Init()
    {
        if(WhSingletonMonoBehaviour<TutorialManager>.Instance.NowTutorial)
        {
            buttonObj.SetActive(false);
            return;
        }
        SetCount();
        StartCoroutine(UpdateNewsCount());
    }

    IEnumerator UpdateNewsCount()
    {
        while(true)
        {
            SetCount();
            // The animator is switched on whenever unchecked letters exist. Clicking marks the
            // letters checked and fires the animator's stop trigger.
            if(Letter.IsUnChecked())
            {
                animator.enabled = true;
            }
            yield return new WaitForSeconds(1);
        }
    }

    void SetCount()
    {
        var letters = User.Me.MyLetters();
        int count = letters.Count;

        badgeCtrl.Init(count);
        buttonObj.SetActive(count > 0);
    }
    

    public void OnClickNewsButton()
    {
        Letter.Checked();
        animator.SetTrigger("stop");
        // Expects a HomeQuestPage on the same object.
        GetComponent<HomeQuestPage>().OnClickNews();
    } 
}
