using System.CodeDom.Compiler;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xen.Graphics.ShaderSystem;
using Xen.Graphics.ShaderSystem.Constants;
using Xen.Graphics.State;

namespace Rendering.Material
{
    #region Ambient shader

    [GeneratedCode("Xen.Graphics.ShaderSystem.CustomTool.dll", "235bc968-8b6d-4f7e-8ee6-0cac65e111f1")]
    [DebuggerStepThrough]
    internal sealed class AmbientShader : AmbientLightTextureShader
    {
        private static int deviceIndex;
        private static VertexShader vertexShader;
        private static PixelShader pixelShader;
        private static readonly byte[] vertexShaderBytes = poolFE4804FFB5D044CDA42AB0389711F0B4.item32;
        private static readonly byte[] pixelShaderBytes = poolFE4804FFB5D044CDA42AB0389711F0B4.item33;

        public AmbientShader()
        {
        }

        protected override int LastDeviceIndex
        {
            get { return deviceIndex; }
        }

        protected override void WarmShader(IShaderSystem state)
        {
            if (deviceIndex == state.DeviceUniqueIndex)
                return;

            base.WarmShader(state);
            deviceIndex = state.DeviceUniqueIndex;

            if (vertexShader != null)
                vertexShader.Dispose();
            if (pixelShader != null)
                pixelShader.Dispose();

            state.CreateShaders(out vertexShader, out pixelShader, vertexShaderBytes, pixelShaderBytes, 14, 19, 0, 0);
        }

        protected override int GetVertexInputCount()
        {
            return 0;
        }

        protected override void SetShaders(IShaderSystem state)
        {
            state.SetShaders(vertexShader, pixelShader);
        }
    }

    #endregion

    #region 8 light shaders

    [GeneratedCode("Xen.Graphics.ShaderSystem.CustomTool.dll", "235bc968-8b6d-4f7e-8ee6-0cac65e111f1")]
    [DebuggerStepThrough]
    internal class LightingShaderBase8 : BaseShader
    {
        private static int deviceIndex;
        private static VertexShader vertexShader;
        private static PixelShader pixelShader;
        private static int ambientId;
        private static int vertexLightsId;
        private static int pixelLightsId;
        private static int customSamplerId;
        private static int customTextureId;
        private static readonly byte[] vertexShaderBytes = poolFE4804FFB5D044CDA42AB0389711F0B4.item32;
        private static readonly byte[] pixelShaderBytes = poolFE4804FFB5D044CDA42AB0389711F0B4.item38;

        private int viewPointChange;
        private int worldChange;
        private int worldViewProjectionChange;
        private int pixelSamplerMask;
        private TextureSamplerState customSampler;
        private Texture2D customTexture;
        private readonly ConstantArray vertexRegisters;
        private readonly ConstantArray pixelRegisters;
        private readonly IArray<Vector4> vertexLights;
        private readonly IArray<Vector4> pixelLights;

        public LightingShaderBase8()
        {
            vertexRegisters = new ConstantArray(34);
            pixelRegisters = new ConstantArray(8);
            viewPointChange = -1;
            worldChange = -1;
            worldViewProjectionChange = -1;
            vertexLights = new Vector4Array(vertexRegisters, 10, 24);
            pixelLights = new Vector4Array(pixelRegisters, 0, 8);
            pixelSamplerMask = int.MaxValue;
            customSampler = (TextureSamplerState)13312;
        }

        private static void InitDevice(IShaderSystem state)
        {
            deviceIndex = state.DeviceUniqueIndex;
            ambientId = state.GetNameUniqueID("ambient");
            vertexLightsId = state.GetNameUniqueID("v_lights");
            pixelLightsId = state.GetNameUniqueID("p_lights");
            customSamplerId = state.GetNameUniqueID("CustomTextureSampler");
            customTextureId = state.GetNameUniqueID("CustomTexture");
        }

