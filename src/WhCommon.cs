/*
 * Static helpers for a Unity and NGUI game. They cover scene lookups, cloning prefabs under a
 * parent, adding NGUI drag components to buttons, tick and second conversion, label height
 * measurement, time and gauge text, request parameters, and mapping world points to NGUI
 * coordinates. The methods keep no state of their own. Label measurement goes through NGUI's
 * shared static NGUIText settings, and the request helpers read the settings and user singletons
 * on every call. The shorter AddChild overloads forward to the four-argument form, which does the
 * parenting and transform reset.
 */
using System;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine;

public class WhCommon : MonoBehaviour
{
	const string TAG = "Common";
	
	/// <summary>
	/// Searches the scene only while obj is still null, so a reference already cached in obj costs
	/// no lookup; returns whether obj ends up non-null.
	/// </summary>
	public static bool FindObj<T>(ref T obj) where T : UnityEngine.Object
	{
		if (obj == null)
		{
			obj = FindObjectOfType(typeof(T)) as T;
		}
		
		return obj != null;
	}
	
	/// <summary>
	/// Unlike FindObj, always searches and overwrites obj, replacing even a valid reference with
	/// null when nothing of type T is loaded.
	/// </summary>
	public static bool ResetAndFindObj<T>(ref T obj) where T : UnityEngine.Object
	{
		obj = FindObjectOfType(typeof(T)) as T;
		
		return obj != null;
	}

	public static GameObject InstantiateGameObject(GameObject prefab, Transform parent)
	{
		var res = Instantiate(prefab) as GameObject;
		Transform tr = res.transform;
		// A null parent leaves the clone at the root, but the local position, rotation and scale
		// below are still reset.
		if (parent != null)
		{
			// The parent is set before the local values so that they are taken relative to the new
			// parent.
			tr.parent = parent;
		}
		tr.localPosition = Vector3.zero;
		// Identity rotation, the same as used by AddChild.
		tr.localRotation = Quaternion.identity;
		tr.localScale = Vector3.one;

		return res;
	}

    /// <summary>
    /// Tells the four-argument AddChild whether to clone the prefab or to reparent the given object
    /// itself.
    /// </summary>
    public enum DoInstantiate
    {
        Do,
        Dont,
    };
	
	/// <summary>
	/// Writes the device model to the log on every read, then tests for the text by substring.
	/// </summary>
	public static bool isIPad { get { WhSingletonMonoBehaviour<WhLogManager>.Instance.Log(TAG, "SystemInfo.deviceModel :" + SystemInfo.deviceModel); return SystemInfo.deviceModel.Contains("iPad");} }

	/// <summary>
	/// Returns -1 on every call.
	/// </summary>
	public static float iOSVersion { get { return -1; } }
	
	public static void OpenURL(string url)
	{
		Application.OpenURL(url);
	}
	
	public static void RemovePanelFromObject(GameObject obj)
	{
		UIPanel panel = obj.GetComponent<UIPanel>();
		
		if(panel != null)
		{
			// Unity defers Destroy until the end of the frame, so the panel is still attached for
			// the rest of the current frame.
			Destroy(panel);
		}
	}
	
	/// <summary>
	/// Walks the hierarchy depth-first. A child with a UIButton gets a UIDragCamera, and that
	/// child's own children are not visited. AddComponent runs on each call, so calling this twice
	/// adds a second component to each button.
	/// </summary>
	public static void AttachDragCameraForBtn(Transform tf, UIDraggableCamera draggableCamera)
	{
		foreach (Transform child in tf)
		{
			UIButton button = child.GetComponent<UIButton>();
			
			if (button)
			{
				var dragCam = child.gameObject.AddComponent<UIDragCamera>();
				
				dragCam.draggableCamera = draggableCamera;
			}
			else
			{
				AttachDragCameraForBtn(child, draggableCamera);
			}
		}
	}
	
