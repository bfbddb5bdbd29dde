namespace Rendering.Material {
    
    
    /// <summary>
    /// Compact variant of LargeLightingShader with its own shader pair and device index, taking 7
    /// vertex inputs.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xen.Graphics.ShaderSystem.CustomTool.dll", "235bc968-8b6d-4f7e-8ee6-0cac65e111f1")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()] internal sealed class LargeLightingShaderCompact : LargeNormalMapLightingShader {
        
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
                return Rendering.Material.LargeLightingShaderCompact.gd;
            }
        }

        /// <summary>
        /// Only rebuilds when the device index changes. The base is warmed first and the old pair
        /// is disposed before recreation.
        /// </summary>
        protected override void WarmShader(Xen.Graphics.ShaderSystem.IShaderSystem state) {
            if ((Rendering.Material.LargeLightingShaderCompact.gd == state.DeviceUniqueIndex)) {
                return;
            }
            base.WarmShader(state);
            Rendering.Material.LargeLightingShaderCompact.gd = state.DeviceUniqueIndex;
            if ((Rendering.Material.LargeLightingShaderCompact.vs != null)) {
                Rendering.Material.LargeLightingShaderCompact.vs.Dispose();
            }
            if ((Rendering.Material.LargeLightingShaderCompact.ps != null)) {
                Rendering.Material.LargeLightingShaderCompact.ps.Dispose();
            }
            state.CreateShaders(out Rendering.Material.LargeLightingShaderCompact.vs, out Rendering.Material.LargeLightingShaderCompact.ps, Rendering.Material.LargeLightingShaderCompact.vsb, Rendering.Material.LargeLightingShaderCompact.psb, 62, 1, 0, 0);
        }

        protected override int GetVertexInputCount() {
            return 7;
        }

        protected override void SetShaders(Xen.Graphics.ShaderSystem.IShaderSystem state) {
            state.SetShaders(Rendering.Material.LargeLightingShaderCompact.vs, Rendering.Material.LargeLightingShaderCompact.ps);
        }
    }
}