        public override void Bind(IShaderSystem state)
        {
            bool changeShaders;
            bool resetConstants;
            int device = state.Begin(this, 0, 0, out changeShaders, out resetConstants);
            if (device != LastDeviceIndex)
            {
                WarmShader(state);
                resetConstants = true;
                changeShaders = true;
            }
            if (changeShaders && owner)
                SetShaders(state);

            state.SetViewPointVector4(vertexRegisters.Vector4(8), ref viewPointChange);
            state.SetWorldMatrix(vertexRegisters.Matrix4Transpose(0), ref worldChange);
            state.SetWorldViewProjectionMatrix(vertexRegisters.Matrix4Transpose(4), ref worldViewProjectionChange);

            if (resetConstants)
                pixelSamplerMask = int.MaxValue;

            if (pixelSamplerMask != 0)
            {
                if ((pixelSamplerMask & 1) == 1)
                    state.SetPixelShaderSampler(0, customTexture, customSampler);
                pixelSamplerMask = 0;
            }

            Vector4[] vertexConstants = null;
            if (vertexRegisters.change || resetConstants)
            {
                vertexConstants = vertexRegisters.array;
                vertexRegisters.change = false;
            }
            Vector4[] pixelConstants = null;
            if (pixelRegisters.change || resetConstants)
            {
                pixelConstants = pixelRegisters.array;
                pixelRegisters.change = false;
            }
            if (pixelConstants != null || vertexConstants != null)
                state.SetShaderConstants(vertexConstants, pixelConstants);
        }

        protected virtual int LastDeviceIndex
        {
            get { return deviceIndex; }
        }

        protected override void WarmShader(IShaderSystem state)
        {
            if (deviceIndex == state.DeviceUniqueIndex)
                return;

            InitDevice(state);

            if (vertexShader != null)
                vertexShader.Dispose();
            if (pixelShader != null)
                pixelShader.Dispose();

            state.CreateShaders(out vertexShader, out pixelShader, vertexShaderBytes, pixelShaderBytes, 14, 35, 0, 0);
        }

        protected override bool Changed()
        {
            return vertexRegisters.change | pixelRegisters.change | pixelSamplerMask != 0;
        }

        protected override int GetVertexInputCount()
        {
            return 0;
        }

        protected override int[] GetShaderConstantHash(bool ps)
        {
            if (ps)
                return new int[] { 0, 65544, 699171923, 8 };
            return new int[] { 9, 65537, 1099918244, 10, 65560, 699171593, 8, 65537, 1606226950, 0, 262148, -1040038837, 4, 262148, -888819319, 34 };
        }

        protected virtual void SetShaders(IShaderSystem state)
        {
            state.SetShaders(vertexShader, pixelShader);
        }

        public void SetAmbient(ref Vector4 value)
        {
            vertexRegisters.SetVector4(9, ref value);
        }

        public Vector4 Ambient
        {
            set { SetAmbient(ref value); }
        }

        public void SetV_lights(Vector4[] value)
        {
            vertexLights.SetArray(value);
        }

        public IArray<Vector4> V_lights
        {
            get { return vertexLights; }
        }

        public void SetP_lights(Vector4[] value)
        {
            pixelLights.SetArray(value);
        }

        public IArray<Vector4> P_lights
        {
            get { return pixelLights; }
        }

        public TextureSamplerState CustomTextureSampler
        {
            get { return customSampler; }
            set
            {
                if (customSampler != value)
                {
                    pixelSamplerMask |= 1;
                    customSampler = value;
                }
            }
        }

        public Texture2D CustomTexture
        {
            get { return customTexture; }
            set
            {
                if (customTexture != value)
                {
                    pixelSamplerMask |= 1;
                    customTexture = value;
                }
            }
        }

        protected override bool SetAttribute(IShaderSystem state, int id, ref Vector4 value)
        {
            if (deviceIndex != state.DeviceUniqueIndex)
                WarmShader(state);
            if (id == ambientId)
            {
                SetAmbient(ref value);
                return true;
            }
            return false;
        }