	/// <summary>
	/// Finds each UIScrollView below tf and binds the buttons beneath it to that view. The search
	/// stops at a found view, so buttons under a nested view are bound to the outer one.
	/// </summary>
	public static void  AttachDragScrollView(Transform tf) {
		foreach (Transform child in tf)
		{
			UIScrollView sv = child.gameObject.GetComponent<UIScrollView>();
			
			if (sv) {
				AttachDragScrollViewForBtn(child, sv);
			}
			else
			{
				AttachDragScrollView(child);
			}
		}
	}
	
	/// <summary>
	/// Uses the same walk as AttachDragCameraForBtn, but adds a UIDragScrollView bound to
	/// scrollView to each button it finds.
	/// </summary>
	public static void AttachDragScrollViewForBtn(Transform tf, UIScrollView scrollView)
	{
		foreach (Transform child in tf)
		{
			UIButton button = child.GetComponent<UIButton>();
			
			if (button)
			{
				var drag = child.gameObject.AddComponent<UIDragScrollView>();
				
				drag.scrollView = scrollView;
			}
			else
			{
				AttachDragScrollViewForBtn(child, scrollView);
			}
		}
	}
	
	/// <summary>
	/// TicksPerMillisecond * 1000 is 10,000,000 ticks per second, so a fromTime 25,000,000 ticks
	/// before Times.Now gives 2.5 seconds.
	/// </summary>
	public static float FromNow(long fromTime)
	{
		return (Times.Now.Ticks - fromTime) / (float)(TimeSpan.TicksPerMillisecond * 1000);
	}
	
	/// <summary>
	/// This is the inverse of FromNow: 1.5 seconds adds 15,000,000 ticks to Times.Now.
	/// </summary>
	public static long TicksAddSeconds(float seconds)
	{
		return Times.Now.Ticks + (long)(seconds * (float)(TimeSpan.TicksPerMillisecond * 1000));
	}
	
	//親にこのPrefabをAttachする。
	public static GameObject	AddChild( GameObject parent, GameObject prefab ) {
		return AddChild( parent, prefab, new Vector3( 0.0f, 0.0f, 0.0f ), DoInstantiate.Do ) ;
	}
	
	//親にこのPrefabをAttachする。座標を指定可
	public static GameObject AddChild(GameObject parent, GameObject prefab, Vector3 position) {
		return AddChild(parent, prefab, position, DoInstantiate.Do);
	}
	
	//親にこのPrefabをAttachする。座標とPrefabをInstantiateするかどうかを指定可
	public static GameObject	AddChild( GameObject parent, GameObject prefab, Vector3 position, DoInstantiate doInstantiate ) {
		GameObject obj = null;
		
		// Do clones the prefab, and Dont moves prefab itself under parent. With a null parent, the
		// object is returned with its transform untouched. Only this object takes the parent's
		// layer; its own children keep theirs.
		switch (doInstantiate) {
		case DoInstantiate.Do:
			obj = Instantiate(prefab) as GameObject;
			break;
		case DoInstantiate.Dont:
			obj = prefab;
			break;
		}
		if( obj != null && parent != null ){
			Transform tr = obj.transform;
			tr.parent		= parent.transform ;
			tr.localPosition	= position;
			tr.localScale	= Vector3.one;
			tr.localRotation	= Quaternion.identity;
			obj.layer		= parent.layer;
		}
		return obj ;
	}
	
	//親にこのPrefabをAttachする。座標と向きを絶対的なものとする
	public static GameObject	AddChildWorldPos( GameObject parent, GameObject prefab, Vector3 position) {
		GameObject obj = Instantiate(prefab) as GameObject;

		if( obj != null && parent != null ){
			Transform tr = obj.transform;
			tr.parent		= parent.transform;
			tr.position		= position;
			tr.localScale	= Vector3.one;
			tr.localRotation	= Quaternion.identity;
			obj.layer		= parent.layer;
		}
		return obj;
	}
	
