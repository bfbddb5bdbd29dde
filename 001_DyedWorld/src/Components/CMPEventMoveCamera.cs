/*
 * Event component that, when its parent entity's trigger component fires, stops the player's
 * camera from following, moves the camera to a configured position and zoom at a slow camera
 * speed, and later hands the camera back. Init reads the settings and subscribes the parent entity
 * with the entity manager; CleanUp removes that subscription. Update runs a two-phase cycle
 * tracked by m_CamMoved: the firing frame moves the camera and clears the trigger, and later
 * frames restore follow and zoom while ramping the speed back up. A non-recurring event marks
 * itself triggered once the camera is handed back, and from then on Update does nothing.
 */
using Microsoft.Xna.Framework;
using EasyConfig;
using DyedWorld.Systems;
using Xen;

namespace DyedWorld.Components
{
    class CMPEventMoveCamera : CMPEvent
    {
        private Vector2 m_TargetPos;
        private float m_TargetZoom;
        /// <summary>
        /// Camera Z captured once in Init and restored at hand-back; zoom changes made after Init
        /// are not picked up.
        /// </summary>
        private float m_PrevZoom; 
        /// <summary>
        /// True from the frame the trigger fires until the speed ramp ends; it selects the
        /// hand-back branch in Update.
        /// </summary>
        private bool m_CamMoved;

        public CMPEventMoveCamera(int c_id, int p_id, SettingsGroup cfg)
            : base(c_id, p_id, cfg)
        {
            m_ComponentType = ComponentType.CMPEventMoveCamera;
            loadOrder = (int)ComponentLoadOrder.CMPEventMoveCamera;
        }

