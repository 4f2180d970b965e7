// Stand-in for UnityEngine's physics and particle types (Collider, BoxCollider, MeshCollider, Rigidbody, Physics, ParticleSystem): they keep their settings and simulate nothing but Physics.Raycast against box colliders.
namespace UnityEngine
{
	public abstract class Collider : Component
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
		// 有効な BoxCollider (center/size をその transform でワールドへ) との交わり: 始点を含まない、いちばん近いもの
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			// Only BoxColliders are tested, so a ray passes through MeshColliders that Unity's
			// Raycast would hit.
			foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
			{
				if (!box.enabled || box.gameObject.layer == 2) continue;
				Vector3 a = box.transform.InverseTransformPoint(ray.origin) - box.center, d = box.transform.InverseTransformPoint(ray.origin + ray.direction) - box.center - a;
				float from = float.NegativeInfinity, to = float.PositiveInfinity;
				for (int i = 0; i < 3; i++)
				{
					float h = Mathf.Abs(box.size[i]) / 2f;
					if (Mathf.Abs(d[i]) < 1e-7f) { if (Mathf.Abs(a[i]) > h) to = float.NegativeInfinity; continue; }
					float t0 = (-h - a[i]) / d[i], t1 = (h - a[i]) / d[i];
					from = Mathf.Max(from, Mathf.Min(t0, t1)); to = Mathf.Min(to, Mathf.Max(t0, t1));
				}
				if (from <= to && from > 0f && from <= maxDistance && (hitInfo.collider == null || from < hitInfo.distance))
					hitInfo = new RaycastHit { collider = box, point = ray.GetPoint(from), distance = from };
			}
			return hitInfo.collider != null;
		}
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
