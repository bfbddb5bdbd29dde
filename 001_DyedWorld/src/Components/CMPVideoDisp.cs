/*
 * Plays a looping video and draws it each frame as an alpha-blended 2D quad among the UI items of
 * GraphicsSys, using the TransVid shader with the player's current frame as its colour map. Init
 * reads the video asset name, screen position and size from settings, loads and starts the video,
 * then registers the component as a UI item and subscribes its parent entity; CleanUp stops
 * playback and undoes both registrations. The Texture property swaps in another video at run time,
 * and Serialize writes the three settings back.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Xen;
using Xen.Ex.Graphics2D;
using EasyConfig;
using DyedWorld.Systems;
using Dyed_World_Game_Library.Shaders.TransparentVideo;

namespace DyedWorld.Components
{
    class CMPVideoDisp : IComponent, IDraw, ICullable
    {
        /// <summary>
        /// Position and size are in pixels on a 1280 by 720 screen, with the position as the
        /// top-left corner; Draw converts both.
        /// </summary>
        Vector2 pos;
        Vector2 size;
        String videoName;
        Video vid;
        VideoPlayer player;
        public CMPVideoDisp(int c_id, int p_id, SettingsGroup cfg)
            : base(c_id, p_id, cfg)
        {
            m_ComponentType = ComponentType.CMPVideoDisp;
            loadOrder = (int)ComponentLoadOrder.CMPVideoDisp;
        }
        public override void Init()
        {

            videoName = "videos/DyedWorld";
            pos = Vector2.Zero;
            size = new Vector2(320, 240);

            if (Sets != null)
            {
                foreach (Setting x in Sets.Settings.Values)
                {
                    switch (x.Name)
                    {
                        case "Video":
                            videoName = x.GetValueAsString();
                            break;
                        case "Position":
                            // Position and Size each expect at least two floats, X then Y.
                            float[] posValues = x.GetValueAsFloatArray();
                            pos.X = posValues[0];
                            pos.Y = posValues[1];
                            break;
                        case "Size":
                            float[] sizeValues = x.GetValueAsFloatArray();
                            size.X = sizeValues[0];
                            size.Y = sizeValues[1];
                            break;
                    }
                }
                
            }
            
            // Player is created only when the load returns a video, so Draw, the Texture setter and
            // CleanUp assume this succeeded.
            vid = ContentSys.Instance().content.Load<Video>(videoName);
            if (vid != null)
            {
                player = new VideoPlayer();
                player.Play(vid);
                player.IsLooped = true;
            }
            GraphicsSys.Instance().AddUIItem(this);
            EntityManager.Instance().SubscribeEntity(m_ParentID, ComponentType.CMPVideoDisp);

        }
        public bool CullTest(ICuller cull)
        {
            // Returns true in every case, so the quad is never culled.
            return true;
        }

        public void Draw(DrawState state)
        {
            TransVid shader = state.GetShader<TransVid>();
            // A new quad element is built on every draw, so changes to Position and Size show on
            // the next frame.
            Xen.Ex.Graphics2D.ShaderElement quad = new ShaderElement(shader, Vector2.One);
            quad.NormalisedCoordinates = true;
		    // Flips from top-down pixels to bottom-up normalised coordinates: position (0, 0) with
		    // size (320, 240) gives a bottom edge at 720 - 240 = 480, so the quad sits at (0,
		    // 0.667) with size (0.25, 0.333).
		    quad.Position = new Vector2(pos.X, 720 - (pos.Y + size.Y)) * new Vector2(1f / 1280f, 1f / 720f);
            quad.Size = size * new Vector2(1f / 1280f, 1f / 720f);
            // Takes the frame the player shows now, so the image advances as the video plays.
            shader.ColourMap = player.GetTexture();
            var blend = quad.AlphaBlendState;
            blend.SetToAlphaBlending();
            blend.Enabled = true;
            quad.AlphaBlendState = blend;
		    quad.Draw(state);
        }
        public override void CleanUp()
        {
            player.Stop();
            GraphicsSys.Instance().RemoveUIItem(this);
            EntityManager.Instance().UnsubscribeEntity(m_ParentID, ComponentType.CMPVideoDisp);
        }
        public Vector2 Position
        {
            get
            {
                return pos;
            }
            set
            {
                pos = value;
            }
        }
        public Vector2 Size
        {
            get
            {
                return size;
            }
            set
            {
                size = value;
            }
        }
        public String Texture
        {
            get
            {
                return videoName;
            }
            set
            {
                // Loads before touching the player, so a null result leaves the current video
                // playing and videoName unchanged.
                Video vid = ContentSys.Instance().content.Load<Video>(value);
                if(vid != null)
                {
                    player.Stop();
                    this.vid = vid;
                    player.Play(this.vid);
                    player.IsLooped = true;
                    videoName = value;
                }
            }
        }
        /// <summary>
        /// The video name is written only when non-null; position and size always are, then
        /// base.Serialize runs.
        /// </summary>
        public override void Serialize(SettingsGroup sets)
        {
            if (videoName != null)
            {
                sets.AddSetting("Video", videoName);
            }
            sets.AddSetting("Position", new float[] { pos.X, pos.Y });
            sets.AddSetting("Size", new float[] { size.X, size.Y });
            base.Serialize(sets);
        }
    }
}
