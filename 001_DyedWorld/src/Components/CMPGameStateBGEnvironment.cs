/*
 * Game-state component for a background environment entity that transforms once it is painted.
 * Init reads from config whether it is animated and the names of its parent entities. It parks the
 * model's first animation near its start with playback stopped, then sets its own paint trigger's
 * limit to 100 and hooks a collision handler. While active, Update averages the parents' paint
 * percentages into that trigger until it fires. On firing, it starts the animation and turns on
 * background collisions once, then keeps looping the animation's tail.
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
using Xen.Graphics.ShaderSystem;
using Xen.Ex.Graphics.Content;
using Xen.Ex.Graphics;
using Xen.Ex.Geometry;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Collisions;
using DyedWorld.Systems;

namespace DyedWorld.Components
{
    class CMPGameStateBGEnvironment : CMPGameState
    {
        AnimationInstance m_Anim;
        /// <summary>
        /// Parent names from config; Serialize writes them back, and the first Update resolves them
        /// into m_ParentIDs.
        /// </summary>
        string[] m_ParentNames;
        /// <summary>
        /// Null until the first Update fills it by name lookup, so the named parent entities have
        /// to exist by then.
        /// </summary>
        int[] m_ParentIDs;

        public CMPGameStateBGEnvironment(int c_id, int p_id, EasyConfig.SettingsGroup cfg) : base(c_id, p_id, cfg)
        {
            m_ComponentType = ComponentType.CMPGameStateBGEnvironment;
            loadOrder = (int)ComponentLoadOrder.CMPGameStateBGEnvironment;
        }


        public override void Init()
        {
            m_AnimState = AnimState.AS_None;

            m_PaintTimer = new System.Timers.Timer();
            m_PaintTimer.Elapsed += TimeUp;
            m_TimerLimit = 10;

            m_PaintState = PaintState.PS_Unpainted;


            if (null != Sets )
            {
                foreach (EasyConfig.Setting sets in Sets.Settings.Values)
                {
                    switch( sets.Name )
                    {
                        case "Animated" :
                            m_Animated = sets.GetValueAsBool();
                            break;
                        case "ParentEntities":
                            m_ParentNames = sets.GetValueAsStringArray();
                            break;
                        default:
                            break;
                    }
                }
            }

            // Converts seconds to milliseconds; the limit of 10 gives 10000 ms.
            m_PaintTimer.Interval = m_TimerLimit * 1000;

            {//the anim owner
                IEntity env = EntityManager.Instance().GetEntityByID(this.m_ParentID);
                {// the anim
                    IComponent anim = env.GetComponentByType(ComponentType.CMPModel);
                    if (m_Animated && null != anim)
                    {
                        // Seeking to 0.1 s with playback speed 0 holds the model in an early pose
                        // until the trigger fires.
                        m_Anim = (anim as CMPModel).GetWorldDraw().model.GetAnimationController().PlayAnimation(0);
                        m_Anim.SeekAnimation(0.1f);
                        m_Anim.PlaybackSpeed = 0;
                    }
                    else
                    {
                        // Without a model the flag is cleared, so Update never touches m_Anim.
                        m_Animated = false;
                    }
                    {
                        // The entity's own paint trigger gets a limit of 100 and this component's
                        // collision callback.
                        IComponent trig = env.GetComponentByType(ComponentType.CMPPaintTrigger);
                        (trig as CMPPaintTrigger).SetPaintLimit(100);
                        (trig as CMPPaintTrigger).SetCollisionDelegate(OnCollision);
                        EntityManager.Instance().SubscribeEntity(this.m_ParentID, m_ComponentType);
                        // The entity is subscribed under both this component's type and the
                        // general game-state type, and CleanUp undoes both.
                        EntityManager.Instance().SubscribeEntity(this.m_ParentID, ComponentType.CMPGameState);
                    }
                }
            }
        }

        public override void CleanUp()
        {
            m_PaintTimer.Stop();
            m_PaintTimer.Close();
            EntityManager.Instance().UnsubscribeEntity(this.m_ParentID, m_ComponentType);
            EntityManager.Instance().UnsubscribeEntity(this.m_ParentID, ComponentType.CMPGameState);
        }

        /// <summary>
        /// Handler for the paint timer; it does nothing in this component.
        /// </summary>
        public override void TimeUp(System.Object sender, System.Timers.ElapsedEventArgs e)
        {
        }

        public bool OnCollision(Geom geom1, Geom geom2, FarseerGames.FarseerPhysics.Collisions.ContactList list)
        {
            return false;
        }

        public override void Update(UpdateState state) 
        {
            if (null == m_ParentIDs)
            {
                m_ParentIDs =  new int[m_ParentNames.Length];
                for (int i = 0; i < m_ParentNames.Length; i++)
                {
                    m_ParentIDs[i] = EntityManager.Instance().GetEntityByName(m_ParentNames[i]).GetEntityID();
                }
            }
            
            if( m_Active )
            {
                {
                    IEntity env = EntityManager.Instance().GetEntityByID(this.m_ParentID);
                    CMPPaintTrigger trig = env.GetComponentByType(ComponentType.CMPPaintTrigger) as CMPPaintTrigger;
                    if (null != trig)
                    {
                        if (trig.GetTriggered())
                        {
                            // m_Transformed makes this block run only on the first triggered
                            // frame: it starts the animation and puts the physics body into the
                            // background collision category.
                            if (!m_Transformed)
                            {
                                if (m_Animated)
                                {
                                    m_Anim.PlaybackSpeed = 1;
                                }
                                {
                                    IComponent collider = env.GetComponentByType(ComponentType.CMPPhys);
                                    if (null != collider)
                                    {
                                        (collider as CMPPhys).SetCollisions(CollCats.CC_Background);
                                        (collider as CMPPhys).Enabled = true;
                                    }
                                }

                                m_Transformed = true;
                            }
                            if (m_Animated)
                            {
                                // Within 0.1 s of the clip's end, playback jumps back to 3.5 s, so
                                // after the first play the span from 3.5 s to the end repeats.
                                if( m_Anim.Time >  m_Anim.AnimationDuration - 0.1 )
                                {
                                    m_Anim.SeekAnimation(3.5f);
                                }

                            }
                        }
                        else
                        {
                            // Integer average of the parents' paint percentages. For example, 40,
                            // 75 and 90 sum to 205 and give 68 after truncation.
                            int paintTot = 0;
                            for (int i = 0; i < m_ParentIDs.Length; i++)
                            {
                                paintTot += (EntityManager.Instance().GetEntityByID(m_ParentIDs[i]).GetComponentByType(ComponentType.CMPPaintTrigger) as CMPPaintTrigger).GetPaintPercent();
                            }

                            paintTot /= m_ParentIDs.Length;

                            // The average becomes this trigger's paint level, and GetTriggered is
                            // checked again on the next Update.
                            trig.SetPaintLevel(paintTot);
                        }
                    }
                    // The timer is updated on every active frame, whether or not the trigger has
                    // fired.
                    UpdateTimer();
                }
            }
        }


        public override bool Animated
        {
            get { return m_Animated; }
            set { m_Animated = value; }
        }

        public override void Serialize(EasyConfig.SettingsGroup sets)
        {
            sets.AddSetting("Animated", m_Animated);
            sets.AddSetting("ParentEntities", m_ParentNames);
            
        }
        
    }
}
