// Stand-in for Farseer Physics 2.x (not on any registry): body and geom factories.
using System.Collections.Generic;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;

namespace FarseerGames.FarseerPhysics.Factories
{
    /// <summary>Bodies with the mass and moment of inertia of a shape.</summary>
    public class BodyFactory
    {
        private static readonly BodyFactory _instance = new BodyFactory();

        public static BodyFactory Instance { get { return _instance; } }

        public Body CreateRectangleBody(float width, float height, float mass)
        {
            return CreateBody(mass, mass * (width * width + height * height) / 12);
        }

        /// <summary>Also adds the body to the simulator.</summary>
        public Body CreateRectangleBody(PhysicsSimulator physicsSimulator, float width, float height, float mass)
        {
            Body body = CreateRectangleBody(width, height, mass);
            physicsSimulator.Add(body);
            return body;
        }

        public Body CreatePolygonBody(Vertices vertices, float mass)
        {
            return CreateBody(mass, mass * vertices.GetMomentOfInertia());
        }

        public Body CreateCircleBody(float radius, float mass)
        {
            return CreateBody(mass, mass * radius * radius / 2);
        }

        private static Body CreateBody(float mass, float momentOfInertia)
        {
            Body body = new Body();
            body.Mass = mass;
            body.MomentOfInertia = momentOfInertia;
            return body;
        }
    }

    /// <summary>Polygon geoms attached to a body; circles are regular polygons.</summary>
    public class GeomFactory
    {
        private static readonly GeomFactory _instance = new GeomFactory();

        public static GeomFactory Instance { get { return _instance; } }

        public Geom CreateRectangleGeom(Body body, float width, float height)
        {
            return new Geom(body, Vertices.CreateSimpleRectangle(width, height), 0);
        }

        /// <summary>Also adds the geom to the simulator.</summary>
        public Geom CreateRectangleGeom(PhysicsSimulator physicsSimulator, Body body, float width, float height)
        {
            Geom geom = CreateRectangleGeom(body, width, height);
            physicsSimulator.Add(geom);
            return geom;
        }

        /// <summary>Re-centres the passed vertices on their centroid, in place.</summary>
        public Geom CreatePolygonGeom(Body body, Vertices vertices, float collisionGridCellSize)
        {
            Vector2 shift = -vertices.GetCentroid();
            vertices.Translate(ref shift);
            return new Geom(body, vertices, 0);
        }

        /// <summary>Splits a concave outline into at most maxGeoms convex geoms, in body coordinates.</summary>
        public List<Geom> CreateSATPolygonGeom(Body body, Vertices vertices, int maxGeoms)
        {
            return vertices.ConvexPartition(maxGeoms).ConvertAll(piece => new Geom(body, piece, 0));
        }

        /// <summary>A copy of geom on body.</summary>
        public Geom CreateGeom(Body body, Geom geom)
        {
            return new Geom(body, geom);
        }

        /// <summary>A regular polygon with the given number of edges (4 gives a diamond).</summary>
        public Geom CreateCircleGeom(Body body, float radius, int numberOfEdges, Vector2 offset, float rotationOffset,
            float collisionGridCellSize)
        {
            return new Geom(body, Vertices.CreateCircle(radius, numberOfEdges), offset, rotationOffset);
        }
    }
}
