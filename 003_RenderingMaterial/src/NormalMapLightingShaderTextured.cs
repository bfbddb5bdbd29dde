/*
 * Gives the 12-light base class a textured vertex and pixel shader pair; constants, samplers and
 * the per-draw Bind stay in the base. When the overridden LastDeviceIndex shows that this pair
 * belongs to another device, Bind calls the overridden WarmShader. That rebuilds the pair after
 * warming the base, and SetShaders installs it. The shader objects and device index are static and
 * shared by all instances.
 */
namespace Rendering.Material {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xen.Graphics.ShaderSystem.CustomTool.dll", "235bc968-8b6d-4f7e-8ee6-0cac65e111f1")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()] internal sealed class NormalMapLightingShaderTextured : NormalMapLightingShader {
        
        /// <summary>
        /// Device index of this class's pair, apart from the base gd.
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
        
        private static readonly byte[] vsb = Rendering.Material.pool5CAE2608500D4790975E98926315799B.item14;
        
        /// <summary>
        /// Reads the same item12 pixel entry as the base class, so the two pairs differ only in
        /// their vertex bytes.
        /// </summary>
        private static readonly byte[] psb = Rendering.Material.pool5CAE2608500D4790975E98926315799B.item12;
        
        protected override int LastDeviceIndex {
            get {
                return Rendering.Material.NormalMapLightingShaderTextured.gd;
            }
        }

        /// <summary>
        /// Leaves at once on the same device. Otherwise it warms the base, stores gd, disposes the
        /// old pair and builds a new one from vsb and psb.
        /// </summary>
        protected override void WarmShader(Xen.Graphics.ShaderSystem.IShaderSystem state) {
            if ((Rendering.Material.NormalMapLightingShaderTextured.gd == state.DeviceUniqueIndex)) {
                return;
            }
            base.WarmShader(state);
            Rendering.Material.NormalMapLightingShaderTextured.gd = state.DeviceUniqueIndex;
            if ((Rendering.Material.NormalMapLightingShaderTextured.vs != null)) {
                Rendering.Material.NormalMapLightingShaderTextured.vs.Dispose();
            }
            if ((Rendering.Material.NormalMapLightingShaderTextured.ps != null)) {
                Rendering.Material.NormalMapLightingShaderTextured.ps.Dispose();
            }
            // Passes 105, like the Coloured variant, with 9 in the next slot as the other item12
            // users do.
            state.CreateShaders(out Rendering.Material.NormalMapLightingShaderTextured.vs, out Rendering.Material.NormalMapLightingShaderTextured.ps, Rendering.Material.NormalMapLightingShaderTextured.vsb, Rendering.Material.NormalMapLightingShaderTextured.psb, 105, 9, 0, 0);
        }

        /// <summary>
        /// One fewer input than the base class.
        /// </summary>
        protected override int GetVertexInputCount() {
            return 7;
        }

        /// <summary>
        /// Installs this pair whenever the base Bind decides shaders must be set.
        /// </summary>
        protected override void SetShaders(Xen.Graphics.ShaderSystem.IShaderSystem state) {
            state.SetShaders(Rendering.Material.NormalMapLightingShaderTextured.vs, Rendering.Material.NormalMapLightingShaderTextured.ps);
        }
    }
}
