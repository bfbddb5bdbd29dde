/*
 * Keeps a sensor body that soaks up fired paint particles and counts them toward a limit; reaching
 * the limit triggers the object once. Init builds the physics body and its geometries from the
 * settings, colours the model by the paint fraction and subscribes the entity for messages. Paint
 * arrives through collisions, SetPaintLevel, AddPaintNum or an MSG_Trigger message, and each of
 * these leads to CheckTriggered. The first time the limit is reached, that method disables the
 * body, tells the gameplay system the checkpoint, plays a sound and fires a paint explosion sized
 * to the model.
 */
#region Using Statements

using System.ComponentModel;
using Microsoft.Xna.Framework;
using Xen;
using Xen.Ex.Graphics;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Factories;
using Xen.Ex.Graphics.Content;
using EasyConfig;
using DyedWorld.Systems;


#endregion

namespace DyedWorld.Components
{
	public class CMPPaintTrigger : CMPPhys
	{
		bool m_Triggered;

		bool m_Animated;

		/// <summary>
		/// Paint units collected so far; the paint setters cap it at m_PaintLimit.
		/// </summary>
		int m_PaintLevel;

		int m_PaintLimit;

		/// <summary>
		/// Checkpoint number passed to GamePlaySys.ObjectPainted when this trigger completes.
		/// </summary>
		int m_ParentCheckpoint;

		ParticleSystemTrigger partTrigger;
        ParticleSystemTrigger partTriggerSmall;

        /// <summary>
        /// World point where the paint explosion is fired; CheckTriggered overwrites the value Init
        /// sets.
        /// </summary>
        Vector3 modelPos;
        Vector3 modelCenter;

		public CMPPaintTrigger(int c_id, int p_id, SettingsGroup cfg)
			: base(c_id, p_id, cfg)
		{
			m_ComponentType = ComponentType.CMPPaintTrigger;
			loadOrder = (int)ComponentLoadOrder.CMPPaintTrigger;
		}

		public override void Init()
		{
			m_Triggered = false;
			enabled = true;
			m_Animated = false;

			// The parent's CMPPosition gives the start position, but a "Position" setting read
			// below replaces it.
			IEntity myEnt = EntityManager.Instance().GetEntityByID(m_ParentID);
			// Default position is zero.
			Vector2 pos = Vector2.Zero;
			// Position of parent.
			if (myEnt != null)
			{
				IComponent posC = myEnt.GetComponentByType(ComponentType.CMPPosition);
				if (posC != null && posC.GetComponentType() == ComponentType.CMPPosition)
				{
					Vector3 myPos = ((CMPPosition)(posC)).GetPosition();
					pos.X = myPos.X;
					pos.Y = myPos.Y;
				}
			}
			float mass = 1;

			sleepable = true;
			physBody = null;	
			physGeoms = null;

			if (Sets != null)
			{
				foreach (var kvp in Sets.Settings)
				{
					Setting mySetting = kvp.Value;

					switch (mySetting.Name)
					{
						case "Shape":
							shapeName = mySetting.GetValueAsString();
							break;
						case "Position":
							float[] position = mySetting.GetValueAsFloatArray();
							pos.X = position[0];
							pos.Y = position[1];
							break;

						case "Scale":
							float[] scales = mySetting.GetValueAsFloatArray();
							scale.X = scales[0];
							scale.Y = scales[1];
							break;

						case "StaticBody":
							staticBody = mySetting.GetValueAsBool();
							break;

						case "Enabled":
							enabled = mySetting.GetValueAsBool();
							break;

						case "PaintLimit":
							m_PaintLimit = mySetting.GetValueAsInt();
							break;
						case "StartingPaint":
							m_PaintLevel = mySetting.GetValueAsInt();
							break;
						case "ParentCheckpoint":
							m_ParentCheckpoint = mySetting.GetValueAsInt();
							break;
						case "StartTriggered":
							m_Triggered = mySetting.GetValueAsBool();
							break;
						case "Animated":
							m_Animated = mySetting.GetValueAsBool();
							break;

					}
				}
			}
			// A missing or zero scale axis becomes 1, so Resize never shrinks the body to nothing.
			if(scale.X == 0)
			{
				scale.X = 1;
			}
			if(scale.Y == 0)
			{
				scale.Y = 1;
			}


			// A null shape or "rectangle" gets a 1 by 1 rectangle, which Resize scales afterwards;
			// other names go through ChangeBody.
			if (shapeName == "rectangle" || shapeName == null)
			{
				physBody = BodyFactory.Instance.CreateRectangleBody(1, 1, mass);

				physGeoms = new System.Collections.Generic.List<Geom>();

				physGeoms.Add(GeomFactory.Instance.CreateRectangleGeom(physBody, 1, 1));
			}
			else
			{
				if (shapeName != null)
				{
					ChangeBody();
				}
			}

			
			// Both values default to zero, so a trigger with no PaintLimit setting starts already
			// triggered.
			if (m_PaintLevel >= m_PaintLimit)
			{
				m_Triggered = true;
			}
			physBody.Mass = mass;
			physBody.Position = pos;
			// Init always makes the body static and gravity-free, whatever StaticBody says.
			physBody.IsStatic = true;
			physBody.IgnoreGravity = true;
			physBody.Tag = m_ComponentID;
			physBody.Enabled = enabled;

			Resize(scale);

			PhysicsSys.Instance().GetPhysicsSim().Add(physBody);
			// Each geometry is rebuilt on the final body as a Cat7 sensor that only reports Cat8
			// paint and routes contacts to OnCollision.
			for (int i = 0; i < physGeoms.Count; i++)
			{
				physGeoms[i] = new Geom(physBody, physGeoms[i]);
				physGeoms[i].IsSensor = true;
				physGeoms[i].CollisionCategories = CollisionCategory.Cat7;
				physGeoms[i].CollidesWith = CollisionCategory.Cat8;
				physGeoms[i].OnCollision += this.OnCollision;

				PhysicsSys.Instance().GetPhysicsSim().Add(physGeoms[i]);

			}

            CMPModel model = EntityManager.Instance().GetEntityByID(m_ParentID).GetComponentByType(ComponentType.CMPModel) as CMPModel;
            if (model != null)
            {
                // Colour is the fraction painted, e.g. 3 of 10 gives 0.3.
                model.GetWorldDraw().SetColoured((float)m_PaintLevel / (float)PaintLimit);
                modelPos = model.GetWorldDraw().GetWorld().Translation;
            }

            partTrigger = EffectsSys.Instance().GetTrigger(EffectType.PaintExplosion);
            partTriggerSmall = EffectsSys.Instance().GetTrigger(EffectType.SmallPaintExplosion);

			EntityManager.Instance().SubscribeEntity(m_ParentID, m_ComponentType);
		}

