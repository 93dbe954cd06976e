// Stand-in for the Unity engine: vectors, z-only rotations, Mathf, Random and Time as src/ uses them.
using System;

namespace UnityEngine {
    public struct Vector2 {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        internal float magnitude => (float)Math.Sqrt(x * x + y * y);
        public Vector2 normalized => magnitude > 1e-5f ? this / magnitude : zero;
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator *(float d, Vector2 a) => a * d;
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        /// <summary>
        /// If either vector is zero, the division here gives NaN in this stub, while Unity's
        /// Vector2.Angle returns 0.
        /// </summary>
        public static float Angle(Vector2 from, Vector2 to) {
            float cos = (from.x * to.x + from.y * to.y) / (from.magnitude * to.magnitude);
            return (float)(Math.Acos(Math.Clamp(cos, -1, 1)) * 180 / Math.PI);
        }
        public static Vector2 ClampMagnitude(Vector2 v, float max) => v.magnitude > max ? v.normalized * max : v;
    }

    public struct Vector3 {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp(t, 0, 1);
        public static float Distance(Vector3 a, Vector3 b) {
            Vector3 d = a - b;
            return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }
        /// <summary>
        /// Moves toward target as a critically damped spring that settles in about smoothTime, over one
        /// frame: the exact solution of x'' = -2w x' - w^2 x with w = 2 / smoothTime.
        /// </summary>
        public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime) {
            float w = 2 / smoothTime, e = (float)Math.Exp(-w * Time.deltaTime);
            Vector3 d = current - target;
            Vector3 k = (currentVelocity + d * w) * Time.deltaTime;
            currentVelocity = (currentVelocity - k * w) * e;
            return target + (d + k) * e;
        }
        // Rounded first, so that a tiny negative value does not read -0.00.
        public override string ToString() => $"({Math.Round(x, 2) + 0.0:0.00}, {Math.Round(y, 2) + 0.0:0.00})";
    }

    /// <summary>A rotation about z only, kept as its angle in degrees.</summary>
    public struct Quaternion {
        internal float z;
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { z = z };
        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);
        public Vector3 eulerAngles {
            get {
                float a = z % 360;
                return new Vector3(0, 0, a < 0 ? a + 360 : a);
            }
        }
    }

    public static class Mathf {
        public static float Abs(float f) => Math.Abs(f);
        public static float Sign(float f) => f >= 0 ? 1 : -1;
        public static float Clamp(float value, float min, float max) => Math.Max(min, Math.Min(max, value));
    }

    public static class Random {
        internal static System.Random generator = new System.Random(0);
        /// <summary>
        /// NextDouble stays below 1, so this never returns max, while Unity's float Range can.
        /// </summary>
        public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
        public static int Range(int min, int max) => generator.Next(min, max);
    }

    public static class Time {
        /// <summary>
        /// deltaTime is fixed at 0.02 s here, equal to fixedDeltaTime, so every frame advances time
        /// by exactly one step; in Unity it varies with each rendered frame.
        /// </summary>
        public static float deltaTime => fixedDeltaTime;
        public static float fixedDeltaTime => 0.02f;
        public static float time => Host.frame * fixedDeltaTime;
    }
}
