/*
 * Pairs the 12-light base class with its own vertex and pixel shader, leaving every register,
 * sampler and Bind step to the base. The base Bind checks the overridden LastDeviceIndex, calls
 * the overridden WarmShader on a device change and installs this pair through the overridden
 * SetShaders. The pair and its device index are static and shared across all instances.
 */
namespace Rendering.Material {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xen.Graphics.ShaderSystem.CustomTool.dll", "235bc968-8b6d-4f7e-8ee6-0cac65e111f1")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()] internal sealed class NormalMapLightingShaderBasic : NormalMapLightingShader {
        
        /// <summary>
        /// Device index for this pair, tracked apart from the base gd.
        /// </summary>
        private static int gd;
        
        private static readonly int[] vin = new int[] {
                0,
                0,
                0,
                0,
                0,
                3,
                0,
                12,
                13,
                14,
                15,
                0};
        
        private static Microsoft.Xna.Framework.Graphics.VertexShader vs;
        
        private static Microsoft.Xna.Framework.Graphics.PixelShader ps;
        
        private static readonly byte[] vsb = Rendering.Material.pool5CAE2608500D4790975E98926315799B.item9;
        
        private static readonly byte[] psb = Rendering.Material.pool5CAE2608500D4790975E98926315799B.item7;
        
        protected override int LastDeviceIndex {
            get {
                return Rendering.Material.NormalMapLightingShaderBasic.gd;
            }
        }

        /// <summary>
        /// Warms the base first so the shared name ids are resolved for this device. It then
        /// records gd, disposes the previous device's pair and creates this one.
        /// </summary>
        protected override void WarmShader(Xen.Graphics.ShaderSystem.IShaderSystem state) {
            if ((Rendering.Material.NormalMapLightingShaderBasic.gd == state.DeviceUniqueIndex)) {
                return;
            }
            base.WarmShader(state);
            Rendering.Material.NormalMapLightingShaderBasic.gd = state.DeviceUniqueIndex;
            if ((Rendering.Material.NormalMapLightingShaderBasic.vs != null)) {
                Rendering.Material.NormalMapLightingShaderBasic.vs.Dispose();
            }
            if ((Rendering.Material.NormalMapLightingShaderBasic.ps != null)) {
                Rendering.Material.NormalMapLightingShaderBasic.ps.Dispose();
            }
            // Uses the item7 pixel bytes with 1 after 104, as the Coloured variants do, rather
            // than the 9 of the textured ones.
            state.CreateShaders(out Rendering.Material.NormalMapLightingShaderBasic.vs, out Rendering.Material.NormalMapLightingShaderBasic.ps, Rendering.Material.NormalMapLightingShaderBasic.vsb, Rendering.Material.NormalMapLightingShaderBasic.psb, 104, 1, 0, 0);
        }

        /// <summary>
        /// Two fewer inputs than the base's 8.
        /// </summary>
        protected override int GetVertexInputCount() {
            return 6;
        }

        /// <summary>
        /// The base Bind calls this instead of installing the base pair.
        /// </summary>
        protected override void SetShaders(Xen.Graphics.ShaderSystem.IShaderSystem state) {
            state.SetShaders(Rendering.Material.NormalMapLightingShaderBasic.vs, Rendering.Material.NormalMapLightingShaderBasic.ps);
        }
    }
}
