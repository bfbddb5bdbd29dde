/*
 * Shows a textured dialogue image when the parent entity's trigger fires and hides it again after
 * a display time. Init reads settings and builds the hidden UI image and two timers. Update polls
 * the parent's CMPTrigger each frame and drives the image, while the timers' Elapsed handlers flip
 * m_AllowDisplay and Done outside Update. A non-hint dialogue shows on its first trigger and is
 * marked Done when its display time ends. A hint waits 20 seconds of continued triggering before
 * showing and can show again later, and a named target entity whose own trigger fires also ends
 * the dialogue.
 */
using DyedWorld.Systems;
using Xen;
using Xen.Ex.Graphics2D;
using Xen.Ex;
using Xen.Graphics;
using Xen.Graphics.State;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DyedWorld.Components
{
    class CMPEventTutDialogue : CMPEvent
    {
        private TexturedElement m_TextImage;
        private Texture2D m_texture;
        private string m_texname;
        private Vector2 m_TexSize;

        private string m_TargetEntity;
        /// <summary>
        /// -1 means the target name has not yet been resolved to an entity ID; Update does the
        /// lookup.
        /// </summary>
        private int m_TargetEntityID = -1;

        /// <summary>
        /// Once true, Update stops showing the dialogue. It is set either by the target entity's
        /// trigger or by the end of a non-hint display.
        /// </summary>
        bool Done;

        // Hint Timer
        private bool m_Hint;
        /// <summary>
        /// Gates showing the image. It is true from Init for non-hints; for hints it is set only
        /// when the wait timer elapses. It is cleared whenever the display time ends.
        /// </summary>
        private bool m_AllowDisplay;
        private System.Timers.Timer m_DisplayTimer;
        private System.Timers.Timer m_WaitTimer;
        private float m_WaitTimeLimit;
        /// <summary>
        /// Seconds; multiplied by 1000 for the display timer's millisecond Interval in Init.
        /// </summary>
        private float m_DisplayTimeLimit;

        private Matrix position;
        private Matrix scale;

        public CMPEventTutDialogue(int c_id, int p_id, EasyConfig.SettingsGroup cfg) 
            : base(c_id, p_id, cfg)
        {
            m_ComponentType = ComponentType.CMPEventTutDialogue;
            loadOrder = (int)ComponentLoadOrder.CMPEventTutDialogue;
        }

        public override void Init()
        {
            // Variable Settings
            m_Triggered = false;
            m_Recurring = false;

            // Image Settings
            m_TexSize = new Vector2(1.0f, 1.0f);

            position = Matrix.Identity;
            scale = Matrix.CreateScale(1);

            // Hint Settings
            m_TargetEntity = "none";
            // A 10 second display is kept unless a DisplayTime setting overrides it.
            m_DisplayTimeLimit = 10;

            if (Sets != null)
            {
                foreach (EasyConfig.Setting setting in Sets.Settings.Values)
                {
                    switch (setting.Name)
                    {
                        case "Recurring":
                            m_Recurring = setting.GetValueAsBool();
                            break;
                        case "TextureName":
                            m_texname = setting.GetValueAsString();
                            break;
                        // The setting must hold at least two floats, width then height; index 0
                        // and 1 are read directly.
                        case "TextureSize":
                            {
                                float[] size = setting.GetValueAsFloatArray();
                                m_TexSize.X = size[0];
                                m_TexSize.Y = size[1];
                            }
                            break;                           
                        case "DisplayTime":
                            m_DisplayTimeLimit = setting.GetValueAsFloat();
                            break;
                        case "Hint":
                            m_Hint = setting.GetValueAsBool();
                            break;
                        // The ParentEntity key names the target entity whose trigger ends this
                        // dialogue, not this component's own parent.
                        case "ParentEntity":
                            m_TargetEntity = setting.GetValueAsString();
                            break;
                        default:
                            break;
                    }
                }
            }

            //when not a hint, always allow texts to appear
            if (!m_Hint)
            {
                m_AllowDisplay = true;
            }
           

            // Hint Timer Settings
            m_DisplayTimer = new System.Timers.Timer();
            // With the default of 10 seconds the Interval is 10000 ms. The Interval is set only
            // here, from whatever DisplayTime holds at Init.
            m_DisplayTimer.Interval = m_DisplayTimeLimit * 1000;
            m_DisplayTimer.Elapsed += DisplayTimeUp;

            m_WaitTimer = new System.Timers.Timer();
            // Hints wait 20000 ms, that is 20 seconds with the parent trigger still set, before
            // they may show.
            m_WaitTimer.Interval = 20000;
            m_WaitTimer.Elapsed += WaitTimeUp;
                     

            // create text image
            {
                // Screen position of the image. It starts hidden, and Update makes it visible.
                Vector2 pos = new Vector2(50.0f, 350.0f);

                m_texture = DyedWorld.Systems.ContentSys.Instance().GetTexture(m_texname);

                // create image and set parameters
                m_TextImage = new TexturedElement(m_texture, m_TexSize);
                m_TextImage.Position = pos;
                m_TextImage.Visible = false;

                // set alpha blend properties
                {
                    // The blend state is read, changed and written back so that the changes reach
                    // the element.
                    AlphaBlendState abs = m_TextImage.AlphaBlendState;
                    abs.SetToAlphaBlending();
                    abs.Enabled = true;
                    m_TextImage.AlphaBlendState = abs;
                }

                // The image is registered with the graphics system once here and removed again in
                // CleanUp.
                GraphicsSys.Instance().AddUIItem(m_TextImage);
            }
            // Registers the parent entity under this component type with the entity manager;
            // CleanUp undoes this registration.
            EntityManager.Instance().SubscribeEntity(m_ParentID, m_ComponentType);
        }

        public override void CleanUp()
        {
            GraphicsSys.Instance().RemoveUIItem(m_TextImage);
            EntityManager.Instance().UnsubscribeEntity(m_ParentID, m_ComponentType);
        }

        /// <summary>
        /// Raised by m_WaitTimer rather than by Update. It lets the next Update show the hint and
        /// stops the timer, so it fires once per wait.
        /// </summary>
        public void WaitTimeUp(object sender, System.Timers.ElapsedEventArgs e)
        {
            m_AllowDisplay = true;
            m_WaitTimer.Stop();
        }

        /// <summary>
        /// Raised by m_DisplayTimer after DisplayTime seconds. A hint only loses m_AllowDisplay, so
        /// a later trigger starts a new wait; a non-hint dialogue becomes Done and does not show
        /// again.
        /// </summary>
        public void DisplayTimeUp(object sender, System.Timers.ElapsedEventArgs e)
        {
            //turn off hints and stop displaying
            m_AllowDisplay = false;
            m_DisplayTimer.Stop();
            m_TextImage.Visible = false;

            if(!m_Hint)
            {
                Done = true;
            }
        }

        public override void Update(Xen.UpdateState state)
        {
            // Resolves the target name to an ID once. A name of "none" or null skips the lookup
            // and leaves the ID at -1.
            if (m_TargetEntityID < 0 && m_TargetEntity != null && m_TargetEntity != "none")
            {
                m_TargetEntityID = EntityManager.Instance().GetEntityByName(m_TargetEntity).GetEntityID();
            }
            // Only a positive ID is checked. When the target's CMPTrigger reports triggered, the
            // dialogue is finished for good.
            if (m_TargetEntityID > 0)
            {
                IComponent trigRef = EntityManager.Instance().GetEntityByID(m_TargetEntityID).GetComponentByType(ComponentType.CMPTrigger);
                if (((CMPTrigger)trigRef).GetTriggered())
                {
                    Done = true;
                }
            }

                IEntity parRef = EntityManager.Instance().GetEntityByID(m_ParentID);

                IComponent compRef = parRef.GetComponentByType(ComponentType.CMPTrigger);

                // Nothing happens once Done. Otherwise a recurring dialogue may show any number of
                // times, and a non-recurring one only while m_Triggered is false.
                if (!Done)
                {
                    //disable dialogue after finished
                    if (m_Recurring || m_Triggered == false)
                    {
                        if (compRef != null)
                        {
                            if (((CMPTrigger)(compRef)).GetTriggered())
                            {
                                //logic for wait times
                                if (!m_WaitTimer.Enabled && !m_AllowDisplay)
                                {
                                    // A hint's first triggered frame starts the wait. The timer is
                                    // not restarted while it is already running or once display is
                                    // allowed.
                                    m_WaitTimer.Start();
                                }
                                // For a non-hint this is true from Init, so the image shows on the
                                // first triggered frame. The parent trigger is reset only here, so
                                // while a hint is still waiting the trigger stays set.
                                if (m_AllowDisplay)
                                {
                                    //logic for display time
                                    if (!m_DisplayTimer.Enabled)
                                    {
                                        // Starting the timer only when it is not running keeps the
                                        // countdown from restarting each time the trigger fires
                                        // again while the image is up.
                                        m_DisplayTimer.Start();
                                    }

                                    //show dialogue
                                    m_TextImage.Visible = true;

                                    //reset eventtrigger
                                    ((CMPTrigger)(compRef)).SetTriggered(false);
                                }                           
                            }
                            else if (m_WaitTimer.Enabled == true)
                            {
                                // If the trigger clears before the 20 seconds pass, the wait is
                                // dropped. A later Start counts the full interval again.
                                m_WaitTimer.Stop();
                            }
                        }
                    }
                }
        }

        // Function for changing the texture
        public string TextureName
        {
            get
            {
                return m_texname;
            }
            set
            {
                // The new name is kept only if a texture loads for it. A null result leaves both
                // the name and the texture unchanged.
                Texture2D tex = DyedWorld.Systems.ContentSys.Instance().GetTexture(value);

                if (tex != null)
                {
                    m_texture = tex;
                    m_texname = value;
                }
            }
        }

        // Function for changing the size of the texture
        public Vector2 TextureSize
        {
            get
            {
                return m_TexSize;
            }
            set
            {
                m_TexSize = value;
            }
        }

        // Function for changing recur boolean
        public bool Recurring
        {
            get
            {
                return m_Recurring;
            }
            set
            {
                m_Recurring = value;
            }
        }

        // Function for pausing the start of the dialogue box
        public bool Hint
        {
            get
            {
                return m_Hint;
            }
            set
            {
                m_Hint = value;
            }
        }

        // Function for how long the dialogue box appears for
        public float DisplayTime
        {
            get
            {
                return m_DisplayTimeLimit;
            }
            set
            {
                m_DisplayTimeLimit = value;
            }
        }

        /// <summary>
        /// Writes the same keys that Init reads, so a saved group restores this component.
        /// TextureName is left out when no texture was named.
        /// </summary>
        public override void Serialize(EasyConfig.SettingsGroup sets)
        {

            if (m_texname != null)
            {
                sets.AddSetting("TextureName", m_texname);
            }

            sets.AddSetting("TextureSize", new float[] { m_TexSize.X, m_TexSize.Y });
            sets.AddSetting("Recurring", m_Recurring);
            sets.AddSetting("Hint", m_Hint);
            sets.AddSetting("DisplayTime", m_DisplayTimeLimit);
            sets.AddSetting("ParentEntity", m_TargetEntity);
        }

    }
}
