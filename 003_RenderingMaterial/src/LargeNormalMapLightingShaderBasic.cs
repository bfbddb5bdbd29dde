/*
 * Pairs the large-light base class with its own vertex and pixel shader, reusing every constant,
 * sampler and Bind step from the base. The base Bind checks the overridden LastDeviceIndex, calls
 * the overridden WarmShader on a device change and installs the pair through the overridden
 * SetShaders. Both the pair and its device index are static and shared by every instance.
 */
namespace Rendering.Material {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xen.Graphics.ShaderSystem.CustomTool.dll", "235bc968-8b6d-4f7e-8ee6-0cac65e111f1")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()] internal sealed class LargeNormalMapLightingShaderBasic : LargeNormalMapLightingShader {
        
        /// <summary>
        /// Device index for this variant's pair, kept apart from the base gd so that each pair is
        /// rebuilt on its own.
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
        
        private static readonly byte[] vsb = Rendering.Material.pool5CAE2608500D4790975E98926315799B.item10;
        
        private static readonly byte[] psb = Rendering.Material.pool5CAE2608500D4790975E98926315799B.item7;
        
        protected override int LastDeviceIndex {
            get {
                return Rendering.Material.LargeNormalMapLightingShaderBasic.gd;
            }
        }

        /// <summary>
        /// Calls base.WarmShader first so the name ids used by the attribute, sampler and texture
        /// overloads are resolved for this device. It then records gd, disposes the previous
        /// device's pair and builds this one.
        /// </summary>
        protected override void WarmShader(Xen.Graphics.ShaderSystem.IShaderSystem state) {
            if ((Rendering.Material.LargeNormalMapLightingShaderBasic.gd == state.DeviceUniqueIndex)) {
                return;
            }
            base.WarmShader(state);
            Rendering.Material.LargeNormalMapLightingShaderBasic.gd = state.DeviceUniqueIndex;
            if ((Rendering.Material.LargeNormalMapLightingShaderBasic.vs != null)) {
                Rendering.Material.LargeNormalMapLightingShaderBasic.vs.Dispose();
            }
            if ((Rendering.Material.LargeNormalMapLightingShaderBasic.ps != null)) {
                Rendering.Material.LargeNormalMapLightingShaderBasic.ps.Dispose();
            }
            // Uses the item7 pixel bytes and passes 1 after 170, as the Coloured variants do,
            // instead of the textured 9.
            state.CreateShaders(out Rendering.Material.LargeNormalMapLightingShaderBasic.vs, out Rendering.Material.LargeNormalMapLightingShaderBasic.ps, Rendering.Material.LargeNormalMapLightingShaderBasic.vsb, Rendering.Material.LargeNormalMapLightingShaderBasic.psb, 170, 1, 0, 0);
        }

        /// <summary>
        /// Two fewer than the base's 8 inputs.
        /// </summary>
        protected override int GetVertexInputCount() {
            return 6;
        }

        /// <summary>
        /// The base Bind uses this in place of the base pair.
        /// </summary>
        protected override void SetShaders(Xen.Graphics.ShaderSystem.IShaderSystem state) {
            state.SetShaders(Rendering.Material.LargeNormalMapLightingShaderBasic.vs, Rendering.Material.LargeNormalMapLightingShaderBasic.ps);
        }
    }
}