        protected override bool SetAttribute(IShaderSystem state, int id, Vector4[] value)
        {
            if (deviceIndex != state.DeviceUniqueIndex)
                WarmShader(state);
            if (id == vertexLightsId)
            {
                SetV_lights(value);
                return true;
            }
            if (id == pixelLightsId)
            {
                SetP_lights(value);
                return true;
            }
            return false;
        }

        protected override bool SetSamplerState(IShaderSystem state, int id, TextureSamplerState value)
        {
            if (deviceIndex != state.DeviceUniqueIndex)
                WarmShader(state);
            if (id == customSamplerId)
            {
                CustomTextureSampler = value;
                return true;
            }
            return false;
        }

        protected override bool SetTexture(IShaderSystem state, int id, Texture2D value)
        {
            if (deviceIndex != state.DeviceUniqueIndex)
                WarmShader(state);
            if (id == customTextureId)
            {
                CustomTexture = value;
                return true;
            }
            return false;
        }
    }

    [GeneratedCode("Xen.Graphics.ShaderSystem.CustomTool.dll", "235bc968-8b6d-4f7e-8ee6-0cac65e111f1")]
    [DebuggerStepThrough]
    internal sealed class LightingShader8 : LightingShaderBase8
    {
        private static int deviceIndex;
        private static VertexShader vertexShader;
        private static PixelShader pixelShader;
        private static readonly byte[] vertexShaderBytes = poolFE4804FFB5D044CDA42AB0389711F0B4.item32;
        private static readonly byte[] pixelShaderBytes = poolFE4804FFB5D044CDA42AB0389711F0B4.item34;

        public LightingShader8()
        {
        }

        protected override int LastDeviceIndex
        {
            get { return deviceIndex; }
        }

        protected override void WarmShader(IShaderSystem state)
        {
            if (deviceIndex == state.DeviceUniqueIndex)
                return;

            base.WarmShader(state);
            deviceIndex = state.DeviceUniqueIndex;

            if (vertexShader != null)
                vertexShader.Dispose();
            if (pixelShader != null)
                pixelShader.Dispose();

            state.CreateShaders(out vertexShader, out pixelShader, vertexShaderBytes, pixelShaderBytes, 14, 31, 0, 0);
        }

        protected override int GetVertexInputCount()
        {
            return 0;
        }

        protected override void SetShaders(IShaderSystem state)
        {
            state.SetShaders(vertexShader, pixelShader);
        }
    }

    #endregion

    #region 12 light shaders

    [GeneratedCode("Xen.Graphics.ShaderSystem.CustomTool.dll", "235bc968-8b6d-4f7e-8ee6-0cac65e111f1")]
    [DebuggerStepThrough]
    internal class LightingShaderBase12 : BaseShader
    {
        private static int deviceIndex;
        private static VertexShader vertexShader;
        private static PixelShader pixelShader;
        private static int ambientId;
        private static int vertexLightsId;
        private static int pixelLightsId;
        private static int customSamplerId;
        private static int customTextureId;
        private static readonly byte[] vertexShaderBytes = poolFE4804FFB5D044CDA42AB0389711F0B4.item32;
        private static readonly byte[] pixelShaderBytes = poolFE4804FFB5D044CDA42AB0389711F0B4.item39;

        private int viewPointChange;
        private int worldChange;
        private int worldViewProjectionChange;
        private int pixelSamplerMask;
        private TextureSamplerState customSampler;
        private Texture2D customTexture;
        private readonly ConstantArray vertexRegisters;
        private readonly ConstantArray pixelRegisters;
        private readonly IArray<Vector4> vertexLights;
        private readonly IArray<Vector4> pixelLights;

        public LightingShaderBase12()
        {
            vertexRegisters = new ConstantArray(34);
            pixelRegisters = new ConstantArray(12);
            viewPointChange = -1;
            worldChange = -1;
            worldViewProjectionChange = -1;
            vertexLights = new Vector4Array(vertexRegisters, 10, 24);
            pixelLights = new Vector4Array(pixelRegisters, 0, 12);
            pixelSamplerMask = int.MaxValue;
            customSampler = (TextureSamplerState)13312;
        }