		public override void Activate()
		{
			m_Active = true;
			physBody.Enabled = true;
		}

		public override void Deactivate()
		{
			m_Active = false;
			physBody.Enabled = false;
		}

		public override void Update(UpdateState state)
		{
			if (m_Active)
			{
				CheckTriggered();
			}
		}

		/// <summary>
		/// Returning false stops Farseer from resolving the contact, so paint is never pushed away
		/// by the trigger.
		/// </summary>
		public bool OnCollision(Geom geom1, Geom geom2, ContactList list)
		{
			// The trigger is cat7, the paints cat8.
			if (geom2.CollisionCategories == CollisionCategory.Cat8)
			{

				// Only fired particles count; each is worth one unit and is switched off so it
				// cannot hit again.
				if (((FluidParticle)geom2.Tag).m_Fired)
				{
					// Once full, further paint passes through untouched.
					if (FullyPainted())
					{
						return false;
					}

					AddPaint();
					((FluidParticle)geom2.Tag).m_Active = false;
					((FluidParticle)geom2.Tag).m_Body.Enabled = false;
				}
			}

			return false;
		}


		public int GetCheckpoint()
		{
			return m_ParentCheckpoint;
		}

		public void SetCheckpoint(int cp)
		{
			m_ParentCheckpoint = cp;

		}

		public bool GetTriggered()
		{
			return m_Triggered;
		}

		public int GetPaintLimit()
		{
			return m_PaintLimit;
		}

		public void SetPaintLimit(int pl)
		{
			m_PaintLimit = pl;

		}

		public int GetPaintLevel()
		{
			return m_PaintLevel;
		}

		/// <summary>
		/// Negative values are ignored and higher ones are capped, e.g. 15 with a limit of 10
		/// stores 10.
		/// </summary>
		public void SetPaintLevel(int paintLevel)
		{
			if (paintLevel < 0)
			{
				return;
			}
			if (paintLevel > PaintLimit)
			{
				paintLevel = PaintLimit;
			}

			m_PaintLevel = paintLevel;
			UpdateColoured();
			CheckTriggered(); // VERY IMPORTANT TO CALL THIS EACH TIME WE SET THE PAINT LEVEL
		}

		/// <summary>
		/// These two change raw counts with no recolour or trigger check; an active trigger notices
		/// a reached limit on its next Update.
		/// </summary>
		public void AddToPaintLimit(int pl)
		{
			m_PaintLimit += pl;
		}

		public void AddToPaintLevel(int pl)
		{
			m_PaintLevel += pl;
		}

