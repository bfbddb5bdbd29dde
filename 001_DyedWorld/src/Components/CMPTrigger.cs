/*
 * Makes a sensor-only Farseer body that records when a geom of one chosen collision category
 * overlaps it. Init builds the body from config settings and the parent's position, maps the
 * TriggeredBy name to a Farseer category and hooks the collision and separation events. Update
 * advances a frame counter, and the event handlers use it to decide whether a separation really
 * ends the trigger. Other code polls GetTriggered and GetTriggeredID and can reset the flag with
 * SetTriggered. Serialize writes back the same setting keys that Init reads.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Xen;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Mathematics;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Collisions;

namespace DyedWorld.Components
{
    /// <summary>
    /// Pairs a target component type with a message type.
    /// </summary>
    public struct ComponentMessage
    {
        public ComponentType m_Target;
        public MessageType m_Message;

        public ComponentMessage( ComponentType tgt, MessageType msg )
        {
            m_Target = tgt;
            m_Message = msg;
        }
    }

    public class CMPTrigger : CMPPhys
    {
        private bool m_Triggered;
        private string m_TriggerType;
        private CollisionCategory m_TriggeredBy;
        private int m_TriggeredEntityID;
        /// <summary>
        /// Ticks counts Update calls; TicksCollision holds the Ticks value at the most recent
        /// matching collision.
        /// </summary>
        ulong Ticks;
        ulong TicksCollision;

        private Vector2 pos;

        #region BaseComponent Methods
        public CMPTrigger( int c_id, int p_id, EasyConfig.SettingsGroup cfg ) : base(c_id, p_id, cfg)
        {
            m_ComponentType = ComponentType.CMPTrigger;
            loadOrder = (int)ComponentLoadOrder.CMPTrigger;
        }

        public override void Init()
        {
            #region Init block & settings
            m_Triggered = false;
            enabled = true;

            float w = 1.0f, h = 1.0f;
            // The parent's CMPPosition gives the starting position, and a Position setting read
            // later overrides it.
            IEntity parent = EntityManager.Instance().GetEntityByID( m_ParentID );

            pos = Vector2.Zero;
            IComponent cmp;
            Vector3 p3;
            if ( parent != null )
            {
                cmp = parent.GetComponentByType( ComponentType.CMPPosition );
                if ( cmp != null && cmp.GetComponentType() == ComponentType.CMPPosition )
                {
                    p3 = ((CMPPosition)cmp).GetPosition();
                    pos.X = p3.X;
                    pos.Y = p3.Y;
                }
            }

            bool isStatic = true;

            physBody = null;
            physGeoms = null;

            m_TriggerType = "CC_None";
            m_TriggeredBy = CollisionCategory.None;
            m_TriggeredEntityID = -1;

            if ( Sets != null )
            {
                foreach( EasyConfig.Setting set in Sets.Settings.Values )
                {
                    switch ( set.Name )
                    {
                        case "Shape":
                            shapeName = set.GetValueAsString();

                            physBody = Systems.PhysicsSys.Instance().GetBodyShape( shapeName );
                            physGeoms = Systems.PhysicsSys.Instance().GetGeomShape( shapeName );
                            for (int i = 0; i < physGeoms.Count; i++)
                            {
                                // Each template geom is replaced by a new geom attached to the
                                // freshly fetched body, so the list ends up holding geoms on
                                // physBody.
                                physGeoms[i] = new Geom( physBody, physGeoms[i] );			
                            }
                            break;
                        case "Position":
                            float[] poses = set.GetValueAsFloatArray();
                            pos.X = poses[0];
                            pos.Y = poses[1];
                            break;
                        case "Scale":
                            float[] sc = set.GetValueAsFloatArray();
                            scale = new Vector2( sc[ 0 ], sc[ 1 ] );
                            break;
                        case "StaticBody":
                            isStatic = set.GetValueAsBool();
                            break;
                        case "Enabled":
                            enabled = set.GetValueAsBool();
                            break;
                        case "TriggeredBy":
                            m_TriggerType = set.GetValueAsString();
                            break;
                        default:
                            break;
                    }
                }
            }

            if ( w == 0f ) { w = 1f; }
            if ( h == 0f ) { h = 1f; }
            if ( mass == 0f ) { mass = 1f; }

            // A missing or "rectangle" shape replaces whatever the Shape setting loaded with a 1x1
            // rectangle body and a single geom; Resize below scales it.
            if ( shapeName == "rectangle" || shapeName == null )
            {
                physBody = BodyFactory.Instance.CreateRectangleBody( 1f, 1f, 1f );
                physGeoms = new System.Collections.Generic.List<Geom>();
                physGeoms.Add( GeomFactory.Instance.CreateRectangleGeom( physBody, 1f, 1f ) );
            }
            else if ( shapeName != null )
            {
                ChangeBody();
            }
            // Infinite moment of inertia means collisions cannot spin the body.
            if ( !rotates ) { physBody.MomentOfInertia = float.PositiveInfinity; }

            sleepable = false;
            physBody.Enabled = enabled;
            physBody.IsStatic = isStatic;
            physBody.Position = pos;

            physBody.Mass = 1f;
            Systems.PhysicsSys.Instance().GetPhysicsSim().Add( physBody );

            Resize( scale );
            // Enum.Parse throws if the TriggeredBy text names no CollCats member. This call has to
            // come before the loop, because the loop copies m_TriggeredBy into each geom's
            // CollidesWith.
            SetCollisions( (Systems.CollCats)Enum.Parse( typeof( Systems.CollCats ), m_TriggerType ) );
            foreach ( Geom geom in physGeoms )
            {
                // The trigger places itself in Cat15 and collides only with the chosen category.
                // As a sensor it reports overlaps without pushing anything. Its Tag holds the
                // component ID, which is the same lookup OnCollision performs on the other geom.
                geom.CollisionCategories = CollisionCategory.Cat15;
                geom.CollidesWith = m_TriggeredBy;
                geom.Tag = m_ComponentID;
                geom.IsSensor = true;
                geom.OnCollision += this.OnCollision;
                geom.OnSeparation += this.OnSeparation;
            }
            physBody.Tag = m_ComponentID;
            bodyChanged = true;
            #endregion
            // Register with Entity manager
            EntityManager.Instance().SubscribeEntity( m_ParentID, m_ComponentType );
        }

        /// <summary>
        /// The test is exact equality, so a geom whose CollisionCategories combines several flags
        /// never matches. For every category except Cat8 and Cat9, the other geom's Tag must hold a
        /// boxed int component ID whose owner can be found. Its parent entity is recorded. The
        /// method always returns false, which for Farseer means no contact response is produced.
        /// </summary>
        public bool OnCollision( Geom geom1, Geom geom2, ContactList list )
        {
            if ( geom2.CollisionCategories == m_TriggeredBy )
            {
                TicksCollision = Ticks; //needed since it might be recieving cancel but it's only checking each frame isn't waiting for next collision, so the next update delete it
                m_Triggered = true;
                if ( m_TriggeredBy != CollisionCategory.Cat9 && m_TriggeredBy != CollisionCategory.Cat8 )
                {
                    ComponentManager cmpMan = ComponentManager.Instance();
                    IComponent cmp = cmpMan.GetComponentByID( (int)geom2.Tag );
                    m_TriggeredEntityID = cmp.GetParentID();
                }
            }

            return false;
        }

        /// <summary>
        /// A separation clears the flag only if no matching collision was stamped during the
        /// current tick. Example: Ticks is 5, object A collides at tick 5 and object B separates at
        /// tick 5; 5 &lt; 5 is false, so the trigger stays on. A separation at tick 6 with no new
        /// collision clears it.
        /// </summary>
        private void OnSeparation( Geom g1, Geom g2 )
        {
            if ( TicksCollision < Ticks ) //process of elimination for help with multiple collisions
            {
                m_Triggered = false;
            }
        }

        /// <summary>
        /// Reflects the last collision or separation event, or a manual SetTriggered call.
        /// </summary>
        public bool GetTriggered()
        {
            return m_Triggered;
        }

        public void SetTriggered( bool tr )
        {
            m_Triggered = tr;
        }

        public override void CleanUp()
        {
            #region Cleanup
            if ( physBody != null )
            {
                // Only disables the body; the geoms' event handlers stay attached.
                physBody.Enabled = false;
            }
            #endregion
            // Unregister
            EntityManager.Instance().UnsubscribeEntity( m_ParentID, m_ComponentType );
        }

        /// <summary>
        /// -1 until a qualifying collision happens. Separation does not reset it, so it keeps the
        /// last entity seen. Cat8 and Cat9 triggers never set it.
        /// </summary>
        public int GetTriggeredID()
        {
            return m_TriggeredEntityID;
        }

        #endregion

        public override void Update( UpdateState state )
        {
            Ticks++;
        }

        /// <summary>
        /// Maps CC_Land through CC_Enemy to Cat1 through Cat10 in order. Any other value yields
        /// None, so the geoms collide with nothing and the trigger never fires.
        /// </summary>
        public override void SetCollisions( Systems.CollCats category )
        {
            switch ( category )
            {
                case Systems.CollCats.CC_Land:
                    m_TriggeredBy = CollisionCategory.Cat1;
                    break;
                case Systems.CollCats.CC_Player:
                    m_TriggeredBy = CollisionCategory.Cat2;
                    break;
                case Systems.CollCats.CC_Platform:
                    m_TriggeredBy = CollisionCategory.Cat3;
                    break;
                case Systems.CollCats.CC_PhysObject:
                    m_TriggeredBy = CollisionCategory.Cat4;
                    break;
                case Systems.CollCats.CC_WaterPuzzle:
                    m_TriggeredBy = CollisionCategory.Cat5;
                    break;
                case Systems.CollCats.CC_Background:
                    m_TriggeredBy = CollisionCategory.Cat6;
                    break;
                case Systems.CollCats.CC_BlackAndWhite:
                    m_TriggeredBy = CollisionCategory.Cat7;
                    break;
                case Systems.CollCats.CC_Paint:
                    m_TriggeredBy = CollisionCategory.Cat8;
                    break;
                case Systems.CollCats.CC_Water:
                    m_TriggeredBy = CollisionCategory.Cat9;
                    break;
                case Systems.CollCats.CC_Enemy:
                    m_TriggeredBy = CollisionCategory.Cat10;
                    break;
                default:
                    m_TriggeredBy = CollisionCategory.None;
                    break;
            }
        }

        public override void Serialize( EasyConfig.SettingsGroup sets )
        {
            // Rotation is written here, but Init's switch ignores it under default.
            sets.AddSetting( "StaticBody", staticBody );
            sets.AddSetting( "Rotation", rotation );
            if ( shapeName != null )
            {
                sets.AddSetting( "Shape", shapeName );
            }
            sets.AddSetting( "Scale", new float[] { scale.X, scale.Y } );
            sets.AddSetting( "TriggeredBy", m_TriggerType.ToString() );
            sets.AddSetting( "Enabled", enabled );
            sets.AddSetting( "Position", new float[] { Position.X, Position.Y } );
        }
    }
}