        private static void InitDevice(IShaderSystem state)
        {
            deviceIndex = state.DeviceUniqueIndex;
            ambientId = state.GetNameUniqueID("ambient");
            vertexLightsId = state.GetNameUniqueID("v_lights");
            pixelLightsId = state.GetNameUniqueID("p_lights");
            customSamplerId = state.GetNameUniqueID("CustomTextureSampler");
            customTextureId = state.GetNameUniqueID("CustomTexture");
        }

        public override void Bind(IShaderSystem state)
        {
            bool changeShaders;
            bool resetConstants;
            int device = state.Begin(this, 0, 0, out changeShaders, out resetConstants);
            if (device != LastDeviceIndex)
            {
                WarmShader(state);
                resetConstants = true;
                changeShaders = true;
            }
            if (changeShaders && owner)
                SetShaders(state);

            state.SetViewPointVector4(vertexRegisters.Vector4(8), ref viewPointChange);
            state.SetWorldMatrix(vertexRegisters.Matrix4Transpose(0), ref worldChange);
            state.SetWorldViewProjectionMatrix(vertexRegisters.Matrix4Transpose(4), ref worldViewProjectionChange);

            if (resetConstants)
                pixelSamplerMask = int.MaxValue;

            if (pixelSamplerMask != 0)
            {
                if ((pixelSamplerMask & 1) == 1)
                    state.SetPixelShaderSampler(0, customTexture, customSampler);
                pixelSamplerMask = 0;
            }

            Vector4[] vertexConstants = null;
            if (vertexRegisters.change || resetConstants)
            {
                vertexConstants = vertexRegisters.array;
                vertexRegisters.change = false;
            }
            Vector4[] pixelConstants = null;
            if (pixelRegisters.change || resetConstants)
            {
                pixelConstants = pixelRegisters.array;
                pixelRegisters.change = false;
            }
            if (pixelConstants != null || vertexConstants != null)
                state.SetShaderConstants(vertexConstants, pixelConstants);
        }

        protected virtual int LastDeviceIndex
        {
            get { return deviceIndex; }
        }

        protected override void WarmShader(IShaderSystem state)
        {
            if (deviceIndex == state.DeviceUniqueIndex)
                return;

            InitDevice(state);

            if (vertexShader != null)
                vertexShader.Dispose();
            if (pixelShader != null)
                pixelShader.Dispose();

            state.CreateShaders(out vertexShader, out pixelShader, vertexShaderBytes, pixelShaderBytes, 14, 46, 0, 0);
        }

        protected override bool Changed()
        {
            return vertexRegisters.change | pixelRegisters.change | pixelSamplerMask != 0;
        }

        protected override int GetVertexInputCount()
        {
            return 0;
        }

        protected override int[] GetShaderConstantHash(bool ps)
        {
            if (ps)
                return new int[] { 0, 65548, 699171923, 12 };
            return new int[] { 9, 65537, 1099918244, 10, 65560, 699171593, 8, 65537, 1606226950, 0, 262148, -1040038837, 4, 262148, -888819319, 34 };
        }

        protected virtual void SetShaders(IShaderSystem state)
        {
            state.SetShaders(vertexShader, pixelShader);
        }

        public void SetAmbient(ref Vector4 value)
        {
            vertexRegisters.SetVector4(9, ref value);
        }

        public Vector4 Ambient
        {
            set { SetAmbient(ref value); }
        }

        public void SetV_lights(Vector4[] value)
        {
            vertexLights.SetArray(value);
        }

        public IArray<Vector4> V_lights
        {
            get { return vertexLights; }
        }

        public void SetP_lights(Vector4[] value)
        {
            pixelLights.SetArray(value);
        }

        public IArray<Vector4> P_lights
        {
            get { return pixelLights; }
        }

