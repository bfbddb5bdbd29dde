/*
 * Wraps one Farseer body and its list of geoms as an entity component. Init reads defaults and
 * config settings, places the body at the entity's CMPPosition, and builds either a unit rectangle
 * or a named shape from PhysicsSys. It then scales that shape, adds it to the shared simulator and
 * applies the collision category; CleanUp takes body and geoms out again. Resize and ChangeBody
 * replace the Geom objects, so every setting kept only on a geom (friction, restitution, tag,
 * category, handlers) is also held in a field and applied again afterwards. The bodyChanged flag
 * is raised whenever geometry is built or rebuilt and is cleared when GetVertsAndIndices hands out
 * a fresh triangulation.
 */
using System;
using System.Collections.Generic;
using Xen;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics;
using Microsoft.Xna.Framework;
using FarseerGames.FarseerPhysics.Factories;
using DyedWorld.Systems;

namespace DyedWorld.Components
{
    /// <summary>
    /// Most properties copy a new value into the field and straight onto the body or geoms, so
    /// edits after Init take effect at once. Rotates, Sleepable, LinearDrag and RotationalDrag only
    /// store the field.
    /// </summary>
    public class CMPPhys : IComponent
    {
		
        protected Body physBody;
		/// <summary>
		/// Every geom here is attached to physBody. ChangeBody replaces the whole list and Resize
		/// replaces its entries, so a list taken from GetGeom before ChangeBody is no longer the
		/// component's list.
		/// </summary>
		protected List<Geom> physGeoms;
		protected bool enabled;
        protected bool staticBody;
        protected bool ignoreGravity;
        protected bool rotates;
        protected bool sleepable;
        public string shapeName;
        protected float mass;
        protected float friction;
        protected float restitution;
        /// <summary>
        /// Held in radians; the Rotation property converts to and from degrees.
        /// </summary>
        protected float rotation;
        /// <summary>
        /// Cumulative scale: the config Scale multiplied by every factor later passed to the Scale
        /// setter, and the value Serialize saves.
        /// </summary>
        protected Vector2 scale;
        protected float lineardrag;
        protected float rotationaldrag;

        /// <summary>
        /// Raised when geometry is built or rebuilt. GetVertsAndIndices returns data only while it
        /// is set, or when forced, and then clears it.
        /// </summary>
        protected bool bodyChanged;

        /// <summary>
        /// Kept so Resize can apply the category again to the geoms it creates.
        /// </summary>
        protected CollCats collcat;

        /// <summary>
        /// Remembered handlers; Resize attaches them again to each rebuilt geom.
        /// </summary>
        protected CollisionEventHandler collisionDelegate;
        protected SeparationEventHandler seperateDelegate;
        /// <summary>
        /// Factor between Position property units and body units; at 1.0 both are equal.
        /// </summary>
        protected float scaleFactor = 1.0f;
		public CMPPhys(int c_id, int p_id, EasyConfig.SettingsGroup cfg)
			: base(c_id, p_id, cfg) 
			{ 
				m_ComponentType = ComponentType.CMPPhys;
                loadOrder = (int)ComponentLoadOrder.CMPPhys;
			}

