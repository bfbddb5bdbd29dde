/*
 * Keeps a fixed pool of small circular physics bodies that are recycled as fluid particles and
 * drawn as instanced billboards. Setup reads the settings, builds the shared random source, the
 * matrix array and the shader, then fills the pool and registers for drawing. Spawning walks a
 * wrapping index through the pool and gives each chosen particle a fresh position, timer and
 * impulse. A thread-pool timer ages active particles once a second and switches off those past the
 * time limit, while Update nudges the moving ones each frame. Before each draw, CullTest picks the
 * visible enabled particles into drawParticles, and Draw turns each into one world matrix with its
 * colour packed in.
 */
namespace DyedWorld.Components
{
    using System;
    using System.Timers;
    using System.Collections.Generic;
    using Xen;
    using Xen.Graphics;
    using Xen.Graphics.ShaderSystem;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using FarseerGames.FarseerPhysics;
    using FarseerGames.FarseerPhysics.Factories;
    using FarseerGames.FarseerPhysics.Collisions;
    using FarseerGames.FarseerPhysics.Dynamics;

    using EasyConfig;

    using DyedWorld.Systems;
    using Dyed_World_Game_Library.Shaders.PaintEffect;

    public class CMPFluidManager : IComponent, IDraw, ICullable
    {

        protected FluidType systemType;

        public Vector2 m_Position;
        public float m_ForceModifier = 1.0f;
        /// <summary>
        /// Number of one-second timer ticks an active particle may live; it is disabled on the
        /// first tick where its count exceeds this value.
        /// </summary>
        public int m_timerlimit;

        public Timer m_ParticleTimer;
        /// <summary>
        /// Next pool slot a spawn will use; it wraps to zero at the end of the list, so spawning
        /// reuses the oldest slots whether or not they are still active.
        /// </summary>
        public int m_counter;

        public List<FluidParticle> m_Particles;

        /// <summary>
        /// Rebuilt by every CullTest call and read by Draw, so Draw only sees particles that passed
        /// the latest cull.
        /// </summary>
        public List<FluidParticle> drawParticles;
        /// <summary>
        /// One matrix per pool slot, sized from MaxFluidParticles when MakeGeom runs; Draw fills it
        /// from the front with only the particles it draws and passes the filled count along.
        /// </summary>
        public Matrix[] worldMatricies;

        /// <summary>
        /// Default pool size; the "ParticleLimit" setting can replace it before the pool and the
        /// matrix array are built.
        /// </summary>
        public int MaxFluidParticles = 200;
        protected IDrawBatch displayGeom;
        protected IShader shader;
        protected string modelName;
        protected Random rnd;



        public CMPFluidManager(int c_id, int p_id, SettingsGroup cfg)
            : base(c_id, p_id, cfg)
        {
            m_ComponentType = ComponentType.CMPFluidManager;
            loadOrder = (int)ComponentLoadOrder.CMPFluidManager;
        }

        public override void Init()
        {
            systemType = FluidType.Water;
            // FluidSetup runs before subscribing, so the entity is registered only once the pool
            // exists.
            FluidSetup();
            EntityManager.Instance().SubscribeEntity(m_ParentID, m_ComponentType);
        }

        public virtual void FluidSetup()
        {
            int i;
            // Particles are created at this position, and EnableParticle later places them
            // relative to it.
            m_Position = new Vector2(0);

            m_Particles = new List<FluidParticle>(MaxFluidParticles);

            //Test for rearranging the drawParticle
            drawParticles = new List<FluidParticle>();

            // The timer fires on a thread-pool thread, not the game thread. TimeUp therefore ages
            // particles under the same lock on m_Particles that Update, spawning and destroying take.
            m_ParticleTimer = new Timer();
            m_ParticleTimer.Elapsed += new ElapsedEventHandler(TimeUp);
            m_timerlimit = 10;
            m_ParticleTimer.Interval = 1000;
            m_ParticleTimer.Start();

            m_counter = 0;
            systemType.ToString();
            // Settings are applied before MakeGeom and the creation loop, so ParticleLimit sets
            // the size of both the matrix array and the pool, and ForceModifier scales each body's
            // mass as it is made.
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
            // MakeGeom must run first: it creates the random source that CreateParticle uses for
            // colours, and the matrix array.
            MakeGeom();
            //create particles
            for (i = 0; i < MaxFluidParticles; i++)
            {
                CreateParticle();
                // Each geom's Tag points back to its particle, so code holding a collision geom
                // can reach the owning particle.
                m_Particles[i].m_Geom.Tag = m_Particles[i];
            }

            // Registers at the Hue draw order; CleanUp removes it with the same order.
            GraphicsSys.Instance().AddToDTarget(this, DrawOrders.Hue);
        }

