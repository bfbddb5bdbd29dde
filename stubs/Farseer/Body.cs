// Stand-in for Farseer Physics 2.x (not on any registry): a rigid body.
using System;
using System.Collections.Generic;
using FarseerGames.FarseerPhysics.Collisions;
using Microsoft.Xna.Framework;

namespace FarseerGames.FarseerPhysics.Dynamics
{
    /// <summary>
    /// A rigid body: position, rotation, velocities, mass and the pending force and impulse. Setting
    /// Position or Rotation moves the attached geoms at once.
    /// </summary>
    public class Body
    {
        /// <summary>A field, so callers can assign its X and Y.</summary>
        public Vector2 LinearVelocity;
        internal float angularVelocity, torque;
        internal Vector2 force, impulse, biasVelocity;
        internal float biasAngularVelocity;
        internal float inverseMass = 1, inverseInertia = 1;
        internal bool disposed;
        internal readonly List<Geom> geoms = new List<Geom>();
        private Vector2 position;
        private float rotation, mass = 1, inertia = 1;
        private bool isStatic;

        public Body()
        {
            LinearDragCoefficient = .001f;
            RotationalDragCoefficient = .001f;
            Enabled = true;
        }

        /// <summary>Copies the mass properties and flags; not position, rotation, velocity or geoms.</summary>
        public Body(Body body)
        {
            mass = body.mass;
            inertia = body.inertia;
            isStatic = body.isStatic;
            UpdateInverses();
            LinearDragCoefficient = body.LinearDragCoefficient;
            RotationalDragCoefficient = body.RotationalDragCoefficient;
            Enabled = body.Enabled;
            Tag = body.Tag;
            IgnoreGravity = body.IgnoreGravity;
        }

        public Vector2 Position
        {
            get { return position; }
            set { position = value; UpdateGeoms(); }
        }

        /// <summary>Radians, wrapped into [0, 2π).</summary>
        public float Rotation
        {
            get { return rotation; }
            set { rotation = Wrap(value); UpdateGeoms(); }
        }

        /// <summary>Infinity gives an immovable body; zero throws.</summary>
        public float Mass
        {
            get { return mass; }
            set
            {
                if (value == 0)
                {
                    throw new ArgumentException("Mass cannot be 0");
                }
                mass = value;
                UpdateInverses();
            }
        }

        /// <summary>Infinity stops all rotation from contacts and angular impulses.</summary>
        public float MomentOfInertia
        {
            get { return inertia; }
            set { inertia = value; UpdateInverses(); }
        }

        /// <summary>A plain flag: a disabled body is neither moved nor collided.</summary>
        public bool Enabled { get; set; }

        /// <summary>A static body never moves and is never tested against another static body.</summary>
        public bool IsStatic
        {
            get { return isStatic; }
            set { isStatic = value; UpdateInverses(); }
        }

        public bool IgnoreGravity { get; set; }
        public float LinearDragCoefficient { get; set; }
        public float RotationalDragCoefficient { get; set; }
        public object Tag { get; set; }

        /// <summary>Accumulates until the body is next integrated.</summary>
        public void ApplyForce(Vector2 amount)
        {
            force += amount;
        }

        /// <summary>Accumulates; applied to the velocity in the force phase of the next step.</summary>
        public void ApplyImpulse(Vector2 amount)
        {
            if (!isStatic)
            {
                impulse += amount;
            }
        }

        public void ApplyAngularImpulse(float amount)
        {
            angularVelocity += amount * inverseInertia;
        }

        public void ClearImpulse()
        {
            impulse = Vector2.Zero;
        }

        public Matrix GetBodyMatrix()
        {
            return Matrix.CreateRotationZ(rotation) * Matrix.CreateTranslation(position.X, position.Y, 0);
        }

        public Matrix GetBodyRotationMatrix()
        {
            return Matrix.CreateRotationZ(rotation);
        }

        /// <summary>The simulator drops a disposed body and its geoms on its next Update.</summary>
        public void Dispose()
        {
            disposed = true;
            foreach (Geom geom in geoms)
            {
                geom.Dispose();
            }
        }

        /// <summary>Force phase: pending impulse, gravity, drag and force into the velocities.</summary>
        internal void IntegrateVelocity(Vector2 gravity, float dt)
        {
            if (inverseMass != 0)
            {
                LinearVelocity += impulse * inverseMass;
                Vector2 f = force - LinearVelocity * LinearDragCoefficient;
                if (!IgnoreGravity)
                {
                    f += gravity * mass;
                }
                LinearVelocity += f * (inverseMass * dt);
            }
            torque -= angularVelocity * Math.Abs(angularVelocity) * RotationalDragCoefficient;
            angularVelocity += torque * inverseInertia * dt;
            impulse = force = Vector2.Zero;
            torque = 0;
        }

        /// <summary>Moves by velocity plus the position-correction velocity, then clears the latter.</summary>
        internal void IntegratePosition(float dt)
        {
            position += (LinearVelocity + biasVelocity) * dt;
            rotation = Wrap(rotation + (angularVelocity + biasAngularVelocity) * dt);
            biasVelocity = Vector2.Zero;
            biasAngularVelocity = 0;
            UpdateGeoms();
        }

        private void UpdateGeoms()
        {
            foreach (Geom geom in geoms)
            {
                geom.Update();
            }
        }

        private void UpdateInverses()
        {
            inverseMass = isStatic ? 0 : 1 / mass;
            inverseInertia = isStatic ? 0 : 1 / inertia;
        }

        private static float Wrap(float angle)
        {
            const float twoPi = (float)(2 * Math.PI);
            angle %= twoPi;
            return angle < 0 ? angle + twoPi : angle;
        }
    }
}