		public override void Init()
		{
            friction = 0.6f;
            restitution = 0.5f;
            enabled = true;
            sleepable = false;

            // The entity lookup may return null, or the entity may lack a CMPPosition; the body
            // then starts at the origin.
            IEntity ent = EntityManager.Instance().GetEntityByID(m_ParentID);


            Vector2 pos = Vector2.Zero;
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

            // Set defaults
            rotation = 0.0f;
            // Friction ends up 0.5 unless the config has a Friction setting; mass 1 and scale (1,
            // 1) are defaults in the same way.
            friction = 0.5f;
            mass = 1.0f;
            scale = Vector2.One;

            staticBody = false;

			physBody = null;
			physGeoms = null;

            lineardrag = 0.0f;
            rotationaldrag = 0.0f;

            // Get settings from config
            if (this.Sets != null)
			{
				// Each setting only fills a field here and unknown names are ignored. The body is
				// built after the loop, so the order of settings in the group does not matter.
				foreach(EasyConfig.Setting curSet in Sets.Settings.Values)
				{
					switch(curSet.Name)
					{
                        case "CollisionCategory":
                            // Enum.Parse throws on a name that isn't a CollCats member.
                            collcat = (CollCats)Enum.Parse(typeof(CollCats), curSet.GetValueAsString());
                            break;
                        case "Enabled":
                            enabled = curSet.GetValueAsBool();
                            break;
                        case "Friction":
                            friction = curSet.GetValueAsFloat();
                            break;
                        case "IgnoreGravity":
                            ignoreGravity = curSet.GetValueAsBool();
                            break;
                        case "Mass":
                            mass = curSet.GetValueAsFloat();
                            break;
                        case "Restitution":
                            restitution = curSet.GetValueAsFloat();
                            break;
                        case "Rotates":
                            rotates = curSet.GetValueAsBool();
                            break;
                        case "Rotation":
                            rotation = curSet.GetValueAsFloat();
                            break;
                        case "Scale":
                            float[] s = curSet.GetValueAsFloatArray();
                            // Needs at least two floats; a shorter array throws
                            // IndexOutOfRangeException.
                            scale = new Vector2(s[0], s[1]);
                            break;
                        case "Shape":
                            shapeName = curSet.GetValueAsString();
                            break;
                        case "StaticBody":
                            staticBody = curSet.GetValueAsBool();
                            break;
                        case "Sleepable":
                            sleepable = curSet.GetValueAsBool();
                            break;
                        case "LinearDrag":
                            lineardrag = curSet.GetValueAsFloat();
                            break;
						case "RotationalDrag":
							rotationaldrag = curSet.GetValueAsFloat();
							break;
					}
				}
			}
			// Set default if none has been specified
            if (shapeName == "rectangle"  || shapeName == null)
            {
                // A missing Shape or "rectangle" gives a 1 x 1 box whose real size comes from
                // Resize(scale) below. For example, Scale (4, 2) yields a 4 x 2 box.
                physBody = BodyFactory.Instance.CreateRectangleBody(1.0f, 1.0f, mass);
                physGeoms = new List<Geom>();
                physGeoms.Add(
                    GeomFactory.Instance.CreateRectangleGeom(physBody, 1.0f, 1.0f)
                    );
            }
            else if(shapeName != null)
            {
                // Any other name goes through ChangeBody, which creates a new Body because
                // physBody was set to null above.
                ChangeBody();
            }

            if (!rotates)
            {
                // An infinite moment of inertia means torque gives no angular acceleration, so the
                // body keeps its rotation.
                physBody.MomentOfInertia = float.PositiveInfinity;
            }
            physBody.Enabled = enabled;
            physBody.IsStatic = staticBody;
            physBody.Position = pos;
            physBody.Rotation = rotation;
            // Mass is applied here for both shape paths, since the Body created in ChangeBody gets
            // nothing from config.
            physBody.Mass = mass;
            physBody.IgnoreGravity = ignoreGravity;
            physBody.LinearDragCoefficient = lineardrag;
            physBody.RotationalDragCoefficient = rotationaldrag;
            // Resize with the full scale turns the unit shape into its sized shape and adds each
            // rebuilt geom to the simulator. It also applies collcat, which was read above.
            Resize(scale);
            
			// The body joins the simulator only after its properties and geoms are set.
			PhysicsSys.Instance().GetPhysicsSim().Add(physBody);
            foreach (Geom curGeom in physGeoms)
            {
                // Set geometries properties
                curGeom.FrictionCoefficient = friction;
                curGeom.RestitutionCoefficient = restitution;
                // Geoms and body both carry the component ID as their tag.
                curGeom.Tag = m_ComponentID;
            }

            // For CC_Land this also makes the body's mass infinite, replacing the configured Mass.
            SetCollisions(collcat);

            // Tag the body
            physBody.Tag = m_ComponentID;

            bodyChanged = true;

			// Registered with EntityManager last, once the body is in the simulator; CleanUp
			// unregisters it.
			EntityManager.Instance().SubscribeEntity(m_ParentID, m_ComponentType);
		}

		public override void Activate()
		{
			m_Active = true;
            // Restores the configured flag rather than true, so a component configured with
            // Enabled=false stays disabled when activated.
            physBody.Enabled = enabled;
		}

		public override void Deactivate()
		{
			m_Active = false;
            // Only the body is disabled; it stays in the simulator.
            physBody.Enabled = false;
		}

