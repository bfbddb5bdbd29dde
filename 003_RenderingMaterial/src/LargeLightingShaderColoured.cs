/*
 * Swaps a different vertex and pixel shader pair into the large-light base class, reusing all of
 * its constants, samplers and Bind logic. The base Bind checks the overridden LastDeviceIndex,
 * calls the overridden WarmShader when this pair was built for another device, and then installs
 * the pair through the overridden SetShaders. The pair and its device index are static, so every
 * instance shares one pair per device.
 */
namespace Rendering.Material {
    
    
    /// <summary>
    /// Vertex-colour variant of LargeNormalMapLightingShader with its own shader pair and device
    /// index, taking 7 vertex inputs.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xen.Graphics.ShaderSystem.CustomTool.dll", "235bc968-8b6d-4f7e-8ee6-0cac65e111f1")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()] internal sealed class LargeLightingShaderColoured : LargeNormalMapLightingShader {
        
        /// <summary>
        /// Device index this class's pair was last built for. It is kept apart from the base
        /// class's gd, so the base pair and this pair are rebuilt independently.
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
        
        private static readonly byte[] vsb = Rendering.Material.pool5CAE2608500D4790975E98926315799B.item17;
        
        private static readonly byte[] psb = Rendering.Material.pool5CAE2608500D4790975E98926315799B.item7;
        
        protected override int LastDeviceIndex {
            get {
                return Rendering.Material.LargeLightingShaderColoured.gd;
            }
        }

        /// <summary>
        /// Calls base.WarmShader first so the shared name ids and the base pair exist for this
        /// device. It then records gd, disposes any pair left from an earlier device and builds
        /// this class's pair from vsb and psb. The early return makes repeat calls on the same
        /// device do nothing.
        /// </summary>
        protected override void WarmShader(Xen.Graphics.ShaderSystem.IShaderSystem state) {
            if ((Rendering.Material.LargeLightingShaderColoured.gd == state.DeviceUniqueIndex)) {
                return;
            }
            base.WarmShader(state);
            Rendering.Material.LargeLightingShaderColoured.gd = state.DeviceUniqueIndex;
            if ((Rendering.Material.LargeLightingShaderColoured.vs != null)) {
                Rendering.Material.LargeLightingShaderColoured.vs.Dispose();
            }
            if ((Rendering.Material.LargeLightingShaderColoured.ps != null)) {
                Rendering.Material.LargeLightingShaderColoured.ps.Dispose();
            }
            // Passes 1 after 62, as the other variants that read pixel bytes from item7 do; the
            // textured variants pass 9 here.
            state.CreateShaders(out Rendering.Material.LargeLightingShaderColoured.vs, out Rendering.Material.LargeLightingShaderColoured.ps, Rendering.Material.LargeLightingShaderColoured.vsb, Rendering.Material.LargeLightingShaderColoured.psb, 62, 1, 0, 0);
        }

        /// <summary>
        /// One fewer input than the base class reports.
        /// </summary>
        protected override int GetVertexInputCount() {
            return 7;
        }

        /// <summary>
        /// The base Bind calls this only when the state reports a change and this instance is the
        /// owner.
        /// </summary>
        protected override void SetShaders(Xen.Graphics.ShaderSystem.IShaderSystem state) {
            state.SetShaders(Rendering.Material.LargeLightingShaderColoured.vs, Rendering.Material.LargeLightingShaderColoured.ps);
        }
    }
}
