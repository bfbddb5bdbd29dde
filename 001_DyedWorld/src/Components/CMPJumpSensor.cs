/*
 * Puts a small sensor body at its entity's position plus an offset and keeps a flag saying whether
 * the entity may jump. Init builds the body and its geoms from the settings, adds the body to the
 * shared physics simulation and hooks the collision and separation callbacks. OnCollision sets the
 * flag on contact with Cat1, Cat3, Cat4, Cat12 or Cat14 geoms and stamps the current tick;
 * OnSeparation clears the flag only if no contact was stamped in the current tick. Update counts
 * ticks, moves the body after the entity, and pauses or unpauses the entity depending on how far
 * away the "Player" entity is. CanJump and SetJump read and overwrite the flag, and CleanUp takes
 * the body and geoms out of the simulation.
 */
using System.Collections.Generic;
using FarseerGames.FarseerPhysics.Collisions;
using Microsoft.Xna.Framework;
using FarseerGames.FarseerPhysics;
using DyedWorld.Systems;
using Microsoft.Xna.Framework.Graphics;
using System.ComponentModel;
using Xen;

namespace DyedWorld.Components
{
    public class CMPJumpSensor : CMPPhys
    {
        /// <summary>
        /// True from a ground contact until a separation in a later tick, or until SetJump
        /// overwrites it.
        /// </summary>
        private bool m_CanJump;
        private string m_TriggerType;
        private CollisionCategory m_TriggeredBy;
        private int m_TriggeredEntityID;
        /// <summary>
        /// Added to the entity's position on every Update to place the sensor, for example below
        /// the entity's feet.
        /// </summary>
        private Vector2 m_Offset;
        /// <summary>
        /// Counts Update calls and serves as the clock for the contact stamp.
        /// </summary>
        private ulong Ticks;
        /// <summary>
        /// Tick of the latest ground contact, which OnSeparation compares with Ticks.
        /// </summary>
        private ulong TicksCollision;

        public CMPJumpSensor(int c_id, int p_id, EasyConfig.SettingsGroup cfg)
            : base(c_id, p_id, cfg)
        {
            m_ComponentType = ComponentType.CMPJumpSensor;
            loadOrder = (int)ComponentLoadOrder.CMPJumpSensor;
        }

        public override void Init()
        {
            m_CanJump = false;

            float[] scales = new float[] { 1.0f, 1.0f };

            //get starting position
            Vector2 pos = Vector2.Zero;
            // The start position comes from the entity's CMPPosition. A "Position" setting read in
            // the loop below overrides it.
            IEntity p = EntityManager.Instance().GetEntityByID(m_ParentID);
            if (p != null)
            {
                IComponent enspos = p.GetComponentByType(ComponentType.CMPPosition);
                if (enspos != null && enspos.GetComponentType() == ComponentType.CMPPosition)
                {
                    CMPPosition i = (CMPPosition)enspos;
                    Vector3 p3 = i.GetPosition();
                    pos = new Vector2(p3.X, p3.Y);
                }
            }

            enabled = true;
            physBody = null;
            physGeoms = null;
            this.m_Offset = new Vector2(0);
            if (Sets != null)
            {
                foreach (var i in Sets.Settings.Values)
                {
                    switch (i.Name)
                    {
                        case "Shape":
                            shapeName = i.GetValueAsString();
                            physBody = PhysicsSys.Instance().GetBodyShape(shapeName);
                            physGeoms = PhysicsSys.Instance().GetGeomShape(shapeName);
                            // Each geom of the named shape is replaced by a new Geom built on this
                            // body, so the sensor does not share geoms with the shape's template.
                            for (int e = 0; e < physGeoms.Count; e++)
                            {
                                physGeoms[e] = new Geom(physBody, physGeoms[e]);
                            }
                            break;
                        case "Position":
                            float[] posArr = i.GetValueAsFloatArray();
                            pos.X = posArr[0];
                            pos.Y = posArr[1];
                            break;
                        case "Scale":
                            scales = i.GetValueAsFloatArray();
                            scale = new Vector2(scales[0], scales[1]);
                            break;
                        case "Enabled":
                            enabled = i.GetValueAsBool();
                            break;
                        case "Offset":
                            float[] off = i.GetValueAsFloatArray();
                            this.m_Offset.X = off[0];
                            this.m_Offset.Y = off[1];
                            break;
                    }
                }
            }

            if (scales[0] == 0.0f) { scales[0] = 1.0f; }
            if (scales[1] == 0.0f) { scales[1] = 1.0f; }

            if (this.mass == 0) { this.mass = 1.0f; }

            // With the name "rectangle", or with no Shape setting, a 1×1 rectangle body with one
            // geom replaces anything built in the loop. Other names go through ChangeBody.
            if (shapeName == "rectangle" || shapeName == null)
            {
                physBody = FarseerGames.FarseerPhysics.Factories.BodyFactory.Instance.CreateRectangleBody(1.0f, 1.0f, 1.0f);
                physGeoms = new List<Geom>();
                physGeoms.Add(FarseerGames.FarseerPhysics.Factories.GeomFactory.Instance.CreateRectangleGeom(physBody, 1.0f, 1.0f));
            }
            else
            {
                if (shapeName != null)
                {
                    ChangeBody();
                }
            }

            // An infinite moment of inertia keeps contacts from spinning a non-rotating sensor.
            if (!rotates)
            {
                physBody.MomentOfInertia = float.PositiveInfinity;
            }

            sleepable = true;
            physBody.Enabled = enabled;
            // The sensor floats. Its position is set on every Update, so gravity must not pull it,
            // and its mass is forced to 1 whatever this.mass holds.
            physBody.IgnoreGravity = true;
            physBody.Position = pos;
            physBody.Mass = 1.0f;
            Resize(scale);

            PhysicsSys.Instance().GetPhysicsSim().Add(physBody);

            foreach (var i in physGeoms)
            {
                // The component ID in Tag lets collision handlers find the owner of a geom.
                i.Tag = m_ComponentID;
                i.OnCollision += new CollisionEventHandler(OnCollision);
                i.OnSeparation += new SeparationEventHandler(OnSeparation);
                // The sensor's geoms list no categories to collide with and are themselves in
                // Cat2, so any contact depends on the other geoms' CollidesWith masks.
                i.CollidesWith = CollisionCategory.None;
                i.CollisionCategories = CollisionCategory.Cat2; //will be triggered by the ground only
            }

            physBody.Tag = m_ComponentID;
            this.bodyChanged = true;
            // Registers the component with EntityManager under its type. CleanUp removes this
            // registration.
            EntityManager.Instance().SubscribeEntity(m_ParentID, m_ComponentType);
        }

