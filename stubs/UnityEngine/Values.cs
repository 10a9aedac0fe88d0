// Stand-in for the Unity engine's value types, as plain data. It is not the engine.
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 down => new Vector3(0, -1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 back => new Vector3(0, 0, -1);
        public static Vector3 left => new Vector3(-1, 0, 0);
        public static Vector3 right => new Vector3(1, 0, 0);

        public float this[int i] => i == 0 ? x : i == 1 ? y : z;
        public Vector3 normalized => this * (1 / MathF.Sqrt(x * x + y * y + z * z));

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    /// <summary>
    /// Held as Euler angles in degrees, from 0 to 360: the scripts turn an object about one axis
    /// at a time.
    /// </summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion identity => default;

        public static Quaternion Euler(Vector3 euler) =>
            new Quaternion { eulerAngles = new Vector3(Wrap(euler.x), Wrap(euler.y), Wrap(euler.z)) };

        static float Wrap(float degrees) => (degrees % 360 + 360) % 360;

        /// <summary>
        /// Turns the vector about z, then x, then y, as the engine does.
        /// </summary>
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            float[] p = { v.x, v.y, v.z };
            Turn(p, q.eulerAngles.z, 0, 1);
            Turn(p, q.eulerAngles.x, 1, 2);
            Turn(p, q.eulerAngles.y, 2, 0);
            return new Vector3(p[0], p[1], p[2]);
        }

        static void Turn(float[] p, float degrees, int a, int b)
        {
            float r = degrees * MathF.PI / 180, c = MathF.Cos(r), s = MathF.Sin(r);
            (p[a], p[b]) = (p[a] * c - p[b] * s, p[a] * s + p[b] * c);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;
        public static float Abs(float f) => Math.Abs(f);
    }
}