		public override void CleanUp()
		{
            // The body is disabled, then the body and each geom are removed from the shared
            // simulator.
            physBody.Enabled = false;
			PhysicsSys.Instance().GetPhysicsSim().Remove(physBody);
            foreach (Geom curGeom in physGeoms)
            {
                PhysicsSys.Instance().GetPhysicsSim().Remove(curGeom);
            }
            EntityManager.Instance().UnsubscribeEntity(m_ParentID, m_ComponentType);
		}

        protected void ChangeBody()
        {
            // A null shapeName leaves the body and geoms untouched.
            if (shapeName != null)
            {
                // A body that already exists is reused; only a missing one is created.
                if (physBody == null)
                {
                    physBody = new Body();
                }
                // Remove current geoms if body isn't null
                if (physGeoms != null)
                {
                    // The old geoms leave the simulator before the list is replaced.
                    foreach (Geom curGeom in physGeoms)
                    {
                        PhysicsSys.Instance().GetPhysicsSim().Remove(curGeom);
                    }
                }

                // PhysicsSys supplies template geoms for the name, and each is copied onto
                // physBody and added to the simulator below.
                physGeoms = PhysicsSys.Instance().GetGeomShape(shapeName);
                for (int i = 0; i < physGeoms.Count; i++)
                {
                    // Each new geom is built on physBody itself, so a body already in the simulator
                    // keeps its place there and its settings.
                    physGeoms[i] = GeomFactory.Instance.CreateGeom(physBody, physGeoms[i]);
                    
                    PhysicsSys.Instance().GetPhysicsSim().Add(physGeoms[i]);
                }

                // The body moves to the entity's current CMPPosition, if the entity has one.
                IEntity ent = EntityManager.Instance().GetEntityByID(m_ParentID);
                IComponent posComp = ent.GetComponentByType(ComponentType.CMPPosition);
                if (posComp != null && posComp.GetComponentType() == ComponentType.CMPPosition)
                {
                    Vector3 entPos = (posComp as CMPPosition).GetPosition();
                    Vector2 pos = new Vector2(entPos.X, entPos.Y);
                    physBody.Position = pos;
                }
                
                // The new geoms carry no friction, restitution or tag until this runs; category
                // and handlers are applied by Resize.
                ResetGeomSettings();

                bodyChanged = true;

            }
        }

        /// <summary>
        /// Copies the friction, restitution and tag fields onto every geom; it is needed after any
        /// step that creates new Geom objects.
        /// </summary>
        protected void ResetGeomSettings()
        {
            for (int i = 0; i < physGeoms.Count; i++)
            {
                // Set geometries properties
                physGeoms[i].FrictionCoefficient = friction;
                physGeoms[i].RestitutionCoefficient = restitution;
                physGeoms[i].Tag = m_ComponentID;
            }
            
        }

		public override void Update (UpdateState state)
		{
		}

        /// <summary>
        /// This rebuilds every geom with its local vertices multiplied by newScale, relative to the
        /// current vertices. For example, a factor of (2, 2) applied twice makes a shape four times
        /// as wide. New Geom objects lose their settings, category and handlers, so those are
        /// reattached afterwards.
        /// </summary>
        protected virtual void Resize(Vector2 newScale)
        {
            if (physGeoms != null)
            {
                for (int i = 0; i < physGeoms.Count; i++)
                {
                    // Each geom leaves the simulator before it is replaced by one built from a
                    // scaled copy of its local vertices.
                    PhysicsSys.Instance().GetPhysicsSim().Remove(physGeoms[i]);
                    Vertices vert = new Vertices(physGeoms[i].LocalVertices);
                    vert.Scale(ref newScale);
                    physGeoms[i].SetVertices(vert);
                    // The rebuilt geom uses a collision-grid cell size of 0 and carries no
                    // friction, restitution or tag; ResetGeomSettings below sets them again.
                    physGeoms[i] = new Geom(physBody, vert, 0.0f);
                    physGeoms[i].Matrix = physGeoms[i].Matrix;
                    PhysicsSys.Instance().GetPhysicsSim().Add(physGeoms[i]);
                }

                ResetGeomSettings();
                SetCollisions(collcat);
                // Handlers are attached again only if one was set before.
                if (collisionDelegate != null)
                {
                    SetCollisionDelegate(collisionDelegate);
                }
                if (seperateDelegate != null)
                {
                    SetSeperateDelegate(seperateDelegate);
                }
                bodyChanged = true;
            }
        }

