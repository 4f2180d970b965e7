/*
 * Keeps one shared component per type T. Instance reuses a cached or scene-found T; otherwise it
 * instantiates the Resources prefab named after T under a WhSingletonRoot that is kept across
 * scene loads. Awake caches the first instance and destroys the component of any later duplicate,
 * and Singleton<T> returns the same instance.
 */
using UnityEngine;

/// <summary>
/// シーンに一つだけ存在するコンポーネントの基底. 無ければ WhSingletonRoot の下にプレハブから作る.
/// </summary>
public class WhSingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
	static T _instance;

	public static T Instance {
		get {
			// Unity's == treats a destroyed component as null, so a destroyed instance is looked
			// up again.
			if (_instance == null) {
				_instance = FindObjectOfType<T>();
			}
			if (_instance == null) {
				var root = FindObjectOfType<WhSingletonRoot>();
				if (root == null) {
					root = new GameObject("WhSingletonRoot").AddComponent<WhSingletonRoot>();
					DontDestroyOnLoad(root.gameObject);
				}
				// インスペクタで設定される参照はプレハブから
				var obj = (GameObject)Instantiate(Resources.Load(typeof(T).Name));
				obj.name = typeof(T).Name;
				obj.transform.parent = root.transform;
				_instance = obj.GetComponent<T>();
			}
			return _instance;
		}
	}

	protected virtual void Awake()
	{
		// 二つ目は自分を消す
		if (_instance != null && _instance != this) {
			Destroy(this);
			return;
		}
		_instance = this as T;
	}

	void InstanceDestroy()
	{
		if (_instance == this) _instance = null;
		Destroy(gameObject);
	}
}

/// <summary>
/// Singleton&lt;T&gt;.Instance / .instance で WhSingletonMonoBehaviour と同じ実体を返す.
/// </summary>
public class Singleton<T> where T : MonoBehaviour
{
	public static T Instance { get { return WhSingletonMonoBehaviour<T>.Instance; } }
	public static T instance { get { return Instance; } }
}