	//親にこのPrefabをAttachする
	public static Component AddChild<T>(GameObject parent, GameObject prefab) where T : Component {
		return AddChild<T>(parent, prefab, Vector3.zero);
	}
	//親にこのPrefabをAttachする(作成座標を指定)
	public static Component AddChild<T>(GameObject parent, GameObject prefab, Vector3 position) where T : Component {
		var obj = Instantiate(prefab) as GameObject;
		var component = obj.AddComponent<T>();

		if( obj != null && parent != null ){
			var tr = obj.transform;
			tr.parent		= parent.transform ;
			tr.localPosition	= position;
			tr.localScale	= Vector3.one;
			obj.layer		= parent.layer;
		}
		return component;
	}
	
	/// <summary>
	/// Builds a one-entry list in the form NGUI event lists take, which calls callbackName on
	/// target by name.
	/// </summary>
	public static List<EventDelegate> CreateCallbackList(MonoBehaviour target, string callbackName)
	{
		List<EventDelegate> list = new List<EventDelegate>();
		
		EventDelegate button = new EventDelegate();
		button.target	= target;
		button.methodName	= callbackName;
		list.Add(button);
		
		return list;
	}
	
	//テキストが指定lineに与える増加高を計算する
	public static int CalcAddTextHeight(UILabel label, string text, int minLine = 1)
	{
		// Each of the minLine lines counts as fontSize plus spacingY. With fontSize 24, spacingY 4
		// and minLine 1, a printed height of 84 gives 56, and any height under 28 gives 0.
		int src = (label.fontSize * minLine) + (label.spacingY * minLine);
		int height = CalcTextHeight(label, text) - src;
		if (height < 0)	
		{
			height = 0;
		}
		return height;
	}
	
	public static int CalcTextHeight(UILabel label, string text)
	{
		// Copies the label's settings into NGUI's shared static NGUIText state. The font size and
		// Update must follow before measuring, and the state stays set for later NGUIText users.
		label.UpdateNGUIText();
		NGUIText.fontSize = label.fontSize;
		NGUIText.Update();
		return (int)NGUIText.CalculatePrintedSize(text).y;
	}
	
	public static string CurrentMaxGaugeText(int current, int max)
	{
		// A current value of zero or less is wrapped in an NGUI color tag, so 0 of 10 becomes
		// "[FF0000]0[-] / 10".
		if(current > 0)
		{
			return string.Format("{0} / {1}", current, max);
		}
		else
		{
			return string.Format("[FF0000]{0}[-] / {1}", current, max);
		}
		
	}
	
	public static long SecToNanoSec(float sec)
	{
		// Uses the same 10,000,000-per-second scale as TicksAddSeconds, so 0.5 gives 5,000,000.
		return (long)(sec * (float)(TimeSpan.TicksPerMillisecond * 1000));
	}
	
	public static float NanoSecToSec(long nanoSec)
	{
		return nanoSec / (float)(TimeSpan.TicksPerMillisecond * 1000);
	}
	
	//objの配下にレイヤーを流します
	public static void SetLayerRecursively (GameObject obj, int newLayer) {
		obj.layer = newLayer;
		foreach (Transform child in obj.transform) {
			SetLayerRecursively(child.gameObject, newLayer);
		}
	}

	public class Serializer  {
		public static string SerializeToJson<T>(T serializableObject)
		{
			return JsonWriter.Serialize(serializableObject);
		}

		public static T DeserializeFromJson<T>(string json)
		{
			return JsonReader.Deserialize<T>(json);
		}
	}

	public static string CreateUrl(string url)
	{
		foreach (var keyValuePair in AuthParam())
		{
			// The first pair is joined with "?" unless url already contains one, and each later
			// pair with "&". For example, "a/b" with uid 7 and _v 1 becomes "a/b?uid=7&_v=1".
			url = url + (url.Contains("?") ? "&" : "?") + keyValuePair.Key + "=" + keyValuePair.Value;
		}
		return url;
	}
	
