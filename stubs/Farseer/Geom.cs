// Stand-in for Farseer Physics 2.x (not on any registry): collision geometry, its box and its contact types.
using System;
using System.Collections.Generic;
using FarseerGames.FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;

namespace FarseerGames.FarseerPhysics.Collisions
{
    /// <summary>Called for a touching pair; geometry1 is the geom the handler is on. False cancels the contacts.</summary>
    public delegate bool CollisionEventHandler(Geom geometry1, Geom geometry2, ContactList contactList);

    /// <summary>Called when a touching pair parts; geometry1 is the geom the handler is on.</summary>
    public delegate void SeparationEventHandler(Geom geometry1, Geom geometry2);

    /// <summary>One contact point of a pair, with the solver's per-contact state.</summary>
    public struct Contact
    {
        /// <summary>World position of the contact point.</summary>
        public Vector2 Position;
        internal Vector2 normal, ra, rb;
        internal float separation, normalImpulse, tangentImpulse, biasImpulse;
        internal float massNormal, massTangent, bias, bounce;
        internal int key;
    }

    /// <summary>The contacts of one pair, deepest first.</summary>
    public class ContactList : List<Contact>
    {
    }

    /// <summary>Axis-aligned bounding box.</summary>
    public class AABB
    {
        public AABB(Vector2 min, Vector2 max)
        {
            Min = min;
            Max = max;
        }

        public Vector2 Min { get; }
        public Vector2 Max { get; }
        public float Width { get { return Max.X - Min.X; } }
        public float Height { get { return Max.Y - Min.Y; } }

        internal bool Intersects(AABB other)
        {
            return Min.X <= other.Max.X && other.Min.X <= Max.X && Min.Y <= other.Max.Y && other.Min.Y <= Max.Y;
        }
    }

    /// <summary>
    /// A convex polygon attached to a body. Local vertices are CCW; world vertices, edge normals and the
    /// AABB follow the body whenever it moves.
    /// </summary>
    public class Geom
    {
        private static int nextId;

        /// <summary>Handlers: fields, not events, so they can be set to null.</summary>
        public CollisionEventHandler OnCollision;
        public SeparationEventHandler OnSeparation;

        internal readonly int id = nextId++;
        internal Vector2[] worldVertices, normals;
        internal bool disposed;
        internal bool collisionResponseEnabled = true;
        private Body body;
        private Vertices localVertices;
        private Vector2 offset;
        private float rotationOffset;
        private Matrix matrix;
        private bool isSensor;

        /// <summary>The grid cell size is ignored (SAT only).</summary>
        public Geom(Body body, Vertices vertices, float gridCellSize)
            : this(body, vertices, Vector2.Zero, 0)
        {
        }

        /// <summary>A copy of another geom's shape and settings on a new body; no Tag, handlers or IsSensor.</summary>
        public Geom(Body body, Geom geom)
            : this(body, geom.localVertices, geom.offset, geom.rotationOffset)
        {
            FrictionCoefficient = geom.FrictionCoefficient;
            RestitutionCoefficient = geom.RestitutionCoefficient;
            CollisionCategories = geom.CollisionCategories;
            CollidesWith = geom.CollidesWith;
            collisionResponseEnabled = geom.collisionResponseEnabled;
        }

        internal Geom(Body body, Vertices vertices, Vector2 offset, float rotationOffset)
        {
            this.offset = offset;
            this.rotationOffset = rotationOffset;
            CollisionCategories = CollisionCategory.All;
            CollidesWith = CollisionCategory.All;
            SetVertices(vertices);
            SetBody(body);
        }

        public object Tag { get; set; }
        public float FrictionCoefficient { get; set; }
        public float RestitutionCoefficient { get; set; }
        public CollisionCategory CollisionCategories { get; set; }
        public CollisionCategory CollidesWith { get; set; }

        /// <summary>True makes the body static and turns off collision response (callbacks still fire).</summary>
        public bool IsSensor
        {
            get { return isSensor; }
            set
            {
                isSensor = value;
                if (value)
                {
                    body.IsStatic = true;
                    collisionResponseEnabled = false;
                }
            }
        }

        public Vertices LocalVertices { get { return localVertices; } }
        public Body Body { get { return body; } }
        public AABB AABB { get; private set; }

        /// <summary>World position of the geom's origin (body position plus the rotated offset).</summary>
        public Vector2 Position { get { return new Vector2(matrix.M41, matrix.M42); } }

        /// <summary>The geom's world transform; setting it recomputes the world vertices and AABB.</summary>
        public Matrix Matrix
        {
            get { return matrix; }
            set
            {
                matrix = value;
                int n = localVertices.Count;
                Vector2 min = new Vector2(float.MaxValue), max = new Vector2(float.MinValue);
                for (int i = 0; i < n; i++)
                {
                    Vector2 l = localVertices[i];
                    Vector2 v = new Vector2(l.X * value.M11 + l.Y * value.M21 + value.M41, l.X * value.M12 + l.Y * value.M22 + value.M42);
                    worldVertices[i] = v;
                    min = new Vector2(Math.Min(min.X, v.X), Math.Min(min.Y, v.Y));
                    max = new Vector2(Math.Max(max.X, v.X), Math.Max(max.Y, v.Y));
                }
                for (int i = 0; i < n; i++)
                {
                    Vector2 e = worldVertices[(i + 1) % n] - worldVertices[i];
                    float length = e.Length();
                    normals[i] = length > 0 ? new Vector2(e.Y / length, -e.X / length) : Vector2.Zero;
                }
                AABB = new AABB(min, max);
            }
        }

        /// <summary>Replaces the local shape (stored as a CCW copy).</summary>
        public void SetVertices(Vertices vertices)
        {
            localVertices = new Vertices(vertices);
            localVertices.ForceCounterClockWise();
            worldVertices = new Vector2[localVertices.Count];
            normals = new Vector2[localVertices.Count];
            if (body != null)
            {
                Update();
            }
        }

        /// <summary>Moves the geom to another body.</summary>
        public void SetBody(Body body)
        {
            if (this.body != null)
            {
                this.body.geoms.Remove(this);
            }
            this.body = body;
            body.geoms.Add(this);
            Update();
        }

        public void Dispose()
        {
            disposed = true;
        }

        /// <summary>Recomputes the world transform from the body.</summary>
        internal void Update()
        {
            float cos = (float)Math.Cos(body.Rotation), sin = (float)Math.Sin(body.Rotation);
            Matrix world = Matrix.CreateRotationZ(body.Rotation + rotationOffset);
            world.M41 = body.Position.X + offset.X * cos - offset.Y * sin;
            world.M42 = body.Position.Y + offset.X * sin + offset.Y * cos;
            Matrix = world;
        }
    }
}
