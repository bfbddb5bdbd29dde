/*
 * Paint variant of the fluid manager. Its Init repeats the base setup inline instead of calling
 * FluidSetup, with the type set to Paint and the entity subscribed last, and its particles use a
 * larger body, their own collision category and a stored default collision mask. Spawning, aging,
 * culling and drawing all come from the base class. Serialization differs only in leaving out a
 * null model name.
 */
using Xen;
using Xen.Graphics;
using Xen.Graphics.ShaderSystem;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Collisions;
using System.Timers;
using System.Collections.Generic;
using EasyConfig;

using DyedWorld.Systems;

namespace DyedWorld.Components
{
    public class CMPPaintManager : CMPFluidManager
    {

        public CMPPaintManager(int c_id, int p_id, SettingsGroup cfg)
            : base(c_id, p_id, cfg)
        {
            m_ComponentType = ComponentType.CMPPaintManager;
            loadOrder = (int)ComponentLoadOrder.CMPPaintManager;
        }

        /// <summary>
        /// Order matters as in the base setup: settings are read first, then MakeGeom creates the
        /// random source and matrix array, then the pool is filled.
        /// </summary>
        public override void Init()
        {
            systemType = FluidType.Paint;

            m_Position = new Vector2(0);

            m_Particles = new List<FluidParticle>(MaxFluidParticles);

            //Test for rearranging the drawParticle
            drawParticles = new List<FluidParticle>();

            // As in the base class, the timer fires on a thread-pool thread and TimeUp takes the
            // lock on m_Particles.
            m_ParticleTimer = new Timer();
            m_ParticleTimer.Elapsed += new ElapsedEventHandler(TimeUp);
            m_timerlimit = 10;
            m_ParticleTimer.Interval = 1000;
            m_ParticleTimer.Start();

            m_counter = 0;

            if (Sets != null)
            {
                foreach (Setting setting in Sets.Settings.Values)
                {
                    switch (setting.Name)
                    {
                        case "ParticleModel":
                            modelName = setting.GetValueAsString();
                            break;
                        case "ParticleLimit":
                            MaxFluidParticles = setting.GetValueAsInt();
                            break;
                        case "TimeLimit":
                            m_timerlimit = setting.GetValueAsInt();
                            break;
                        case "ForceModifier":
                            m_ForceModifier = setting.GetValueAsFloat();
                            break;
                    }
                }
            }

            // Must precede the loop below, since CreateParticle uses the random source made here.
            MakeGeom();

            //create particles
            for (int i = 0; i < MaxFluidParticles; i++)
            {
                CreateParticle();
                m_Particles[i].m_Geom.Tag = m_Particles[i];
            }

            GraphicsSys.Instance().AddToDTarget(this, DrawOrders.Hue);
            // Subscribing happens after the pool and the draw registration are in place.
            EntityManager.Instance().SubscribeEntity(m_ParentID, m_ComponentType);
        }

        /// <summary>
        /// Same teardown order as the base: timer stopped, particles destroyed, then draw and
        /// entity registrations removed.
        /// </summary>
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
            //the basic paintt, creates new particles and stores them in the particle list
            FluidParticle particle = new FluidParticle();
            particle.m_Active = false;
            particle.m_Timer = 0;
            // Body radius is 0.4 here against 0.2 in the base, with the same mass of 0.1 times the
            // force modifier.
            particle.m_Body = BodyFactory.Instance.CreateCircleBody(0.4f, 0.1f * m_ForceModifier);
            particle.m_Body.Enabled = false;
            particle.m_Geom = GeomFactory.Instance.CreateCircleGeom(particle.m_Body, 0.4f, 4, m_Position, 0f, 0.1f);

            // Stored on the particle because EnableParticle copies defaultCCat back into
            // CollidesWith on every spawn.
            particle.defaultCCat = (CollisionCategory)847; // too many  641 fixed 703 behind platform 847 paint
            particle.m_Geom.CollidesWith = particle.defaultCCat;
            // Paint particles sit in Cat8, the base fluid particles in Cat7.
            particle.m_Geom.CollisionCategories = CollisionCategory.Cat8;
            particle.m_Geom.FrictionCoefficient = 0.0f;
            particle.m_Geom.RestitutionCoefficient = 0.3f; //default 

            // Each channel falls between 0.001 and 0.999, as in the base.
            float tempRand = rnd.Next(1, 1000) / 1000.0f;
            float tempRand2 = rnd.Next(1, 1000) / 1000.0f;
            float tempRand3 = rnd.Next(1, 1000) / 1000.0f;
            particle.color = new Vector3(tempRand, tempRand2, tempRand3);

            PhysicsSys.Instance().GetPhysicsSim().Add(particle.m_Body);
            PhysicsSys.Instance().GetPhysicsSim().Add(particle.m_Geom);
            m_Particles.Add(particle);
        }

        #region Io defaults

        /// <summary>
        /// These overrides get and set the same fields as the base properties.
        /// </summary>
        public override string ParticleModel
        {
            set
            {
                
                modelName = value;
            }
            get
            {
                return modelName;
            }
        }

        public override int ParticleLimit
        {
            set
            {
                MaxFluidParticles = value;
            }
            get
            {
                return MaxFluidParticles;
            }
        }

        public override int TimeLimit
        {
            set
            {
                m_timerlimit = value;
            }
            get
            {
                return m_timerlimit;
            }
        }

        public override float ForceModifier
        {
            set
            {
                m_ForceModifier = value;
            }
            get
            {
                return m_ForceModifier;
            }
        }

        #endregion

        #region Io Defaults

        public override void Serialize(SettingsGroup sets)
        {
            sets.AddSetting("ForceModifier", m_ForceModifier);
            sets.AddSetting("ParticleLimit", MaxFluidParticles);
            // A null model name is left out, so on reload the ParticleModel setting is absent and
            // modelName keeps its default.
            if (modelName != null)
            {
                sets.AddSetting("ParticleModel", modelName);
            }
            sets.AddSetting("TimeLimit", m_timerlimit);
        }

        #endregion
    } // class
} // namespace
