// Stand-in for Farseer Physics 2.x (not on any registry): the simulator step and its contact solver.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;

namespace FarseerGames.FarseerPhysics
{
    /// <summary>
    /// Owns the bodies and geoms and steps them: queued adds/removes, broad phase (sweep on x), SAT narrow
    /// phase with the collision and separation callbacks, forces, sequential-impulse contacts, positions.
    /// </summary>
    public class PhysicsSimulator
    {
        internal readonly List<Geom> geomList = new List<Geom>();
        private readonly List<Body> bodyList = new List<Body>();
        private readonly HashSet<object> members = new HashSet<object>();
        private readonly List<KeyValuePair<object, bool>> pending = new List<KeyValuePair<object, bool>>();
        private readonly List<Arbiter> arbiters = new List<Arbiter>();
        private readonly Dictionary<long, Arbiter> arbiterTable = new Dictionary<long, Arbiter>();
        /// <summary>
        /// The solver pass count is fixed at 5 in this stub, unlike Farseer 2.x's PhysicsSimulator,
        /// where it can be changed through its settable Iterations property.
        /// </summary>
        private const int Iterations = 5;

        public PhysicsSimulator()
        {
            BiasFactor = .2f;
            AllowedPenetration = .05f;
            MaxContactsToResolve = 2;
        }

        /// <summary>Only SAT exists here.</summary>
        public static NarrowPhaseCollider NarrowPhaseCollider { get; set; }
        public static int MaxContactsToDetect { get; set; } = 2;
        public int MaxContactsToResolve { get; set; }
        /// <summary>Fraction of the penetration beyond AllowedPenetration removed per step.</summary>
        public float BiasFactor { get; set; }
        public float AllowedPenetration { get; set; }
        public FrictionType FrictionType { get; set; }
        /// <summary>Y is up: (0, -100) pulls down.</summary>
        public Vector2 Gravity { get; set; }

        /// <summary>Queued; takes effect at the next Update. A second add is ignored.</summary>
        public void Add(Body body)
        {
            pending.Add(new KeyValuePair<object, bool>(body, true));
        }

        public void Add(Geom geom)
        {
            pending.Add(new KeyValuePair<object, bool>(geom, true));
        }

        /// <summary>Queued; removing something never added is harmless. Its pairs go without OnSeparation.</summary>
        public void Remove(Body body)
        {
            pending.Add(new KeyValuePair<object, bool>(body, false));
        }

        public void Remove(Geom geom)
        {
            pending.Add(new KeyValuePair<object, bool>(geom, false));
        }

        /// <summary>One step of dt seconds; with dt 0 only the queued adds and removes are applied.</summary>
        public void Update(float dt)
        {
            foreach (KeyValuePair<object, bool> item in pending)
            {
                if (item.Value ? !members.Add(item.Key) : !members.Remove(item.Key))
                {
                    continue;
                }
                if (item.Key is Body body)
                {
                    Change(bodyList, body, item.Value);
                }
                else
                {
                    Change(geomList, (Geom)item.Key, item.Value);
                }
            }
            pending.Clear();
            bodyList.RemoveAll(b => b.disposed && members.Remove(b));
            geomList.RemoveAll(g => g.disposed && members.Remove(g));
            DropArbiters(x => !members.Contains(x.a) || !members.Contains(x.b) || !CanCollide(x.a, x.b));
            if (dt == 0)
            {
                return;
            }

            BroadPhase();
            float gravity = Gravity.Length();
            Vector2 up = gravity > 0 ? Gravity / -gravity : Vector2.Zero;
            foreach (Arbiter arbiter in arbiters)
            {
                arbiter.Collide(Math.Min(MaxContactsToDetect, MaxContactsToResolve), up, AllowedPenetration);
            }
            // Every pair left without contacts parts now; a pair whose contacts a callback cancelled is kept
            // for one more look, so leaving it (no contact at all next step) reports a separation too.
            List<Arbiter> parted = arbiters.FindAll(x => x.contacts.Count == 0);
            DropArbiters(x => !x.touching);
            foreach (Arbiter arbiter in parted)
            {
                arbiter.a.OnSeparation?.Invoke(arbiter.a, arbiter.b);
                arbiter.b.OnSeparation?.Invoke(arbiter.b, arbiter.a);
            }

            foreach (Body body in bodyList)
            {
                if (body.Enabled && !body.IsStatic && !body.disposed)
                {
                    body.IntegrateVelocity(Gravity, dt);
                }
            }
            List<Arbiter> resolved = arbiters.FindAll(x => x.contacts.Count > 0 && x.a.collisionResponseEnabled &&
                x.b.collisionResponseEnabled && x.a.Body.Enabled && x.b.Body.Enabled);
            // Below this approach speed nothing bounces, so resting bodies do not hop on gravity's per-step speed.
            float bounceThreshold = 1 + 2 * gravity * dt;
            foreach (Arbiter arbiter in resolved)
            {
                arbiter.PreStep(1 / dt, BiasFactor, AllowedPenetration, bounceThreshold);
            }
            for (int i = 0; i < Iterations; i++)
            {
                foreach (Arbiter arbiter in resolved)
                {
                    arbiter.ApplyImpulses();
                }
            }
            foreach (Body body in bodyList)
            {
                if (body.Enabled && !body.IsStatic && !body.disposed)
                {
                    body.IntegratePosition(dt);
                }
            }
        }

