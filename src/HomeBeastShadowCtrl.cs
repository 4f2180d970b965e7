/*
 * Makes a touchable shadow object. It turns once toward the object tagged QuestMainCamera. A touch
 * counts only if OnStartTouch ran before OnEndTouch, which then destroys the object and returns
 * true.
 */
using UnityEngine;

public class HomeBeastShadowCtrl : MonoBehaviour
{
	public Collider collider;		// インスペクタから直接ﾀｯﾁ判定に使われるコライダーをアサイン
	bool isStartTouch;
	static bool isConnecting;		// 通信中

	public HomeBeastShadowCtrl()
	{
	}

	void Start()
	{
		// カメラの方を常に向かせる
		gameObject.transform.LookAt(GameObject.FindWithTag("QuestMainCamera").transform.position);
	}

	public void OnStartTouch()
	{
		isStartTouch = true;
	}

	public bool OnEndTouch()
	{
		if(isStartTouch == true)
		{
			Destroy(gameObject);
			isStartTouch = false;
			return true;
		}
		else
		{
			return false;
		}
	}
}
