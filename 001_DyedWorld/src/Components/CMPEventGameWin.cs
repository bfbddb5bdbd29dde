/*
 * Plays the end-of-game camera sequence. Start pauses the player's input and physics, destroys the
 * paint meters, fires a paint explosion, triggers every paint trigger and aims the camera at the
 * first waypoint. Init builds the waypoints from the parallel TargetXList, TargetYList, CamSpeeds
 * and CamWaits arrays. While running, each Update starts the wait timer once the camera is within
 * 100 units of the current waypoint. The timer's handler, WaitTimeUp, then moves the camera to the
 * next waypoint and stops the timer until Update restarts it on arrival. At the last waypoint,
 * Update sets the gameplay completed flag and removes the rainbow.
 */
using System.ComponentModel;
using System.Linq;
using System.Timers;
using Microsoft.Xna.Framework;
using DyedWorld.Systems;
namespace DyedWorld.Components
{
    class CMPEventGameWin : CMPEvent
    {

        Vector2 m_TargetPos; //Game completed camera target
        float m_TargetZoom; //Game completed camera zoom level
        float m_PrevZoom; //Level of zoom before the game was completed

        /// <summary>
        /// Set only by Start, and Update does nothing until it is true.
        /// </summary>
        bool m_Running;

        /// <summary>
        /// Raw setting arrays, kept so that Serialize can write them back; m_CamTargets is built
        /// from the first two.
        /// </summary>
        float[] m_tgtX;
        float[] m_tgtY;
        Vector2[] m_CamTargets;
        float[] m_CamSpeeds;
        float[] m_CamWaits;

        /// <summary>
        /// m_StageCount is the number of usable waypoints. m_CurrStage indexes all four arrays and
        /// runs from 0 to m_StageCount - 1.
        /// </summary>
        int m_StageCount;
        int m_CurrStage;

        /// <summary>
        /// Started by Update when the camera reaches a waypoint, and stopped by WaitTimeUp after
        /// advancing.
        /// </summary>
        private Timer m_WaitTimer;

        public CMPEventGameWin(int c_id, int p_id, EasyConfig.SettingsGroup cfg) : base(c_id, p_id, cfg)
        {
            m_ComponentType = ComponentType.CMPEventGameWin;
            loadOrder = (int)ComponentLoadOrder.CMPEventGameWin;
        }

        public override void Init()
        {
            m_Triggered = false;
            m_Recurring = false;
            m_Running = false;
            
            m_TargetPos = new Vector2(0.0f, 0.0f);
            m_TargetZoom = GraphicsSys.Instance().GetCamera().Position.Z;
            m_PrevZoom = GraphicsSys.Instance().GetCamera().Position.Z;

            m_StageCount = m_CurrStage = 0;

            if (Sets != null)
            {
                foreach (var setting in Sets.Settings.Values)
                {
                    switch (setting.Name)
                    {
                        //read toggles
                        case "Recurring":
                            {
                                m_Recurring = setting.GetValueAsBool();
                            }
                            break;
                        case "StartTriggered":
                            {
                                m_Triggered = setting.GetValueAsBool();
                            }
                            break;
                        case "TargetXList":
                            {
                                m_tgtX = setting.GetValueAsFloatArray();
                            }
                            break;
                        case "TargetYList":
                            {
                                m_tgtY = setting.GetValueAsFloatArray();
                            }
                            break;
                        case "CamSpeeds":
                            {
                                m_CamSpeeds = setting.GetValueAsFloatArray();
                            }
                            break;
                        case "CamWaits":
                            {
                                m_CamWaits = setting.GetValueAsFloatArray();
                            }
                            break;

                    } //switch(setting.Name)
                } //foreach (var setting in Sets.Settings.Values)
            } //if (Sets != null)

            m_WaitTimer = new Timer();
            m_WaitTimer.Elapsed += this.WaitTimeUp ;
            // The first stage's wait in milliseconds, so a first CamWaits entry of 2 gives 2000
            // ms.
            if (m_CamWaits.Length > 0)
                m_WaitTimer.Interval = (double)(m_CamWaits[0] * 1000.0f);
            else
                m_WaitTimer.Interval = 0.0;

            // Uses the shortest of the four arrays, and extra entries are ignored. For example,
            // lengths of 4 speeds, 3 X values, 3 Y values and 5 waits give 3 stages.
            m_StageCount = m_CamSpeeds.Length;
            if (m_tgtX.Length < m_StageCount)
                m_StageCount = m_tgtX.Length;
            if (m_tgtY.Length < m_StageCount)
                m_StageCount = m_tgtY.Length;
            if (m_CamWaits.Length < m_StageCount)
                m_StageCount = m_CamWaits.Length;

            // Pairs the X and Y lists into camera target points.
            m_CamTargets = new Vector2[m_StageCount];

            for (int i = 0; i < m_StageCount; i++)
            {
                m_CamTargets[i].X = m_tgtX[i];
                m_CamTargets[i].Y = m_tgtY[i];
            }

            EntityManager.Instance().SubscribeEntity(m_ParentID, m_ComponentType);
        }