        public override void Init()
        {
            // m_Triggered doubles as the done flag: true while m_Recurring is false makes Update
            // skip everything, which is how StartTriggered takes effect.
            m_Triggered = false;
            m_Recurring = false;
            m_CamMoved = false;
            m_TargetPos = new Vector2(0.0f, 0.0f);
            // Both zooms default to the camera's current Z, so an event with no TargetZoom setting
            // leaves the zoom unchanged.
            m_TargetZoom = GraphicsSys.Instance().GetCamera().Position.Z;
            m_PrevZoom = GraphicsSys.Instance().GetCamera().Position.Z;
            if (Sets != null)
            {
                foreach (Setting x in Sets.Settings.Values)
                {
                    switch (x.Name)
                    {
                        case "Recurring":
                            m_Recurring = x.GetValueAsBool();
                            break;
                        case "StartTriggered":
                            m_Triggered = x.GetValueAsBool();
                            break;
                        case "TargetPosition":
                            // Expects at least two floats, X then Y.
                            float[] pos = x.GetValueAsFloatArray();
                            m_TargetPos.X = pos[0];
                            m_TargetPos.Y = pos[1];
                            break;
                        case "TargetZoom":
                            m_TargetZoom = x.GetValueAsFloat();
                            break;
                    }

                }
            }
            // Subscribes the parent entity under this component type; CleanUp removes the same
            // pair.
            EntityManager.Instance().SubscribeEntity(m_ParentID, m_ComponentType);
        }
        public override void CleanUp()
        {
            EntityManager.Instance().UnsubscribeEntity(m_ParentID, m_ComponentType);
        }
        public override void Update(UpdateState state)
        {
            IEntity ent = EntityManager.Instance().GetEntityByID(m_ParentID);
            IComponent trig = ent.GetComponentByType(ComponentType.CMPTrigger);
            // Runs every time for a recurring event, and for a one-shot event only until it has
            // finished once.
            if (m_Recurring || !m_Triggered)
            {
                if (trig != null)
                {
                    if (((CMPTrigger)trig).GetTriggered())
                    {
                        // Clearing the trigger at the end of this branch means the next Update
                        // sees it false and, with m_CamMoved set, takes the hand-back branch
                        // unless the trigger component has set it again first.
                        m_CamMoved = true;
                        //deactivate player..
                        IEntity player = EntityManager.Instance().GetEntityByName("Player");
                        if (player != null)
                        {
                            CMPGameStatePlayer pMove = (CMPGameStatePlayer)player.GetComponentByType(ComponentType.CMPGameStatePlayer);
                            pMove.CameraFollow = false;
                        }
                        GraphicsSys gsys = GraphicsSys.Instance();
                        gsys.SetCamX(m_TargetPos.X);
                        gsys.SetCamY(m_TargetPos.Y);
                        // A fixed slight downward tilt; the hand-back branch does not change the
                        // view direction back.
                        gsys.SetViewDir(new Vector3(0.0f, -0.05f, -1.0f));
                        ((SideCamera)gsys.GetCamera()).SetZ(m_TargetZoom);
                        //For the magical lerp..
                        ((SideCamera)gsys.GetCamera()).SetCameraSpeed(0.02f);
                        ((CMPTrigger)trig).SetTriggered(false);
                    }
                    else if(m_CamMoved)
                    {
                        // Hand-back branch, reached on frames where the trigger does not report
                        // true after a move; follow and the stored zoom are re-applied on every
                        // frame of the ramp.
                        IEntity player = EntityManager.Instance().GetEntityByName("Player");
                        CMPGameStatePlayer pMove = (CMPGameStatePlayer)player.GetComponentByType(ComponentType.CMPGameStatePlayer);
                        pMove.CameraFollow = true;
                        ((SideCamera)GraphicsSys.Instance().GetCamera()).SetZ(m_PrevZoom);
                        // Raises the camera speed by 0.2 per second, frame by frame until it is back
                        // to 0.1; the 0.02 set on entry gives a slow lerp.
                        if (((SideCamera)GraphicsSys.Instance().GetCamera()).GetCameraSpeed() < 0.1f)
                            ((SideCamera)GraphicsSys.Instance().GetCamera()).SetCameraSpeed(((SideCamera)GraphicsSys.Instance().GetCamera()).GetCameraSpeed() + 0.2f * state.DeltaTimeSeconds);
                        else
                        {
                            // Reached on the first frame the speed is already at or above 0.1;
                            // from 0.02 at 60 frames per second each step adds about 0.0033, so
                            // this takes about 24 frames, roughly 0.4 s.
                            m_CamMoved = false;
                            // Handed back: a non-recurring event is done.
                            if (!m_Recurring)
                                m_Triggered = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Exposes m_Recurring directly; changing it during a move decides whether the event runs
        /// again after hand-back.
        /// </summary>
        public override bool Recurring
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
        /// <summary>
        /// Reads and writes m_Triggered, so it shows the live done state, not only the value the
        /// event started with.
        /// </summary>
        public override bool StartTriggered
        {
            get
            {
                return m_Triggered;
            }
            set
            {
                m_Triggered = value;
            }
        }

        //Property get/set
        public float TargetZoom
        {
            get
            {
                return m_TargetZoom;
            }
            set
            {
                m_TargetZoom = value;
            }
        }
        /// <summary>
        /// Browsable(false) hides this Vector2 from property grid editors; Serialize still saves
        /// it.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public Vector2 TargetPosition
        {
            get
            {
                return m_TargetPos;
            }
            set
            {
                m_TargetPos = value;
            }
        }
        /// <summary>
        /// Writes the four keys Init reads, so a saved event reloads with the same values;
        /// StartTriggered stores the current m_Triggered, which is true for a one-shot event that
        /// has already run.
        /// </summary>
        public override void Serialize(EasyConfig.SettingsGroup sets)
        {
            sets.AddSetting("Recurring", m_Recurring);
            sets.AddSetting("StartTriggered", m_Triggered);
            sets.AddSetting("TargetPosition", new float[] { m_TargetPos.X, m_TargetPos.Y });
            sets.AddSetting("TargetZoom", m_TargetZoom);
           
        }
    }
}
