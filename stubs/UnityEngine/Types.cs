// Stand-in for the Unity 3.x engine's value types and maths (Vector2/3, Quaternion, Color, Rect,
// Mathf, Random), which cannot be had here: the members the game's scripts use, in the engine's shapes.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		/// <summary>
		/// Components are compared exactly here, while Unity's == treats vectors as equal when they
		/// differ by a tiny amount.
		/// </summary>
		public static bool operator ==(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object other) { return other is Vector3 v && this == v; }
		public override int GetHashCode() { return HashCode.Combine(x, y, z); }
	}

	/// <summary>Holds a turn about z only, the one a 2D game makes.</summary>
	public struct Quaternion
	{
		public float x, y, z, w;
		public static Quaternion identity { get { return new Quaternion { w = 1f }; } }
		internal static Quaternion Euler(Vector3 euler)
		{
			float half = euler.z * Mathf.Deg2Rad / 2f;
			return new Quaternion { z = Mathf.Sin(half), w = Mathf.Cos(half) };
		}
		/// <summary>
		/// Doubling Atan2 gives angles in (-360, 360], so Euler with z = -90 reads back as -90.
		/// Unity reports eulerAngles in 0 to 360, which would give 270.
		/// </summary>
		internal Vector3 eulerAngles { get { return new Vector3(0f, 0f, 2f * Mathf.Atan2(z, w) * Mathf.Rad2Deg); } }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color yellow { get { return new Color(1f, 0.92156863f, 0.015686275f, 1f); } }
		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color Lerp(Color a, Color b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float left, float top, float width, float height) { x = left; y = top; this.width = width; this.height = height; }
		public static bool operator ==(Rect a, Rect b) { return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height; }
		public static bool operator !=(Rect a, Rect b) { return !(a == b); }
		public override bool Equals(object other) { return other is Rect r && this == r; }
		public override int GetHashCode() { return HashCode.Combine(x, y, width, height); }
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		internal const float Deg2Rad = PI / 180f;
		internal const float Rad2Deg = 180f / PI;
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int i) { return Math.Abs(i); }
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		internal static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Round(float f) { return (float)Math.Round(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static float Ceil(float f) { return (float)Math.Ceiling(f); }
	}

	public static class Random
	{
		internal static System.Random rng = new System.Random();

		/// <summary>In [0, 1], both ends included.</summary>
		public static float value { get { return (float)(rng.Next() / (double)(int.MaxValue - 1)); } }

		/// <summary>Floats: max included.</summary>
		public static float Range(float min, float max) { return min + (max - min) * value; }

		/// <summary>Ints: max excluded.</summary>
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
	}
}
