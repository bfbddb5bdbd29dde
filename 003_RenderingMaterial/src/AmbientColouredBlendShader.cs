using Microsoft.Xna.Framework;
using Xen.Graphics.ShaderSystem;
using Xen.Graphics.ShaderSystem.Constants;
using Microsoft.Xna.Framework.Graphics;
using Xen.Graphics;
using Xen.Graphics.State;
using Xen.Camera;
namespace Rendering.Material
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute( "Xen.Graphics.ShaderSystem.CustomTool.dll", "235bc968-8b6d-4f7e-8ee6-0cac65e111f1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal sealed class AmbientColouredBlendShader : AmbientTexturedShaderBase {
        
        private static int gd;
        
        private static VertexShader vs;
        
        private static PixelShader ps;
        
        protected override int LastDeviceIndex
        {
            get { return gd; }
        }
        
        protected override void  WarmShader(IShaderSystem state)
        {
            if (gd == state.DeviceUniqueIndex) return;
            base.WarmShader(state);
            
            gd = state.DeviceUniqueIndex;
            
            if (vs != null)
                vs.Dispose();
            
            if (ps != null)
                ps.Dispose();
            
            
            state.CreateShaders(out vs, out ps, vsb, psb, 37, 5, 0, 0);
            
        }
        
        protected override int GetVertexInputCount()
        {
            return 4;
        }
        
        // vertex input usages, then their usage indices.
        private static readonly int[] vin = { 0, 1, 2, 10, 0, 0, 0, 0 };
        
        // microsoft shader asm.
        private static readonly byte[] vsb = MaterialPool.item4;
        
        // microsoft shader asm.
        private static readonly byte[] psb = MaterialPool.item1;
        
        protected override void SetShaders(IShaderSystem state)
        {
            state.SetShaders(vs, ps);
        }
        
    }
}
