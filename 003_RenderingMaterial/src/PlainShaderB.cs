namespace Rendering.Material
{
	using Xen;
	using Xen.Graphics;
	using Xen.Graphics.State;
	using Xen.Graphics.ShaderSystem;
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Graphics;
	using System.CodeDom.Compiler;
	using System.Diagnostics;
	
	
	[GeneratedCode("Xen.Graphics.ShaderSystem.CustomTool.dll", "235bc968-8b6d-4f7e-8ee6-0cac65e111f1")]
	[DebuggerStepThrough()]
	internal sealed class PlainShaderB : NormalMappedLitShader
	{
		private static int gd;
		private static VertexShader vs;
		private static PixelShader ps;
		private static readonly int[] vin = new int[] {
				0,
				1,
				2,
				3,
				5,
				6,
				7,
				0,
				0,
				0,
				0,
				0,
				0,
				0};
		private static readonly byte[] vsb = MaterialPool.item29;
		private static readonly byte[] psb = MaterialPool.item12;
		protected override int CachedDeviceIndex
		{
			get
			{
				return gd;
			}
		}
		
		protected override void WarmShader(IShaderSystem state)
		{
			if ((gd == state.DeviceUniqueIndex))
			{
				return;
			}
			base.WarmShader(state);
			gd = state.DeviceUniqueIndex;
			if ((vs != null))
			{
				vs.Dispose();
			}
			if ((ps != null))
			{
				ps.Dispose();
			}
			state.CreateShaders(out vs, out ps, vsb, psb, 93, 9, 0, 0);
		}
		
		protected override int GetVertexInputCount()
		{
			return 7;
		}
		
		protected override void SetShaders(IShaderSystem state)
		{
			state.SetShaders(vs, ps);
		}
	}
}
