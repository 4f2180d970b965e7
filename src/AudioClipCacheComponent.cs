/*
 * Plays sound effects by name, loading each clip once from the app's external resources folder and
 * caching it by path. ShotSE builds the key and starts a coroutine on the owner MonoBehaviour. The
 * coroutine loads the clip if needed, then hands it to AudioManager.PlaySE or plays it on one
 * looping AudioSource added to the owner's GameObject. The loop flag reaches the coroutine through
 * a shared field.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// キャッシュ可能な効果音再生用のコンポーネントですm(_ _)m
/// </summary>
public class AudioClipCacheComponent : System.IDisposable
{
	private const string SE_PATH = "asset_bundle/sounds/se/";
		
	private MonoBehaviour m_ownerInstance;
	private Dictionary<string, AudioClip> m_cachedClips = new Dictionary<string, AudioClip>();
	private AudioSource m_LoopAudioSource;
	private bool m_IsLoop;
	
	public AudioClipCacheComponent(MonoBehaviour ownerInstance)
	{
		m_ownerInstance = ownerInstance;
	}
	
	public void ShotSE(string path, float volumeFactor=1f, float pitch=1,bool loop=false)
	{
		// Example: "Hit" becomes "asset_bundle/sounds/se/se_hit"; the root path and ".mp3" are
		// added only when loading.
		path = SE_PATH + "se_" + path.ToLower();
		
		if(loop)
		{
			if(m_LoopAudioSource==null)
			{
				// Created on the first looped call and reused by every later one.
				m_LoopAudioSource = m_ownerInstance.gameObject.AddComponent<AudioSource>();
			}
			
			// This flag is read by the coroutine as it starts, before the load, and two looped calls
			// still play through the same source.
			m_IsLoop = loop;
		}
		
		m_ownerInstance.StartCoroutine(ShotSEImpl(path, volumeFactor, pitch));
	}
	
	private IEnumerator ShotSEImpl(string key, float volume, float pitch)
	{
		// StartCoroutine runs this part at once, so each call takes its own loop flag here.
		bool isLoop = m_IsLoop;
		m_IsLoop = false;
		
		AudioClip clip = m_cachedClips.GetValueOrDefault(key);
		
		if(clip == null)
		{
			string audiopath = "file://" + WhSingletonMonoBehaviour<ApplicationManager>.Instance.GetAppExtenalResourcesRootPath() + "/" + key + ".mp3";
			WWW www = new WWW(audiopath);

			yield return www;
			
			if(www.error==null)
			{
				clip = www.GetAudioClip(false);
				
				if(clip!=null)
				{
					// Only a loaded, non-null clip is cached, so a failed load is tried again on
					// the next call.
					m_cachedClips[key] = clip;
				}
			}
			else
			{
				Debug.Log(www.error);
			}
		}
		
		if(clip!=null)
		{
			if(isLoop)
			{
				// Pitch is used only on the one-shot path; the loop volume is scaled by the global
				// SE volume here.
				m_LoopAudioSource.clip = clip;
				m_LoopAudioSource.loop = true;
				m_LoopAudioSource.volume = volume * WhSingletonMonoBehaviour<AudioManager>.Instance.SEVolume;
				m_LoopAudioSource.Play();
			}
			else
			{
				WhSingletonMonoBehaviour<AudioManager>.Instance.PlaySE(clip, volume, pitch);
			}
		}
	}
	
	public void StopLoopSound()
	{
		m_LoopAudioSource.Stop();
	}
   
    public void StopLoopSoundWithFeadOut(float duration)
    {
		Holoville.HOTween.TweenParms parms = new Holoville.HOTween.TweenParms();
		
		// Volume stays at 0 after the fade until the next looped play sets it again.
		parms.Prop("volume", 0);
		parms.Ease(Holoville.HOTween.EaseType.Linear);
		parms.OnComplete(()=>{m_LoopAudioSource.Stop();});
		Holoville.HOTween.HOTween.To(m_LoopAudioSource, duration, parms);
    }
	
	// 本当にコレクトしていいタイミングかは保証しないので多用しないこと(´・ω・`)
	private void DestroyCachedSE()
	{
		m_cachedClips.Clear();
		m_cachedClips = null;

		// Runs after the cache drops its clip references.
		Resources.UnloadUnusedAssets();
	}

	public void Dispose()
	{
		DestroyCachedSE();
	}

}
