// Stands in for Unity's math types (vectors, rotations, colours, Mathf, Rect, Random): Unity itself can't run here.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 right => new Vector3(1, 0, 0);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : new Vector3();

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        // as Unity's: equal when closer than 1e-5
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object o) => o is Vector3 v && this == v;
        public override int GetHashCode() => (x, y, z).GetHashCode();
    }

    // kept as Euler angles; a vector turns about Z, then X, then Y, as in Unity
    public struct Quaternion
    {
        Vector3 euler;

        /// <summary>
        /// Gives back the stored angles, each wrapped into [0, 360), so Euler(new Vector3(30, 90,
        /// 10)).eulerAngles returns (30, 90, 10). Unity instead works the angles out from the
        /// rotation, so it can return a different triple for the same rotation.
        /// </summary>
        public Vector3 eulerAngles => new Vector3(Wrap(euler.x), Wrap(euler.y), Wrap(euler.z));

        public static Quaternion Euler(Vector3 euler) => new Quaternion { euler = euler };

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            (v.x, v.y) = Turn(v.x, v.y, q.euler.z);
            (v.y, v.z) = Turn(v.y, v.z, q.euler.x);
            (v.z, v.x) = Turn(v.z, v.x, q.euler.y);
            return v;
        }

        static (float, float) Turn(float a, float b, float degrees)
        {
            double r = degrees * Math.PI / 180, c = Math.Cos(r), s = Math.Sin(r);
            return ((float)(a * c - b * s), (float)(a * s + b * c));
        }

        static float Wrap(float degrees) => (degrees % 360 + 360) % 360;
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1);
        public static Color yellow => new Color(1, 0.92156863f, 0.015686275f);

        public static Color operator *(Color c, float f) => new Color(c.r * f, c.g * f, c.b * f, c.a * f);
        public static Color operator *(Color x, Color y) => new Color(x.r * y.r, x.g * y.g, x.b * y.b, x.a * y.a);
    }

    public static class Mathf
    {
        public static float PingPong(float t, float length)
        {
            t -= (float)Math.Floor(t / (length * 2)) * length * 2;
            return length - Math.Abs(t - length);
        }

        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
        public static int FloorToInt(float f) => (int)Math.Floor(f);
        public static int RoundToInt(float f) => (int)Math.Round(f);
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        // min inclusive, max exclusive
        public static int Range(int min, int max) => random.Next(min, max);
    }
}
