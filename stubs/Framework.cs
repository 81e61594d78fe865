// Stand-in for the XNA Game Studio 3.1 framework (Microsoft.Xna.Framework): not the real
// library, only the members that this project calls, under XNA 3.1's names.
namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// XNA 3.1 also lists Xbox360 and Zune here.
    /// </summary>
    public enum TargetPlatform { Windows }

    public struct Vector2
    {
        public float X, Y;
    }

    public struct Vector3
    {
        public float X, Y, Z;

        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }

        public static Vector3 operator *(Vector3 a, float scale) { return new Vector3(a.X * scale, a.Y * scale, a.Z * scale); }

        public static Vector3 operator /(Vector3 a, float divider) { return new Vector3(a.X / divider, a.Y / divider, a.Z / divider); }

        public static Vector3 Transform(Vector3 p, Matrix m)
        {
            return new Vector3(p.X * m.M11 + p.Y * m.M21 + p.Z * m.M31 + m.M41,
                               p.X * m.M12 + p.Y * m.M22 + p.Z * m.M32 + m.M42,
                               p.X * m.M13 + p.Y * m.M23 + p.Z * m.M33 + m.M43);
        }
    }

    public struct Vector4
    {
        public float X, Y, Z, W;

        public static readonly Vector4 One = new Vector4(1, 1, 1, 1);

        public Vector4(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }

        public static Vector4 operator -(Vector4 a, Vector4 b) { return new Vector4(a.X - b.X, a.Y - b.Y, a.Z - b.Z, a.W - b.W); }

        public static Vector4 operator *(float scale, Vector4 a) { return new Vector4(scale * a.X, scale * a.Y, scale * a.Z, scale * a.W); }
    }

    public struct Matrix
    {
        public float M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44;
    }
}
