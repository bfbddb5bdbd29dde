using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

using Xen;

using DyedWorld.Systems;

namespace DyedWorld.Components
{
    /// <summary>
    /// This component subscribes to the input system, and provides
    /// functions for monitoring input
    /// Generally, the button checks should be done in PreUpdate().
    /// This allows the sim system to evaluate what the player's input was this frame,
    /// Then other components can use it as they update.
    /// </summary>
    class CMPInput : IComponent
    {
        // Which device should we be listening on?
        // The unique player index
        private int m_device;
        // The device from the settings, kept so a pad that drops out is taken up again
        private int m_configDevice;

        public CMPInput(int c_id, int p_id, EasyConfig.SettingsGroup cfg) : base(c_id, p_id, cfg)
        {
            m_ComponentType = ComponentType.CMPInput;
            // Loaded after transforms and physics.
            loadOrder = (int)ComponentLoadOrder.CMPInput; // must be after transforms, physics
        }

        public override void Init()
        {
            m_device = -1;
            EasyConfig.Setting device = null;
            if (Sets != null)
            {
                // A missing "Device" setting or missing settings group leaves device null, giving
                // the -1 default below.
                Sets.Settings.TryGetValue("Device", out device);
            }
            if (device != null)
            {
                m_device = device.GetValueAsInt();
            }
            else
            {
                m_device = -1; // The first unused pad is used (or the keyboard)
            }
            m_configDevice = m_device;

            // Register with the entity manager
            EntityManager.Instance().SubscribeEntity(m_ParentID, m_ComponentType);
        }

        public override void CleanUp()
        {
            EntityManager.Instance().UnsubscribeEntity(m_ParentID, m_ComponentType);
        }

        // Check which device we should be listening on
        public override void  Update(UpdateState state)
        {
 	        // Runs every update, so a pad that disconnects drops to the keyboard the next frame
 	        // and a configured pad is picked up once connected.
 	        GetDevice(m_configDevice);
        }

        public void GetDevice(int dnum)
        {
            // A configured pad from 1 to 4 is used only while it is connected; otherwise input
            // falls back to the keyboard (0).
            if (dnum > 0 && dnum < 5) // 1 to 4
            {
                if (InputSys.Instance().GetPadState(dnum).IsConnected)
                {
                    m_device = dnum;
                }
                else
                {
                    m_device = 0; // use keyboard
                }
            }
            // The default of -1 matches neither branch, so m_device stays -1 until set; any value
            // above 4 becomes the keyboard.
            if (dnum == 0 || dnum > 4) // keyboard or Free device
            {
                m_device = 0; // keyboard
            }
        }

        // Button Pressed Checks
        public ButtonStatus GetButton(Buttons button)
        {
            ButtonStatus buttonReturn = ButtonStatus.Up;
            // An inactive component reports neutral input (Up, zero stick, zero trigger) instead
            // of reading the device.
            if (m_Active)
            {
                buttonReturn = InputSys.Instance().GetButton(m_device, button);
            }
            return buttonReturn;
        }

        // Stick & D-Pad Values
        public Vector2 GetStick(PadSide side)
        {
            Vector2 stick = new Vector2(0);
            if (m_Active)
            {
                stick = InputSys.Instance().GetStick(m_device, side);
            }
            return stick;
        }

        // Trigger Values
        public float GetTrigger(PadSide side)
        {
            float trigger = 0;
            if (m_Active)
            {
                trigger = InputSys.Instance().GetTrigger(m_device, side);
            }
            return trigger;
        }

        public int Device
        {
            get { return m_device; }
            set { m_device = m_configDevice = value; }
        }

        //XML Serialization
        public override void Serialize(EasyConfig.SettingsGroup sets)
        {
            // Saves the configured device, not the keyboard (0) that a missing pad falls back to.
            sets.AddSetting("Device", m_configDevice);
        }
    }
}
