using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xen.Graphics;
using Xen.Graphics.State;
using Xen.Graphics.ShaderSystem;
using Xen.Graphics.ShaderSystem.Constants;
namespace Rendering.Material {
    [System.Diagnostics.DebuggerStepThrough]
    [System.CodeDom.Compiler.GeneratedCode("Xen.Graphics.ShaderSystem.CustomTool.dll", "235bc968-8b6d-4f7e-8ee6-0cac65e111f1")]
    internal sealed class LightingShaderD : NormalMapLightingBase {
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
            state.CreateShaders(out vs, out ps, vsb, psb, 172, 9
            ,0,0);
        }
        protected override int GetVertexInputCount() {
            return 5;
        }
        protected override void SetShaders(IShaderSystem state) {
            state.SetShaders(vs, ps);
        }
        private static readonly int[] vin = new int[] {
0, 3, 5, 6, 7, 0, 0, 0, 0, 0};
        private static readonly byte[] vsb = poolFE4804FFB5D044CDA42AB0389711F0B4.item31;
        private static readonly byte[] psb = poolFE4804FFB5D044CDA42AB0389711F0B4.item12;
    }
}