        private static void Change<T>(List<T> list, T item, bool add)
        {
            if (add)
            {
                list.Add(item);
            }
            else
            {
                list.Remove(item);
            }
        }

        /// <summary>The pair rule: enabled, not both static, not one body, and either side accepts the other.</summary>
        private static bool CanCollide(Geom a, Geom b)
        {
            return a.Body.Enabled && b.Body.Enabled && !(a.Body.IsStatic && b.Body.IsStatic) && a.Body != b.Body &&
                ((a.CollisionCategories & b.CollidesWith) != 0 || (b.CollisionCategories & a.CollidesWith) != 0);
        }

        private List<Arbiter> DropArbiters(Predicate<Arbiter> match)
        {
            List<Arbiter> dropped = arbiters.FindAll(match);
            arbiters.RemoveAll(match);
            foreach (Arbiter arbiter in dropped)
            {
                arbiterTable.Remove(arbiter.key);
            }
            return dropped;
        }

        /// <summary>Creates a pair record (lower id first) for every new allowed pair whose AABBs overlap.</summary>
        private void BroadPhase()
        {
            List<Geom> sorted = geomList.FindAll(g => g.Body.Enabled && !g.Body.disposed);
            sorted.Sort((g, h) => g.AABB.Min.X.CompareTo(h.AABB.Min.X));
            for (int i = 0; i < sorted.Count; i++)
            {
                Geom g = sorted[i];
                for (int j = i + 1; j < sorted.Count && sorted[j].AABB.Min.X <= g.AABB.Max.X; j++)
                {
                    Geom h = sorted[j];
                    if (!g.AABB.Intersects(h.AABB) || !CanCollide(g, h))
                    {
                        continue;
                    }
                    Geom low = g.id < h.id ? g : h, high = g.id < h.id ? h : g;
                    long key = (long)low.id << 32 | (uint)high.id;
                    if (!arbiterTable.ContainsKey(key))
                    {
                        Arbiter arbiter = new Arbiter(low, high, key, FrictionType);
                        arbiterTable.Add(key, arbiter);
                        arbiters.Add(arbiter);
                    }
                }
            }
        }

        /// <summary>A pair of geoms that may touch, with its contacts and the solver work on them.</summary>
        private class Arbiter
        {
            internal readonly Geom a, b;
            internal readonly long key;
            internal ContactList contacts = new ContactList();
            internal bool touching;
            private ContactList previous = new ContactList();
            private readonly float friction;

            internal Arbiter(Geom a, Geom b, long key, FrictionType frictionType)
            {
                this.a = a;
                this.b = b;
                this.key = key;
                friction = frictionType == FrictionType.Minimum
                    ? Math.Min(a.FrictionCoefficient, b.FrictionCoefficient)
                    : (a.FrictionCoefficient + b.FrictionCoefficient) / 2;
            }

            /// <summary>New contacts, the callbacks (a's handler, then b's unless cancelled), then the warm start.</summary>
            internal void Collide(int maxContacts, Vector2 up, float slop)
            {
                (previous, contacts) = (contacts, previous);
                Calc.Collide(a, b, contacts, up, slop);
                touching = contacts.Count > 0;
                contacts.Sort((x, y) => x.separation.CompareTo(y.separation));
                if (contacts.Count > maxContacts)
                {
                    contacts.RemoveRange(maxContacts, contacts.Count - maxContacts);
                }
                if (contacts.Count > 0 && a.OnCollision != null && !a.OnCollision(a, b, contacts))
                {
                    contacts.Clear();
                }
                if (contacts.Count > 0 && b.OnCollision != null && !b.OnCollision(b, a, contacts))
                {
                    contacts.Clear();
                }
                foreach (ref Contact c in CollectionsMarshal.AsSpan(contacts))
                {
                    foreach (Contact old in previous)
                    {
                        if (old.key == c.key)
                        {
                            c.normalImpulse = old.normalImpulse;
                            c.tangentImpulse = old.tangentImpulse;
                        }
                    }
                }
            }