        public TextureSamplerState CustomTextureSampler
        {
            get { return customSampler; }
            set
            {
                if (customSampler != value)
                {
                    pixelSamplerMask |= 1;
                    customSampler = value;
                }
            }
        }

        public Texture2D CustomTexture
        {
            get { return customTexture; }
            set
            {
                if (customTexture != value)
                {
                    pixelSamplerMask |= 1;
                    customTexture = value;
                }
            }
        }

        protected override bool SetAttribute(IShaderSystem state, int id, ref Vector4 value)
        {
            if (deviceIndex != state.DeviceUniqueIndex)
                WarmShader(state);
            if (id == ambientId)
            {
                SetAmbient(ref value);
                return true;
            }
            return false;
        }

        protected override bool SetAttribute(IShaderSystem state, int id, Vector4[] value)
        {
            if (deviceIndex != state.DeviceUniqueIndex)
                WarmShader(state);
            if (id == vertexLightsId)
            {
                SetV_lights(value);
                return true;
            }
            if (id == pixelLightsId)
            {
                SetP_lights(value);
                return true;
            }
            return false;
        }

        protected override bool SetSamplerState(IShaderSystem state, int id, TextureSamplerState value)
        {
            if (deviceIndex != state.DeviceUniqueIndex)
                WarmShader(state);
            if (id == customSamplerId)
            {
                CustomTextureSampler = value;
                return true;
            }
            return false;
        }

        protected override bool SetTexture(IShaderSystem state, int id, Texture2D value)
        {
            if (deviceIndex != state.DeviceUniqueIndex)
                WarmShader(state);
            if (id == customTextureId)
            {
                CustomTexture = value;
                return true;
            }
            return false;
        }
    }

    [GeneratedCode("Xen.Graphics.ShaderSystem.CustomTool.dll", "235bc968-8b6d-4f7e-8ee6-0cac65e111f1")]
    [DebuggerStepThrough]
    internal sealed class LightingShader12 : LightingShaderBase12
    {
        private static int deviceIndex;
        private static VertexShader vertexShader;
        private static PixelShader pixelShader;
        private static readonly byte[] vertexShaderBytes = poolFE4804FFB5D044CDA42AB0389711F0B4.item32;
        private static readonly byte[] pixelShaderBytes = poolFE4804FFB5D044CDA42AB0389711F0B4.item35;

        public LightingShader12()
        {
        }

        protected override int LastDeviceIndex
        {
            get { return deviceIndex; }
        }

        protected override void WarmShader(IShaderSystem state)
        {
            if (deviceIndex == state.DeviceUniqueIndex)
                return;

            base.WarmShader(state);
            deviceIndex = state.DeviceUniqueIndex;

            if (vertexShader != null)
                vertexShader.Dispose();
            if (pixelShader != null)
                pixelShader.Dispose();

            state.CreateShaders(out vertexShader, out pixelShader, vertexShaderBytes, pixelShaderBytes, 14, 42, 0, 0);
        }

        protected override int GetVertexInputCount()
        {
            return 0;
        }

        protected override void SetShaders(IShaderSystem state)
        {
            state.SetShaders(vertexShader, pixelShader);
        }
    }

    #endregion

    #region 16 light shaders

    [GeneratedCode("Xen.Graphics.ShaderSystem.CustomTool.dll", "235bc968-8b6d-4f7e-8ee6-0cac65e111f1")]
    [DebuggerStepThrough]
    internal class LightingShaderBase16 : BaseShader
    {
        private static int deviceIndex;
        private static VertexShader vertexShader;
        private static PixelShader pixelShader;
        private static int ambientId;
        private static int vertexLightsId;
        private static int pixelLightsId;
        private static int customSamplerId;
        private static int customTextureId;
        private static readonly byte[] vertexShaderBytes = poolFE4804FFB5D044CDA42AB0389711F0B4.item32;
        private static readonly byte[] pixelShaderBytes = poolFE4804FFB5D044CDA42AB0389711F0B4.item40;

