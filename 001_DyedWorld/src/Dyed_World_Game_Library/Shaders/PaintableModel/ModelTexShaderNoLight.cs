namespace Dyed_World_Game_Library.Shaders.PaintableModel {

	[System.Diagnostics.DebuggerStepThrough]
	[System.CodeDom.Compiler.GeneratedCode("Xen.Graphics.ShaderSystem.CustomTool.dll", "ff6b8ea1-0dcb-4ae1-9ee8-a76685352ed0")]
	public sealed class ModelTexShaderNoLight : Xen.Graphics.ShaderSystem.BaseShader {
		
		private static int gd;
		
		private static Microsoft.Xna.Framework.Graphics.VertexShader vs;
		
		private static Microsoft.Xna.Framework.Graphics.PixelShader ps;
		
		private static int cid0;
		
		private static int cid1;
		
		private static int cid2;
		
		private int sc0;
		
		private int sc1;
		
		private int sc2;

		private int psm;

		private Xen.Graphics.State.TextureSamplerState ts0;

		private Microsoft.Xna.Framework.Graphics.Texture2D tx0;
		
		private static int sid0;

		private static int tid0;

		private readonly Xen.Graphics.ShaderSystem.Constants.ConstantArray vreg;

		private readonly Xen.Graphics.ShaderSystem.Constants.ConstantArray preg;

		private static readonly int[] vin = new int[] {
				0,
				3,
				5,
				0,
				0,
				0};

		private static readonly byte[] vsb = Xen.Graphics.ShaderSystem.Constants.ConstantArray.ArrayUtils.SimpleDecompress(
				new byte[] {
					16,
					0,
					3,
					254,
					255,
					81,
					0,
					0,
					5,
					9,
					0,
					15,
					160,
					0,
					0,
					128,
					63,
					140,
					0,
					4,
					31,
					0,
					0,
					2,
					131,
					0,
					33,
					128,
					0,
					0,
					15,
					144,
					31,
					0,
					0,
					2,
					3,
					0,
					0,
					128,
					1,
					0,
					15,
					144,
					31,
					0,
					0,
					2,
					5,
					0,
					0,
					128,
					2,
					0,
					15,
					144,
					31,
					0,
					0,
					2,
					131,
					0,
					92,
					128,
					0,
					0,
					15,
					224,
					31,
					0,
					0,
					2,
					5,
					0,
					0,
					128,
					1,
					0,
					15,
					224,
					31,
					0,
					0,
					2,
					5,
					0,
					1,
					128,
					2,
					0,
					15,
					224,
					31,
					0,
					0,
					2,
					5,
					0,
					2,
					128,
					3,
					0,
					3,
					224,
					31,
					0,
					0,
					2,
					5,
					0,
					3,
					128,
					4,
					0,
					15,
					224,
					31,
					0,
					0,
					2,
					5,
					0,
					4,
					128,
					5,
					0,
					15,
					224,
					31,
					0,
					0,
					2,
					5,
					0,
					5,
					128,
					6,
					0,
					15,
					224,
					1,
					0,
					0,
					2,
					0,
					0,
					8,
					128,
					9,
					0,
					0,
					160,
					8,
					0,
					0,
					93,
					3,
					0,
					0,
					1,
					128,
					1,
					0,
					228,
					144,
					0,
					0,
					228,
					160,
					8,
					0,
					0,
					3,
					0,
					0,
					2,
					128,
					1,
					0,
					228,
					144,
					1,
					0,
					228,
					160,
					8,
					0,
					0,
					3,
					0,
					0,
					4,
					128,
					1,
					0,
					228,
					144,
					2,
					0,
					228,
					160,
					9,
					0,
					0,
					3,
					0,
					0,
					8,
					128,
					0,
					0,
					228,
					128,
					0,
					0,
					228,
					128,
					7,
					0,
					0,
					2,
					0,
					0,
					8,
					128,
					0,
					0,
					255,
					128,
					5,
					0,
					0,
					3,
					4,
					0,
					7,
					224,
					0,
					0,
					228,
					128,
					0,
					0,
					255,
					128,
					1,
					0,
					0,
					2,
					94,
					4,
					0,
					8,
					224,
					0,
					0,
					255,
					128,
					9,
					0,
					0,
					3,
					1,
					0,
					1,
					128,
					0,
					0,
					228,
					144,
					0,
					0,
					228,
					160,
					9,
					0,
					0,
					3,
					1,
					0,
					2,
					128,
					0,
					0,
					228,
					144,
					1,
					0,
					228,
					160,
					9,
					0,
					0,
					3,
					1,
					0,
					4,
					128,
					0,
					0,
					228,
					144,
					2,
					0,
					228,
					160,
					9,
					0,
					0,
					3,
					1,
					0,
					8,
					128,
					0,
					0,
					228,
					144,
					3,
					0,
					228,
					160,
					9,
					0,
					0,
					3,
					0,
					0,
					1,
					128,
					1,
					0,
					228,
					128,
					4,
					0,
					228,
					160,
					9,
					0,
					0,
					3,
					0,
					0,
					95,
					2,
					128,
					1,
					0,
					228,
					128,
					5,
					0,
					228,
					160,
					9,
					0,
					0,
					3,
					0,
					0,
					4,
					128,
					1,
					0,
					228,
					128,
					6,
					0,
					228,
					160,
					9,
					0,
					0,
					3,
					0,
					0,
					8,
					128,
					1,
					0,
					228,
					128,
					7,
					0,
					228,
					160,
					1,
					0,
					0,
					2,
					5,
					0,
					15,
					224,
					1,
					0,
					228,
					128,
					1,
					0,
					0,
					2,
					0,
					0,
					15,
					224,
					0,
					0,
					228,
					128,
					1,
					0,
					0,
					2,
					2,
					0,
					15,
					224,
					0,
					0,
					228,
					128,
					1,
					0,
					0,
					2,
					1,
					0,
					15,
					224,
					9,
					0,
					0,
					160,
					1,
					0,
					0,
					2,
					3,
					23,
					0,
					3,
					224,
					2,
					0,
					228,
					144,
					1,
					0,
					0,
					2,
					6,
					0,
					15,
					224,
					8,
					0,
					228,
					160,
					255,
					255,
					0,
					0});

		private static readonly byte[] psb = Xen.Graphics.ShaderSystem.Constants.ConstantArray.ArrayUtils.SimpleDecompress(
				new byte[] {
					12,
					0,
					3,
					255,
					255,
					81,
					0,
					0,
					5,
					3,
					0,
					15,
					160,
					131,
					0,
					5,
					63,
					0,
					0,
					200,
					66,
					136,
					0,
					52,
					31,
					0,
					0,
					2,
					5,
					0,
					0,
					128,
					0,
					0,
					7,
					144,
					31,
					0,
					0,
					2,
					5,
					0,
					1,
					128,
					1,
					0,
					8,
					144,
					31,
					0,
					0,
					2,
					5,
					0,
					2,
					128,
					2,
					0,
					3,
					144,
					31,
					0,
					0,
					2,
					5,
					0,
					3,
					128,
					3,
					0,
					7,
					144,
					31,
					0,
					0,
					2,
					131,
					0,
					73,
					144,
					0,
					8,
					15,
					160,
					66,
					0,
					0,
					3,
					0,
					0,
					15,
					128,
					2,
					0,
					228,
					144,
					0,
					8,
					228,
					160,
					4,
					0,
					0,
					4,
					0,
					0,
					7,
					128,
					0,
					0,
					228,
					128,
					0,
					0,
					228,
					144,
					2,
					0,
					0,
					161,
					1,
					0,
					0,
					2,
					0,
					8,
					8,
					128,
					0,
					0,
					255,
					128,
					1,
					0,
					0,
					2,
					0,
					0,
					8,
					128,
					2,
					0,
					0,
					160,
					4,
					0,
					0,
					4,
					0,
					8,
					7,
					128,
					131,
					0,
					93,
					160,
					0,
					0,
					228,
					128,
					0,
					0,
					255,
					128,
					2,
					0,
					0,
					3,
					0,
					0,
					8,
					128,
					1,
					0,
					255,
					144,
					3,
					0,
					85,
					160,
					4,
					0,
					0,
					4,
					0,
					0,
					7,
					128,
					3,
					0,
					228,
					144,
					3,
					0,
					0,
					160,
					3,
					0,
					0,
					160,
					6,
					0,
					0,
					2,
					0,
					0,
					8,
					128,
					0,
					0,
					255,
					128,
					5,
					0,
					0,
					3,
					1,
					8,
					7,
					128,
					0,
					0,
					228,
					128,
					1,
					0,
					0,
					160,
					5,
					0,
					0,
					3,
					1,
					8,
					8,
					128,
					0,
					0,
					255,
					128,
					3,
					0,
					85,
					160,
					255,
					255,
					0,
					0});

		public ModelTexShaderNoLight() {
			this.vreg = new Xen.Graphics.ShaderSystem.Constants.ConstantArray(9);
			this.preg = new Xen.Graphics.ShaderSystem.Constants.ConstantArray(3);
			this.sc0 = -1;
			this.sc1 = -1;
			this.sc2 = -1;
			this.psm = 2147483647;
			this.ts0 = ((Xen.Graphics.State.TextureSamplerState)(13330));
		}

		private static void gdInit(Xen.Graphics.ShaderSystem.IShaderSystem state) {
			gd = state.DeviceUniqueIndex;
			cid0 = state.GetNameUniqueID("blankColour");
			cid1 = state.GetNameUniqueID("coloured");
			cid2 = state.GetNameUniqueID("noNormals");
			sid0 = state.GetNameUniqueID("TextureSampler");
			tid0 = state.GetNameUniqueID("TextureMap");
		}

		public override void Bind(Xen.Graphics.ShaderSystem.IShaderSystem state) {
			bool newCode = false;
			bool constantChange = false;
			int dc = state.Begin(this, 0, 0, out newCode, out constantChange);
			if ((dc != gd)) {
				this.WarmShader(state);
				constantChange = true;
				newCode = true;
			}
			if ((newCode && this.owner)) {
				state.SetShaders(vs, ps);
			}
			state.SetViewPointVector4(this.vreg.Vector4(8), ref this.sc0);
			state.SetViewProjectionMatrix(this.vreg.Matrix4Transpose(4), ref this.sc1);
			state.SetWorldMatrix(this.vreg.Matrix4Transpose(0), ref this.sc2);
			if (constantChange) {
				this.psm = 2147483647;
			}
			if ((this.psm != 0)) {
				if (((this.psm & 1) == 1)) {
					state.SetPixelShaderSampler(0, this.tx0, this.ts0);
				}
				this.psm = 0;
			}
			Microsoft.Xna.Framework.Vector4[] v = null;
			if ((this.vreg.change || constantChange)) {
				v = this.vreg.array;
				this.vreg.change = false;
			}
			Microsoft.Xna.Framework.Vector4[] p = null;
			if ((this.preg.change || constantChange)) {
				p = this.preg.array;
				this.preg.change = false;
			}
			if (((v != null) || (p != null))) {
				state.SetShaderConstants(v, p);
			}
		}

		protected override void WarmShader(Xen.Graphics.ShaderSystem.IShaderSystem state) {
			if ((gd == state.DeviceUniqueIndex)) {
				return;
			}
			if ((gd != state.DeviceUniqueIndex)) {
				gdInit(state);
			}
			if ((vs != null)) {
				vs.Dispose();
			}
			if ((ps != null)) {
				ps.Dispose();
			}
			state.CreateShaders(out vs, out ps, vsb, psb, 33, 16, 0, 0);
		}

		protected override bool Changed() {
			return (((this.vreg.change 
						| this.preg.change) 
						| (this.psm != 0)));
		}

		protected override int GetVertexInputCount() {
			return 3;
		}

		protected override int[] GetShaderConstantHash(bool ps) {
			if (ps) {
				return new int[] {
						2,
						65537,
						-1814894132,
						0,
						65537,
						-680902621,
						1,
						65537,
						760759935,
						3};
			}
			return new int[] {
					8,
					65537,
					1606226950,
					4,
					262148,
					250458472,
					0,
					262148,
					-1040038837,
					9};
		}

		public float BlankColour {
			set {
				this.preg.SetSingle(2, ref value);
			}
		}

		public float Coloured {
			set {
				this.preg.SetSingle(0, ref value);
			}
		}

		public float NoNormals {
			set {
				this.preg.SetSingle(1, ref value);
			}
		}

		public Xen.Graphics.State.TextureSamplerState TextureSampler {
			get {
				return this.ts0;
			}
			set {
				if ((this.ts0 != value)) {
					this.psm = (this.psm | 1);
					this.ts0 = value;
				}
			}
		}

		public Microsoft.Xna.Framework.Graphics.Texture2D TextureMap {
			get {
				return this.tx0;
			}
			set {
				if ((this.tx0 != value)) {
					this.psm = (this.psm | 1);
					this.tx0 = value;
				}
			}
		}

		protected override bool SetAttribute(Xen.Graphics.ShaderSystem.IShaderSystem state, int id, float value) {
			if ((gd != state.DeviceUniqueIndex)) {
				this.WarmShader(state);
			}
			if ((id == cid0)) {
				this.BlankColour = value;
				return true;
			}
			if ((id == cid1)) {
				this.Coloured = value;
				return true;
			}
			if ((id == cid2)) {
				this.NoNormals = value;
				return true;
			}
			return false;
		}
		
		protected override bool SetSamplerState(Xen.Graphics.ShaderSystem.IShaderSystem state, int id, Xen.Graphics.State.TextureSamplerState value) {
			if ((gd != state.DeviceUniqueIndex)) {
				this.WarmShader(state);
			}
			if ((id == sid0)) {
				this.TextureSampler = value;
				return true;
			}
			return false;
		}

		protected override bool SetTexture(Xen.Graphics.ShaderSystem.IShaderSystem state, int id, Microsoft.Xna.Framework.Graphics.Texture2D value) {
			if ((gd != state.DeviceUniqueIndex)) {
				this.WarmShader(state);
			}
			if ((id == tid0)) {
				this.TextureMap = value;
				return true;
			}
			return false;
		}
	}
}