	//認証情報をDictionaryに入れて返す
	public static Dictionary<string, string> AuthParam()
	{
		var param = new Dictionary<string, string>(3);
		
		// Adds uid when UseUserId is set, otherwise the "@" user key when one exists, otherwise
		// neither; _v, _p and _u are added in every case.
		if (WhSingletonMonoBehaviour<SettingManager>.Instance.UseUserId)
		{
			param.Add("uid", WhSingletonMonoBehaviour<SettingManager>.Instance.UserId.ToString());
		}
		else if(Setting.User.ExistsUserKey && Setting.User.UserKey != null)
		{
			param.Add("@", Setting.User.UserKey);
		}
        
		param.Add("_v", ApplicationUtil.GetAppVersion());
		param.Add("_p", ApplicationUtil.GetOS());
		param.Add("_u", SystemInfo.deviceUniqueIdentifier);

		return param;
	}
	
	public static string RemainTimeFormatHMS(TimeSpan remainTime)
	{
		// Reads only the Hours, Minutes and Seconds components, so days are not shown. For
		// example, 45s gives "45秒", 5m 7s gives "05:07", and 1h 5m 7s gives "1:05:07".
		if (remainTime.Hours == 0 && remainTime.Minutes == 0)
		{
			return string.Format("{0}秒",remainTime.Seconds);
		}
		else if (remainTime.Hours == 0)
		{
			return string.Format("{0:D2}:{1:D2}", remainTime.Minutes, remainTime.Seconds);
		}
		else
		{
			return string.Format("{0}:{1:D2}:{2:D2}", remainTime.Hours, remainTime.Minutes, remainTime.Seconds);
		}
	}
	
	public static string RemainTimeFormatHM(TimeSpan remainTime)
	{
		// Spans under a minute show seconds. Longer spans drop the seconds, so 3m 50s gives
		// "0:03".
		if (remainTime.Hours == 0 && remainTime.Minutes == 0)
		{
			return string.Format("{0}秒",remainTime.Seconds);
		}
		else
		{
			return string.Format("{0}:{1:D2}", remainTime.Hours, remainTime.Minutes);
		}
	}
	
	public static string RemainTimeFormatMS(TimeSpan remainTime)
	{
		if (remainTime.Hours == 0 && remainTime.Minutes == 0)
		{
			return string.Format("{0}秒",remainTime.Seconds);
		}
		else
		{
			// Hours are folded into the minutes, so 1h 5m 7s gives "65:07".
			return string.Format("{0}:{1:D2}", remainTime.Hours * 60 + remainTime.Minutes, remainTime.Seconds);
		}
	}
	
    public static int Randomize(int src, int percent)
    {
        // Random.Range with int arguments excludes the upper bound, so percent 5 picks a factor
        // from 0.95 to 1.04 in 0.01 steps; src 200 gives 190 to 208.
        float p = UnityEngine.Random.Range(100 - percent, 100 + percent) / 100f;
		return Mathf.RoundToInt(src * p);
    }
	
	public static Vector3 DetectNguiPositionFromWorldPosition(Camera targetCamera, Vector3 pos3D)
	{
		// Maps a world point onto NGUI coordinates centered on the screen, with a height of
		// NGUI_HEIGHT and a width scaled by aspect ratio. On a 1080 by 1920 screen the width is
		// 720, so the screen center (540, 960) maps to (0, 0).
		Vector3 screenPos = targetCamera.WorldToScreenPoint(pos3D);
		float nguiWidth = Screen.width * (WhConst.NGUI_HEIGHT / (float)Screen.height);
		float x = screenPos.x * (nguiWidth / Screen.width) - (nguiWidth / 2);
		float y = screenPos.y * (WhConst.NGUI_HEIGHT / (float)Screen.height) - (WhConst.NGUI_HEIGHT / 2);
		return new Vector3(x, y, 0);
	}
}
