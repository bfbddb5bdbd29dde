/*
 * Replaces the large-light base class's shader pair with a textured one, while the base keeps
 * handling constants, samplers and the per-draw Bind. On a device change the base Bind sees a
 * mismatch through the overridden LastDeviceIndex and calls this WarmShader, which warms the base
 * first and then rebuilds this pair. It then installs the pair through SetShaders. The shader
 * objects and device index are static and shared by all instances.
 */
namespace Rendering.Material {
    
    
    /// <summary>
    /// Textured variant of LargeNormalMapLightingShader with its own compiled pair and device
    /// index, taking 7 vertex inputs.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xen.Graphics.ShaderSystem.CustomTool.dll", "235bc968-8b6d-4f7e-8ee6-0cac65e111f1")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()] internal sealed class LargeLightingShaderTextured : LargeNormalMapLightingShader {
        
        /// <summary>
        /// Device index for this class's own pair, separate from the base gd. Bind compares against
        /// this value through LastDeviceIndex.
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
        
        /// <summary>
        /// The pixel bytes come from the same pool entry, item12, as the base class and the other
        /// textured variants; only the vertex bytes differ.
        /// </summary>
        private static readonly byte[] vsb = Rendering.Material.pool5CAE2608500D4790975E98926315799B.item13;
        
        private static readonly byte[] psb = Rendering.Material.pool5CAE2608500D4790975E98926315799B.item12;
        
        protected override int LastDeviceIndex {
            get {
                return Rendering.Material.LargeLightingShaderTextured.gd;
            }
        }

        /// <summary>
        /// Returns at once when the pair already matches the device. Otherwise base.WarmShader
        /// resolves the shared ids, and then the old pair is disposed before CreateShaders
        /// overwrites the fields.
        /// </summary>
        protected override void WarmShader(Xen.Graphics.ShaderSystem.IShaderSystem state) {
            if ((Rendering.Material.LargeLightingShaderTextured.gd == state.DeviceUniqueIndex)) {
                return;
            }
            base.WarmShader(state);
            Rendering.Material.LargeLightingShaderTextured.gd = state.DeviceUniqueIndex;
            if ((Rendering.Material.LargeLightingShaderTextured.vs != null)) {
                Rendering.Material.LargeLightingShaderTextured.vs.Dispose();
            }
            if ((Rendering.Material.LargeLightingShaderTextured.ps != null)) {
                Rendering.Material.LargeLightingShaderTextured.ps.Dispose();
            }
            // Passes 62 like LargeLightingShaderColoured, but 9 rather than 1 in the next slot, as
            // the other item12 users do.
            state.CreateShaders(out Rendering.Material.LargeLightingShaderTextured.vs, out Rendering.Material.LargeLightingShaderTextured.ps, Rendering.Material.LargeLightingShaderTextured.vsb, Rendering.Material.LargeLightingShaderTextured.psb, 62, 9, 0, 0);
        }

        protected override int GetVertexInputCount() {
            return 7;
        }

        /// <summary>
        /// Installs this class's static pair in place of the base pair whenever the base Bind
        /// decides the shaders must be set.
        /// </summary>
        protected override void SetShaders(Xen.Graphics.ShaderSystem.IShaderSystem state) {
            state.SetShaders(Rendering.Material.LargeLightingShaderTextured.vs, Rendering.Material.LargeLightingShaderTextured.ps);
        }
    }
}
