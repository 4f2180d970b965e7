// Stand-in for NGUI's NGUITools: children, layers, colliders, sounds and destruction through the UnityEngine stand-in.
using UnityEngine;

public static class NGUITools
{
	static AudioSource mSource;

	public static GameObject AddChild(this GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate(prefab);
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	// 親から外してから破棄する (子の数がすぐ変わる)
	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}

	public static AudioSource PlaySound(AudioClip clip, float volume, float pitch)
	{
		if (clip == null || volume <= 0.01f) return null;
		// Plays from its own "NGUI Sound" object here, not from the scene's AudioListener as NGUI
		// does.
		if (mSource == null)
		{
			GameObject go = new GameObject();
			go.name = "NGUI Sound";
			Object.DontDestroyOnLoad(go);
			mSource = go.AddComponent<AudioSource>();
		}
		mSource.volume = volume;
		mSource.pitch = pitch;
		mSource.PlayOneShot(clip);
		return mSource;
	}

	public static void AddWidgetCollider(GameObject go)
	{
		if (go == null) return;
		if (go.GetComponent<Collider>() == null) go.AddComponent<BoxCollider>();
		UpdateWidgetCollider(go);
	}

	public static void UpdateWidgetCollider(GameObject go)
	{
		if (go == null) return;
		BoxCollider bc = go.GetComponent<BoxCollider>();
		UIWidget w = go.GetComponent<UIWidget>();
		if (bc == null || w == null) return;
		bc.center = w.localCenter;
		bc.size = new Vector3(w.width, w.height, 0f);
	}

	public static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;
		SetChildLayer(go.transform, layer);
	}

	public static void SetChildLayer(Transform t, int layer)
	{
		for (int i = 0; i < t.childCount; ++i) SetLayer(t.GetChild(i).gameObject, layer);
	}
}
