/*
 * Provides a third shader variant for the normal-mapped lighting base. It builds its vertex shader
 * from MaterialPool.item18 and reuses the pixel shader bytes from MaterialPool.item7. The compiled
 * pair is static and shared by all instances, and it is replaced only when WarmShader sees a
 * device index different from gd.
 */
using Xen.Graphics.ShaderSystem;

namespace Rendering.Material {

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xen.Graphics.ShaderSystem.CustomTool.dll", "235bc968-8b6d-4f7e-8ee6-0cac65e111f1")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    internal sealed class BasicShaderThree : NormalMappedLightingShaderBase {

        /// <summary>
        /// Records the device index of the last build. LastDeviceIndex reports it to the base
        /// class.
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

        private static readonly byte[] vsb = global::Rendering.Material.MaterialPool.item18;

        private static readonly byte[] psb = global::Rendering.Material.MaterialPool.item7;

        protected override int LastDeviceIndex {
            get {
                return gd;
            }
        }

        /// <summary>
        /// When the device differs, the base warm-up runs first, then gd is updated. The old pair
        /// is then disposed so that CreateShaders can replace both static fields.
        /// </summary>
        protected override void WarmShader(global::Xen.Graphics.ShaderSystem.IShaderSystem state) {
            if ((gd == state.DeviceUniqueIndex)) {
                return;
            }
            base.WarmShader(state);
            gd = state.DeviceUniqueIndex;
            if ((vs != null)) {
                vs.Dispose();
            }
            if ((ps != null)) {
                ps.Dispose();
            }
            state.CreateShaders(out vs, out ps, vsb, psb, 114, 1, 0, 0);
        }

        /// <summary>
        /// Reports five vertex inputs, the same count as the other BasicShader variants.
        /// </summary>
        protected override int GetVertexInputCount() {
            return 5;
        }

        protected override void SetShaders(global::Xen.Graphics.ShaderSystem.IShaderSystem state) {
            state.SetShaders(vs, ps);
        }
    }
}
