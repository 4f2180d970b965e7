/*
 * Forwards show and hide requests to a WhLoading object that WhCommon.FindObj stores in _Loading.
 * When FindObj returns false, the call does nothing.
 */
using UnityEngine;

public class WhLoadingManager : WhSingletonMonoBehaviour<WhLoadingManager>
{
    #region Var

    WhLoading _Loading;

    #endregion Var

    #region Public Method

    public void Show()
    {
        Show(WhLoading.LoadingType.Loading);
    }

    public void Show(WhLoading.LoadingType lt, bool notShowMask = false)
    {
        if (false == WhCommon.FindObj(ref _Loading))
        {
            return;
        }

        // A Show made while already showing is ignored, so the first call's type and mask setting
        // stay in place.
        if (false == _Loading.Showing)
        {
            _Loading.Show(lt, notShowMask);
        }
    }

    public void Hide()
    {
        if (false == WhCommon.FindObj(ref _Loading))
        {
            return;
        }

        if (true == _Loading.Showing)
        {
            _Loading.Hide();
        }
    }

    #endregion Public Method
}
