/*
 * Draws up to three backdrop layers behind the level. Each layer is a textured quad blended
 * between a colour texture and a grayscale texture by how much of the screen is coloured. Backdrop
 * holds the quad geometry that all layers share. CMPBackdrop loads a "c" and "bw" texture pair per
 * layer from a base name and registers itself in the graphics system's backdrop draw target. Each
 * Update places the layers at the parent's position at increasing depths and eases the colour
 * amount toward the on-screen coloured percentage. Draw binds the backdrop shader per layer and
 * draws the shared quad under that layer's world matrix.
 */
using System.Linq;
using Xen;
using Xen.Graphics;
using Microsoft.Xna.Framework;
using Xna = Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DyedWorld.Components
{
    /* Backdrops sit BEHIND the platforms, and serve the following functions:
     * - Provides a visual barrier to the "void"
     * - Add colour to the background
     * - Create a sense of scene depth when used with a parallax effect.
     * 
     * The game supports three layer backdrops. These layers are named
     * foreground (closest to the player), middle, and background (furthest from the player).
     * 
     * The exact layout of these graphics is somewhat flexible, for example,
     * you do not have to have both a middle and a foreground graphic if you don't want it.
     * Even a single background image is enough.
     * 
     * The backdrop is also grayscale shaded to match the level's colour level.
     * 
     */

    internal class Backdrop : IDraw, ICullable
    {
        IVertices verts;
        IIndices inds;
        /// <summary>
        /// Culling box spanning -width to width and -height to height at z = 1, which is wider in X
        /// than the drawn quad.
        /// </summary>
        Vector3 min;
        Vector3 max;

        /// <summary>
        /// Builds a quad width units wide (X from -width/2 to width/2) and 2 * height tall, at z =
        /// 1 and facing +Z, with V = 0 along the top edge. For example, Backdrop(1000, 250) gives a
        /// quad 1000 wide and 500 tall.
        /// </summary>
        public Backdrop(float width, float height)
        {
            min.X = -width;
            min.Y = -height;
            min.Z = 1.0f;

            max.X = width;
            max.Y = height;
            max.Z = 1.0f;

            float hwidth = width / 2.0f;

            verts = new Vertices<VertexPositionNormalTexture>(new[]
                    {
                        new VertexPositionNormalTexture(new Vector3(-hwidth, -height, 1.0f), Vector3.UnitZ, new Vector2(0, 1)),
                        new VertexPositionNormalTexture(new Vector3(hwidth, -height, 1.0f), Vector3.UnitZ, new Vector2(1, 1)),
                        new VertexPositionNormalTexture(new Vector3(hwidth, height, 1.0f), Vector3.UnitZ, new Vector2(1, 0)),
                        new VertexPositionNormalTexture(new Vector3(-hwidth, height, 1.0f), Vector3.UnitZ, new Vector2(0, 0))
                    });
            
            // Vertex 0 is bottom-left, 1 bottom-right, 2 top-right and 3 top-left. Both triangles
            // share one winding, so changing only one would let backface culling drop half the
            // quad.
            inds = new Indices<ushort>(new ushort[]
                    {
                        0, 2, 1,
                        0, 3, 2
                });
        }

        public bool CullTest(ICuller cull)
        {
            return cull.TestBox(min, max);
        }

        /// <summary>
        /// Uses whatever shader and world matrix the caller has already bound.
        /// </summary>
        public void Draw(DrawState state)
        {
            verts.Draw(state, inds, PrimitiveType.TriangleList);
        }
    }

    
    class CMPBackdrop :  IComponent, IDraw, ICullable
    {
        /// <summary>
        /// Base names only. The loaded textures append "c" and "bw", as in "backdrops/Trees1c" and
        /// "backdrops/Trees1bw".
        /// </summary>
        string fgTexName = "backdrops/Trees1";
        string mTexName = "backdrops/Trees2";
        string bgTexName = "backdrops/Trees3";
           
        /// <summary>
        /// Per-layer world matrices; Update changes only their translation.
        /// </summary>
        Xna.Matrix foregroundPos;
        Xna.Matrix middlePos;
        Xna.Matrix backgroundPos;
        private Xna.Matrix repeat; //repeat every 1000 pixels

        float foregroundSpeed;
        float middleSpeed;
        float backgroundSpeed;
        /// <summary>
        /// Kept in 0..1 by the ColouredAmount setter.
        /// </summary>
        float colouredAmount;
   

        /// <summary>
        /// One quad drawn three times, once under each layer's matrix.
        /// </summary>
        Backdrop board;

        /// <summary>
        /// A null colour texture makes Draw skip that layer.
        /// </summary>
        Texture2D fgTexC = null;
        Texture2D fgTexBW = null;
        Texture2D mTexC = null;
        Texture2D mTexBW = null;
        Texture2D bgTexC = null;
        Texture2D bgTexBW = null;

        public CMPBackdrop(int c_id, int p_id, EasyConfig.SettingsGroup cfg) : base(c_id, p_id, cfg)
        {
            m_ComponentType = ComponentType.CMPBackdrop;
            loadOrder = (int)ComponentLoadOrder.CMPBackdrop;
        }

        public override void Init()
        {
            // Gives a quad 1000 wide and 500 tall.
            board = new Backdrop(1000.0f, 250.0f);
            foregroundPos = Xna.Matrix.Identity;
            middlePos = Xna.Matrix.Identity;
            backgroundPos = Xna.Matrix.Identity;
   
            foregroundSpeed =  0.3f;
            middleSpeed = 0.2f;
            backgroundSpeed = 0.1f;
            

            // The setting names read here are "Foreground", "Midground" and "Background".
            if (Sets != null)
            {
                foreach (var setting in Sets.Settings.Values)
                {

                    switch (setting.Name)
                    {

                        case "Foreground":
                            fgTexName = setting.GetValueAsString();
                            break;
                        case "Midground":
                            mTexName = setting.GetValueAsString();
                            break;
                        case "Background":
                            bgTexName = setting.GetValueAsString();
                            break;

                    } //switch(setting.Name)
                } //foreach (var setting in Sets.Settings.Values)
            } //if (Sets != null)

            Systems.ContentSys cs = Systems.ContentSys.Instance();

            fgTexC = cs.GetTexture(fgTexName+"c");
            mTexC = cs.GetTexture(mTexName+"c");
            bgTexC = cs.GetTexture(bgTexName+"c");

            fgTexBW = cs.GetTexture(fgTexName+"bw");
            mTexBW = cs.GetTexture(mTexName+"bw");
            bgTexBW = cs.GetTexture(bgTexName + "bw");

            
            repeat = Xna.Matrix.CreateTranslation(1000.0f, 0, 0);
            // CleanUp removes this component with the same draw order, so the two calls must stay
            // paired.
            Systems.GraphicsSys.Instance().AddToDTarget(this, Systems.DrawOrders.Backdrop);
            EntityManager.Instance().SubscribeEntity(m_ParentID, m_ComponentType);
        }

        /// <summary>
        /// With the parent at (100, 20, 0), the foreground goes to (100, 120, -100), the middle
        /// layer to (100, 120, -200) and the background to (100, 20, -300). Without a position
        /// component, the layers use fixed spots.
        /// </summary>
        public override void Update(Xen.UpdateState state)
        {
            IEntity parent = EntityManager.Instance().GetEntityByID(m_ParentID);
            IComponent positionComp = parent.GetComponentByType(Components.ComponentType.CMPPosition);


            if(positionComp != null)
            {

                Xna.Vector3 pos = (positionComp as Components.CMPPosition).Position;
                foregroundPos.Translation = new Xna.Vector3(pos.X, pos.Y+100.0f, pos.Z - 100.0f);
                middlePos.Translation = new Xna.Vector3(pos.X, pos.Y + 100.0f, pos.Z - 200.0f);
                backgroundPos.Translation = new Xna.Vector3(pos.X, pos.Y,pos.Z - 300.0f);
            }
            else
            {
                foregroundPos.Translation = new Xna.Vector3(0.0f, 150.0f, -100.0f);
                middlePos.Translation = new Xna.Vector3(0.0f, 150.0f, -200.0f);
                backgroundPos.Translation = new Xna.Vector3(0.0f, 50.0f, -300.0f);
            }

            //update coloured amount
            EasyConfig.Setting setting = Systems.SettingsSys.Instance().GetSetting("Misc", "Editor");
            // Outside the editor, the amount moves 10% of the way toward the target each update,
            // so 0.2 with a target of 0.7 becomes 0.25. In the editor it keeps whatever value was
            // set.
            if (setting == null || setting.GetValueAsBool() == false)
            {
                float pc = Systems.GamePlaySys.Instance().PercentColouredOnScreen();
                ColouredAmount = Xna.MathHelper.Lerp(ColouredAmount, pc, 0.1f);
            }
        }

        /// <summary>
        /// Always drawn, so every layer is rendered regardless of the camera view.
        /// </summary>
        public bool CullTest(ICuller cull)
        {
            return true;
        }

        /// <summary>
        /// The alpha test keeps only texels with alpha above 50, and pushing and popping the render
        /// state restores the previous state for later draws.
        /// </summary>
        public void Draw(DrawState state)
        {
            state.PushRenderState();
			state.RenderState.AlphaTest.Enabled = true;
			state.RenderState.AlphaTest.ReferenceAlpha = 50;
			state.RenderState.AlphaTest.AlphaTestFunction = Microsoft.Xna.Framework.Graphics.CompareFunction.Greater;
            //draw fg, draw mg if exists, draw bg if exists

            Dyed_World_Game_Library.Shaders.BackdropShader.BackdropShader shader;
            
            
            // The shader is fetched and bound for every layer, even one that is then skipped.
            shader = state.GetShader<Dyed_World_Game_Library.Shaders.BackdropShader.BackdropShader>();
            shader.ColourMap = fgTexC;
            shader.BWMap = fgTexBW;
            shader.ColouredAmount = ColouredAmount;
            shader.Bind(state);
            
            if (fgTexC != null)
            {
                
                state.PushWorldMatrix(ref foregroundPos);
                board.Draw(state);
                state.PopWorldMatrix();
            }

            shader = state.GetShader<Dyed_World_Game_Library.Shaders.BackdropShader.BackdropShader>();
            shader.ColourMap = mTexC;
            shader.BWMap = mTexBW;
            shader.ColouredAmount = ColouredAmount;
            shader.Bind(state);

            if (mTexC != null)
            {
                
                state.PushWorldMatrix(ref middlePos);
                board.Draw(state);
                state.PopWorldMatrix();
            }


            shader = state.GetShader<Dyed_World_Game_Library.Shaders.BackdropShader.BackdropShader>();
            shader.ColourMap = bgTexC;
            shader.BWMap = bgTexBW;
            shader.ColouredAmount = ColouredAmount;
            shader.Bind(state);

            if (bgTexC != null)
            {
                
                state.PushWorldMatrix(ref backgroundPos);
                board.Draw(state);
                state.PopWorldMatrix();
            }

            state.PopRenderState();
        }

        public override void CleanUp()
        {
            Systems.GraphicsSys.Instance().RemoveFromDTarget(this, Systems.DrawOrders.Backdrop);
            EntityManager.Instance().UnsubscribeEntity(m_ParentID, m_ComponentType);
        }


        /// <summary>
        /// A string storing the Background Texture name
        /// </summary>
        public string BackgroundTexture
        {
            set
            {
                // Both textures must load before anything changes; otherwise the previous textures
                // and name stay in place.
                Texture2D tmpC = Systems.ContentSys.Instance().GetTexture(value+"c");
                Texture2D tmpBW = Systems.ContentSys.Instance().GetTexture(value+"bw");

                if (tmpC != null && tmpBW != null)
                {
                    bgTexC = tmpC;
                    bgTexBW = tmpBW;
                    bgTexName = value;
                }
            }
            get
            {
                return bgTexName;
            }
        }

        /// <summary>
        /// A string storing the Middle Texture name
        /// </summary>
        public string MiddleTexture
        {
            set
            {
                Texture2D tmpC = Systems.ContentSys.Instance().GetTexture(value+"c");
                Texture2D tmpBW = Systems.ContentSys.Instance().GetTexture(value+"bw");

                if (tmpC != null && tmpBW != null)
                {
                    mTexC = tmpC;
                    mTexBW = tmpBW;
                    mTexName = value;
                }
            }
            get
            {
                return mTexName;
            }
        }

        /// <summary>
        /// A string storing the Foreground Texture name
        /// </summary>
        public string ForegroundTexture
        {
            set
            {
                Texture2D tmpC = Systems.ContentSys.Instance().GetTexture(value+"c");
                Texture2D tmpBW = Systems.ContentSys.Instance().GetTexture(value+"bw");

                if (tmpC != null && tmpBW != null)
                {
                    fgTexC = tmpC;
                    fgTexBW = tmpBW;
                    fgTexName = value;
                }
            }
            get
            {
                return fgTexName;
            }
        }

        /// <summary>
        /// The amount of colour shown in the backdrops
        /// </summary>
        public float ColouredAmount
        {
            set
            {
                // Out-of-range values are pinned, so 1.3 becomes 1.0.
                colouredAmount = Microsoft.Xna.Framework.MathHelper.Clamp(value, 0.0f, 1.0f);
            }
            get
            {
                return colouredAmount;
            }
        }

        //Load/Save
        public override void Serialize(EasyConfig.SettingsGroup sets)
        {
            // Writes the same keys that Init reads. A null name is omitted, so reloading keeps
            // that layer's default.
            if (fgTexName != null)
                sets.AddSetting("Foreground", fgTexName);

            if (mTexName != null)
                sets.AddSetting("Midground", mTexName);

            if (bgTexName != null)
                sets.AddSetting("Background", bgTexName);
        }



    }
}
