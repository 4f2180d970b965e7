/*
 * Lets animation events clear the linked login bonus popup's ShowWaiting and EndWaiting flags.
 */
using UnityEngine;

public class LoginBonusAnimatorTrigger : MonoBehaviour
{
	[SerializeField] LoginBonusPopup _LoginBonusPopup;

    public void SetShowWaiting()
    {
        _LoginBonusPopup.ShowWaiting = false;
    }

    public void SetEndWaiting()
    {
        _LoginBonusPopup.EndWaiting = false;
    }
}
