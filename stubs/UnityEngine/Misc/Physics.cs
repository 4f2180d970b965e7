// Stand-in for UnityEngine's physics and particle types (Collider, BoxCollider, MeshCollider, Rigidbody, Physics, ParticleSystem): they keep their settings and simulate nothing.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
	}
	public class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = Vector3.one;
		public Vector3 center { get; set; }
	}
	public class MeshCollider : Collider { }

	public class Rigidbody : Component
	{
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public Vector3 velocity { get; set; }
	}

	public static class Physics
	{
		// 当たり判定の形を持たないので、光線は何にも当たらない
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = default(RaycastHit); return false; }
	}

	// 粒子は出さない: Play から duration 秒 (loop なら Stop まで) 再生中とする
	public class ParticleSystem : Component
	{
		bool playing;
		float startedAt;
		public bool enableEmission { get; set; } = true;
		public bool loop { get; set; }
		public float duration { get; set; }
		public int particleCount { get { return 0; } }
		public bool isPlaying { get { return playing && (loop || Time.time - startedAt < duration); } }
		public void Play() { playing = true; startedAt = Time.time; }
		public void Stop() { playing = false; }
		public void Clear() { }
	}
}
