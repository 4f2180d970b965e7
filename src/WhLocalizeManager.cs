/*
 * Requires a Localization component on the same GameObject and, when Start runs, calls
 * InitLocalization with isPatch false.
 */
using UnityEngine;

[RequireComponent(typeof(Localization))]
public class WhLocalizeManager : WhSingletonMonoBehaviour<WhLocalizeManager>
{
    #region Default Editor Var

    [SerializeField]
    private bool _ForceEnglish;

    #endregion Default Editor Var

    #region Default Unity Method

    void Start()
    {
        InitLocalization(false);
    }
    #endregion Default Unity Method

    #region Public Method

    public void InitLocalization(bool isPatch)
    {
    }
    #endregion Public Method
}
