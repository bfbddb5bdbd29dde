/*
 * Adds a second body for an entity that follows the entity's CMPPhys body: while active, Update
 * copies that body's position, and its rotation when Rotates is set. Its settings are a subset of
 * the base ones plus BufferType. SetCollisions maps BufferType to Cat14, colliding only with the
 * category the base class assigns to that CollCats value. Init mirrors the base Init but ignores
 * gravity, uses friction 1 and restitution 0, and reaches the simulator through the base helpers
 * ChangeBody and Resize.
 */
using System;
using System.Collections.Generic;
using Xen;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics;
using DyedWorld.Systems;
using FarseerGames.FarseerPhysics.Factories;
using Microsoft.Xna.Framework;

namespace DyedWorld.Components
{
    /// <summary>
    /// Shares the fields and helpers of CMPPhys, but Init does not call the base Init, so base
    /// defaults such as friction 0.5 are never applied.
    /// </summary>
    public class CMPPhysBuffer : CMPPhys
    {
        private CollisionCategory m_BufferCat;
        private CollCats m_BufferType;
        /// <summary>
        /// Entity position captured in Init; the body starts there.
        /// </summary>
        private Vector2 pos;

        public CMPPhysBuffer(int c_id, int p_id, EasyConfig.SettingsGroup cfg)
            : base(c_id, p_id, cfg)
        { 
            m_ComponentType = ComponentType.CMPPhysBuffer;
            loadOrder = (int)ComponentLoadOrder.CMPPhysBuffer;
        }

        public override void Init()
        {
            enabled = true;

            IEntity ent = EntityManager.Instance().GetEntityByID(m_ParentID);
            
            // Add entity position
            pos = Vector2.Zero;
            if (ent != null)
            {
                IComponent posComp = ent.GetComponentByType(ComponentType.CMPPosition);
                if (posComp != null && posComp.GetComponentType() == ComponentType.CMPPosition)
                {
                    Vector3 entPos = (posComp as CMPPosition).GetPosition();
                    pos.X = entPos.X;
                    pos.Y = entPos.Y;
                }
            }

            // Static unless the config says otherwise, whereas the base class defaults to false.
            bool isStatic = true;
            physBody = null;
            physGeoms = null;
            // Without a BufferType setting CC_None is used, which SetCollisions handles in its
            // default branch.
            m_BufferType = CollCats.CC_None;
            m_BufferCat = CollisionCategory.None;

            // Get Settings
            if (this.Sets != null)
            {
                foreach (EasyConfig.Setting curSet in Sets.Settings.Values)
                {
                    switch (curSet.Name)
                    {
                        case "Shape":
                            shapeName = curSet.GetValueAsString();
                            // The shape's body and template geoms come from PhysicsSys, and each
                            // geom is copied onto that body.
                            physBody = PhysicsSys.Instance().GetBodyShape(shapeName);
                            physGeoms = PhysicsSys.Instance().GetGeomShape(shapeName);
                            for (int i = 0; i < physGeoms.Count; i++)
                            {
                                physGeoms[i] = new Geom(physBody, physGeoms[i]);
                            }
                            break;
                        case "Scale":
                            float[] s = curSet.GetValueAsFloatArray();
                            scale = new Vector2(s[0], s[1]);
                            break;
                        case "StaticBody":
                            isStatic = curSet.GetValueAsBool();
                            break;
                        case "Enabled":
                            enabled = curSet.GetValueAsBool();
                            break;
                        case "BufferType":
                            m_BufferType = (CollCats)Enum.Parse(typeof(CollCats), curSet.GetValueAsString());
                            break;
                        case "Rotates":
                            rotates = curSet.GetValueAsBool();
                            break;
                        case "Mass":
                            mass = curSet.GetValueAsFloat();
                            break;
                    }
                }
            }
            // Set default if none has been specified
            if (mass == 0.0f)
                mass = 1.0f;
            // A mass left at 0 (no Mass setting) was set to 1 just above. A rectangle buffer is a
            // 1 x 1 box whose size comes from Resize(scale).
            if (shapeName == "rectangle" || shapeName == null)
            {
                physBody = BodyFactory.Instance.CreateRectangleBody(1.0f, 1.0f, 1.0f);
                physGeoms = new List<Geom>();
                physGeoms.Add(
                    GeomFactory.Instance.CreateRectangleGeom(physBody, 1.0f, 1.0f)
                    );
            }
            else if (shapeName != null)
            {
                // For a named shape, ChangeBody keeps the body from GetBodyShape, replaces the
                // geoms with fresh copies added to the simulator, and moves the body to
                // CMPPosition.
                ChangeBody();
            }
            if (!rotates)
            {
                // Infinite inertia keeps the buffer from spinning on its own; Update can still
                // copy rotation onto it.
                physBody.MomentOfInertia = float.PositiveInfinity;
            }

            sleepable = false;
            physBody.Enabled = enabled;
            // StaticBody is read into a local variable and kept in the field Serialize saves.
            staticBody = isStatic;
            physBody.IsStatic = isStatic;
            physBody.Position = pos;
            // Gravity never acts on a buffer; its position comes from Update.
            physBody.IgnoreGravity = true;
            physBody.Mass = mass;

            PhysicsSys.Instance().GetPhysicsSim().Add(physBody);
            // Resize rebuilds and adds the geoms, then applies the base field collcat through the
            // overridden SetCollisions, so the call below must come after it.
            Resize(scale);
            foreach (Geom curGeom in physGeoms)
            {
                curGeom.Tag = m_ComponentID;
                // These replace the friction and restitution that Resize copied from fields this
                // Init never sets.
                curGeom.FrictionCoefficient = 1.0f;
                curGeom.RestitutionCoefficient = 0.0f;
            }

            // The final category comes from BufferType.
            SetCollisions(m_BufferType);

            physBody.Tag = m_ComponentID;

            bodyChanged = true;

            EntityManager.Instance().SubscribeEntity(m_ParentID, m_ComponentType);
        }

