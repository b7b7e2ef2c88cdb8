// Stand-in for the Unity engine, not Unity itself: its vectors, rotations, maths, randomness, time and
// input, with only what the scripts in src/ call.
using System;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 right => new Vector3(1, 0, 0);
		public static Vector3 up => new Vector3(0, 1, 0);
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator - (Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

		public static Vector3 Cross (Vector3 a, Vector3 b) {
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		public static Vector3 MoveTowards (Vector3 current, Vector3 target, float maxDistanceDelta) {
			Vector3 toTarget = target - current;
			float distance = toTarget.magnitude;
			return distance <= maxDistanceDelta ? target : current + toTarget * (maxDistanceDelta / distance);
		}

		public override string ToString () {
			return string.Format("({0:0.0}, {1:0.0}, {2:0.0})", x, y, z);
		}
	}

	/// <summary>
	/// A rotation; Euler angles follow Unity's order (z, then x, then y) and read back in 0..360.
	/// </summary>
	public struct Quaternion {
		public float x, y, z, w;

		public Quaternion (float x, float y, float z, float w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		public Vector3 eulerAngles => new Vector3(
			Degrees(Math.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))),
			Degrees(Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y))),
			Degrees(Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));

		public static Quaternion Euler (float x, float y, float z) {
			return Turn(0, 1, 0, y) * Turn(1, 0, 0, x) * Turn(0, 0, 1, z);
		}

		/// <summary>
		/// Faces forward with no roll; upwards only names the world's up, as the callers pass it.
		/// </summary>
		public static Quaternion LookRotation (Vector3 forward, Vector3 upwards) {
			return Euler(Degrees(-Math.Asin(forward.y / forward.magnitude)), Degrees(Math.Atan2(forward.x, forward.z)), 0);
		}

		public static Quaternion Inverse (Quaternion q) {
			return new Quaternion(-q.x, -q.y, -q.z, q.w);
		}

		public static Quaternion operator * (Quaternion a, Quaternion b) {
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator * (Quaternion q, Vector3 v) {
			Vector3 axis = new Vector3(q.x, q.y, q.z);
			Vector3 t = Vector3.Cross(axis, v) * 2;
			return v + t * q.w + Vector3.Cross(axis, t);
		}

		public override bool Equals (object other) {
			return other is Quaternion q && x == q.x && y == q.y && z == q.z && w == q.w;
		}

		public override int GetHashCode () {
			return (x, y, z, w).GetHashCode();
		}

		static Quaternion Turn (float ax, float ay, float az, float degrees) {
			float half = degrees * (float)Math.PI / 360;
			float s = (float)Math.Sin(half);
			return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(half));
		}

		static float Degrees (double radians) {
			return (float)((radians * 180 / Math.PI + 360) % 360);
		}
	}

	public static class Mathf {
		public static int Clamp (int value, int min, int max) => Math.Clamp(value, min, max);
		public static int CeilToInt (float f) => (int)Math.Ceiling(f);
		public static int FloorToInt (float f) => (int)Math.Floor(f);
		public static int RoundToInt (float f) => (int)Math.Round(f);
		public static float Sin (float f) => (float)Math.Sin(f);
	}

	public static class Random {
		static System.Random generator = new System.Random();

		/// <summary>
		/// NextDouble never returns 1, whereas Unity's Random.value can return 1.
		/// </summary>
		public static float value => (float)generator.NextDouble();

		public static void InitState (int seed) {
			generator = new System.Random(seed);
		}

		public static int Range (int minInclusive, int maxExclusive) => generator.Next(minInclusive, maxExclusive);
		public static float Range (float minInclusive, float maxInclusive) => minInclusive + value * (maxInclusive - minInclusive);
	}

	public static class Time {
		public static float time, deltaTime;
	}

	public enum KeyCode { None, Alpha1, Alpha2, Alpha3, Alpha4 }

	public static class Input {
		internal static KeyCode keyDown;
		internal static float horizontal;

		public static bool GetKeyDown (KeyCode key) => key == keyDown;
		public static float GetAxisRaw (string axisName) => axisName == "Horizontal" ? horizontal : 0;
	}

	public static class Screen {
		/// <summary>
		/// A fixed size here; Unity reports the size of the real window.
		/// </summary>
		public static int width = 1920, height = 1080;
	}
}