		/// <summary>
		/// Gets the percentage of paint on the structure, 0 means no paint, 100 means fully painted.
		/// </summary>
		/// <returns></returns>
		public int GetPaintPercent()
		{
			int retVal = 0;
			
			if(m_PaintLevel > 0)
			{
				// Truncates toward zero, e.g. 3 of 8 gives 37. A level of zero returns 0 without
				// dividing.
				retVal = (int)((float)m_PaintLevel/(float)m_PaintLimit*100);
			}
			return retVal;
		}

		public bool FullyPainted()
		{
			if (m_PaintLevel >= m_PaintLimit)
			{
				return true;
			}
			return false;
		}

		public override void CleanUp()
		{
			if (physBody != null)
			{
				physBody.Enabled = false;
			}

			EntityManager.Instance().UnsubscribeEntity(m_ParentID, m_ComponentType);
		}

		// check if our paint level is high enough, change colour if it is
		bool CheckTriggered()
		{
			// Triggering happens once; after that this returns true without repeating the effects.
			if (m_Triggered)
			{
				return true;
			}

			if (m_PaintLevel >= m_PaintLimit)
			{
				m_Triggered = true;
				// Deactivating and disabling the body stops further collisions and Update checks.
				m_Active = false;
				physBody.Enabled = false;
				GamePlaySys.Instance().ObjectPainted(m_ParentCheckpoint);
				IEntity myEnt = EntityManager.Instance().GetEntityByID(m_ParentID);
				CMPModel model = (CMPModel)myEnt.GetComponentByType(ComponentType.CMPModel);
				CMPAudio audio = (CMPAudio)myEnt.GetComponentByType(ComponentType.CMPAudio);

				// Play the correct 3D sound - the transform sound.
                if (audio != null)
                {
                    audio.Play3DSound("Transform");
                }
			    
                if (model != null)
                {
                    GeometryBounds modelBounds = model.GetBounds();
                    // The centre uses only the vertical midpoint of the bounds with X and Z at
                    // zero, then the world matrix moves it into world space.
                    modelCenter = Vector3.Zero;
                    modelCenter.Y = (modelBounds.Maximum.Y + modelBounds.Minimum.Y) * 0.5f;

                    Matrix world = model.GetWorldDraw().GetWorld();

                    Vector3.Transform(ref modelCenter, ref world, out modelPos);

                    Vector3 mScale;
                    Quaternion quat;
                    Vector3 transl;
                    world.Decompose(out mScale, out quat, out transl);

                    // The largest axis scale bounds the radius safely under non-uniform scaling,
                    // e.g. a radius of 5 with scale (2, 3, 1) gives 15.
                    float maxScale = MathHelper.Max(mScale.X, MathHelper.Max(mScale.Y, mScale.Z));


                    float worldRadius = modelBounds.Radius * maxScale;


                    // Models with a world radius above 12 get the large explosion, e.g. 15 fires
                    // the large one and 8 the small one.
                    if (worldRadius > 12)
                    {
                        partTrigger.FireTrigger(ref modelPos, worldRadius);
                    }
                    else
                    {
                        partTriggerSmall.FireTrigger(ref modelPos, worldRadius);
                    }
                  
                }

                // These two shapes are moved 12 units along Z once painted.
                if (shapeName == "paint small rock" || shapeName == "smallrock2 lv2")
                {
                    CMPPosition cp = (CMPPosition)myEnt.GetComponentByType(ComponentType.CMPPosition);

                    cp.SetPosition(cp.GetPosition() + new Vector3(0, 0, 12));
                }

				return true;
			}
			return false;
		}

		void UpdateColoured()
		{
			IComponent cmpMod = EntityManager.Instance().GetEntityByID(m_ParentID).GetComponentByType(ComponentType.CMPModel);
			if (cmpMod != null)
			{
				((CMPModel)cmpMod).GetWorldDraw().SetColoured((float)m_PaintLevel / (float)PaintLimit);
			}



		}
		public virtual void AddPaint()
		{
			AddPaintNum(1);
		}

		/// <summary>
		/// Negative amounts are ignored. The level is capped only when it reaches the limit, e.g. 8
		/// plus 5 with a limit of 10 gives 10, and then CheckTriggered runs.
		/// </summary>
		public virtual void AddPaintNum(int num)
		{
			if (num < 0)
			{
				return;
			}
			m_PaintLevel += num;

			UpdateColoured();

			//Check
			if (m_PaintLevel >= m_PaintLimit)
			{
				m_PaintLevel = m_PaintLimit;
				CheckTriggered();
			}

		}