        public override void CleanUp()
        {
            // The body is disabled and, as in the base class, taken out of the simulator with its
            // geoms.
            if (physBody != null)
            {
                // The null check covers a body that was never built.
                physBody.Enabled = false;
                PhysicsSys.Instance().GetPhysicsSim().Remove(physBody);
                foreach (Geom curGeom in physGeoms)
                {
                    PhysicsSys.Instance().GetPhysicsSim().Remove(curGeom);
                }
            }

            EntityManager.Instance().UnsubscribeEntity(m_ParentID, m_ComponentType);
        }

        public override void Update(UpdateState state)
        {
            if (m_Active == true)
            {
                IEntity linkedEnt = EntityManager.Instance().GetEntityByID(m_ParentID);
                IComponent phys = linkedEnt.GetComponentByType(ComponentType.CMPPhys);
                if (phys != null)
                {
                    // Position is copied directly rather than driven by forces, so the buffer
                    // tracks the main body each update. If the entity has no CMPPhys, the buffer
                    // does not move.
                    physBody.Position = (phys as CMPPhys).GetBody().Position;
                    if (rotates)
                    {
                        physBody.Rotation = (phys as CMPPhys).GetBody().Rotation;
                    }
                }
            }
        }

        /// <summary>
        /// Every geom gets Cat14 and collides with the one category the base SetCollisions gives
        /// that value. For example, CC_Water targets Cat9 and CC_Leaf targets Cat13, and unmatched
        /// values also target Cat13.
        /// </summary>
        public override void SetCollisions(CollCats category)
        {
            foreach (Geom curGeom in physGeoms)
            {
                switch (category)
                {
                    case CollCats.CC_Land:
                        curGeom.CollisionCategories = CollisionCategory.Cat14;
                        curGeom.CollidesWith = CollisionCategory.Cat1;
                        break;
                    case CollCats.CC_Player:
                        curGeom.CollisionCategories = CollisionCategory.Cat14;
                        curGeom.CollidesWith = CollisionCategory.Cat2;
                        break;
                    case CollCats.CC_Platform:
                        curGeom.CollisionCategories = CollisionCategory.Cat14;
                        curGeom.CollidesWith = CollisionCategory.Cat3;
                        break;
                    case CollCats.CC_BucketPlatform:
                        curGeom.CollisionCategories = CollisionCategory.Cat14;
                        curGeom.CollidesWith = CollisionCategory.Cat12;
                        break;
                    case CollCats.CC_PhysObject:
                        curGeom.CollisionCategories = CollisionCategory.Cat14;
                        curGeom.CollidesWith = CollisionCategory.Cat4;
                        break;
                    case CollCats.CC_Leaf:
                        curGeom.CollisionCategories = CollisionCategory.Cat14;
                        curGeom.CollidesWith = CollisionCategory.Cat13;
                        break;
                    case CollCats.CC_WaterPuzzle:
                        curGeom.CollisionCategories = CollisionCategory.Cat14;
                        curGeom.CollidesWith = CollisionCategory.Cat5;
                        break;
                    case CollCats.CC_Background:
                        curGeom.CollisionCategories = CollisionCategory.Cat14;
                        curGeom.CollidesWith = CollisionCategory.Cat6;
                        break;
                    case CollCats.CC_BlackAndWhite:
                        curGeom.CollisionCategories = CollisionCategory.Cat14;
                        curGeom.CollidesWith = CollisionCategory.Cat7;
                        break;
                    case CollCats.CC_Paint:
                        curGeom.CollisionCategories = CollisionCategory.Cat14;
                        curGeom.CollidesWith = CollisionCategory.Cat8;
                        break;
                    case CollCats.CC_Water:
                        curGeom.CollisionCategories = CollisionCategory.Cat14;
                        curGeom.CollidesWith = CollisionCategory.Cat9;
                        break;
                    case CollCats.CC_Enemy:
                        curGeom.CollisionCategories = CollisionCategory.Cat14;
                        curGeom.CollidesWith = CollisionCategory.Cat10;
                        break;
                    case CollCats.CC_Trigger:
                        curGeom.CollisionCategories = CollisionCategory.Cat14;
                        curGeom.CollidesWith = CollisionCategory.Cat11;
                        break;
                    default:
                        curGeom.CollisionCategories = CollisionCategory.Cat14;
                        curGeom.CollidesWith = CollisionCategory.Cat13;
                        break;
                }
            }
        }