		public Body GetBody()
		{
			return physBody;
		}

        public List<Geom> GetGeom()
        {
            return physGeoms;
        }

		public Vector2 GetPosition()
		{
			return physBody.Position;
		}

		public Vector2 GetVelocity()
		{
			return physBody.LinearVelocity;
		}

        public Vector2 GetForward()
        {
            // Returns the unit X axis turned by the body's rotation.
            Vector2 dir = Vector2.Transform(Vector2.UnitX, physBody.GetBodyRotationMatrix());
            return dir;
        }

        public Vector3 GetRight()
        {
            Vector3 dir = Vector3.Transform(Vector3.UnitZ, physBody.GetBodyRotationMatrix());
            return dir;
        }

        public List<VertsAndIndices> GetVertsAndIndices()
        {
            return GetVertsAndIndices(false);
        }
        
        public List<VertsAndIndices> GetVertsAndIndices(bool force)
        {
            // Returns null when nothing has changed since the last call, so callers can keep the
            // mesh they built before; force skips this check.
            if (!bodyChanged && !force)
            {
                return null;
            }
            
            List<VertsAndIndices> returnVertsAndIndices = new List<VertsAndIndices>();

            for (int i = 0; i < physGeoms.Count; i++)
            {
                VertsAndIndices TempVertsAndIndices = new VertsAndIndices();
                Vertices tempgeom = physGeoms[i].LocalVertices;
                // Each geom's local vertices, already scaled, are triangulated clockwise into
                // their own entry, so the list has one entry per geom.
                Vertices.Triangulate(tempgeom.GetVerticesArray(),
                   Vertices.WindingOrder.Clockwise, out TempVertsAndIndices.vertices, out TempVertsAndIndices.indicies);
                returnVertsAndIndices.Add(TempVertsAndIndices);
            }
            
            // Cleared only after every geom has been triangulated.
            bodyChanged = false;

            return returnVertsAndIndices;
        }

