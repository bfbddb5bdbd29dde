/*
 * A backdrop quad that blends between a coloured texture and a black-and-white one. Init reads the
 * texture base name and size from config, loads the two textures by appending "c" and "bw" to that
 * name, and registers the quad for drawing in backdrop order. Each Update follows the entity's
 * position and, outside the editor, eases the blend towards the share of the screen that is
 * coloured. Draw gives both textures and the blend amount to the backdrop shader and draws the
 * quad scaled, then translated.
 */
using System;
using Xen;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xen.Graphics;
using Xen.Ex.Geometry;
using DyedWorld.Systems;
using Xen.Graphics.ShaderSystem;
using Dyed_World_Game_Library.Shaders.BackdropShader;

namespace DyedWorld.Components
{
    class CMPColouredSprite: IComponent,
        IDraw, ICullable
    {
        /// <summary>
        /// Translation taken from the position component and refreshed in each Update; it stays
        /// identity until then.
        /// </summary>
        Matrix position;
        Matrix scale;
        Backdrop board;

        string textureName;
        Texture2D coloured;
        Texture2D bw;

        public Vector2 size;

        /// <summary>
        /// Blend factor, kept in 0..1 by the ColouredAmount setter and passed to the shader.
        /// </summary>
        float colouredAmount;

        public CMPColouredSprite(int c_id, int p_id, EasyConfig.SettingsGroup cfg)
            : base(c_id,p_id,cfg )
        {
            m_ComponentType = ComponentType.CMPColouredSprite;
            loadOrder = (int)ComponentLoadOrder.CMPColouredSprite;
        }

        public override void Init()
        {
            // Defaults used when the config has no Texture or Size setting.
            textureName = "backdrops/pit";
            colouredAmount = 0.0f;

            position = Matrix.Identity;

            // The quad is built 1x1 and the Size setter below scales it to the configured size,
            // as it does for any later size.
            scale = Matrix.CreateScale(1);

            Vector2 sprSize = new Vector2(1, 1);

            if (null != Sets)
            {
                foreach (var sets in Sets.Settings.Values)
                {
                    switch (sets.Name)
                    {
                        case "Texture":
                            textureName = sets.GetValueAsString();
                            break;

                        case "Size":
                            // Expects at least two floats, width then height.
                            float[] siz = sets.GetValueAsFloatArray();
                            sprSize.X = siz[0];
                            sprSize.Y = siz[1];
                            break;

                        default:
                            break;
                    }
                }
            } // end if sets

            Size = sprSize;

            board = new Backdrop(1, 1);

            // For the default base name backdrops/pit, these load backdrops/pitc and
            // backdrops/pitbw.
            coloured = ContentSys.Instance().GetTexture(textureName + "c");
            bw = ContentSys.Instance().GetTexture(textureName + "bw");

            GraphicsSys.Instance().AddToDTarget( this, DrawOrders.Backdrop );

            EntityManager.Instance().SubscribeEntity(m_ParentID, ComponentType.CMPColouredSprite);
        }

        // =================================================================================================

        public override void CleanUp()
        {
            GraphicsSys.Instance().RemoveFromDTarget(this, DrawOrders.Backdrop);
            EntityManager.Instance().UnsubscribeEntity(m_ParentID, ComponentType.CMPColouredSprite);
        }

        public bool CullTest(Xen.ICuller culler)
        {
            // Returns true so the culler never skips the sprite.
            return true;
        }

        public void Draw(DrawState state)
        {
            state.PushRenderState();

            var backdropShader = state.GetShader<BackdropShader>();

            // Only pixels with alpha above 50 pass, so nearly transparent parts of the textures
            // draw nothing.
            state.RenderState.AlphaTest.Enabled = true;
            state.RenderState.AlphaTest.ReferenceAlpha = 50;
            state.RenderState.AlphaTest.AlphaTestFunction = CompareFunction.Greater;
            backdropShader.ColourMap = coloured;
            backdropShader.BWMap = bw;
            backdropShader.ColouredAmount = colouredAmount;
            backdropShader.Bind(state);

            // Scale comes before translation, so the 1x1 quad is sized about its own origin before
            // it moves to the entity position.
            Matrix finalTrans = scale * position;
            state.PushWorldMatrix(ref finalTrans);

            board.Draw(state);

            state.PopWorldMatrix();
            state.PopRenderState();
        }

        public override void Update(UpdateState state) 
        {
            IEntity par = EntityManager.Instance().GetEntityByID(this.m_ParentID);

            IComponent pos = par.GetComponentByType(ComponentType.CMPPosition);
            if (null != pos)
            {
                position = Matrix.CreateTranslation((pos as CMPPosition).Position);
            } // end if pos!=null


            // When the Misc/Editor setting is true, the blend is not updated; a missing setting
            // counts as not in the editor.
            EasyConfig.Setting editState = DyedWorld.Systems.SettingsSys.Instance().GetSetting("Misc", "Editor");
            if (editState == null || !editState.GetValueAsBool())
            {
                float percent = GamePlaySys.Instance().PercentColouredOnScreen();
                // Each frame the blend moves 10% of the remaining gap. Heading from 0 towards 1,
                // it goes 0.1, then 0.19, then 0.271.
                ColouredAmount = MathHelper.Lerp(ColouredAmount, percent, 0.1f);
            }
        } // end Update

        public String Texture
        {
            get { return textureName; }
            set
            {
                // The textures and name change only when both lookups return non-null; otherwise
                // the current textures and name are kept.
                Texture2D col = ContentSys.Instance().GetTexture(value + "c");
                Texture2D bw = ContentSys.Instance().GetTexture(value + "bw");
                if (col != null && bw != null)
                {
                    coloured = col;
                    this.bw = bw;
                    textureName = value;
                }
            }
        }

        public Vector2 Size
        {
            get { return size; }
            set
            {
                size = value;
                // The scale matrix is rebuilt here, so every size change, including the one in
                // Init, reaches Draw.
                Matrix.CreateScale(size.X, size.Y, 1.0f, out scale);
            }
        }

        public float ColouredAmount
        {
            get { return colouredAmount; }
            set { colouredAmount = MathHelper.Clamp(value, 0.0f, 1.0f); }
        }

        public override void Serialize(EasyConfig.SettingsGroup sets)
        {
            // Size is always written; Texture is written only when a name is set.
            if (textureName != null)
            {
                sets.AddSetting("Texture", textureName);
            }
            sets.AddSetting("Size", new float[] { size.X, size.Y });
        }
    }
}
