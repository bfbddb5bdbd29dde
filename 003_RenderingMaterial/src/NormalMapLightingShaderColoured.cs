/*
 * Installs a vertex-colour shader pair over the 12-light base class, which keeps doing the
 * constant uploads, sampler binding and per-draw Bind. The base Bind spots a device change through
 * the overridden LastDeviceIndex and calls this WarmShader, which warms the base before rebuilding
 * this pair. The overridden SetShaders then makes the state use this pair. The shader objects and
 * the device index are static, so one pair serves all instances per device.
 */
namespace Rendering.Material {
    
    
    /// <summary>
    /// Vertex-colour normal-map variant with its own shader pair and device index. It takes 7
    /// vertex inputs and reuses the base constants and samplers.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xen.Graphics.ShaderSystem.CustomTool.dll", "235bc968-8b6d-4f7e-8ee6-0cac65e111f1")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()] internal sealed class NormalMapLightingShaderColoured : NormalMapLightingShader {
        
        /// <summary>
        /// Device index this pair was built for. It is independent of the base gd, so each pair is
        /// rebuilt separately.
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
        
        private static readonly byte[] vsb = Rendering.Material.pool5CAE2608500D4790975E98926315799B.item18;
        
        /// <summary>
        /// item7 pixel bytes, shared with the Basic and other Coloured variants rather than the
        /// textured item12.
        /// </summary>
        private static readonly byte[] psb = Rendering.Material.pool5CAE2608500D4790975E98926315799B.item7;
        
        protected override int LastDeviceIndex {
            get {
                return Rendering.Material.NormalMapLightingShaderColoured.gd;
            }
        }

        /// <summary>
        /// Returns early on the same device. Otherwise the base is warmed first, gd is recorded,
        /// and the old pair is released before a new one is created.
        /// </summary>
        protected override void WarmShader(Xen.Graphics.ShaderSystem.IShaderSystem state) {
            if ((Rendering.Material.NormalMapLightingShaderColoured.gd == state.DeviceUniqueIndex)) {
                return;
            }
            base.WarmShader(state);
            Rendering.Material.NormalMapLightingShaderColoured.gd = state.DeviceUniqueIndex;
            if ((Rendering.Material.NormalMapLightingShaderColoured.vs != null)) {
                Rendering.Material.NormalMapLightingShaderColoured.vs.Dispose();
            }
            if ((Rendering.Material.NormalMapLightingShaderColoured.ps != null)) {
                Rendering.Material.NormalMapLightingShaderColoured.ps.Dispose();
            }
            // Passes 105, like NormalMapLightingShaderTextured, but with 1 instead of 9 in the
            // next slot.
            state.CreateShaders(out Rendering.Material.NormalMapLightingShaderColoured.vs, out Rendering.Material.NormalMapLightingShaderColoured.ps, Rendering.Material.NormalMapLightingShaderColoured.vsb, Rendering.Material.NormalMapLightingShaderColoured.psb, 105, 1, 0, 0);
        }

        protected override int GetVertexInputCount() {
            return 7;
        }

        /// <summary>
        /// Called from the base Bind when shaders must be set and this instance is the owner.
        /// </summary>
        protected override void SetShaders(Xen.Graphics.ShaderSystem.IShaderSystem state) {
            state.SetShaders(Rendering.Material.NormalMapLightingShaderColoured.vs, Rendering.Material.NormalMapLightingShaderColoured.ps);
        }
    }
}