        /// <summary>
        /// Returns false, which in Farseer cancels the physical response, so the sensor records
        /// ground contact without pushing anything. Example: at Ticks 10 a Cat3 contact sets the
        /// flag and sets TicksCollision to 10.
        /// </summary>
        bool OnCollision(Geom geom1, Geom geom2, ContactList clist)
        {
            bool r = false;
            switch (geom2.CollisionCategories)
            {
                case CollisionCategory.Cat1: //Sensor will only detect a collision with the ground
                    {
                        m_CanJump = true;
                        TicksCollision = Ticks;
                    } break;
                case CollisionCategory.Cat3: //Ground can also be path
                    {
                        m_CanJump = true;
                        TicksCollision = Ticks;
                    }break;
                case CollisionCategory.Cat4:
                    {
                        m_CanJump = true;
                        TicksCollision = Ticks;
                    } break;
                case CollisionCategory.Cat12:
                    {
                        m_CanJump = true;
                        TicksCollision = Ticks;
                    } break;
                case CollisionCategory.Cat14:
                    {
                        m_CanJump = true;
                        TicksCollision = Ticks;
                    } break;
            }
            return r;
        }

        /// <summary>
        /// Clears the flag only when the last contact is from an earlier tick. Example: with
        /// TicksCollision 10, a separation at Ticks 10 keeps the flag because the sensor is still
        /// touching other ground this tick. At Ticks 11 the test 10 &lt; 11 holds and the flag
        /// clears.
        /// </summary>
        void OnSeparation(Geom g1, Geom g2)
        {
            if (TicksCollision < Ticks)
            {
                m_CanJump = false;
            }
        }

        public bool CanJump()
        {
            return m_CanJump;
        }

        /// <summary>
        /// Overwrites the flag directly. The next ground contact sets it again.
        /// </summary>
        public void SetJump(bool j)
        {
            m_CanJump = j;
        }

        /// <summary>
        /// Disables the body before taking it out of the simulation. The geoms are removed only
        /// when a body exists.
        /// </summary>
        public override void CleanUp()
        {
            if (physBody != null)
            {
                physBody.Enabled = false;
                PhysicsSys.Instance().GetPhysicsSim().Remove(physBody);
                foreach (Geom curGeom in physGeoms)
                {
                    PhysicsSys.Instance().GetPhysicsSim().Remove(curGeom);
                }
            }

            EntityManager.Instance().UnsubscribeEntity(m_ParentID, ComponentType.CMPJumpSensor);
        }

