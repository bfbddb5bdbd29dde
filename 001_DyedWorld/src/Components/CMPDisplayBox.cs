/*
 * Draws a textured rectangle as a UI overlay for its parent entity. Init sets default position,
 * size and texture and lets the entity's settings override them. It then loads the texture and
 * registers with the graphics system's UI list and the entity manager. CleanUp undoes both
 * registrations. Draw works out the on-screen rectangle from the stored pixel values every time,
 * so changes to Position and Size show on the next frame. Serialize writes the same setting names
 * that Init reads.
 */
using EasyConfig;
using Xen;


using DyedWorld.Systems;

using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

using Xen.Ex.Graphics2D;

using Xen.Graphics;
using Xen.Camera;

namespace DyedWorld.Components
{
    class CMPDisplayBox : IComponent, Xen.IDraw
    {
        Xen.Ex.Graphics2D.TexturedElement texBoard;

        Vector2 pos, size;
        string textureName;
        Texture2D tex;

        public CMPDisplayBox(int c_id, int p_id, SettingsGroup cfg)
            : base(c_id, p_id, cfg)
        {
            m_ComponentType = ComponentType.CMPDisplayBox;
            loadOrder = (int)ComponentLoadOrder.CMPDisplayBox;
        }

        public override void Init()
        {
            // These defaults stand when no settings are given. The element's own Position and Size
            // set here are overwritten on every Draw.
            texBoard = new Xen.Ex.Graphics2D.TexturedElement(new Vector2(320, 240));
            textureName = "TextBoxes/Test";
            texBoard.Position = this.pos = Vector2.Zero;
            texBoard.Size = this.size = new Vector2(320, 240);
            
            if (Sets != null)
            {
                foreach (Setting s in Sets.Settings.Values)
                {
                    switch (s.Name)
                    {
                        case "Texture":
                            textureName = s.GetValueAsString();
                            break;
                        case "Position":
                            // Position and Size settings must hold at least two values, and only
                            // the first two are read.
                            float[] p = s.GetValueAsFloatArray();
                            pos.X = p[0];   pos.Y = p[1];
                            break;
                        case "Size":
                            float[] rs = s.GetValueAsFloatArray();
                            size.X = rs[0]; size.Y = rs[1];
                            break;
                        default: break;
                    }
                }
            }

            // The texture is looked up once here. Later changes go through the Texture property.
            this.tex = ContentSys.Instance().GetTexture(textureName);

            GraphicsSys.Instance().AddUIItem(this);
            EntityManager.Instance().SubscribeEntity(m_ParentID, this.m_ComponentType);
        }

        /// <summary>
        /// Always true, so the box is never culled.
        /// </summary>
        public bool CullTest(Xen.ICuller cull)
        {
            return true;
        }

        public void Draw(Xen.DrawState state)
        {
            texBoard.NormalisedCoordinates = true;
            // Converts pixel values for a 1280 by 720 layout into 0–1 coordinates and turns a
            // top-down Y into a bottom-up one. For example, pos (100, 50) with size (320, 240)
            // gives position (0.078, 430/720 ≈ 0.597) and size (0.25, 0.333).
            texBoard.Position = new Vector2(pos.X, 720f - (pos.Y + size.Y)) * new Vector2(1f / 1280f, 1f / 720f);
            texBoard.Size = size * new Vector2(1f / 1280f, 1f / 720f);
            texBoard.Texture = tex;
            Xen.Graphics.State.AlphaBlendState alpha = texBoard.AlphaBlendState; 
            alpha.SetToAlphaBlending();
            alpha.Enabled = true;
            texBoard.UsePointFiltering = true;
            texBoard.AlphaBlendState = alpha;
            texBoard.Draw(state);
        }

        public override void CleanUp()
        {
            GraphicsSys.Instance().RemoveUIItem(this);
            EntityManager.Instance().UnsubscribeEntity(m_ParentID, ComponentType.CMPDisplayBox);
        }

        #region Get / Set Accessors

        public Vector2 Position
        {
            set { this.pos = value; }
            get { return this.pos; }
        }

        public Vector2 Size
        {
            set { this.size = value; }
            get { return this.size; }
        }

        public string Texture
        {
            set
            {
                // A name that gives no texture is ignored, and the previous name and texture are
                // kept.
                Texture2D t = ContentSys.Instance().GetTexture(value);
                if (t != null)
                {
                    this.textureName = value;
                    this.tex = t;
                }
            }
            get
            {
                return this.textureName;
            }
        }
        #endregion

        public override void Serialize(SettingsGroup sets)
        {
            if (textureName != null)
            {
                sets.AddSetting("Texture", textureName);
            }
            sets.AddSetting("Position", new float[] { pos.X, pos.Y});
            sets.AddSetting("Size", new float[] { size.X, size.Y });
            base.Serialize(sets);
        }
    }
}
