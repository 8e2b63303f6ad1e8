// UnityEngine (the Unity engine), plain stand-in: the value types the game's scripts use.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero => new Vector2(0, 0);

		// t is clamped to [0, 1], as in the engine
		public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
		{
			t = Math.Clamp(t, 0f, 1f);
			return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
		}

		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y) : this(x, y, 0) { }
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	}

	// a turn about z only, as the 2D game uses
	public struct Quaternion
	{
		public float z;
		public float w;

		/// <summary>
		/// The x and y arguments are ignored in this stub, so only z and w are kept, unlike Unity,
		/// whose constructor stores all four components.
		/// </summary>
		public Quaternion(float x, float y, float z, float w) { this.z = z; this.w = w; }
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color Lerp(Color from, Color to, float t)
		{
			return new Color(Mathf.Lerp(from.r, to.r, t), Mathf.Lerp(from.g, to.g, t), Mathf.Lerp(from.b, to.b, t), Mathf.Lerp(from.a, to.a, t));
		}
	}

	public struct Bounds
	{
		public Vector3 size;

		internal Bounds(Vector3 size) { this.size = size; }
	}

	public static class Mathf
	{
		public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
	}

	public enum KeyCode { Space, Escape }

	public enum SystemLanguage { English }

	public enum CollisionDetectionMode2D { None, Continuous }

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }
}
