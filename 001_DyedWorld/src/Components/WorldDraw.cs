/*
 * Draws one model instance through a WorldModelOverride shader and holds the coloured state that
 * the shader reads. CMPModel sets the world matrix and fades ColouredAmount toward TargetAmount.
 * Draw culls against the transformed bounds, tells GamePlaySys whether a visible model counts as
 * coloured, flags enemy music for enemy models, and draws under the world matrix.
 */
namespace DyedWorld.Components
{
    using DyedWorld.Shaders;
    using DyedWorld.Systems;
    using Microsoft.Xna.Framework;
    using Xen;
    using Xen.Ex.Graphics;
    using Xen.Ex.Graphics.Content;
    using Xen.Ex.Material;
    using Xen.Graphics;

    public class WorldDraw : IDraw, ICullable
    {
        private MaterialShader m_mat;
        public ModelInstance model = new ModelInstance();
        public bool m_EnableDraw = true;
        public bool AddToOnScreen = true;


        public float ColouredAmount
        {
            get
            {
                return colouredAmount;
            }
            set
            {
                colouredAmount = value;
                // Every write goes straight into the shader override, so the next draw uses the
                // new value.
                ShaderOverride.Coloured = colouredAmount;
            }
        }

        public float NoNormals
        {
            get
            {
                return ShaderOverride.NoNormals;
            }
            set
            {
                ShaderOverride.NoNormals = value;
            }
        }

        private AnimationController animCon;

        private Matrix WorldMatrix;
        private WorldModelOverride ShaderOverride;
        private float colouredAmount = 1.0f;
        public float TargetAmount = 1.0f;

        public bool isEnemy;

        public WorldDraw(string modelName, string texturename)
        {
            WorldMatrix = Matrix.Identity;
            model.ModelData = ContentSys.Instance().GetModelData(modelName);
            ShaderOverride = new WorldModelOverride();
            model.SetShaderOverride(ShaderOverride);
            ShaderOverride.BlankColour = 1.0f;
            ColouredAmount = 1.0f;
            // These named models get NoNormals 0; every other model gets 1.
            if (modelName == "level1/flower1_animation" ||modelName == "level1/flower2_animation" || modelName == "Hue" || modelName == "level1/whistle_flower" || modelName == "EnemyBase")
            {
                ShaderOverride.NoNormals = 0.0f;
            }
            else
            {
                ShaderOverride.NoNormals = 1.0f;
            }
        }

        public Matrix GetWorld()
        {
            return WorldMatrix;
        }

        public void SetWorld(Matrix m)
        {
            WorldMatrix = m;
        }

        public AnimationController getAnimController()
        {
            if (model != null) // if a valid model and animations exist
            {
                // The controller is created on the first request and then reused; a model with no
                // animations gets null.
                if (model.ModelData.Animations.Length > 0)
                {
                    if (animCon == null) // if the controller does not exist
                    {
                        animCon = model.GetAnimationController(); // create it
                    }
                    return animCon; // return controller
                }
            }
            return null;
        }

        public void SetAnimOverride(IAnimationBoneModifier mod)
        {
            // A model without animations has no controller, so there is nothing to override.
            if (model != null && getAnimController() != null) // if a valid animated model exists
            {
                getAnimController().AnimationBoneModifier = mod; // update the override
            }
        }

        public GeometryBounds GetBounds()
        {
            return model.ModelData.StaticBounds;
        }

        //Draw
        public void Draw(DrawState state)
        {
            if (m_EnableDraw)
            {
                // Culling runs before the on-screen report, so models out of view report nothing.
                if (!CullTest(state))
                {
                    return;
                }
                if (AddToOnScreen)
                {
                    // A model counts as coloured when either its target or its current amount is
                    // above 0.99, so a model fading toward full colour already counts.
                    bool isColoured = (this.TargetAmount > 0.99f || this.colouredAmount > 0.99f);
                    GamePlaySys.Instance().SetObjectOnScreen(isColoured);
                }
                if (this.isEnemy)
                {
                    CMPGameMusic cGMComp;
                    // The music entity is looked up by name on every enemy draw, and it must exist
                    // with a CMPGameMusic component.
                    cGMComp = (CMPGameMusic)EntityManager.Instance().GetEntityByName("game music").GetComponentByType(ComponentType.CMPGameMusic);
                    cGMComp.EnemyOnScreen = true;
                    cGMComp.enemyUpdate = true;
                }
                state.PushRenderState();
                // BlankColour is copied into the override just before drawing, so a change takes
                // effect on the next draw. The pushes and pops are nested, so the render state and
                // the world matrix are restored after the model draws.
                this.ShaderOverride.BlankColour = this.BlankColour;
                state.PushWorldMatrixMultiply(ref WorldMatrix);
                model.Draw(state);
                state.PopWorldMatrix();
                state.PopRenderState();
            }
        }

        public void SetColoured(float amount)
        {
            // Input is clamped to 0..1 and then remapped piecewise, continuous at the breakpoints:
            // 0.1 gives 0.2, 0.5 gives 0.5 and 0.9 gives 0.8, while 0.2 and 0.8 map to 0.4 and
            // 0.6. Only TargetAmount changes, and CMPModel's update fades the shown amount toward
            // it.
            amount = MathHelper.Clamp(amount, 0.0f, 1.0f);
            if (amount < 0.2f)
            {
                // 0 -> 0.4
                amount *= 2.0f;
            }
            else if (amount < 0.8f)
            {
                // 0.4 -> 0.6
                amount = ((amount - 0.2f) / 0.6f) * 0.2f + 0.4f;
            }
            else
            {
                // 0.6 -> 1.0
                amount = (amount - 0.8f) * 2.0f + 0.6f;
            }
            this.TargetAmount = amount;
        }

        public float BlankColour { get; set; } = 1.0f;

        //ICullable Interface
        public bool CullTest(ICuller cull)
        {
            GeometryBounds bounds = this.model.ModelData.StaticBounds;
            // The bounds box is widened before the world-space test. The minimum moves 10 units
            // along -X and the maximum grows by 10% of itself, so a maximum of (5, 2, 0) becomes
            // (5.5, 2.2, 0).
            bool inView = cull.TestBox(bounds.Minimum-Vector3.UnitX*10.0f, bounds.Maximum+bounds.Maximum*0.1f, ref this.WorldMatrix);
            return inView;
        }
    }
}
