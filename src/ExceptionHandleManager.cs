/*
 * Passes the user id, as a decimal string, to SmartBeat's setUserId.
 */
using UnityEngine;

public class ExceptionHandleManager : WhSingletonMonoBehaviour<ExceptionHandleManager>
{
	private const string TAG = "ExceptionHandleManager";

    public void SetUserId(int userId)
    {
        SmartBeat.SmartBeat.setUserId(userId.ToString());
    }
}
