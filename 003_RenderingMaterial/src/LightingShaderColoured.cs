/*
 * Installs a vertex-colour shader pair on top of the 12-light base class, reusing its registers,
 * sampler tracking and Bind. The base Bind compares the device against the overridden
 * LastDeviceIndex, calls the overridden WarmShader on a mismatch and installs this pair through
 * SetShaders. The shader objects and the device index are static, so all instances share one pair
 * per device.
 */
namespace Rendering.Material {
    
    
    /// <summary>
    /// Vertex-colour twin of LightingShaderTextured: its vertex input table uses 10 in place of
    /// 5 and its shader pair differs; it takes 7 inputs.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xen.Graphics.ShaderSystem.CustomTool.dll", "235bc968-8b6d-4f7e-8ee6-0cac65e111f1")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()] internal sealed class LightingShaderColoured : NormalMapLightingShader {
        
        /// <summary>
        /// Device index for this variant's pair, separate from the base gd, so each pair is rebuilt
        /// on its own schedule.
        /// </summary>
        private static int gd;
        
        private static readonly int[] vin = new int[] {
                0,
                0,
                0,
                0,
                0,
                3,
                10,
                0,
                12,
                13,
                14,
                15,
                0,
                0};
        
        private static Microsoft.Xna.Framework.Graphics.VertexShader vs;
        
        private static Microsoft.Xna.Framework.Graphics.PixelShader ps;
        
        private static readonly byte[] vsb = Rendering.Material.pool5CAE2608500D4790975E98926315799B.item16;
        
        /// <summary>
        /// Pixel bytes are item7, as in the other Coloured and Basic variants, rather than the
        /// item12 that the textured ones use.
        /// </summary>
        private static readonly byte[] psb = Rendering.Material.pool5CAE2608500D4790975E98926315799B.item7;
        
        protected override int LastDeviceIndex {
            get {
                return Rendering.Material.LightingShaderColoured.gd;
            }
        }

        /// <summary>
        /// Warms the base first so the shared name ids match the device, then records gd, disposes
        /// any pair from an earlier device and creates this one from vsb and psb.
        /// </summary>
        protected override void WarmShader(Xen.Graphics.ShaderSystem.IShaderSystem state) {
            if ((Rendering.Material.LightingShaderColoured.gd == state.DeviceUniqueIndex)) {
                return;
            }
            base.WarmShader(state);
            Rendering.Material.LightingShaderColoured.gd = state.DeviceUniqueIndex;
            if ((Rendering.Material.LightingShaderColoured.vs != null)) {
                Rendering.Material.LightingShaderColoured.vs.Dispose();
            }
            if ((Rendering.Material.LightingShaderColoured.ps != null)) {
                Rendering.Material.LightingShaderColoured.ps.Dispose();
            }
            // Passes 37 like LightingShaderTextured, but 1 instead of 9 in the next slot.
            state.CreateShaders(out Rendering.Material.LightingShaderColoured.vs, out Rendering.Material.LightingShaderColoured.ps, Rendering.Material.LightingShaderColoured.vsb, Rendering.Material.LightingShaderColoured.psb, 37, 1, 0, 0);
        }

        /// <summary>
        /// One fewer input than the base class.
        /// </summary>
        protected override int GetVertexInputCount() {
            return 7;
        }

        /// <summary>
        /// The base Bind uses this in place of the base pair.
        /// </summary>
        protected override void SetShaders(Xen.Graphics.ShaderSystem.IShaderSystem state) {
            state.SetShaders(Rendering.Material.LightingShaderColoured.vs, Rendering.Material.LightingShaderColoured.ps);
        }
    }
}
