using Microsoft.Xna.Framework;
using Xen;
using Xen.Camera;
using Xen.Ex.Graphics;
using Xen.Ex.Graphics.Content;
using Xen.Ex.Material;
using Xen.Ex.Scene;
using Xen.Ex.Shaders;
using Xen.Graphics;
using Xen.Graphics.ShaderSystem;
using Xen.Graphics.State;
using Xen.Input;
using Xen.Ex.Graphics2D;
using Microsoft.Xna.Framework.Graphics;
using Dyed_World_Game_Library.Shaders.PaintableModel;

namespace DyedWorld.Shaders
{
    /// <summary>
    /// An example ShaderProvider.
    /// 
    /// This shows how different Shaders can be applied to Geometry that has different 'properties'.
    /// In this instance the provider chooses whether to draw Geometry with or without textures, or with or 
    /// without animation.
    /// </summary>
    class WorldModelOverride : ModelInstanceShaderProvider
    {
        /// <summary>
        /// Null means the current draw is not animated; the overload without bones resets it so a
        /// previous draw's bones are never reused.
        /// </summary>
        private Vector4[] animationBoneData = null;
        /// <summary>
        /// Ensures blend matrices are uploaded once per BeginDraw to each animated shader, on its
        /// first geometry, not for every piece of geometry. This one is for the textured shader.
        /// </summary>
        private bool animationBoneDataDirty = false;
        /// <summary>
        /// The same for the untextured animated shader.
        /// </summary>
        private bool animationBoneDataDirtyNoTex = false;

        /// <summary>
        /// Not used by the shader selection below.
        /// </summary>
        public MaterialLightCollection Lights { get; set; }

        /// <summary>
        /// These values are copied onto every shader variant before Bind, so all four variants see
        /// the same settings.
        /// </summary>
        public float BlankColour { get; set; }
        public float Coloured { get; set; }
        public float NoNormals { get; set; }
        /// <summary>
        /// When set, overrides each geometry's own material texture.
        /// </summary>
        public Texture2D TextureMap { get; set; }

        public override void BeginDraw(DrawState state)
        {
            //handle animation with software - we do nothing here.
            animationBoneData = null;
        }

        /// <summary>
        /// Holds a reference to the bone array supplied for this draw; it is used later during
        /// BeginGeometryShaderOverride.
        /// </summary>
        public override void BeginDraw(DrawState state, Xen.Ex.Transform[] animationBoneHierarchy, Vector4[] animationBoneHierarchyMatrix4x3)
        {
            //apply SetBlendMatrices on the first material we use a shader that needs this.
            //note: this is a potential source of performance degradation.
            //      it might be wise to store the state shader side, which would be a nice feature for the shadersystem
            //      to provide some time in the future.
            animationBoneData = animationBoneHierarchyMatrix4x3;
            // Each flag is cleared by its own animated shader once it has the bones, so both
            // shader types receive them in the same draw.
            animationBoneDataDirty = animationBoneDataDirtyNoTex = true;
        }

        /// <summary>
        /// Picks one of four shaders from two questions: is there any texture, and is there bone
        /// data. Returning true tells the model the device is already configured.
        /// </summary>
        public override bool BeginGeometryShaderOverride(DrawState state, GeometryData geometry, MaterialLightCollection lights)
        {
            // Filled by GetMaterial; the texture may be null for untextured geometry.
            MaterialData matD = new MaterialData();
            geometry.GetMaterial(out matD);
            // Either an override texture or a material texture counts as textured.
            if (TextureMap != null || matD.Texture != null) //if there's a texture
            {
                if (animationBoneData == null) //if the geometry isn't animated - use the Textured shader
                {
                    //get the instance of the shader from DrawState, configure, and bind it
                    var shader = state.GetShader<ModelTexShader>();
                    
                    // The override wins over the material texture.
                    shader.TextureMap = TextureMap != null ? TextureMap : matD.Texture;
                    shader.Coloured = Coloured;
                    shader.NoNormals = NoNormals;
                    shader.BlankColour = BlankColour;

                    shader.Bind(state);

                    return true;
                }
                else if (animationBoneData != null) //the geometry is animated - use the AnimatedTex shader
                {
                    //get the instance of the shader from DrawState, configure, and bind it.
                    var shader = state.GetShader<AnimatedModelTex>();

                    //set data in shader that is static to the call.
                    //NOTE: technically Bones can be variable per geometry, which needs to be supported with shader.RecalculateWorldViewProjection = true; before Bind
                    //      this isn't supported in the Element Drawables though, so no geometry can use different files (since they share Bones).
                    if (animationBoneDataDirty)
                    {
                        // Must come before Bind so the uploaded bones are part of the bound state.
                        shader.SetBlendMatrices(animationBoneData);
                        animationBoneDataDirty = false;
                    }

                    shader.TextureMap = TextureMap != null ? TextureMap : matD.Texture;
                    shader.Coloured = Coloured;
                    shader.NoNormals = NoNormals;
                    shader.BlankColour = BlankColour;

                    //bind the shader to configure the device
                    shader.Bind(state);

                    return true;
                }
            }
            // The exact complement of the textured test above, so one of the two branches always
            // returns.
            if (TextureMap == null && matD.Texture == null) //if there's no texture
            {
                if (animationBoneData == null) //if the geometry isn't animated - use the untextured shader
                {
                    //get the instance of the shader from DrawState, configure, and bind it
                    var shader = state.GetShader<ModelShader>();

                    shader.Coloured = Coloured;
                    shader.NoNormals = NoNormals;
                    shader.BlankColour = BlankColour;

                    shader.Bind(state);

                    return true;
                }
                else if (animationBoneData != null) //the geometry is animated - use the AnimatedModel shader
                {
                    //get the instance of the shader from DrawState, configure, and bind it.
                    var shader = state.GetShader<AnimatedModel>();

                    //set data in shader that is static to the call.
                    //NOTE: technically Bones can be variable per geometry, which needs to be supported with shader.RecalculateWorldViewProjection = true; before Bind
                    //      this isn't supported in the Element Drawables though, so no geometry can use different files (since they share Bones).
                    if (animationBoneDataDirtyNoTex)
                    {
                        shader.SetBlendMatrices(animationBoneData);
                        animationBoneDataDirtyNoTex = false;
                    }

                    shader.Coloured = Coloured;
                    shader.NoNormals = NoNormals;
                    shader.BlankColour = BlankColour;

                    //bind the shader to configure the device
                    shader.Bind(state);

                    return true;
                }
            }
            // Not reachable with the branches above; it would let the default material draw.
            return false;
        }

        //(does nothing) - Allows Model3D to transform world space by a non-padded 3x4 matric.
        public override bool ProviderModifiesWorldMatrixInBeginDraw
        {
            // Returns false, so the model keeps its own world matrix.
            get { return false; }
        }
    }
}
