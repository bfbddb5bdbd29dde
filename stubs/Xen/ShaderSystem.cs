// Stand-in for Xen 1.x (no real library available): the shader system the generated shader classes bind against; no shader runs.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xen.Graphics.State;

namespace Xen.Graphics.ShaderSystem
{
    /// <summary>
    /// Interfaces and base types that shader classes bind against, with nothing sent to a device.
    /// BaseShader leaves binding and the constant hashes abstract, and each SetAttribute,
    /// SetTexture and SetSamplerState overload returns false unless a subclass overrides it.
    /// ConstantArray stores Vector4 registers. Its Matrix4Transpose, Matrix3Transpose and Vector4
    /// accessors remember a register and return the array itself, so the Set that follows writes
    /// there, one matrix column per register; another accessor call before that Set moves the
    /// target. Vector4Array copies values into its array from its offset, no more than its length.
    /// </summary>
    public interface IShaderSystem
    {
        int DeviceUniqueIndex { get; }

        int Begin(IShader shader, int pixelShaderSamplersUsed, int vertexShaderSamplersUsed, out bool typeChanged, out bool instanceChanged);
        void CreateShaders(out VertexShader vertexShader, out PixelShader pixelShader, byte[] vShaderBytes, byte[] pShaderBytes, int vsInstructionCount, int psInstructionCount, int vsPreShaderInstructionCount, int psPreShaderInstructionCount);
        void SetShaders(VertexShader vertexShader, PixelShader pixelShader);
        void SetShaderConstants(Vector4[] vertexShaderConstants, Vector4[] pixelShaderConstants);
        int GetNameUniqueID(string name);
        void SetPixelShaderSampler(int index, Texture texture, TextureSamplerState state);
        void SetWorldMatrix(Constants.IValue<Matrix> value, ref int changeIndex);
        void SetViewProjectionMatrix(Constants.IValue<Matrix> value, ref int changeIndex);
        void SetWorldViewProjectionMatrix(Constants.IValue<Matrix> value, ref int changeIndex);
        void SetViewPointVector4(Constants.IValue<Vector4> value, ref int changeIndex);
    }

    /// <summary>
    /// Base of the generated shader classes.
    /// </summary>
    public abstract class BaseShader : IShader
    {
        protected bool owner = true;

        public abstract void Bind(IShaderSystem state);
        protected abstract bool Changed();
        protected abstract void WarmShader(IShaderSystem state);
        protected abstract int GetVertexInputCount();
        protected abstract int[] GetShaderConstantHash(bool ps);

        protected virtual bool SetAttribute(IShaderSystem state, int name_uid, float value) => false;
        protected virtual bool SetAttribute(IShaderSystem state, int name_uid, ref Vector3 value) => false;
        protected virtual bool SetAttribute(IShaderSystem state, int name_uid, ref Vector4 value) => false;
        protected virtual bool SetAttribute(IShaderSystem state, int name_uid, Vector4[] value) => false;
        protected virtual bool SetTexture(IShaderSystem state, int name_uid, Texture2D texture) => false;
        protected virtual bool SetSamplerState(IShaderSystem state, int name_uid, TextureSamplerState sampler) => false;
    }
}

namespace Xen.Graphics.ShaderSystem.Constants
{
    public interface IValue<T> where T : struct
    {
        void Set(ref T value);
    }

    public interface IArray<T>
    {
        void SetArray(T[] values);
    }

    /// <summary>
    /// Shader constant registers; writes out of range are dropped.
    /// </summary>
    public sealed class ConstantArray : IValue<Matrix>, IValue<Vector4>
    {
        public readonly Vector4[] array;
        public bool change;
        private int m_Index;
        private int m_Rows;

        public ConstantArray(int length)
        {
            array = new Vector4[length];
        }

        public static class ArrayUtils
        {
            /// <summary>
            /// Run-length decoding: a byte n below 128 is followed by n literal bytes, n from 128 up by one byte
            /// repeated n - 128 times. Truncated input ends the output early.
            /// </summary>
            public static byte[] SimpleDecompress(params byte[] data)
            {
                List<byte> output = new List<byte>();
                for (int i = 0; data != null && i < data.Length; i++)
                {
                    int n = data[i] & 127;
                    if (data[i] < 128)
                    {
                        for (; n > 0 && i + 1 < data.Length; n--)
                        {
                            output.Add(data[++i]);
                        }
                    }
                    else if (i + 1 < data.Length)
                    {
                        output.AddRange(Enumerable.Repeat(data[++i], n));
                    }
                }
                return output.ToArray();
            }
        }

        // The accessors return this array with the register remembered; Set writes there.
        public IValue<Matrix> Matrix4Transpose(int index) { m_Index = index; m_Rows = 4; return this; }
        public IValue<Matrix> Matrix3Transpose(int index) { m_Index = index; m_Rows = 3; return this; }
        public IValue<Vector4> Vector4(int index) { m_Index = index; return this; }

        void IValue<Matrix>.Set(ref Matrix value)
        {
            Put(m_Index, new Vector4(value.M11, value.M21, value.M31, value.M41));
            Put(m_Index + 1, new Vector4(value.M12, value.M22, value.M32, value.M42));
            Put(m_Index + 2, new Vector4(value.M13, value.M23, value.M33, value.M43));
            if (m_Rows == 4)
            {
                Put(m_Index + 3, new Vector4(value.M14, value.M24, value.M34, value.M44));
            }
        }

        void IValue<Vector4>.Set(ref Vector4 value) { Put(m_Index, value); }

        public void SetVector4(int index, ref Vector4 value) { Put(index, value); }
        public void SetVector3(int index, ref Vector3 value) { Put(index, new Vector4(value.X, value.Y, value.Z, 1)); }
        public void SetSingle(int index, ref float value) { Put(index, new Vector4(value, 0, 0, 0)); }

        public void Set(int reg, params float[] value)
        {
            for (int i = 0; i + 3 < value.Length; i += 4)
            {
                Put(reg + i / 4, new Vector4(value[i], value[i + 1], value[i + 2], value[i + 3]));
            }
        }

        internal void Put(int index, Vector4 value)
        {
            if (index >= 0 && index < array.Length)
            {
                array[index] = value;
                change = true;
            }
        }
    }

    public sealed class Vector4Array : IArray<Vector4>
    {
        private readonly ConstantArray m_Array;
        private readonly int m_Index;
        private readonly int m_Length;

        public Vector4Array(ConstantArray array, int index, int length)
        {
            m_Array = array;
            m_Index = index;
            m_Length = length;
        }

        public void SetArray(Vector4[] values)
        {
            for (int i = 0; values != null && i < Math.Min(values.Length, m_Length); i++)
            {
                m_Array.Put(m_Index + i, values[i]);
            }
        }
    }
}
