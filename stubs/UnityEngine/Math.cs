/*
 * Stand-in for the Unity engine: the math types (Mathf, vectors, Quaternion, Matrix4x4, Rect,
 * Color, Random) that the game's scripts use, with Unity's conventions (left-handed, y up).
 */
using System;

namespace UnityEngine
{
   public static class Mathf
   {
      public const float PI = (float)Math.PI;
      public const float Infinity = float.PositiveInfinity;
      public const float Deg2Rad = PI / 180f;
      public const float Rad2Deg = 180f / PI;
      public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
      public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
      public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
      public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
      public static float Min(float a, float b) { return Math.Min(a, b); }
      public static float Max(float a, float b) { return Math.Max(a, b); }
      public static int Min(int a, int b) { return Math.Min(a, b); }
      public static int Max(int a, int b) { return Math.Max(a, b); }
      public static float Sin(float v) { return (float)Math.Sin(v); }
      public static float Cos(float v) { return (float)Math.Cos(v); }
      public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
      public static float Sqrt(float v) { return (float)Math.Sqrt(v); }
      public static float Pow(float v, float p) { return (float)Math.Pow(v, p); }
   }

   public struct Vector2
   {
      public float x, y;
      public Vector2(float x, float y) { this.x = x; this.y = y; }
      public static Vector2 zero { get { return new Vector2(0, 0); } }
   }

   public struct Vector4
   {
      public float x, y, z, w;
      public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
   }

   public struct Vector3
   {
      public float x, y, z;
      public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
      public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
      public static Vector3 one { get { return new Vector3(1, 1, 1); } }
      public static Vector3 up { get { return new Vector3(0, 1, 0); } }
      public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
      public static Vector3 right { get { return new Vector3(1, 0, 0); } }
      public float sqrMagnitude { get { return x * x + y * y + z * z; } }
      public float magnitude { get { return Mathf.Sqrt(sqrMagnitude); } }
      public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
      public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
      public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
      public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
      public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
      public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
      public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
      public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
      public static Vector3 operator *(float f, Vector3 a) { return a * f; }
      public static Vector3 operator /(Vector3 a, float f) { return new Vector3(a.x / f, a.y / f, a.z / f); }
      public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1e-10f; }
      public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
      public override bool Equals(object o) { return o is Vector3 && this == (Vector3)o; }
      public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }
      public override string ToString() { return "(" + x.ToString("f1") + ", " + y.ToString("f1") + ", " + z.ToString("f1") + ")"; }
   }

   public struct Quaternion
   {
      public float x, y, z, w;
      public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
      public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

      static Quaternion Axis(Vector3 axis, float degrees)
      {
         float half = degrees * Mathf.Deg2Rad * 0.5f, s = Mathf.Sin(half);
         return new Quaternion(axis.x * s, axis.y * s, axis.z * s, Mathf.Cos(half));
      }
      // Unity's order: about z, then x, then y.
      public static Quaternion Euler(float x, float y, float z) { return Axis(Vector3.up, y) * Axis(Vector3.right, x) * Axis(Vector3.forward, z); }
      public static Quaternion Euler(Vector3 e) { return Euler(e.x, e.y, e.z); }
      /// <summary>
      /// Yaw and pitch only, with no roll. A zero forward normalizes to zero and gives identity
      /// here, without the message Unity logs for a zero viewing vector.
      /// </summary>
      public static Quaternion LookRotation(Vector3 forward)
      {
         Vector3 f = forward.normalized;
         float yaw = Mathf.Atan2(f.x, f.z) * Mathf.Rad2Deg;
         float pitch = -(float)Math.Asin(Mathf.Clamp(f.y, -1, 1)) * Mathf.Rad2Deg;
         return Euler(pitch, yaw, 0);
      }
      public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
      public static float Angle(Quaternion a, Quaternion b)
      {
         float d = Math.Abs(a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w);
         return d >= 1 ? 0 : (float)Math.Acos(d) * 2 * Mathf.Rad2Deg;
      }
      public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegrees)
      {
         float angle = Angle(from, to);
         if(angle <= maxDegrees || angle == 0) return to;
         return Slerp(from, to, maxDegrees / angle);
      }
      static Quaternion Slerp(Quaternion a, Quaternion b, float t)
      {
         float d = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
         if(d < 0) { b = new Quaternion(-b.x, -b.y, -b.z, -b.w); d = -d; }
         float th = (float)Math.Acos(Math.Min(d, 1f)), s = (float)Math.Sin(th);
         float wa = s < 1e-5f ? 1 - t : (float)Math.Sin((1 - t) * th) / s, wb = s < 1e-5f ? t : (float)Math.Sin(t * th) / s;
         return new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
      }
      public static Quaternion operator *(Quaternion a, Quaternion b)
      {
         return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                               a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                               a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                               a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
      }
      public static Vector3 operator *(Quaternion q, Vector3 v)
      {
         Vector3 u = new Vector3(q.x, q.y, q.z);
         Vector3 t = Vector3.Cross(u, v) * 2;
         return v + t * q.w + Vector3.Cross(u, t);
      }
   }

   /// <summary>
   /// Kept as translation, rotation and scale rather than Unity's sixteen elements, with no
   /// products or point transforms.
   /// </summary>
   public struct Matrix4x4
   {
      public Vector3 translation, scale;
      public Quaternion rotation;
      public static Matrix4x4 identity { get { return TRS(Vector3.zero, Quaternion.identity, Vector3.one); } }
      public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) { return new Matrix4x4 { translation = pos, rotation = q, scale = s }; }
   }

   public struct Rect
   {
      public float x, y, width, height;
      public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
      public Vector2 center { get { return new Vector2(x + width / 2, y + height / 2); } }
      public bool Contains(Vector2 p) { return p.x >= x && p.x < x + width && p.y >= y && p.y < y + height; }
      public override string ToString() { return "(" + x.ToString("0.#") + ", " + y.ToString("0.#") + ", " + width.ToString("0.#") + ", " + height.ToString("0.#") + ")"; }
   }

   public struct Color
   {
      public float r, g, b, a;
      public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
      public Color(float r, float g, float b) : this(r, g, b, 1) { }
      public static Color white { get { return new Color(1, 1, 1); } }
      public static Color black { get { return new Color(0, 0, 0); } }
      public static Color red { get { return new Color(1, 0, 0); } }
      public static Color green { get { return new Color(0, 1, 0); } }
      public static Color blue { get { return new Color(0, 0, 1); } }
      public static Color yellow { get { return new Color(1, 0.92f, 0.016f); } }
      public override string ToString() { return "RGBA(" + r.ToString("f2") + ", " + g.ToString("f2") + ", " + b.ToString("f2") + ", " + a.ToString("f2") + ")"; }
   }

   public static class Random
   {
      // Seeded, so that runs repeat.
      static System.Random rng = new System.Random(7);
      /// <summary>
      /// max itself is never returned, since NextDouble stays below 1, while Unity's float Range
      /// includes max.
      /// </summary>
      public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
      public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
      /// <summary>
      /// The radius is uniform in 0..1, so points are denser near the centre than in an even fill
      /// of the ball.
      /// </summary>
      public static Vector3 insideUnitSphere { get { return onUnitSphere * Range(0f, 1f); } }
      public static Vector3 onUnitSphere
      {
         get
         {
            Vector3 v;
            do { v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); } while(v.sqrMagnitude < 0.01f || v.sqrMagnitude > 1);
            return v.normalized;
         }
      }
   }
}
