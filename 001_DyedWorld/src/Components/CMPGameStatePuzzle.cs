/*
 * Marks a puzzle entity as transformed the first time the parent's paint trigger reports
 * triggered; apart from that, Update only runs the shared timer update. Init sets the paint
 * defaults, reads Animated, and subscribes under its own type and under CMPGameState. CleanUp
 * stops the paint timer and removes both subscriptions.
 */
using System;
using System.Timers;
using Xen;
using Xen.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xen.Camera;
using Xen.Input;
using Xen.Graphics.State;
using Xen.Graphics.ShaderSystem;
using Xen.Ex;
using Xen.Ex.Graphics;
using Xen.Ex.Graphics.Content;
using Xen.Ex.Camera;
using Xen.Ex.Material;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Mathematics;
using DyedWorld.Components;
using DyedWorld.Systems;


namespace DyedWorld.Components
{
    class CMPGameStatePuzzle : CMPGameState
    {

        public CMPGameStatePuzzle(int c_id, int p_id, EasyConfig.SettingsGroup cfg)
            : base(c_id, p_id, cfg)
        {
            m_ComponentType = ComponentType.CMPGameStatePuzzle;
            loadOrder = (int)ComponentLoadOrder.CMPGameStatePuzzle;
        }
        #region IEntities Implementation

        public override void Init()
        {
            m_AnimState = AnimState.AS_None;
            m_PaintTimer = new Timer();
            m_PaintTimer.Elapsed += new ElapsedEventHandler(TimeUp);
            m_TimerLimit = 10;
            m_PaintState = PaintState.PS_Unpainted;
            m_PaintLevel = 0;
            if (Sets != null)
            {
                foreach (EasyConfig.Setting s in Sets.Settings.Values)
                {
                    switch (s.Name)
                    {
                        case "Animated":
                            m_Animated = s.GetValueAsBool();
                            break;
                    }
                }
            }
            // m_TimerLimit is fixed at 10 here, giving 10000 ms.
            m_PaintTimer.Interval = m_TimerLimit * 1000;
            // Registered twice, once under the specific type and once under the generic
            // CMPGameState type; CleanUp removes the same pair.
            EntityManager.Instance().SubscribeEntity(m_ParentID, m_ComponentType);
            EntityManager.Instance().SubscribeEntity(m_ParentID, ComponentType.CMPGameState);
        }

        public override void CleanUp()
        {
            m_PaintTimer.Stop();
            m_PaintTimer.Close();
            EntityManager.Instance().UnsubscribeEntity(m_ParentID, m_ComponentType);
            EntityManager.Instance().UnsubscribeEntity(m_ParentID, ComponentType.CMPGameState);
        }


        /// <summary>
        /// The paint timer's Elapsed event calls this, and it does nothing for a puzzle.
        /// </summary>
        public override void TimeUp(Object sender, ElapsedEventArgs e)
        {
        }

        public override void Update(UpdateState state)
        {
            if (m_Active)
            {
                IEntity parent = EntityManager.Instance().GetEntityByID(m_ParentID);
                IComponent paint = parent.GetComponentByType(ComponentType.CMPPaintTrigger);

                // Check if Paint Trigger has activated.
                if (paint != null)
                {
                    if (((CMPPaintTrigger)paint).GetTriggered())
                    {
                        // Once set, m_Transformed is not cleared anywhere in this class, so later
                        // triggers change nothing.
                        if (!m_Transformed)
                        {
                            m_Transformed = true;
                        }
                    }
                }
                UpdateTimer();
            }
        }

        public override bool Animated
        {
            get
            {
                return m_Animated;
            }
            set
            {
                m_Animated = value;
            }
        }


        /// <summary>
        /// Only Animated is saved; everything else comes from Init's defaults on the next load.
        /// </summary>
        public override void Serialize(EasyConfig.SettingsGroup sets)
        {
            sets.AddSetting("Animated", m_Animated);
        }
        #endregion
    }
}