        /// <summary>
        /// The overrides below behave as the base properties do.
        /// </summary>
        public override bool Enabled
        {
            get { return enabled; }
            set { enabled = value; physBody.Enabled = value; }
        }

        public override bool StaticBody
        {
            get { return staticBody; }
            set { staticBody = value; physBody.IsStatic = value; }
        }

        public override bool Rotates
        {
            get { return rotates; }
            set { rotates = value; }
        }

        public override float Mass
        {
            get { return mass; }
            set { mass = value; physBody.Mass = value; }
        }

        public override Vector2 Scale
        {
            get
            {
                return new Vector2(1.0f, 1.0f);
            }
            set
            {
                scale = scale * value;
                Resize(value);
            }
        }

        public CollCats BufferType
        {
            get
            {
                return m_BufferType;
            }
            set
            {
                // Applied at once to the current geoms.
                m_BufferType = value;
                SetCollisions(m_BufferType);
            }
        }

        public override string ShapeName
        {
            get { return shapeName; }
            set
            {
                shapeName = value;
                // Geoms are rebuilt by ChangeBody alone; no Resize follows, so the new geoms keep
                // the template size of the shape.
                ChangeBody();
            }
        }

        /// <summary>
        /// Writes the names Init reads, plus Position taken from the Position property, which
        /// equals the body's position while scaleFactor is 1.
        /// </summary>
        public override void Serialize(EasyConfig.SettingsGroup sets)
        {
            sets.AddSetting("StaticBody", staticBody);
            sets.AddSetting("Rotates", rotates);
            if (shapeName != null)
            {
                sets.AddSetting("Shape", shapeName);
            }
            sets.AddSetting("Scale", new float[] { scale.X, scale.Y });
            // Saved as the enum name, so Enum.Parse in Init reads it back.
            sets.AddSetting("BufferType", m_BufferType.ToString());
            sets.AddSetting("Enabled", enabled);
            sets.AddSetting("Position", new float[] { Position.X, Position.Y });
            sets.AddSetting("Mass", mass);
        }
    }
}
