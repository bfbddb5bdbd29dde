/*
 * Gives the large-light base class a textured vertex and pixel shader pair, leaving constant
 * registers, samplers and the per-draw Bind in the base. When Bind finds, through the overridden
 * LastDeviceIndex, that this pair was built for another device, the overridden WarmShader rebuilds
 * it after warming the base. SetShaders then installs it. The pair and its device index are static
 * and shared by all instances.
 */
namespace Rendering.Material {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xen.Graphics.ShaderSystem.CustomTool.dll", "235bc968-8b6d-4f7e-8ee6-0cac65e111f1")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()] internal sealed class LargeNormalMapLightingShaderTextured : LargeNormalMapLightingShader {
        
        /// <summary>
        /// Device index this variant's pair was built for, separate from the base gd.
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
        
        private static readonly byte[] vsb = Rendering.Material.pool5CAE2608500D4790975E98926315799B.item15;
        
        /// <summary>
        /// The pixel bytes read the same pool entry, item12, as the base class, so the two pairs
        /// differ only in their vertex bytes.
        /// </summary>
        private static readonly byte[] psb = Rendering.Material.pool5CAE2608500D4790975E98926315799B.item12;
        
        protected override int LastDeviceIndex {
            get {
                return Rendering.Material.LargeNormalMapLightingShaderTextured.gd;
            }
        }

        /// <summary>
        /// Returns early on the same device. Otherwise it warms the base, records gd, releases the
        /// old pair and creates a new one.
        /// </summary>
        protected override void WarmShader(Xen.Graphics.ShaderSystem.IShaderSystem state) {
            if ((Rendering.Material.LargeNormalMapLightingShaderTextured.gd == state.DeviceUniqueIndex)) {
                return;
            }
            base.WarmShader(state);
            Rendering.Material.LargeNormalMapLightingShaderTextured.gd = state.DeviceUniqueIndex;
            if ((Rendering.Material.LargeNormalMapLightingShaderTextured.vs != null)) {
                Rendering.Material.LargeNormalMapLightingShaderTextured.vs.Dispose();
            }
            if ((Rendering.Material.LargeNormalMapLightingShaderTextured.ps != null)) {
                Rendering.Material.LargeNormalMapLightingShaderTextured.ps.Dispose();
            }
            // Passes 171 where the base passes 172 and the Basic variant 170, with 9 in the next
            // slot as the other item12 users do.
            state.CreateShaders(out Rendering.Material.LargeNormalMapLightingShaderTextured.vs, out Rendering.Material.LargeNormalMapLightingShaderTextured.ps, Rendering.Material.LargeNormalMapLightingShaderTextured.vsb, Rendering.Material.LargeNormalMapLightingShaderTextured.psb, 171, 9, 0, 0);
        }

        /// <summary>
        /// One fewer input than the base class.
        /// </summary>
        protected override int GetVertexInputCount() {
            return 7;
        }

        /// <summary>
        /// Called from the base Bind only when shaders must be set and this instance is the owner.
        /// </summary>
        protected override void SetShaders(Xen.Graphics.ShaderSystem.IShaderSystem state) {
            state.SetShaders(Rendering.Material.LargeNormalMapLightingShaderTextured.vs, Rendering.Material.LargeNormalMapLightingShaderTextured.ps);
        }
    }
}