        /// <summary>
        /// Sets each geom's own category bit and the bits it collides with. Values without a case
        /// fall to the default, which shares Cat13 with CC_Leaf but collides with nothing.
        /// </summary>
        public virtual void SetCollisions(CollCats category)
        {
            foreach (Geom curGeom in physGeoms)
            {
                switch (category)
                {
                    case CollCats.CC_Land:
                        curGeom.CollisionCategories = CollisionCategory.Cat1;
                        curGeom.CollidesWith = CollisionCategory.Cat2 | CollisionCategory.Cat4 | CollisionCategory.Cat8 | CollisionCategory.Cat9 | CollisionCategory.Cat10;
                        // Land bodies get infinite mass, so collisions do not push them.
                        physBody.Mass = float.PositiveInfinity;
                        break;
                    case CollCats.CC_Player:
                        curGeom.CollisionCategories = CollisionCategory.Cat2;
                        curGeom.CollidesWith = CollisionCategory.Cat1 | CollisionCategory.Cat2 | CollisionCategory.Cat3 | CollisionCategory.Cat4 | CollisionCategory.Cat8 | CollisionCategory.Cat10 | CollisionCategory.Cat11 | CollisionCategory.Cat12;
                        break;
                    case CollCats.CC_Platform:
                        curGeom.CollisionCategories = CollisionCategory.Cat3;
                        curGeom.CollidesWith = CollisionCategory.Cat2 | CollisionCategory.Cat4 | CollisionCategory.Cat8 | CollisionCategory.Cat9 | CollisionCategory.Cat10;
                        break;
                    case CollCats.CC_BucketPlatform:
                        curGeom.CollisionCategories = CollisionCategory.Cat12;
                        curGeom.CollidesWith = CollisionCategory.Cat2 | CollisionCategory.Cat4 | CollisionCategory.Cat8 | CollisionCategory.Cat10;
                        break;
                    case CollCats.CC_PhysObject:
                        curGeom.CollisionCategories = CollisionCategory.Cat4;
                        curGeom.CollidesWith = CollisionCategory.Cat1 | CollisionCategory.Cat2 | CollisionCategory.Cat3 | CollisionCategory.Cat4 | CollisionCategory.Cat8 | CollisionCategory.Cat9 | CollisionCategory.Cat10 | CollisionCategory.Cat12;
                        break;
                    case CollCats.CC_Leaf:
                        curGeom.CollisionCategories = CollisionCategory.Cat13;
                        curGeom.CollidesWith = CollisionCategory.Cat1 | CollisionCategory.Cat2 | CollisionCategory.Cat3 | CollisionCategory.Cat4 | CollisionCategory.Cat8 | CollisionCategory.Cat9 | CollisionCategory.Cat10 | CollisionCategory.Cat12;
                        break;
                    case CollCats.CC_WaterPuzzle:
                        curGeom.CollisionCategories = CollisionCategory.Cat5;
                        // Water-puzzle geoms collide only with Cat9, the category CC_Water uses.
                        curGeom.CollidesWith = CollisionCategory.Cat9;
                        break;
                    case CollCats.CC_Background:
                        curGeom.CollisionCategories = CollisionCategory.Cat6;
                        // Background geoms, like Trigger and default geoms, collide with no
                        // category.
                        curGeom.CollidesWith = CollisionCategory.None;
                        break;
                    case CollCats.CC_BlackAndWhite:
                        curGeom.CollisionCategories = CollisionCategory.Cat7;
                        curGeom.CollidesWith = CollisionCategory.Cat8;
                        break;
                    case CollCats.CC_Paint:
                        curGeom.CollisionCategories = CollisionCategory.Cat8;
                        // Paint is the only category here whose mask includes Cat14, the category
                        // that CMPPhysBuffer geoms use.
                        curGeom.CollidesWith = CollisionCategory.Cat1 | CollisionCategory.Cat2 | CollisionCategory.Cat3 | CollisionCategory.Cat4 | CollisionCategory.Cat7 | CollisionCategory.Cat8 | CollisionCategory.Cat9 | CollisionCategory.Cat10 | CollisionCategory.Cat12 | CollisionCategory.Cat14;
                        break;
                    case CollCats.CC_Water:
                        curGeom.CollisionCategories = CollisionCategory.Cat9;
                        curGeom.CollidesWith = CollisionCategory.Cat1 | CollisionCategory.Cat3 | CollisionCategory.Cat4 | CollisionCategory.Cat5 | CollisionCategory.Cat8 | CollisionCategory.Cat9 | CollisionCategory.Cat10;
                        break;
                    case CollCats.CC_Enemy:
                        curGeom.CollisionCategories = CollisionCategory.Cat10;
                        curGeom.CollidesWith = CollisionCategory.Cat1 | CollisionCategory.Cat2 | CollisionCategory.Cat3 | CollisionCategory.Cat4 | CollisionCategory.Cat8 | CollisionCategory.Cat9 | CollisionCategory.Cat10 | CollisionCategory.Cat12;
                        break;
				    case CollCats.CC_Trigger:
						curGeom.CollisionCategories = CollisionCategory.Cat11;
						curGeom.CollidesWith = CollisionCategory.None;
						break;
                    default:
                        curGeom.CollisionCategories = CollisionCategory.Cat13;
                        curGeom.CollidesWith = CollisionCategory.None;
                        break;
                }
            }
        }

        public void SetCollisionDelegate(CollisionEventHandler delegateObject)
        {
            // Stored so Resize can attach it again. Because of +=, calling this twice adds the
            // handler twice to each geom.
            collisionDelegate = delegateObject;
            foreach (Geom curGeom in physGeoms)
            {
                curGeom.OnCollision += delegateObject;
            }
        }

        public void ClearCollisionDelegate()
        {
            foreach (Geom curGeom in physGeoms)
            {
                // Drops every collision handler on the current geoms. collisionDelegate stays
                // stored, so a later Resize attaches it again.
                curGeom.OnCollision = null;
            }
        }

        public void SetSeperateDelegate(SeparationEventHandler delegateObject)
        {
            // Stored so Resize can attach it again to rebuilt geoms.
            seperateDelegate = delegateObject;
            foreach (Geom curGeom in physGeoms)
            {
                curGeom.OnSeparation += delegateObject;
            }
        }
        
        [System.ComponentModel.Browsable(false)]
        public PhysicsSimulator physEng
        {
            get;
            set;
        }

		public virtual bool Enabled
		{
			get { return enabled; }
			set { enabled = value; physBody.Enabled = value; }
		}

