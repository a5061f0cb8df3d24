// Stand-in for the Unity engine: vectors, rotations, colours, rectangles and the math helpers.
using System;

namespace UnityEngine {
	public record struct Vector2(float x, float y);

	public record struct Color(float r, float g, float b);

	public record struct Rect(float x, float y, float width, float height);

	public record struct Vector3(float x, float y, float z) {
		public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
	}

	/// <summary>
	/// Equality here is exact, field by field. Unity's == on quaternions accepts any dot product
	/// close to 1.
	/// </summary>
	public record struct Quaternion(float x, float y, float z, float w) {
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator *(Quaternion q, Vector3 v) {
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = Cross(u, v) * 2;
			return v + t * q.w + Cross(u, t);
		}

		static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

		internal Quaternion Inverse() => new Quaternion(-x, -y, -z, w);

		public static Quaternion Euler(float x, float y, float z) {
			float h = MathF.PI / 360;
			return new Quaternion(0, MathF.Sin(y * h), 0, MathF.Cos(y * h)) * new Quaternion(MathF.Sin(x * h), 0, 0, MathF.Cos(x * h)) * new Quaternion(0, 0, MathF.Sin(z * h), MathF.Cos(z * h));
		}

		public Vector3 eulerAngles => new Vector3(
			Degrees(MathF.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))),
			Degrees(MathF.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y))),
			Degrees(MathF.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z))));

		static float Degrees(float radians) => (radians * 180 / MathF.PI + 360) % 360;
	}

	public static class Mathf {
		public const float Infinity = float.PositiveInfinity;
		public static float MoveTowards(float current, float target, float maxDelta) => Math.Abs(target - current) <= maxDelta ? target : current + (target >= current ? maxDelta : -maxDelta);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);
		public static float Sin(float f) => MathF.Sin(f);
		public static float Abs(float f) => Math.Abs(f);
		public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
		public static float Log(float f) => MathF.Log(f);
	}

	public static class Random {
		static readonly System.Random random = new System.Random();
		public static float value => (float)random.NextDouble();
		/// <summary>
		/// The maximum is never returned here; Unity's float Range can return the maximum itself.
		/// </summary>
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
		public static int Range(int min, int max) => random.Next(min, max);
	}
}
