using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xen.Graphics;
using Xen.Graphics.State;
using Xen.Graphics.ShaderSystem;
using Xen.Graphics.ShaderSystem.Constants;
namespace Rendering.Material {
    [System.CodeDom.Compiler.GeneratedCode("Xen.Graphics.ShaderSystem.CustomTool.dll", "235bc968-8b6d-4f7e-8ee6-0cac65e111f1")]
    [System.Diagnostics.DebuggerStepThrough]
    internal sealed class AmbientTextureShader : AmbientTextureShaderBase {
        private static int gd;
        private static VertexShader vs;
        private static PixelShader ps;
        protected override int LastDeviceIndex {
            get {
                return gd;
            }
        }
        protected override void WarmShader(IShaderSystem state) {
            if (gd == state.DeviceUniqueIndex) { return; }
            base.WarmShader(state);
            gd = state.DeviceUniqueIndex;
            if (vs != null) { vs.Dispose(); }
            if (ps != null) { ps.Dispose(); }
            state.CreateShaders(out vs, out ps, vsb, psb, 14, 5
            ,0,0);
        }
        protected override int GetVertexInputCount() {
            return 0;
        }
        protected override void SetShaders(IShaderSystem state) {
            state.SetShaders(vs, ps);
        }
        private static readonly int[] vin = new int[] {
};
        private static readonly byte[] vsb = poolFE4804FFB5D044CDA42AB0389711F0B4.item32;
        private static readonly byte[] psb = poolFE4804FFB5D044CDA42AB0389711F0B4.item1;
    }
}