        public virtual bool StaticBody
        {
            get { return staticBody; }
            set { staticBody = value; physBody.IsStatic = value; }
        }

        public virtual bool IgnoreGravity
        {
           get { return ignoreGravity; }
           set { ignoreGravity = value; physBody.IgnoreGravity = value; }
        }

        public virtual bool Rotates
        {
            get { return rotates; }
            set { rotates = value; }
        }

        public virtual bool Sleepable
        {
            get { return sleepable; }
            set { sleepable = value; }
        }

        public virtual float Rotation
        {
            // The field holds radians; for example, a stored pi/2 reads as 90, and setting 180
            // stores pi.
            get { return MathHelper.ToDegrees(rotation); }
            set { rotation = MathHelper.ToRadians(value); physBody.Rotation = rotation; }
        }

        public virtual float Mass
        {
            get { return mass; }
            // Sets the body's mass directly; a CC_Land body set this way keeps the finite value
            // until SetCollisions runs again.
            set { mass = value; physBody.Mass = value; }
        }

        public virtual float Restitution
        {
            get { return restitution; }
            // Applied to the current geoms; ResetGeomSettings copies the field onto geoms created
            // later.
            set { restitution = value; foreach(Geom curGeom in physGeoms) { curGeom.RestitutionCoefficient = value; } }
        }

        public virtual float Friction
        {
            get { return friction; }
            set { friction = value; foreach (Geom curGeom in physGeoms) { curGeom.FrictionCoefficient = value; } }
        }

        public virtual Vector2 Scale
        {
            get
            {
                return new Vector2(1.0f, 1.0f);
            }
            set
            {
                // The stored scale multiplies componentwise while the geoms are scaled only by the
                // new factor. For example, stored (2, 1) and value (3, 3) give stored (6, 3) and
                // geoms three times larger, and Init's Resize(scale) rebuilds that same size from
                // the saved product.
                scale = scale * value;
                Resize(value);
            }
        }

        public virtual CollCats CollisionsCategory
        {
            get
            {
                return collcat;
            }
            set
            {
                // Applied at once to all current geoms.
                collcat = value;
                SetCollisions(collcat);
            }
        }

        public virtual string ShapeName
        {
            get
            {
                return shapeName;
            }
            set
            {
                shapeName = value;
                ChangeBody();
                // The new geoms take the stored scale, categories, handlers and settings.
                Resize(scale);
            }
        }

        public virtual Vector2 Position
        {
            get
            {
                // With scaleFactor 1.0 this equals the body's position; with a factor of 2, body
                // (4, 6) would read as (2, 3).
                return physBody.Position / scaleFactor;
            }
            set
            {
                physBody.Position = value * scaleFactor;
            }
        }

        public virtual float LinearDrag
        {
            get
            {
                return lineardrag;
            }
            set
            {
                // Stored only; the body's drag coefficient was taken from this field in Init.
                lineardrag = value;
            }
        }

		public virtual float RotationalDrag
		{
			get
			{
				return rotationaldrag;
			}
			set
			{
				rotationaldrag = value;
			}
		}
		/// <summary>
		/// Writes the same names Init reads, so a saved group reloads to the same settings.
		/// Rotation is saved in radians, as Init reads it, and Shape is left out when unset, which
		/// gives a rectangle on reload.
		/// </summary>
		public override void Serialize(EasyConfig.SettingsGroup sets)
        {
            // Base enabled field
            sets.AddSetting("Enabled", enabled);

            // Physics properties
            sets.AddSetting("CollisionCategory", collcat.ToString());
            sets.AddSetting("Rotates", rotates);
            sets.AddSetting("StaticBody", staticBody);
            sets.AddSetting("IgnoreGravity", ignoreGravity);
            sets.AddSetting("Sleepable", sleepable);
            sets.AddSetting("Rotation", rotation);
            sets.AddSetting("Restitution", restitution);
            sets.AddSetting("Friction", friction);
			if (shapeName != null)
			{
				sets.AddSetting("Shape", shapeName);
			}
            sets.AddSetting("Mass", mass);
            // The cumulative scale is saved, so reloading rebuilds the current geom size from the
            // unit shape.
            sets.AddSetting("Scale", new float[] { scale.X, scale.Y } );
            sets.AddSetting("LinearDrag", lineardrag);
            sets.AddSetting("RotationalDrag", rotationaldrag);
        }
    }
}
