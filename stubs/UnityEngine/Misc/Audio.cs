// Stand-in for UnityEngine's audio types (AudioSource, AudioClip, AudioListener): they keep what they are given and play no sound.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; set; }
	}

	// 再生中は Play から clip の長さの時間 (loop なら Stop まで)
	public class AudioSource : Behaviour
	{
		float startedAt;
		bool playing;
		public AudioClip clip { get; set; }
		public AudioClip lastOneShot { get; private set; }
		public float volume { get; set; } = 1;
		public float pitch { get; set; } = 1;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public float time { get { return playing ? Time.time - startedAt : 0; } }
		public bool isPlaying { get { return playing && clip != null && (loop || time < clip.length); } }
		public void Play() { playing = true; startedAt = Time.time; }
		public void Stop() { playing = false; }
		public void PlayOneShot(AudioClip clip) { lastOneShot = clip; }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1;
		public static bool pause { get; set; }
	}
}