        private int viewPointChange;
        private int worldChange;
        private int worldViewProjectionChange;
        private int pixelSamplerMask;
        private TextureSamplerState customSampler;
        private Texture2D customTexture;
        private readonly ConstantArray vertexRegisters;
        private readonly ConstantArray pixelRegisters;
        private readonly IArray<Vector4> vertexLights;
        private readonly IArray<Vector4> pixelLights;

        public LightingShaderBase16()
        {
            vertexRegisters = new ConstantArray(34);
            pixelRegisters = new ConstantArray(16);
            viewPointChange = -1;
            worldChange = -1;
            worldViewProjectionChange = -1;
            vertexLights = new Vector4Array(vertexRegisters, 10, 24);
            pixelLights = new Vector4Array(pixelRegisters, 0, 16);
            pixelSamplerMask = int.MaxValue;
            customSampler = (TextureSamplerState)13312;
        }

        private static void InitDevice(IShaderSystem state)
        {
            deviceIndex = state.DeviceUniqueIndex;
            ambientId = state.GetNameUniqueID("ambient");
            vertexLightsId = state.GetNameUniqueID("v_lights");
            pixelLightsId = state.GetNameUniqueID("p_lights");
            customSamplerId = state.GetNameUniqueID("CustomTextureSampler");
            customTextureId = state.GetNameUniqueID("CustomTexture");
        }

        public override void Bind(IShaderSystem state)
        {
            bool changeShaders;
            bool resetConstants;
            int device = state.Begin(this, 0, 0, out changeShaders, out resetConstants);
            if (device != LastDeviceIndex)
            {
                WarmShader(state);
                resetConstants = true;
                changeShaders = true;
            }
            if (changeShaders && owner)
                SetShaders(state);

            state.SetViewPointVector4(vertexRegisters.Vector4(8), ref viewPointChange);
            state.SetWorldMatrix(vertexRegisters.Matrix4Transpose(0), ref worldChange);
            state.SetWorldViewProjectionMatrix(vertexRegisters.Matrix4Transpose(4), ref worldViewProjectionChange);

            if (resetConstants)
                pixelSamplerMask = int.MaxValue;

            if (pixelSamplerMask != 0)
            {
                if ((pixelSamplerMask & 1) == 1)
                    state.SetPixelShaderSampler(0, customTexture, customSampler);
                pixelSamplerMask = 0;
            }

            Vector4[] vertexConstants = null;
            if (vertexRegisters.change || resetConstants)
            {
                vertexConstants = vertexRegisters.array;
                vertexRegisters.change = false;
            }
            Vector4[] pixelConstants = null;
            if (pixelRegisters.change || resetConstants)
            {
                pixelConstants = pixelRegisters.array;
                pixelRegisters.change = false;
            }
            if (pixelConstants != null || vertexConstants != null)
                state.SetShaderConstants(vertexConstants, pixelConstants);
        }

        protected virtual int LastDeviceIndex
        {
            get { return deviceIndex; }
        }

        protected override void WarmShader(IShaderSystem state)
        {
            if (deviceIndex == state.DeviceUniqueIndex)
                return;

            InitDevice(state);

            if (vertexShader != null)
                vertexShader.Dispose();
            if (pixelShader != null)
                pixelShader.Dispose();

            state.CreateShaders(out vertexShader, out pixelShader, vertexShaderBytes, pixelShaderBytes, 14, 57, 0, 0);
        }

        protected override bool Changed()
        {
            return vertexRegisters.change | pixelRegisters.change | pixelSamplerMask != 0;
        }

        protected override int GetVertexInputCount()
        {
            return 0;
        }

        protected override int[] GetShaderConstantHash(bool ps)
        {
            if (ps)
                return new int[] { 0, 65552, 699171923, 16 };
            return new int[] { 9, 65537, 1099918244, 10, 65560, 699171593, 8, 65537, 1606226950, 0, 262148, -1040038837, 4, 262148, -888819319, 34 };
        }

