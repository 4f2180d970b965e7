using UnityEngine;

public class WhLogManager : WhSingletonMonoBehaviour<WhLogManager>
{
    #region Default Editor Var

    [SerializeField]
    public bool _LogFlag = false;

    [SerializeField]
    public bool _LogErrorFlag = false;

    [SerializeField]
    public bool _LogWarningFlag = false;

    #endregion Default Editor Var

    #region Default Unity Method

    /// <summary>
    /// Only the info flag is forced off outside debug builds; error and warning logging keep their
    /// serialized values.
    /// </summary>
    protected override void Awake()
    {
        // Call base class awake method.
        base.Awake();

        if (!Debug.isDebugBuild)
        {
            _LogFlag = false;
        }
    }
    #endregion Default Unity Method

    #region Public Method

    /// <summary>
    /// Log the specified tag and msg.
    /// </summary>
    /// <param name='tag'>
    /// Tag.
    /// </param>
    /// <param name='msg'>
    /// Message.
    /// </param>
    public void Log(string tag, object msg)
    {
        if (false == _LogFlag)
        {
            return;
        }

        Debug.Log(tag + " : " + msg);
    }

    /// <summary>
    /// Logs the error.
    /// </summary>
    /// <param name='tag'>
    /// Tag.
    /// </param>
    /// <param name='msg'>
    /// Message.
    /// </param>
    public void LogError(string tag, object msg)
    {
        if (false == _LogErrorFlag)
        {
            return;
        }

        Debug.LogError(tag + " : " + msg);
    }

    /// <summary>
    /// Logs the warning.
    /// </summary>
    /// <param name='tag'>
    /// Tag.
    /// </param>
    /// <param name='msg'>
    /// Message.
    /// </param>
    public void LogWarning(string tag, object msg)
    {
        if (false == _LogWarningFlag)
        {
            return;
        }

        Debug.LogWarning(tag + " : " + msg);
    }
    #endregion Public Method
}