		/// <summary>
		/// Only messages aimed at this component type are handled; other targets return MSG_Ignore.
		/// </summary>
		public override MessageState HandleMessage(ComponentMessage msg, UpdateState state)
		{
			MessageState retState = MessageState.MSG_Ignore;

			if (msg.m_Target == m_ComponentType)
			{
				switch (msg.m_Message)
				{
					case MessageType.MSG_Unpause:
					{
						Activate();
						retState = MessageState.MSG_True;
					}

						break;

					case MessageType.MSG_Update:
						Update(state);
						retState = MessageState.MSG_True;
						break;

					case MessageType.MSG_Pause:
					{
						Deactivate();
						retState = MessageState.MSG_True;
						
					}
					break;
					// Filling to the limit goes through the normal trigger path, and the reply
					// stays MSG_Ignore.
					case MessageType.MSG_Trigger:
						if (!m_Triggered)
							AddPaintNum(m_PaintLimit);
						break;



					default:
						retState = MessageState.MSG_Ignore;
						break;
				}

			}

			return retState;
		}

		#region Properties
		public override bool Enabled
		{
			get
			{
				return enabled;
			}
			set
			{
				enabled = value;
				physBody.Enabled = value;
			}
		}


		public override bool StaticBody
		{
			get
			{
				return staticBody;
			}
			set
			{
				staticBody = value;
				physBody.IsStatic = value;
			}
		}



		/// <summary>
		/// This property reads and writes the static flag rather than any gravity flag.
		/// </summary>
		public override bool IgnoreGravity
		{
			get
			{
				return staticBody;
			}
			set
			{
				staticBody = value;
				physBody.IsStatic = value;
			}
		}



		public override bool Rotates
		{
			get
			{
				return rotates;
			}
			set
			{
				rotates = value;
			}
		}

		// Give rotation as degrees.
		public override float Rotation
		{
			// Return it as degrees
			get
			{
				return MathHelper.ToDegrees(rotation);
			}
			// Use it as degrees.
			set
			{
				// Remove bias for physics, it does its own internal storage.
				rotation = MathHelper.ToRadians(value);
				physBody.Rotation = rotation;
			}
		}


		public override float Mass
		{
			get
			{
				return mass;
			}
			set
			{
				mass = value;
				physBody.Mass = value;
			}
		}



		public override float Restitution
		{
			get
			{
				return restitution;
			}
			set
			{
				restitution = value;
				foreach (Geom g in physGeoms)
				{
					g.RestitutionCoefficient = value;
				}
			}
		}

		public override float Friction
		{
			get
			{
				return friction;
			}
			set
			{
				friction = value;
				foreach (Geom g in physGeoms)
				{
					g.FrictionCoefficient = value;
				}
			}
		}



		/// <summary>
		/// The setter multiplies the stored scale by the given factor and resizes the body by that
		/// factor; the getter always reports (1, 1).
		/// </summary>
		public override Vector2 Scale
		{
			get
			{
				return new Vector2(1, 1);
			}
			set
			{
				scale *= value;
				Resize(value);
			}
		}

		/// <summary>
		/// Setting a shape rebuilds the body at once through ChangeBody.
		/// </summary>
		public override string ShapeName
		{
			get
			{
				return shapeName;
			}
			set
			{
				shapeName = value;
				ChangeBody();
			}

		}


		// Store the size, we need it.
		[Browsable(false)]
		public override Vector2 Position
		{
			// The physics position is stored multiplied by scaleFactor, so reads divide it back.
			get
			{
				return physBody.Position / scaleFactor;
			}
			set
			{
				physBody.Position = value * scaleFactor;
			}
		}

		/// <summary>
		/// Writes here bypass the limit cap, recolouring and trigger checks that SetPaintLevel
		/// does.
		/// </summary>
		public int StartingPaint
		{
			get
			{
				return m_PaintLevel;
			}
			set
			{
				m_PaintLevel = value;
			}
		}

		public int PaintLimit
		{
			get
			{
				return m_PaintLimit;
			}
			set
			{
				m_PaintLimit = value;
			}
		}

		public int ParentCheckPoint
		{
			get
			{
				return m_ParentCheckpoint;
			}
			set
			{
				m_ParentCheckpoint = value;
			}
		}
		#endregion

		/// <summary>
		/// Init reads every key written here except Rotation. The triggered and animated flags are
		/// not saved, so a reload derives triggering from the paint counts.
		/// </summary>
		public override void Serialize(SettingsGroup sets)
		{
			sets.AddSetting("Enabled", enabled);
			sets.AddSetting("StaticBody", staticBody);
			sets.AddSetting("Position", new float[] { Position.X, Position.Y });
			sets.AddSetting("Rotation", rotation);
			if (shapeName != null)
			{
				sets.AddSetting("Shape", shapeName);
			}
			sets.AddSetting("Scale", new float[] { scale.X, scale.Y });
			sets.AddSetting("StartingPaint", m_PaintLevel);
			sets.AddSetting("PaintLimit", m_PaintLimit);
			sets.AddSetting("ParentCheckpoint", m_ParentCheckpoint);

		}
	}
}
