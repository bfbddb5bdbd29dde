/*
 * Swaps a textured vertex and pixel shader pair into the 12-light base class, which keeps handling
 * constants, samplers and the per-draw Bind. On a device change the base Bind sees the mismatch
 * through the overridden LastDeviceIndex and calls this WarmShader. That call warms the base, then
 * rebuilds this pair, and SetShaders installs it. The shader objects and device index are static
 * and shared by every instance.
 */
namespace Rendering.Material {
    
    
    /// <summary>
    /// Textured variant of NormalMapLightingShader with its own shader pair and device index,
    /// taking 7 vertex inputs.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xen.Graphics.ShaderSystem.CustomTool.dll", "235bc968-8b6d-4f7e-8ee6-0cac65e111f1")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()] internal sealed class LightingShaderTextured : NormalMapLightingShader {
        
        /// <summary>
        /// Device index for this class's pair. The base Bind compares against it through
        /// LastDeviceIndex.
        /// </summary>
        private static int gd;
        
        private static readonly int[] vin = new int[] {
                0,
                0,
                0,
                0,
                0,
                3,
                5,
                0,
                12,
                13,
                14,
                15,
                0,
                0};
        
        private static Microsoft.Xna.Framework.Graphics.VertexShader vs;
        
        private static Microsoft.Xna.Framework.Graphics.PixelShader ps;
        
        private static readonly byte[] vsb = Rendering.Material.pool5CAE2608500D4790975E98926315799B.item11;
        
        /// <summary>
        /// Shares the item12 pixel entry with the base class; only the vertex bytes differ.
        /// </summary>
        private static readonly byte[] psb = Rendering.Material.pool5CAE2608500D4790975E98926315799B.item12;
        
        protected override int LastDeviceIndex {
            get {
                return Rendering.Material.LightingShaderTextured.gd;
            }
        }

        /// <summary>
        /// Returns at once on the same device. Otherwise base.WarmShader resolves the shared ids,
        /// and then the old pair is released before CreateShaders replaces it.
        /// </summary>
        protected override void WarmShader(Xen.Graphics.ShaderSystem.IShaderSystem state) {
            if ((Rendering.Material.LightingShaderTextured.gd == state.DeviceUniqueIndex)) {
                return;
            }
            base.WarmShader(state);
            Rendering.Material.LightingShaderTextured.gd = state.DeviceUniqueIndex;
            if ((Rendering.Material.LightingShaderTextured.vs != null)) {
                Rendering.Material.LightingShaderTextured.vs.Dispose();
            }
            if ((Rendering.Material.LightingShaderTextured.ps != null)) {
                Rendering.Material.LightingShaderTextured.ps.Dispose();
            }
            // Passes 37 like LightingShaderColoured, with 9 rather than 1 in the next slot, as the
            // other item12 users do.
            state.CreateShaders(out Rendering.Material.LightingShaderTextured.vs, out Rendering.Material.LightingShaderTextured.ps, Rendering.Material.LightingShaderTextured.vsb, Rendering.Material.LightingShaderTextured.psb, 37, 9, 0, 0);
        }

        protected override int GetVertexInputCount() {
            return 7;
        }

        /// <summary>
        /// Installs this pair whenever the base Bind decides shaders must be set.
        /// </summary>
        protected override void SetShaders(Xen.Graphics.ShaderSystem.IShaderSystem state) {
            state.SetShaders(Rendering.Material.LightingShaderTextured.vs, Rendering.Material.LightingShaderTextured.ps);
        }
    }
}
