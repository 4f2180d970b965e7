/*
 * Thin wrappers over Resources.Load for prefabs, textures, audio clips and text assets, plus a
 * helper that instantiates a loaded prefab and parents it under a given object.
 */
using UnityEngine;

public class ResourceUtil
{
	public static GameObject LoadPrefab(string path)
	{
		return Resources.Load<GameObject>(path);	
	}
	public static Texture LoadTexture(string path)
	{
		return Resources.Load<Texture>(path);
	}
	
	public static AudioClip LoadAudioClip(string path)
	{
		return Resources.Load<AudioClip>(path);
	}
	
	public static TextAsset LoadTextAsset(string path)
	{
		return Resources.Load<TextAsset>(path);
	}
	
	
	public static void InstantiatePrefab(string path, GameObject parent)
	{
		GameObject newObj = Object.Instantiate(Resources.Load<GameObject>(path)) as GameObject;
		newObj.transform.parent = parent.transform;
	}
}