        protected virtual void SetShaders(IShaderSystem state)
        {
            state.SetShaders(vertexShader, pixelShader);
        }

        public void SetAmbient(ref Vector4 value)
        {
            vertexRegisters.SetVector4(9, ref value);
        }

        public Vector4 Ambient
        {
            set { SetAmbient(ref value); }
        }

        public void SetV_lights(Vector4[] value)
        {
            vertexLights.SetArray(value);
        }

        public IArray<Vector4> V_lights
        {
            get { return vertexLights; }
        }

        public void SetP_lights(Vector4[] value)
        {
            pixelLights.SetArray(value);
        }

        public IArray<Vector4> P_lights
        {
            get { return pixelLights; }
        }

        public TextureSamplerState CustomTextureSampler
        {
            get { return customSampler; }
            set
            {
                if (customSampler != value)
                {
                    pixelSamplerMask |= 1;
                    customSampler = value;
                }
            }
        }

        public Texture2D CustomTexture
        {
            get { return customTexture; }
            set
            {
                if (customTexture != value)
                {
                    pixelSamplerMask |= 1;
                    customTexture = value;
                }
            }
        }

        protected override bool SetAttribute(IShaderSystem state, int id, ref Vector4 value)
        {
            if (deviceIndex != state.DeviceUniqueIndex)
                WarmShader(state);
            if (id == ambientId)
            {
                SetAmbient(ref value);
                return true;
            }
            return false;
        }

        protected override bool SetAttribute(IShaderSystem state, int id, Vector4[] value)
        {
            if (deviceIndex != state.DeviceUniqueIndex)
                WarmShader(state);
            if (id == vertexLightsId)
            {
                SetV_lights(value);
                return true;
            }
            if (id == pixelLightsId)
            {
                SetP_lights(value);
                return true;
            }
            return false;
        }

        protected override bool SetSamplerState(IShaderSystem state, int id, TextureSamplerState value)
        {
            if (deviceIndex != state.DeviceUniqueIndex)
                WarmShader(state);
            if (id == customSamplerId)
            {
                CustomTextureSampler = value;
                return true;
            }
            return false;
        }

        protected override bool SetTexture(IShaderSystem state, int id, Texture2D value)
        {
            if (deviceIndex != state.DeviceUniqueIndex)
                WarmShader(state);
            if (id == customTextureId)
            {
                CustomTexture = value;
                return true;
            }
            return false;
        }
    }

    [GeneratedCode("Xen.Graphics.ShaderSystem.CustomTool.dll", "235bc968-8b6d-4f7e-8ee6-0cac65e111f1")]
    [DebuggerStepThrough]
    internal sealed class LightingShader16 : LightingShaderBase16
    {
        private static int deviceIndex;
        private static VertexShader vertexShader;
        private static PixelShader pixelShader;
        private static readonly byte[] vertexShaderBytes = poolFE4804FFB5D044CDA42AB0389711F0B4.item32;
        private static readonly byte[] pixelShaderBytes = poolFE4804FFB5D044CDA42AB0389711F0B4.item36;

        public LightingShader16()
        {
        }

        protected override int LastDeviceIndex
        {
            get { return deviceIndex; }
        }

        protected override void WarmShader(IShaderSystem state)
        {
            if (deviceIndex == state.DeviceUniqueIndex)
                return;

            base.WarmShader(state);
            deviceIndex = state.DeviceUniqueIndex;

            if (vertexShader != null)
                vertexShader.Dispose();
            if (pixelShader != null)
                pixelShader.Dispose();

            state.CreateShaders(out vertexShader, out pixelShader, vertexShaderBytes, pixelShaderBytes, 14, 53, 0, 0);
        }

        protected override int GetVertexInputCount()
        {
            return 0;
        }

        protected override void SetShaders(IShaderSystem state)
        {
            state.SetShaders(vertexShader, pixelShader);
        }
    }

    #endregion
}
