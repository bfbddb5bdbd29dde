/*
 * Keeps a fixed pool of water particles, each a small circle body and geom added to the physics
 * simulator in a disabled, inactive state. Init reads the settings, builds the pool, tags each
 * geom with its particle, fetches the splash effect trigger, and registers for drawing and entity
 * updates; CleanUp undoes these steps. OnCollision switches a particle off when it hits something
 * and fires a splash effect, throttled per particle by time and by which geom was hit last. Other
 * handlers, such as CMPEventLog's, read the particle back from the geom tag set here.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xen;
using Xen.Camera;
using Xen.Graphics;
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
using DyedWorld.Systems;


namespace DyedWorld.Components
{
    public class CMPWaterManager : CMPFluidManager
    {
        Xen.Ex.Graphics.Content.ParticleSystemTrigger splashTrigger;

        public CMPWaterManager(int c_id, int p_id, EasyConfig.SettingsGroup cfg)
            : base(c_id, p_id, cfg)
        {
            m_ComponentType = ComponentType.CMPWaterManager;
            loadOrder = (int)ComponentLoadOrder.CMPWaterManager;
        }
        #region IEntities Implementation
        override public void Init()
        {
            systemType = FluidType.Water;
            m_Position = new Vector2(0);
            // The capacity uses MaxFluidParticles before the settings are read; it is only a
            // starting size, and Add grows the list if ParticleLimit is larger.
            m_Particles = new List<FluidParticle>(MaxFluidParticles);
            drawParticles = new List<FluidParticle>();
            m_ParticleTimer = new Timer();
            m_ParticleTimer.Elapsed += new ElapsedEventHandler(TimeUp);
            m_timerlimit = 10;
            // The particle timer ticks every second from Init onward and calls TimeUp;
            // m_timerlimit is saved by Serialize but does not change this interval.
            m_ParticleTimer.Interval = 1000;
            m_ParticleTimer.Start();
            m_counter = 0;

            if (Sets != null)
            {
                foreach (EasyConfig.Setting s in Sets.Settings.Values)
                {
                    switch (s.Name)
                    {
                        case "ParticleModel":
                            modelName = s.GetValueAsString();
                            break;
                        case "ParticleLimit":
                            MaxFluidParticles = s.GetValueAsInt();
                            break;
                        case "TimeLimit":
                            m_timerlimit = s.GetValueAsInt();
                            break;
                        case "ForceModifier":
                            m_ForceModifier = s.GetValueAsFloat();
                            break;
                    }
                }
            }
            // MakeGeom sizes the matrix array from the configured limit, like the pool below.
            MakeGeom();
            // The list was created empty above, and CreateParticle appends one particle per call,
            // so index i is the particle just made. Its tag lets collision handlers cast geom.Tag
            // back to a FluidParticle.
            for (int i = 0; i < MaxFluidParticles; ++i)
            {
                CreateParticle();
                m_Particles[i].m_Geom.Tag = m_Particles[i];
            }

            splashTrigger = EffectsSys.Instance().GetTrigger(EffectType.WaterSplash);
            GraphicsSys.Instance().AddToDTarget(this, DrawOrders.Hue);
            EntityManager.Instance().SubscribeEntity(m_ParentID, m_ComponentType);
        }

        public override void CleanUp()
        {

            m_ParticleTimer.Stop();
            m_ParticleTimer.Close();
            DestroyAllParticles();
            GraphicsSys.Instance().RemoveFromDTarget(this, DrawOrders.Hue);
            EntityManager.Instance().UnsubscribeEntity(m_ParentID, m_ComponentType);
        }

        public override void CreateParticle()
        {
           FluidParticle particle = new FluidParticle();
            particle.m_Active = false;
            particle.m_Timer = 0;
            // Radius 0.4 and a mass of 0.1 scaled by ForceModifier: a modifier of 2 gives a mass
            // of 0.2.
            particle.m_Body = BodyFactory.Instance.CreateCircleBody(0.4f, 0.1f * m_ForceModifier);
            // Particles start pooled, with the body disabled and the particle marked inactive.
            particle.m_Body.Enabled = false;
            particle.m_Geom = GeomFactory.Instance.CreateCircleGeom(particle.m_Body, 0.4f, 4, m_Position, 0, 0.1f);
            // Particles are Cat9 and also collide with Cat9, so they hit each other as well as the
            // other listed categories; the mask is also kept on the particle as defaultCCat.
            particle.defaultCCat = CollisionCategory.Cat1 | CollisionCategory.Cat3 | CollisionCategory.Cat4 | CollisionCategory.Cat5 | CollisionCategory.Cat8 | CollisionCategory.Cat9 | CollisionCategory.Cat10;
            particle.m_Geom.CollidesWith = particle.defaultCCat;
            particle.m_Geom.CollisionCategories = CollisionCategory.Cat9;
            particle.m_Geom.FrictionCoefficient = 0.0f;
            particle.m_Geom.OnCollision += OnCollision;
            // Because lastGeom starts at 0, a first hit on a geom tagged with component ID 0 fires
            // no splash.
            particle.lastGeom = 0;
            particle.m_Geom.RestitutionCoefficient = 0.3f;
            particle.color = Color.SkyBlue.ToVector3();
            PhysicsSys.Instance().GetPhysicsSim().Add(particle.m_Body);
            PhysicsSys.Instance().GetPhysicsSim().Add(particle.m_Geom);
            m_Particles.Add(particle);
        }

        public override string ParticleModel
        {
            get
            {
                return modelName;
            }
            set
            {
                modelName = value;
            }
        }

        public override int ParticleLimit
        {
            get
            {
                return MaxFluidParticles;
            }
            set
            {
                MaxFluidParticles = value;
            }
        }

        public override int TimeLimit
        {
            get
            {
                return m_timerlimit;
            }
            set
            {
                m_timerlimit = value;
            }
        }

        public override float ForceModifier
        {
            get
            {
                return m_ForceModifier;
            }
            set
            {
                m_ForceModifier = value;
            }
        }

        /// <summary>
        /// Every contact is resolved, since each path returns true. Any hit switches the particle
        /// off, except a hit on the CMPPhys shape named "bucket lift main", which leaves the
        /// particle active.
        /// </summary>
        public bool OnCollision(Geom geom1, Geom geom2, ContactList list)
        {
            FluidParticle p = (FluidParticle)geom1.Tag;
            bool _collidedWith = true;
            if (geom2.Body.Tag != null)
            {
                int i_comp = -1;
                // A tag that is not an int, or an ID with no CMPPhys, throws into the empty catch,
                // and the hit still counts as a collision.
                try
                {
                    i_comp = (int)geom2.Tag;

                    CMPPhys _compPhys = ComponentManager.Instance().GetComponentByID(i_comp) as CMPPhys;
                    if (_compPhys.shapeName == "bucket lift main")
                    {
                        _collidedWith = false;
                    }
                }
                catch
                { }
            }
            if (_collidedWith)
            {
                p.m_Active = false;
                p.m_Body.Enabled = false;
            }

            // Splashes are throttled per particle: if the last splash was 3000 ms ago, 3000 < 5000
            // and none fires.
            DateTime now = System.DateTime.UtcNow;
            if (now.Subtract(p.lastSpray).TotalMilliseconds < 5000)
                return true;

            // Hits on other particles (Cat9) or on Cat8 geoms never splash.
            if (geom2.CollisionCategories == CollisionCategory.Cat9 || geom2.CollisionCategories == CollisionCategory.Cat8)
                return true;

            // Another hit on the same geom as the last splash does not fire a new splash. A geom
            // without a component ID, such as the default floor, counts as -1.
            int geomTag = geom2.Tag is int ? (int)geom2.Tag : -1;
            if (geomTag != p.lastGeom)
            {

            	// The splash is placed at the first contact point, in the z = 0 plane.
            	Vector3 splashPos = new Vector3(list[0].Position.X, list[0].Position.Y, 0);
            	Vector3 splashVelocity = new Vector3(1, 1, 0);
                splashTrigger.FireTrigger(ref splashPos, 1, ref splashVelocity, 0);
            	p.lastGeom = geomTag;
            	p.lastSpray = now;
            }
            return true;
        }

        public override void Serialize(EasyConfig.SettingsGroup sets)
        {
            sets.AddSetting("ForceModifier", m_ForceModifier);
            sets.AddSetting("ParticleLimit", MaxFluidParticles);
            // A null model name is left out rather than written.
            if (modelName != null)
                sets.AddSetting("ParticleModel", modelName);
            sets.AddSetting("TimeLimit", m_timerlimit);
        }

        
        #endregion
    }
}
