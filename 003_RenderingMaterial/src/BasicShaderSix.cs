/*
 * Provides another shader variant for the normal-mapped lighting base. It pairs a vertex shader
 * from MaterialPool.item19 with the pixel shader from MaterialPool.item7, which holds the same
 * pixel bytes that BasicShaderOne uses. Both shaders sit in static fields shared by every
 * instance, and WarmShader recreates them only when the device's unique index changes.
 */
using Xen.Graphics.ShaderSystem;

namespace Rendering.Material {

    [global::System.Diagnostics.DebuggerStepThrough()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xen.Graphics.ShaderSystem.CustomTool.dll", "235bc968-8b6d-4f7e-8ee6-0cac65e111f1")]
    internal sealed class BasicShaderSix : NormalMappedLightingShaderBase {

        /// <summary>
        /// Holds the device index that the shared pair was built for. LastDeviceIndex exposes it to
        /// the base class.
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

        private static readonly byte[] vsb = global::Rendering.Material.MaterialPool.item19;

        private static readonly byte[] psb = global::Rendering.Material.MaterialPool.item7;

        protected override int LastDeviceIndex {
            get {
                return gd;
            }
        }

        /// <summary>
        /// Returns at once for a device it has already warmed. Otherwise the base warm-up runs, the
        /// new index is recorded, and any old shaders are disposed before the pair is rebuilt from
        /// vsb and psb.
        /// </summary>
        protected override void WarmShader(global::Xen.Graphics.ShaderSystem.IShaderSystem state) {
            if ((gd == state.DeviceUniqueIndex)) {
                return;
            }
            base.WarmShader(state);
            gd = state.DeviceUniqueIndex;
            // The static fields stay null until the first build, so each one is checked before it
            // is disposed.
            if ((vs != null)) {
                vs.Dispose();
            }
            if ((ps != null)) {
                ps.Dispose();
            }
            state.CreateShaders(out vs, out ps, vsb, psb, 180, 1, 0, 0);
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
