/*
 * Adds a statically shared shader pair and device index on top of VertexLitShaderBase, rebuilding
 * the pair when the device changes and reporting three vertex inputs.
 */
namespace Rendering.Material {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xen.Graphics.ShaderSystem.CustomTool.dll", "235bc968-8b6d-4f7e-8ee6-0cac65e111f1")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    internal sealed class VertexLitColouredShader : VertexLitShaderBase {
        
        private static int gd;
        
        private static global::Microsoft.Xna.Framework.Graphics.VertexShader vs;
        
        private static global::Microsoft.Xna.Framework.Graphics.PixelShader ps;
        
        /// <summary>
        /// Last initialized graphics device creation index
        /// </summary>
        /// <returns>
        /// 0 if not initialized
        /// </returns>
        protected override int LastDeviceIndex {
            // Reports this class's static gd, which stays 0 until the first warm.
            get {
                return gd;
            }
        }
        
        /// <summary>
        /// Get/Create GPU shaders and bind to graphics device
        /// </summary>
        /// <param name="state">Xen shader system</param>
        protected override void WarmShader(global::Xen.Graphics.ShaderSystem.IShaderSystem state) {
            if ((gd == state.DeviceUniqueIndex)) {
                return;
            }
            // The base class is warmed first. gd is recorded afterwards but before the new shaders
            // are created, so a later call on the same device returns at the top.
            base.WarmShader(state);
            gd = state.DeviceUniqueIndex;
            // The old pair is disposed before CreateShaders refills the static fields shared by
            // every instance.
            if ((vs != null)) {
                vs.Dispose();
            }
            if ((ps != null)) {
                ps.Dispose();
            }
            state.CreateShaders(out vs, out ps, vsb, psb, 157, 1, 0, 0);
        }
        
        protected override int GetVertexInputCount() {
            return 3;
        }
        
        protected override void SetShaders(global::Xen.Graphics.ShaderSystem.IShaderSystem state) {
            state.SetShaders(vs, ps);
        }
        
        private static readonly int[] vin = new int[] {
                0,
                3,
                10,
                0,
                0,
                0};
        
        private static readonly byte[] vsb = poolFE4804FFB5D044CDA42AB0389711F0B4.item19;
        
        private static readonly byte[] psb = poolFE4804FFB5D044CDA42AB0389711F0B4.item7;
    }
}