        public override void Update(UpdateState state)
        {
            // Incremented first, so contacts reported after this call are stamped with the new
            // tick.
            Ticks++;

            IEntity p = EntityManager.Instance().GetEntityByID(m_ParentID);
            if (p != null)
            {
                IComponent enspos = p.GetComponentByType(ComponentType.CMPPosition);
                if (enspos != null && enspos.GetComponentType() == ComponentType.CMPPosition)
                {
                    CMPPosition i = (CMPPosition)enspos;
                    var p3 = i.Position;
                    var p2 = new Vector2(p3.X, p3.Y);
                    // Example: with the entity at (100, 50) and an offset of (0, 20), the body is
                    // placed at (100, 70).
                    physBody.Position = (p2 + this.m_Offset);
                }
            }

            // Init sets sleepable to true, so this step is controlled by enabled.
            if (sleepable && enabled)
            {
                var em = EntityManager.Instance();
                // Without an entity named "Player" there is no body to measure from, and the
                // sensor stays as it is.
                IEntity pl = em.GetEntityByName("Player");
                CMPPhys body = pl != null ? (CMPPhys)pl.GetComponentByType(ComponentType.CMPPhys) : null;
                if (body != null)
                {
                    Vector2 playpos = body.GetBody().Position;
                    Vector2 playDis = playpos - this.physBody.Position;

                    float dis = playDis.LengthSquared();

                    //jumping sensor is no longer required - freeze it to save cpu time
                    if (dis > (150.0f * 150.0f) * 10.0f)
                    {
                        physBody.Enabled = false;
                        // Beyond that distance the sensor body is disabled and every component of
                        // the entity gets MSG_Pause. The return keeps the unpause below from
                        // running.
                        EntityManager.Instance().SendMessageToEntity(
                            new ComponentMessage(ComponentType.CMPAll, MessageType.MSG_Pause), m_ParentID, state);
                        return; //do not enable
                    }
                    //otherwise, enable body
                    EntityManager.Instance().SendMessageToEntity(
                       new ComponentMessage(ComponentType.CMPAll, MessageType.MSG_Unpause), m_ParentID, state);
                    physBody.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Writes the field and the live body together. physBody must exist, so this is only usable
        /// after Init.
        /// </summary>
        public override bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                physBody.Enabled = value;
            }
        }

        public override bool StaticBody
        {
            get { return staticBody; }
            set { staticBody = value; physBody.IsStatic = value; }
        }

        public override bool IgnoreGravity
        {
            // Init makes the body ignore gravity without a setting, so the body holds the state.
            get { return physBody.IgnoreGravity; }
            set { physBody.IgnoreGravity = value; }
        }

        public override bool Rotates
        {
            get { return rotates; }
            set { rotates = value; }
        }

        /// <summary>
        /// Stored in radians and exposed in degrees. Example: setting 90 stores about 1.5708 and
        /// rotates the body by that amount.
        /// </summary>
        public override float Rotation
        {
            get { return MathHelper.ToDegrees(rotation); }
            set
            {
                rotation = MathHelper.ToRadians(value);
                physBody.Rotation = rotation;
            }
        }

        public override float Mass
        {
            get { return mass; }
            set { mass = value; physBody.Mass = value; }
        }

        public override float Restitution
        {
            get { return restitution; }
            set { restitution = value; foreach (var g in physGeoms) { g.RestitutionCoefficient = value; } }
        }

        public override float Friction
        {
            get { return friction; }
            set { friction = value; foreach (var g in physGeoms) { g.FrictionCoefficient = value; } }
        }

        /// <summary>
        /// The getter always reports (1, 1). The setter multiplies the stored scale by value and
        /// resizes by value.
        /// </summary>
        public override Vector2 Scale
        {
            get { return new Vector2(1.0f); }
            set { scale = scale * value; Resize(value); }
        }

        public override string ShapeName
        {
            get { return shapeName; }
            set { shapeName = value; ChangeBody(); }
        }

        /// <summary>
        /// A new offset takes effect on the next Update.
        /// </summary>
        public Vector2 Offset
        {
            get { return m_Offset; }
            set { m_Offset = value; }
        }

        /// <summary>
        /// Converts between the body's physics units and the exposed position through scaleFactor.
        /// [Browsable(false)] hides it from property grids.
        /// </summary>
        [Browsable(false)]
        public override Vector2 Position
        {
            get { return physBody.Position / scaleFactor; }
            set { physBody.Position = value * scaleFactor; }
        }

        /// <summary>
        /// Shape, Scale, Offset and Enabled match keys that Init reads back. Init's loop does not
        /// read StaticBody or Rotation, and Position is not written.
        /// </summary>
        public override void Serialize(EasyConfig.SettingsGroup sets)
        {
            sets.AddSetting("StaticBody", staticBody);
            sets.AddSetting("Rotation", this.rotation);
            if (shapeName != null) { sets.AddSetting("Shape", shapeName); }
            sets.AddSetting("Scale", new float[] { this.scale.X, this.scale.Y });
            sets.AddSetting("Offset", new float[] { this.Offset.X, this.Offset.Y });
            sets.AddSetting("Enabled", this.enabled);
        }
    }
}