        public override void CleanUp()
        {
            
            // Stopping the timer first ends the periodic aging before bodies and geoms are
            // disposed; after DestroyAllParticles the list is empty, so a tick still in flight
            // loops over nothing.
            m_ParticleTimer.Stop();
            m_ParticleTimer.Close();
            DestroyAllParticles();
            GraphicsSys.Instance().RemoveFromDTarget(this, DrawOrders.Hue);
            EntityManager.Instance().UnsubscribeEntity(m_ParentID, m_ComponentType);
        }

        public override void Update(UpdateState state)
        {
            if (m_Active)
            {
                // One timestamp is shared by all particles in this frame, so stillSince values set
                // in the same frame compare equal.
                DateTime now = DateTime.Now;
                // Constant force pushed on each moving particle every frame, along positive Y.
                Vector2 calmFan = new Vector2(0, 5);

                // The loop runs over the pool as built at setup, so a limit raised later is not
                // read past the end of the list.
                lock (m_Particles)
                {
                    for (int i = 0; i < m_Particles.Count; i++)
                    {
                        if (m_Particles[i].m_Active == true)
                        {
                            // Particles strictly between X 1840 and 1920 are flagged as front;
                            // Draw lifts these 4 units and places them at depth 20 instead of
                            // stacking them by list position.
                            if (m_Particles[i].m_Body.Position.X > 1840 && m_Particles[i].m_Body.Position.X < 1920)
                            {
                                m_Particles[i].m_Front = true;
                            }
                            else
                            {
                                m_Particles[i].m_Front = false;
                            }

                            // A squared speed under 0.1 (speed under about 0.32) counts as at
                            // rest: such particles get no force and keep the stillSince time from
                            // the last frame they were moving.
                            if (m_Particles[i].m_Body.LinearVelocity.LengthSquared() < 0.1f)
                            {
                                if (now.Subtract(m_Particles[i].stillSince).TotalMilliseconds > 50)
                                {
                                }
                            }
                            else
                            {
                                //move the particle
                                m_Particles[i].m_Body.ApplyForce(calmFan);
                                m_Particles[i].stillSince = now;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs once per second on a timer thread. Example with the default limit of 10: m_Timer
        /// starts at 0 on enable, reaches 11 on the eleventh tick and the particle is disabled
        /// then, so it lives about 10 to 11 seconds.
        /// </summary>
        public void TimeUp(object sender, ElapsedEventArgs e)
        {
            lock (m_Particles)
            {
                for (int i = 0; i < m_Particles.Count; i++)
                {
                    if (m_Particles[i].m_Active)
                    {
                        m_Particles[i].m_Timer += 1;
                        if (m_Particles[i].m_Timer > m_timerlimit)
                        {
                            DisableParticle(i);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds one inactive, disabled particle with radius 0.2 and a mass of 0.1 times the force
        /// modifier, adds its body and geom to the physics simulator and appends it, so each slot
        /// index equals creation order.
        /// </summary>
        public virtual void CreateParticle()
        {
            FluidParticle particle = new FluidParticle();
            particle.m_Active = false;
            particle.m_Timer = 0;
            particle.m_Body = BodyFactory.Instance.CreateCircleBody(0.2f, 0.1f * m_ForceModifier);
            particle.m_Body.Enabled = false;
            particle.m_Geom = GeomFactory.Instance.CreateCircleGeom(particle.m_Body, 0.4f, 4, m_Position, 0f, 0.1f);
            particle.m_Geom.CollidesWith = (CollisionCategory)927;
            particle.m_Geom.CollisionCategories = CollisionCategory.Cat7;
            particle.m_Geom.FrictionCoefficient = 0.0f;
            particle.m_Geom.RestitutionCoefficient = 0.3f; //default

            // Next(1, 1000) yields 1 to 999, so each colour channel falls between 0.001 and 0.999;
            // for example 500 gives 0.5.
            float tempRand = rnd.Next(1, 1000) / 1000.0f;
            float tempRand2 = rnd.Next(1, 1000) / 1000.0f;
            float tempRand3 = rnd.Next(1, 1000) / 1000.0f;
            particle.color = new Vector3(tempRand, tempRand2, tempRand3);

            PhysicsSys.Instance().GetPhysicsSim().Add(particle.m_Body);
            PhysicsSys.Instance().GetPhysicsSim().Add(particle.m_Geom);
            m_Particles.Add(particle);
        }

        public void SpawnParticles(int quantity, Vector2 direction, bool fired)
        {
            SpawnParticles(quantity, direction, Vector3.Zero, fired);
        }

        public void SpawnParticles(int quantity, Vector2 direction, Vector3 offset, bool fired)
        {
            //Generate the correct number of particles
            for (int i = 0; i < quantity; i++)
            {
                EnableParticle(m_counter, direction, fired);
                m_counter++;
                //we need to cycle the index around our list
                if (m_counter == m_Particles.Count)
                {
                    m_counter = 0;
                }
            }
        }

        /// <summary>
        /// Example with a pool of 200 and m_counter at 198: spawning 4 enables slots 198, 199, 0
        /// and 1 and leaves the counter at 2.
        /// </summary>
        public void SpawnParticles(int quantity, Vector2 direction, Vector2 offset, bool fired)
        {
            //Generate the correct number of particles
            for (int i = 0; i < quantity; i++)
            {
                EnableParticle(m_counter, direction, offset, fired);
                m_counter++;
                //we need to cycle the index around our list
                if (m_counter == m_Particles.Count)
                {
                    m_counter = 0;
                }
            }
        }

        /// <summary>
        /// Disposes the physics objects but leaves the particle in the list; DestroyAllParticles
        /// clears the list afterwards.
        /// </summary>
        public void DestroyParticle(int index)
        {
            m_Particles[index].m_Body.Dispose();
            m_Particles[index].m_Geom.Dispose();
        }

        public void EnableParticle(int index, Vector2 direction, bool fired)
        {
            EnableParticle(index, direction, Vector2.Zero, fired);
        }

        /// <summary>
        /// Reinitialises a pool slot as a fresh particle. Velocity and pending impulse are cleared
        /// before the new impulse, so a recycled particle carries no motion from its last life; for
        /// example direction (10, 0) with ForceModifier 2 applies an impulse of (20, 0).
        /// </summary>
        public void EnableParticle(int index, Vector2 direction, Vector2 offset, bool fired)
        {
            lock (m_Particles)
            {
                m_Particles[index].m_Body.IsStatic = false;
                // Restores the collision mask stored on the particle as its default.
                m_Particles[index].m_Geom.CollidesWith = m_Particles[index].defaultCCat;
                m_Particles[index].m_Body.ClearImpulse();
                m_Particles[index].m_Body.LinearVelocity.X = 0; // just need to reset the X, not too sure about the rest.
                m_Particles[index].m_Body.LinearVelocity.Y = 0;
                // Resetting the tick count gives the particle a full lifetime under TimeUp.
                m_Particles[index].m_Timer = 0;
                m_Particles[index].m_Body.Position = m_Position + offset;
                worldMatricies[index] = m_Particles[index].m_Body.GetBodyMatrix();
                m_Particles[index].lastGeom = 0;
                m_Particles[index].m_Active = true;
                m_Particles[index].m_Body.Enabled = true;
                m_Particles[index].m_Fired = fired;
                m_Particles[index].m_Body.ApplyImpulse(direction * m_ForceModifier);
                m_Particles[index].created = DateTime.Now;
                m_Particles[index].m_Front = false;
            }
        }

        /// <summary>
        /// Takes no lock itself; TimeUp and DestroyAllParticles call it while holding the lock on
        /// m_Particles.
        /// </summary>
        public void DisableParticle(int index)
        {
            m_Particles[index].m_Active = false;
            m_Particles[index].m_Body.Enabled = false;
        }

        public void StartTimer()
        {
            m_ParticleTimer.Start();
        }

        public void StopTimer()
        {
            m_ParticleTimer.Stop();
        }

        /// <summary>
        /// Disables and disposes each particle's body and geom, then empties the list, so later
        /// Update, TimeUp and CullTest loops find nothing.
        /// </summary>
        public void DestroyAllParticles()
        {
            lock (m_Particles)
            {
                for (int i = 0; i < m_Particles.Count; i++)
                {
                    DisableParticle(i);
                    DestroyParticle(i);
                }
                m_Particles.Clear();
            }
        }

        public virtual string ParticleModel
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

        /// <summary>
        /// Changing this after setup does not resize the pool or the matrix array; both are built
        /// from it only during setup.
        /// </summary>
        public virtual int ParticleLimit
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

        public virtual int TimeLimit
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

        public virtual float ForceModifier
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

        #region Io Defaults

        /// <summary>
        /// Writes the same four keys that FluidSetup reads, so a saved component is configured the
        /// same way on reload.
        /// </summary>
        public override void Serialize(SettingsGroup sets)
        {
            sets.AddSetting("ForceModifier", m_ForceModifier);
            sets.AddSetting("ParticleLimit", MaxFluidParticles);
            sets.AddSetting("ParticleModel", modelName);
            sets.AddSetting("TimeLimit", m_timerlimit);
        }

        #endregion

        /// <summary>
        /// Each enabled particle is tested as a sphere of radius 10 at its body position with Z
        /// fixed at 10. Returning true keeps the component itself drawn; visibility is decided per
        /// particle here.
        /// </summary>
        public virtual bool CullTest(ICuller cull)
        {
            Vector3 sc = new Vector3(0, 0, 10.0f);


            drawParticles.Clear();

            for (int i = 0; i < m_Particles.Count; i++)
            {
                if (m_Particles[i].m_Body.Enabled)
                {
                    sc.X = m_Particles[i].m_Body.Position.X;
                    sc.Y = m_Particles[i].m_Body.Position.Y;
                    if (cull.TestSphere(10.0f, sc))
                    {
                        //draw the dude
                        drawParticles.Add(m_Particles[i]);
                    }
                }
            }

            return true;
        }

        public virtual void Draw(DrawState state)
        {
            Vector3 pos = new Vector3(0, 0, 10.0f);

            // Render state is pushed here and popped at the end, so the alpha and depth settings
            // below do not carry into later draws.
            state.PushRenderState();

            // Only pixels with alpha above 150 out of 255 are written.
            state.RenderState.AlphaTest.ReferenceAlpha = 150;
            state.RenderState.AlphaTest.AlphaTestFunction = CompareFunction.Greater;
            state.RenderState.AlphaTest.Enabled = true;

            state.RenderState.DepthColourCull.DepthTestFunction = CompareFunction.Less;

            // Together with negOrigin this makes the scale act about local y = -1 rather than the
            // centre: the chain is shift up 1, scale, shift down 1, then rotate and translate.
            Matrix origin = Matrix.CreateTranslation(0, 1, 0);

            

            Matrix negOrigin = Matrix.CreateTranslation(0, -1, 0);
            Matrix scale;
            Matrix rot;
            Matrix trans;
            int count = 0;

            //Test rearranging the drawParticles
            for (int i = 0; i < drawParticles.Count; i++)
            {
                if (drawParticles[i].m_Body.Enabled)
                {
                    if (drawParticles[i].m_Front == false)
                    {
                        pos.X = drawParticles[i].m_Body.Position.X;
                        pos.Y = drawParticles[i].m_Body.Position.Y;
                        // Non-front particles are spread in depth by list position, for example i
                        // = 0 at 1 and i = 10 at 0.9.
                        pos.Z = 1 - (i * 0.01f);
                    }
                    else
                    {
                        pos.X = drawParticles[i].m_Body.Position.X;
                        pos.Y = drawParticles[i].m_Body.Position.Y + 4;
                        pos.Z = 20;
                    }
                    //find the velocity normal (after rezzing as much as possible)
                    //find angle from up vector
                    //set up rotation about
                    Vector2 vel = drawParticles[i].m_Body.LinearVelocity;
                    float velLenSquared = (vel.X * vel.X) + (vel.Y * vel.Y);
                    float velLen = (float)Math.Sqrt(velLenSquared);
                    Vector2 velNorm = vel / velLen;
                    //rotate around up
                    //axis y
                    //scale x

                    if (velLen > 20)
                    {
                        float angle = 0;

                        // Y is flipped before the angle is taken, so a velocity of (0, -30) gives
                        // angle 0 and (30, 0) gives acos(0) = pi/2; a negative X flips the sign of
                        // the angle.
                        velNorm.Y = velNorm.Y * -1;
                        if (velNorm.X != 0 || velNorm.X != 0 || velNorm.Y != 0 || velNorm.Y != 0)
                        {
                            angle = (float)Math.Acos(velNorm.Y);
                            if (velNorm.X < 0)
                            {
                                angle = -angle;
                            }
                        }
                        Matrix.CreateRotationZ(angle, out rot);
                        // The stretch grows with squared speed and is clamped to 1..3; for example
                        // speed 40 gives 1600 * 0.001 = 1.6, so the scale becomes (1/1.6 + 0.5,
                        // 1.6 + 0.5, 1) = (1.125, 2.1, 1).
                        float scaleFactor = MathHelper.Max(1, velLenSquared * 0.001f);
                        scaleFactor = MathHelper.Clamp(scaleFactor, 1, 3);
                        Vector3 OutVector = new Vector3(1 / scaleFactor, scaleFactor, 1) + new Vector3(0.5f, 0.5f, 0);

                        Matrix.CreateScale(ref OutVector, out scale);
                    }
                    else
                    {
                        // Particles at speed 20 or less are drawn unrotated at a fixed scale of
                        // 1.5 in X and Y.
                        rot = Matrix.Identity;
                        scale = Matrix.CreateScale(new Vector3(1.5f, 1.5f, 0));
                    }
                    Matrix.CreateTranslation(ref pos, out trans);

                    // Matrices are written at count, not i, so the array holds only the drawn
                    // particles, packed from index 0.
                    Matrix.Multiply(ref origin, ref scale, out worldMatricies[count]);
                    Matrix.Multiply(ref worldMatricies[count], ref negOrigin, out worldMatricies[count]);
                    Matrix.Multiply(ref worldMatricies[count], ref rot, out worldMatricies[count]);
                    Matrix.Multiply(ref worldMatricies[count], ref trans, out worldMatricies[count]);
                    // All the transforms here are affine, which leaves the fourth column zero; the
                    // particle's colour is stored there so it travels with its instance matrix.
                    worldMatricies[count].M14 = drawParticles[i].color.X;
                    worldMatricies[count].M24 = drawParticles[i].color.Y;
                    worldMatricies[count].M34 = drawParticles[i].color.Z;
                    count++;
                }
            }
            // Without hardware instancing nothing is drawn, though the matrices were still built.
            if (state.SupportsHardwareInstancing)
            {
                shader.Bind(state);

                displayGeom.DrawBatch(state, null, worldMatricies, count);
            }

            state.PopRenderState();
        }

        protected void MakeGeom()
        {
            // The random source is created here because CreateParticle needs it and runs after
            // this.
            rnd = new Random();

            displayGeom = new BBoard(2, 2);

            // Sized from MaxFluidParticles at this moment, so settings must be applied before
            // MakeGeom.
            worldMatricies = new Matrix[MaxFluidParticles];

            shader = new PaintBall_Instance();
            (shader as Dyed_World_Game_Library.Shaders.PaintEffect.PaintBall_Instance).TextureMap = 
                ContentSys.Instance().GetTexture("particles/crapparticle");
        }
    }
}
