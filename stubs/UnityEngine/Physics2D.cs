// UnityEngine (the Unity engine), plain stand-in: 2D bodies, circle colliders and their contacts.
// Bodies that are not kinematic move by their velocity under gravity; two circles that begin to
// touch, at least one with such a body, each get OnCollisionEnter2D. A deactivated object's collider
// forgets its ignore pairs and its body leaves the simulation, coming back at rest.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		/// <summary>
		/// Step reads only velocity, gravity scale and isKinematic. Drag, angular drag, angular
		/// velocity, mass and the detection mode are stored but have no effect, while Unity applies
		/// them.
		/// </summary>
		public Vector2 velocity;
		public float angularVelocity;
		public float angularDrag;
		public float drag;
		public float mass = 1;
		public float gravityScale = 1;
		public bool isKinematic;
		public CollisionDetectionMode2D collisionDetectionMode;
	}

	public class Collider2D : Component
	{
		private static int nextId;
		internal int id = ++nextId;

		internal override void CopyTo(GameObject target)
		{
			base.CopyTo(target);
			((Collider2D)target.components[target.components.Count - 1]).id = ++nextId;
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal float worldRadius
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				return radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
			}
		}
	}

	public class Collision2D
	{
		public GameObject gameObject { get; }

		internal Collision2D(GameObject other) { gameObject = other; }
	}

	public static class LayerMask
	{
		// every object is on the Default layer
		public static int NameToLayer(string layerName) => layerName == "Default" ? 0 : -1;
	}

	public static class Physics2D
	{
		private const float Gravity = 9.81f;
		private static readonly HashSet<(int, int)> ignoredPairs = new HashSet<(int, int)>();
		private static readonly HashSet<(int, int)> touchingPairs = new HashSet<(int, int)>();
		private static bool defaultLayerIgnored;

		public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore)
		{
			if (ignore)
			{
				ignoredPairs.Add(Pair(collider1, collider2));
			}
			else
			{
				ignoredPairs.Remove(Pair(collider1, collider2));
			}
		}

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			// Only the Default pair takes effect and any other layer pair is ignored, whereas
			// Unity records every pair.
			if (layer1 == 0 && layer2 == 0)
			{
				defaultLayerIgnored = ignore;
			}
		}

		internal static void Deactivated(GameObject gameObject)
		{
			Collider2D collider = gameObject.GetComponent<Collider2D>();
			if (collider is not null)
			{
				ignoredPairs.RemoveWhere(pair => pair.Item1 == collider.id || pair.Item2 == collider.id);
				touchingPairs.RemoveWhere(pair => pair.Item1 == collider.id || pair.Item2 == collider.id);
			}
			Rigidbody2D body = gameObject.GetComponent<Rigidbody2D>();
			if (body is not null)
			{
				body.velocity = Vector2.zero;
			}
		}

		// moves the bodies in steps no longer than their collider's radius, checking contacts after each
		internal static void Step(float deltaTime)
		{
			List<Rigidbody2D> bodies = new List<Rigidbody2D>();
			int steps = 1;
			foreach (GameObject gameObject in Engine.objects.ToArray())
			{
				Rigidbody2D body = gameObject.GetComponent<Rigidbody2D>();
				if (body is null || body.isKinematic || !gameObject.activeInHierarchy)
				{
					continue;
				}
				body.velocity.y -= Gravity * body.gravityScale * deltaTime;
				bodies.Add(body);
				CircleCollider2D circle = gameObject.GetComponent<CircleCollider2D>();
				float distance = (float)Math.Sqrt(body.velocity.x * body.velocity.x + body.velocity.y * body.velocity.y) * deltaTime;
				if (circle is not null && circle.worldRadius > 0)
				{
					steps = Math.Max(steps, (int)Math.Ceiling(distance / circle.worldRadius));
				}
			}
			for (int step = 0; step < steps; step++)
			{
				foreach (Rigidbody2D body in bodies)
				{
					if (!body.isKinematic && !body.destroyed && body.gameObject.activeInHierarchy)
					{
						Vector3 position = body.transform.position;
						body.transform.position = new Vector3(position.x + body.velocity.x * deltaTime / steps,
							position.y + body.velocity.y * deltaTime / steps, position.z);
					}
				}
				CheckContacts();
			}
		}

		// contacts that begin in one step are all found before any is reported
		private static void CheckContacts()
		{
			List<(GameObject, GameObject)> begun = new List<(GameObject, GameObject)>();
			List<CircleCollider2D> colliders = new List<CircleCollider2D>();
			foreach (GameObject gameObject in Engine.objects)
			{
				CircleCollider2D circle = gameObject.GetComponent<CircleCollider2D>();
				if (circle is not null && gameObject.activeInHierarchy)
				{
					colliders.Add(circle);
				}
			}
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					CircleCollider2D a = colliders[i];
					CircleCollider2D b = colliders[j];
					(int, int) pair = Pair(a, b);
					Vector3 pa = a.transform.position;
					Vector3 pb = b.transform.position;
					float dx = pa.x - pb.x;
					float dy = pa.y - pb.y;
					float reach = a.worldRadius + b.worldRadius;
					// Touching circles only raise the message and keep moving through each other;
					// in Unity non-trigger colliders also push the bodies apart.
					bool touching = !defaultLayerIgnored && !ignoredPairs.Contains(pair) && (Moving(a) || Moving(b))
						&& !a.destroyed && !b.destroyed && dx * dx + dy * dy <= reach * reach;
					if (!touching)
					{
						touchingPairs.Remove(pair);
					}
					else if (touchingPairs.Add(pair))
					{
						begun.Add((a.gameObject, b.gameObject));
					}
				}
			}
			foreach ((GameObject a, GameObject b) in begun)
			{
				Engine.SendMessage(a, "OnCollisionEnter2D", new Collision2D(b));
				Engine.SendMessage(b, "OnCollisionEnter2D", new Collision2D(a));
			}
		}

		private static bool Moving(Collider2D collider)
		{
			Rigidbody2D body = collider.gameObject.GetComponent<Rigidbody2D>();
			return body is not null && !body.isKinematic;
		}

		private static (int, int) Pair(Collider2D a, Collider2D b) => a.id < b.id ? (a.id, b.id) : (b.id, a.id);
	}
}
