/*
 * Checks that the NonLinearDepthOutRgBlend shader hands its blend matrices to the shader system as
 * vertex constants when it is bound. A recorder stands in for the shader system. It stubs every
 * call and keeps only the two arrays given to SetShaderConstants, so the test can read them after
 * Bind. The test builds one bone's rows, sets them on the shader, binds it to the recorder and
 * compares the recorded vertex registers.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xen.Ex.Shaders;
using Xen.Graphics;
using Xen.Graphics.ShaderSystem;
using Xen.Graphics.ShaderSystem.Constants;
using Xen.Graphics.State;
using Xunit;

namespace DyedWorld.Tests
{
    public class RenderingMaterialTests
    {
        /// <summary>
        /// Shader system that only records the constants a shader hands over.
        /// </summary>
        private sealed class ConstantsRecorder : IShaderSystem
        {
            /// <summary>
            /// Holds the array reference exactly as SetShaderConstants received it, so the
            /// assertions read what Bind passed.
            /// </summary>
            public Vector4[] Vertex;
            public Vector4[] Pixel;
            public int DeviceUniqueIndex => 1;
            /// <summary>
            /// Always reports that neither the shader type nor the instance changed.
            /// </summary>
            public int Begin(IShader shader, int psSamplers, int vsSamplers, out bool typeChanged, out bool instanceChanged) { typeChanged = instanceChanged = false; return 1; }
            public void CreateShaders(out VertexShader vs, out PixelShader ps, byte[] vsb, byte[] psb, int vsi, int psi, int vsp, int psp) { vs = null; ps = null; }
            public void SetShaders(VertexShader vs, PixelShader ps) { }
            /// <summary>
            /// Stores both references without copying; a null argument stays null, which the pixel
            /// assertion relies on.
            /// </summary>
            public void SetShaderConstants(Vector4[] vs, Vector4[] ps) { Vertex = vs; Pixel = ps; }
            public int GetNameUniqueID(string name) => 0;
            public void SetPixelShaderSampler(int index, Texture texture, TextureSamplerState state) { }
            public void SetWorldMatrix(IValue<Matrix> value, ref int changeIndex) { }
            public void SetViewProjectionMatrix(IValue<Matrix> value, ref int changeIndex) { }
            public void SetWorldViewProjectionMatrix(IValue<Matrix> value, ref int changeIndex) { }
            public void SetViewPointVector4(IValue<Vector4> value, ref int changeIndex) { }
        }

        [Fact]
        public void PublicShaderHandsOverItsBlendMatrices()
        {
            // One bone as the vertex shader reads it: three transposed rows, from register 12 on.
            Matrix bone = Matrix.CreateTranslation(1, 2, 3);
            // For a translation of (1, 2, 3) the offsets sit in M41..M43, so the rows are
            // (1,0,0,1), (0,1,0,2) and (0,0,1,3).
            Vector4[] rows =
            {
                new Vector4(bone.M11, bone.M21, bone.M31, bone.M41),
                new Vector4(bone.M12, bone.M22, bone.M32, bone.M42),
                new Vector4(bone.M13, bone.M23, bone.M33, bone.M43),
            };
            NonLinearDepthOutRgBlend shader = new NonLinearDepthOutRgBlend();
            shader.SetBlendMatrices(rows);
            ConstantsRecorder system = new ConstantsRecorder();

            shader.Bind(system);

            // The range 12..15 excludes 15, so it compares registers 12, 13 and 14 with the three
            // rows.
            Assert.Equal(rows, system.Vertex[12..15]);
            // This shader is expected to pass no pixel constants at all.
            Assert.Null(system.Pixel);
        }
    }
}