            internal void PreStep(float inverseDt, float biasFactor, float allowedPenetration, float bounceThreshold)
            {
                Body bodyA = a.Body, bodyB = b.Body;
                float restitution = (a.RestitutionCoefficient + b.RestitutionCoefficient) / 2;
                foreach (ref Contact c in CollectionsMarshal.AsSpan(contacts))
                {
                    c.ra = c.Position - bodyA.Position;
                    c.rb = c.Position - bodyB.Position;
                    c.massNormal = EffectiveMass(c, c.normal);
                    c.massTangent = EffectiveMass(c, Tangent(c));
                    c.bias = biasFactor * inverseDt * Math.Max(0, -c.separation - allowedPenetration);
                    float approach = Calc.Dot(RelativeVelocity(c), c.normal);
                    c.bounce = approach < -bounceThreshold ? -restitution * approach : 0;
                    c.biasImpulse = 0;
                    Apply(c, c.normal * c.normalImpulse + Tangent(c) * c.tangentImpulse);
                }
            }

            /// <summary>One pass: normal impulse (with bounce), position-correction impulse, clamped friction.</summary>
            internal void ApplyImpulses()
            {
                Body bodyA = a.Body, bodyB = b.Body;
                foreach (ref Contact c in CollectionsMarshal.AsSpan(contacts))
                {
                    float old = c.normalImpulse;
                    c.normalImpulse = Math.Max(old + c.massNormal * (c.bounce - Calc.Dot(RelativeVelocity(c), c.normal)), 0);
                    Apply(c, c.normal * (c.normalImpulse - old));

                    Vector2 biasVelocity = bodyB.biasVelocity + Calc.Cross(bodyB.biasAngularVelocity, c.rb) -
                        bodyA.biasVelocity - Calc.Cross(bodyA.biasAngularVelocity, c.ra);
                    old = c.biasImpulse;
                    c.biasImpulse = Math.Max(old + c.massNormal * (c.bias - Calc.Dot(biasVelocity, c.normal)), 0);
                    Vector2 p = c.normal * (c.biasImpulse - old);
                    bodyA.biasVelocity -= p * bodyA.inverseMass;
                    bodyA.biasAngularVelocity -= bodyA.inverseInertia * Calc.Cross(c.ra, p);
                    bodyB.biasVelocity += p * bodyB.inverseMass;
                    bodyB.biasAngularVelocity += bodyB.inverseInertia * Calc.Cross(c.rb, p);

                    float limit = friction * c.normalImpulse;
                    old = c.tangentImpulse;
                    c.tangentImpulse = Math.Max(-limit, Math.Min(limit,
                        old - c.massTangent * Calc.Dot(RelativeVelocity(c), Tangent(c))));
                    Apply(c, Tangent(c) * (c.tangentImpulse - old));
                }
            }

            private static Vector2 Tangent(in Contact c)
            {
                return new Vector2(c.normal.Y, -c.normal.X);
            }

            private float EffectiveMass(in Contact c, Vector2 direction)
            {
                float ra = Calc.Cross(c.ra, direction), rb = Calc.Cross(c.rb, direction);
                float k = a.Body.inverseMass + b.Body.inverseMass + a.Body.inverseInertia * ra * ra +
                    b.Body.inverseInertia * rb * rb;
                return k > 0 ? 1 / k : 0;
            }

            /// <summary>Velocity of b's contact point relative to a's; static bodies count as still.</summary>
            private Vector2 RelativeVelocity(in Contact c)
            {
                return Velocity(b.Body, c.rb) - Velocity(a.Body, c.ra);
            }

            private static Vector2 Velocity(Body body, Vector2 r)
            {
                return body.IsStatic ? Vector2.Zero : body.LinearVelocity + Calc.Cross(body.angularVelocity, r);
            }

            /// <summary>Applies impulse p to b and -p to a at the contact.</summary>
            private void Apply(in Contact c, Vector2 p)
            {
                Body bodyA = a.Body, bodyB = b.Body;
                bodyA.LinearVelocity -= p * bodyA.inverseMass;
                bodyA.angularVelocity -= bodyA.inverseInertia * Calc.Cross(c.ra, p);
                bodyB.LinearVelocity += p * bodyB.inverseMass;
                bodyB.angularVelocity += bodyB.inverseInertia * Calc.Cross(c.rb, p);
            }
        }
    }
}
