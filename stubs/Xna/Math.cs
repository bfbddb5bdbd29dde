// Stand-in for XNA 3.1 (no real framework available): math types, the arithmetic is done by System.Numerics.
using System;
using System.Runtime.CompilerServices;
using Num = System.Numerics;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// 2D vector with public mutable fields.
    /// </summary>
    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float value) : this(value, value) { }
        public Vector2(float x, float y) { X = x; Y = y; }

        public static Vector2 Zero => new Vector2(0);
        public static Vector2 One => new Vector2(1);
        public static Vector2 UnitX => new Vector2(1, 0);
        public static Vector2 UnitY => new Vector2(0, 1);

        internal Num.Vector2 N => Unsafe.BitCast<Vector2, Num.Vector2>(this);
        internal static Vector2 F(Num.Vector2 v) => Unsafe.BitCast<Num.Vector2, Vector2>(v);

        public float Length() => N.Length();
        public float LengthSquared() => N.LengthSquared();
        /// <summary>Normalizes in place; a zero vector gives NaN.</summary>
        public void Normalize() { this = F(Num.Vector2.Normalize(N)); }
        public static Vector2 Normalize(Vector2 value) => F(Num.Vector2.Normalize(value.N));
        public static float Dot(Vector2 value1, Vector2 value2) => Num.Vector2.Dot(value1.N, value2.N);
        public static float Distance(Vector2 value1, Vector2 value2) => Num.Vector2.Distance(value1.N, value2.N);
        public static void Distance(ref Vector2 value1, ref Vector2 value2, out float result) { result = Distance(value1, value2); }
        public static Vector2 Transform(Vector2 position, Matrix matrix) => F(Num.Vector2.Transform(position.N, matrix.N));

        public static Vector2 operator +(Vector2 a, Vector2 b) => F(a.N + b.N);
        public static Vector2 operator -(Vector2 a, Vector2 b) => F(a.N - b.N);
        public static Vector2 operator -(Vector2 v) => F(-v.N);
        public static Vector2 operator *(Vector2 v, float s) => F(v.N * s);
        public static Vector2 operator *(Vector2 a, Vector2 b) => F(a.N * b.N);
        public static Vector2 operator /(Vector2 v, float s) => F(v.N / s);
    }

    /// <summary>
    /// 3D vector with public mutable fields.
    /// </summary>
    public struct Vector3 : IEquatable<Vector3>
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3(float value) : this(value, value, value) { }
        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }

        public static Vector3 Zero => new Vector3(0);
        public static Vector3 One => new Vector3(1);
        public static Vector3 UnitX => new Vector3(1, 0, 0);
        public static Vector3 UnitY => new Vector3(0, 1, 0);
        public static Vector3 UnitZ => new Vector3(0, 0, 1);
        public static Vector3 Up => UnitY;

        internal Num.Vector3 N => Unsafe.BitCast<Vector3, Num.Vector3>(this);
        internal static Vector3 F(Num.Vector3 v) => Unsafe.BitCast<Num.Vector3, Vector3>(v);

        public void Normalize() { this = F(Num.Vector3.Normalize(N)); }
        public static Vector3 Transform(Vector3 value, Quaternion rotation) => F(Num.Vector3.Transform(value.N, rotation.N));
        public static Vector3 Transform(Vector3 position, Matrix matrix) => F(Num.Vector3.Transform(position.N, matrix.N));
        public static void Transform(ref Vector3 position, ref Matrix matrix, out Vector3 result) { result = Transform(position, matrix); }
        public static void Transform(Vector3[] sourceArray, ref Matrix matrix, Vector3[] destinationArray)
        {
            for (int i = 0; i < sourceArray.Length; i++)
            {
                destinationArray[i] = Transform(sourceArray[i], matrix);
            }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => F(a.N + b.N);
        public static Vector3 operator -(Vector3 a, Vector3 b) => F(a.N - b.N);
        public static Vector3 operator -(Vector3 v) => F(-v.N);
        public static Vector3 operator *(Vector3 v, float s) => F(v.N * s);
        public static bool operator ==(Vector3 a, Vector3 b) => a.N == b.N;
        public static bool operator !=(Vector3 a, Vector3 b) => a.N != b.N;

        public bool Equals(Vector3 other) => this == other;
        public override bool Equals(object obj) => obj is Vector3 v && this == v;
        public override int GetHashCode() => N.GetHashCode();
    }

    /// <summary>
    /// 4D vector with public mutable fields.
    /// </summary>
    public struct Vector4
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public Vector4(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }
    }

    /// <summary>
    /// Rotation quaternion (X, Y, Z, W).
    /// </summary>
    public struct Quaternion
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        internal Num.Quaternion N => Unsafe.BitCast<Quaternion, Num.Quaternion>(this);
        internal static Quaternion F(Num.Quaternion q) => Unsafe.BitCast<Num.Quaternion, Quaternion>(q);

        public static Quaternion Identity => F(Num.Quaternion.Identity);
        public static Quaternion CreateFromAxisAngle(Vector3 axis, float angle) => F(Num.Quaternion.CreateFromAxisAngle(axis.N, angle));
        public static Quaternion operator *(Quaternion a, Quaternion b) => F(a.N * b.N);
    }

    /// <summary>
    /// Row-vector 4x4 matrix (translation in M41..M43) with public mutable fields.
    /// </summary>
    public struct Matrix
    {
        public float M11, M12, M13, M14;
        public float M21, M22, M23, M24;
        public float M31, M32, M33, M34;
        public float M41, M42, M43, M44;

        internal Num.Matrix4x4 N => Unsafe.BitCast<Matrix, Num.Matrix4x4>(this);
        internal static Matrix F(Num.Matrix4x4 m) => Unsafe.BitCast<Num.Matrix4x4, Matrix>(m);

        public static Matrix Identity => F(Num.Matrix4x4.Identity);

        public Vector3 Translation
        {
            get { return new Vector3(M41, M42, M43); }
            set { M41 = value.X; M42 = value.Y; M43 = value.Z; }
        }

        public bool Decompose(out Vector3 scale, out Quaternion rotation, out Vector3 translation)
        {
            bool ok = Num.Matrix4x4.Decompose(N, out Num.Vector3 s, out Num.Quaternion r, out Num.Vector3 t);
            scale = Vector3.F(s);
            rotation = Quaternion.F(r);
            translation = Vector3.F(t);
            return ok;
        }

        public static Matrix CreateRotationY(float radians) => F(Num.Matrix4x4.CreateRotationY(radians));
        public static Matrix CreateRotationZ(float radians) => F(Num.Matrix4x4.CreateRotationZ(radians));
        public static void CreateRotationZ(float radians, out Matrix result) { result = CreateRotationZ(radians); }
        public static Matrix CreateScale(float scale) => F(Num.Matrix4x4.CreateScale(scale));
        public static Matrix CreateScale(float x, float y, float z) => F(Num.Matrix4x4.CreateScale(x, y, z));
        public static Matrix CreateScale(Vector3 scales) => F(Num.Matrix4x4.CreateScale(scales.N));
        public static void CreateScale(ref Vector3 scales, out Matrix result) { result = CreateScale(scales); }
        public static void CreateScale(float x, float y, float z, out Matrix result) { result = CreateScale(x, y, z); }
        public static Matrix CreateTranslation(Vector3 position) => F(Num.Matrix4x4.CreateTranslation(position.N));
        public static Matrix CreateTranslation(float x, float y, float z) => F(Num.Matrix4x4.CreateTranslation(x, y, z));
        public static void CreateTranslation(ref Vector3 position, out Matrix result) { result = CreateTranslation(position); }
        public static Matrix CreateLookAt(Vector3 cameraPosition, Vector3 cameraTarget, Vector3 cameraUpVector)
            => F(Num.Matrix4x4.CreateLookAt(cameraPosition.N, cameraTarget.N, cameraUpVector.N));
        public static Matrix CreatePerspectiveFieldOfView(float fieldOfView, float aspectRatio, float nearPlaneDistance, float farPlaneDistance)
            => F(Num.Matrix4x4.CreatePerspectiveFieldOfView(fieldOfView, aspectRatio, nearPlaneDistance, farPlaneDistance));
        public static Matrix CreateOrthographic(float width, float height, float zNearPlane, float zFarPlane)
            => F(Num.Matrix4x4.CreateOrthographic(width, height, zNearPlane, zFarPlane));
        public static Matrix Invert(Matrix matrix)
        {
            Num.Matrix4x4.Invert(matrix.N, out Num.Matrix4x4 result);
            return F(result);
        }
        public static void Multiply(ref Matrix matrix1, ref Matrix matrix2, out Matrix result) { result = matrix1 * matrix2; }
        public static Matrix operator *(Matrix a, Matrix b) => F(a.N * b.N);
    }

    /// <summary>
    /// Float helpers (XNA 3.1 has float overloads only).
    /// </summary>
    public static class MathHelper
    {
        public const float Pi = MathF.PI;
        public const float PiOver2 = MathF.PI / 2;
        public const float PiOver4 = MathF.PI / 4;
        public const float TwoPi = MathF.PI * 2;

        public static float Clamp(float value, float min, float max) => value > max ? max : value < min ? min : value;
        public static float Lerp(float value1, float value2, float amount) => value1 + (value2 - value1) * amount;
        public static float Max(float value1, float value2) => MathF.Max(value1, value2);
        public static float Min(float value1, float value2) => MathF.Min(value1, value2);
        public static float ToDegrees(float radians) => radians * (180 / MathF.PI);
        public static float ToRadians(float degrees) => degrees * (MathF.PI / 180);
    }

    /// <summary>
    /// Axis-aligned box.
    /// </summary>
    public struct BoundingBox
    {
        public Vector3 Min;
        public Vector3 Max;

        public BoundingBox(Vector3 min, Vector3 max) { Min = min; Max = max; }

        /// <summary>
        /// Corners come in bit order: bit 0 picks X, bit 1 picks Y and bit 2 picks Z. So index 0 is
        /// Min, 1 is (Max.X, Min.Y, Min.Z) and 7 is Max. XNA lists the Max.Z face first, so code
        /// that picks corners by index gets other points here.
        /// </summary>
        public Vector3[] GetCorners()
        {
            Vector3[] corners = new Vector3[8];
            for (int i = 0; i < 8; i++)
            {
                corners[i] = new Vector3((i & 1) == 0 ? Min.X : Max.X, (i & 2) == 0 ? Min.Y : Max.Y, (i & 4) == 0 ? Min.Z : Max.Z);
            }
            return corners;
        }
    }

    public enum PlayerIndex
    {
        One,
        Two,
        Three,
        Four
    }
}
