// Stand-in for the Unity engine's 2D physics (namespace UnityEngine), not Unity itself: box
// colliders, raycasts, and gravity on dynamic bodies that come to rest on the colliders below them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class BoxCollider2D : Behaviour
	{
		public Vector2 size = new Vector2(1, 1);

		internal Vector2 Extents => new Vector2(size.x * transform.lossyScale.x / 2, size.y * transform.lossyScale.y / 2);
		internal Vector2 Min => (Vector2)transform.position - Extents;
		internal Vector2 Max => (Vector2)transform.position + Extents;
	}

	public class Rigidbody2D : Component
	{
		bool kinematic;
		internal float velocityY;
		internal bool resting;

		public bool isKinematic
		{
			get => kinematic;
			set
			{
				kinematic = value;
				velocityY = 0;
			}
		}
	}

	public class Collision2D
	{
	}

	public struct RaycastHit2D
	{
		public BoxCollider2D collider { get; internal set; }
		internal float distance;
		public Transform transform => collider?.transform;
	}

	public static class Physics2D
	{
		const float Gravity = -9.81f;

		static List<BoxCollider2D> Colliders() =>
			GameObject.all.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<BoxCollider2D>()).Where(c => c != null && c.enabled).ToList();

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity) =>
			RaycastAll(origin, direction, distance).FirstOrDefault();

		/// <summary>
		/// Every collider along the ray, nearest first; one that holds the origin is at distance 0,
		/// and a zero direction finds the colliders under the origin.
		/// </summary>
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
		{
			var d = direction.normalized;
			var hits = new List<RaycastHit2D>();
			foreach (var collider in Colliders())
			{
				float enter = 0, exit = distance;
				if (Slab(origin.x, d.x, collider.Min.x, collider.Max.x, ref enter, ref exit) && Slab(origin.y, d.y, collider.Min.y, collider.Max.y, ref enter, ref exit))
					hits.Add(new RaycastHit2D { collider = collider, distance = enter });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		static bool Slab(float origin, float direction, float min, float max, ref float enter, ref float exit)
		{
			if (direction == 0)
				return origin >= min && origin <= max;
			float t1 = (min - origin) / direction, t2 = (max - origin) / direction;
			enter = Math.Max(enter, Math.Min(t1, t2));
			exit = Math.Min(exit, Math.Max(t1, t2));
			return enter <= exit;
		}

		/// <summary>
		/// One step of gravity, lowest body first. A dynamic body never sinks below the top of a
		/// collider that overlaps it in x and has its centre lower; one that lands after falling gets
		/// OnCollisionEnter2D.
		/// </summary>
		internal static void Step()
		{
			float dt = Time.deltaTime;
			if (dt <= 0)
				return;
			var colliders = Colliders();
			var bodies = colliders.Select(c => (collider: c, body: c.GetComponent<Rigidbody2D>()))
				.Where(p => p.body != null && !p.body.isKinematic).OrderBy(p => p.collider.transform.position.y).ToList();
			foreach (var (collider, body) in bodies)
			{
				var position = collider.transform.position;
				float support = float.NegativeInfinity;
				foreach (var other in colliders)
					if (other != collider && other.transform.position.y < position.y &&
						Math.Min(other.Max.x, collider.Max.x) - Math.Max(other.Min.x, collider.Min.x) > 0.01f)
						support = Math.Max(support, other.Max.y);
				body.velocityY += Gravity * dt;
				position.y += body.velocityY * dt;
				bool landed = false;
				if (position.y - collider.Extents.y < support)
				{
					position.y = support + collider.Extents.y;
					landed = !body.resting;
					body.velocityY = 0;
					body.resting = true;
				}
				else
				{
					body.resting = false;
				}
				collider.transform.position = position;
				if (landed)
					collider.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D());
			}
		}
	}
}
