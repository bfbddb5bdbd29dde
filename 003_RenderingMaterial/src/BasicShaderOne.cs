/*
 * Provides one shader variant for the normal-mapped lighting base by pairing a vertex shader built
 * from MaterialPool.item17 with the pixel shader from MaterialPool.item7. The pair is kept in
 * static fields, so all instances share it. WarmShader rebuilds the pair only when the device's
 * unique index differs from the one recorded in gd.
 */
using Xen.Graphics.ShaderSystem;

namespace Rendering.Material {

    [global::System.Diagnostics.DebuggerStepThrough()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xen.Graphics.ShaderSystem.CustomTool.dll", "235bc968-8b6d-4f7e-8ee6-0cac65e111f1")]
    internal sealed class BasicShaderOne : NormalMappedLightingShaderBase {

        /// <summary>
        /// Holds the device index that the static shader pair was last built for. LastDeviceIndex
        /// passes it to the base class.
        /// </summary>
        private static int gd;

        private static global::Microsoft.Xna.Framework.Graphics.VertexShader vs;

        private static global::Microsoft.Xna.Framework.Graphics.PixelShader ps;

        private static readonly int[] vin = new int[] {
                0,
                1,
                2,
                3,
                10,
                0,
                0,
                0,
                0,
                0};

        private static readonly byte[] vsb = global::Rendering.Material.MaterialPool.item17;

        private static readonly byte[] psb = global::Rendering.Material.MaterialPool.item7;

        protected override int LastDeviceIndex {
            get {
                return gd;
            }
        }

        /// <summary>
        /// The base warm-up runs before gd is updated. The previous pair is disposed before
        /// CreateShaders overwrites both static fields through its out parameters.
        /// </summary>
        protected override void WarmShader(global::Xen.Graphics.ShaderSystem.IShaderSystem state) {
            if ((gd == state.DeviceUniqueIndex)) {
                return;
            }
            base.WarmShader(state);
            gd = state.DeviceUniqueIndex;
            // Both fields are null before the first build, which is why each one is checked before
            // Dispose.
            if ((vs != null)) {
                vs.Dispose();
            }
            if ((ps != null)) {
                ps.Dispose();
            }
            state.CreateShaders(out vs, out ps, vsb, psb, 71, 1, 0, 0);
        }

        protected override int GetVertexInputCount() {
            // Five vertex inputs, the five usages at the start of vin.
            return 5;
        }

        protected override void SetShaders(global::Xen.Graphics.ShaderSystem.IShaderSystem state) {
            state.SetShaders(vs, ps);
        }
    }
}