        //if the wait timer goes off, it is time to go to the next stage.
        //if there is no next stage left, do nothing (it'll be dealt with in the update())
        public void WaitTimeUp(object sender, ElapsedEventArgs e)
        {
            // Advances only while a later stage exists. With 3 stages, the stage goes 0 to 1 to 2
            // and then stays at 2.
            if (m_CurrStage < m_StageCount-1)
            {
                m_CurrStage += 1;
                GraphicsSys.Instance().SetCamX(m_CamTargets[m_CurrStage].X);
                GraphicsSys.Instance().SetCamY(m_CamTargets[m_CurrStage].Y);
                ((Systems.SideCamera)GraphicsSys.Instance().GetCamera()).SetCameraSpeed(m_CamSpeeds[m_CurrStage]);
                // Stopping the timer prevents another advance before Update sees the camera
                // arrive. The new interval is the new stage's wait, which applies when Update
                // restarts the timer.
                m_WaitTimer.Stop();
                m_WaitTimer.Interval = (double)(m_CamWaits[m_CurrStage] * 1000.0f);
            }
        }

        public override void CleanUp()
        {
            m_WaitTimer.Stop();
            m_WaitTimer.Close();
            EntityManager.Instance().UnsubscribeEntity(m_ParentID, m_ComponentType);
        }

        /// <summary>
        /// Runs each frame only while active and running.
        /// </summary>
        public override void Update(Xen.UpdateState state)
        {
            if (m_Active && m_Running)
            {
                float diff;

                Vector3 tmp = ((Systems.SideCamera)GraphicsSys.Instance().GetCamera()).Position;
                Vector2 camPos = new Vector2(tmp.X, tmp.Y);

                // Distance in X and Y only, because the camera's Z is dropped.
                Vector2.Distance(ref m_CamTargets[m_CurrStage], ref camPos, out diff);
                if (diff < 100.0f )
                {
                    //wait before advancing to the next one.
                    m_WaitTimer.Start();

                    //if we are at the final waypoint,
                    //set the game win flag to true
                    if (m_CurrStage == m_StageCount - 1)
                    {
                        // This runs on every frame the camera sits at the last waypoint, not just
                        // once.
                        GamePlaySys.Instance().gameCompleted = true;
                        GraphicsSys.Instance().RemoveRainbow();
                    }
                }

            }
        }

        /// <summary>
        /// Begins the sequence. The player is paused and the paint meters are destroyed before the
        /// camera is moved, and the player's camera follow is turned off so the camera can be
        /// driven to the waypoints.
        /// </summary>
        public void Start(Xen.UpdateState state)
        {
            IEntity player = EntityManager.Instance().GetEntityByName("Player");
            EntityManager.Instance().SendMessageToEntity(new ComponentMessage(ComponentType.CMPInput, MessageType.MSG_Pause), player.GetEntityID(), state);
            EntityManager.Instance().SendMessageToEntity(new ComponentMessage(ComponentType.CMPPhys, MessageType.MSG_Pause), player.GetEntityID(), state);

            //delete the inventory and painty effects
            EntityManager.Instance().SendGlobalMessage(new ComponentMessage(ComponentType.CMPPaintMeter, MessageType.MSG_Destroy), state);

            if (player != null)
            {
                ((CMPGameStatePlayer)player.GetComponentByType(ComponentType.CMPGameStatePlayer)).CameraFollow = false;
            }

            //fire off a paint explosion
            EffectsSys.Instance().GetTrigger(EffectType.PaintExplosion).FireTrigger(new Vector3(2900.1f, 206.3f, 20.0f), 200.0f);

            //mark all remaining uncoloured entities as coloured
            EntityManager.Instance().SendGlobalMessage(new ComponentMessage(ComponentType.CMPPaintTrigger, MessageType.MSG_Trigger), state);

            //set the initial camera position at the marker where we triggered from
            GraphicsSys.Instance().SetCamX(m_CamTargets[0].X);
            GraphicsSys.Instance().SetCamY(m_CamTargets[0].Y);
            ((Systems.SideCamera)GraphicsSys.Instance().GetCamera()).SetCameraSpeed(m_CamSpeeds[0]);
            
            // Enables Update, which then begins tracking arrival at waypoint 0.
            m_Running = true;
        }

        //get/set methods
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
        /// Browsable(false) hides this property from a PropertyGrid.
        /// </summary>
        [Browsable(false)]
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


        //config file stuff
        public override void Serialize(EasyConfig.SettingsGroup sets)
        {
            // Writes the four lists under the same names Init reads, so reloading rebuilds the
            // same waypoints.
            sets.AddSetting("Recurring", m_Recurring);
            sets.AddSetting("StartTriggered", m_Triggered);
            sets.AddSetting("TargetPosition", new float[] { m_TargetPos.X, m_TargetPos.Y });
            sets.AddSetting("TargetZoom", m_TargetZoom);
            sets.AddSetting("TargetXList", m_tgtX);
            sets.AddSetting("TargetYList", m_tgtY);
            sets.AddSetting("CamSpeeds", m_CamSpeeds);
            sets.AddSetting("CamWaits", m_CamWaits);
        }

    }
}
