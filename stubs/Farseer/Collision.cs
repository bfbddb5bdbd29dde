// Stand-in for Farseer Physics 2.x (not on any registry): SAT contacts, ray tests and small vector helpers.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace FarseerGames.FarseerPhysics.Collisions
{
    /// <summary>A geom and the points where a segment crosses it.</summary>
    public struct GeomPointPair
    {
        public Geom Geom;
        public List<Vector2> Points;
    }

    /// <summary>Segment tests against the geoms of a simulator.</summary>
    public static class RayHelper
    {
        /// <summary>
        /// Every geom of the simulator (disabled ones too) that the segment crosses, with the crossing points
        /// on its AABB edges (detectUsingAABB) or on its world polygon edges.
        /// </summary>
        public static List<GeomPointPair> LineSegmentAllGeomsIntersect(Vector2 point1, Vector2 point2,
            PhysicsSimulator simulator, bool detectUsingAABB)
        {
            List<GeomPointPair> result = new List<GeomPointPair>();
            foreach (Geom geom in simulator.geomList)
            {
                AABB box = geom.AABB;
                Vector2[] outline = detectUsingAABB
                    ? new[] { box.Min, new Vector2(box.Max.X, box.Min.Y), box.Max, new Vector2(box.Min.X, box.Max.Y) }
                    : geom.worldVertices;
                List<Vector2> points = new List<Vector2>();
                for (int i = 0; i < outline.Length; i++)
                {
                    Vector2 r = point2 - point1, s = outline[(i + 1) % outline.Length] - outline[i], q = outline[i] - point1;
                    float denominator = Calc.Cross(r, s), t = Calc.Cross(q, s) / denominator, u = Calc.Cross(q, r) / denominator;
                    if (denominator != 0 && t >= 0 && t <= 1 && u >= 0 && u <= 1)
                    {
                        points.Add(point1 + r * t);
                    }
                }
                if (points.Count > 0)
                {
                    result.Add(new GeomPointPair { Geom = geom, Points = points });
                }
            }
            return result;
        }
    }

    internal static class Calc
    {
        internal static float Dot(Vector2 a, Vector2 b)
        {
            return a.X * b.X + a.Y * b.Y;
        }

        internal static float Cross(Vector2 a, Vector2 b)
        {
            return a.X * b.Y - a.Y * b.X;
        }

        /// <summary>Angular velocity w crossed with r: the velocity of point r.</summary>
        internal static Vector2 Cross(float w, Vector2 r)
        {
            return new Vector2(-w * r.Y, w * r.X);
        }

        internal static bool Same(Vector2 a, Vector2 b)
        {
            return a.X == b.X && a.Y == b.Y;
        }

        internal static float DistanceToSegment(Vector2 p, Vector2 a, Vector2 b)
        {
            Vector2 ab = b - a;
            float lengthSquared = Dot(ab, ab);
            float t = lengthSquared == 0 ? 0 : Math.Clamp(Dot(p - a, ab) / lengthSquared, 0, 1);
            return (p - (a + ab * t)).Length();
        }

        /// <summary>
        /// Convex polygon SAT: fills contacts (at most 2) with points, the normal from a to b and the
        /// (negative) separation, clipping the incident edge against the reference face. The reference face
        /// is the one of least penetration, except that a near-horizontal face (normal within 37° of up)
        /// penetrated by no more than slop wins: a body resting on one geom then slides onto the next one at
        /// the same height instead of catching on its side.
        /// </summary>
        internal static void Collide(Geom a, Geom b, ContactList contacts, Vector2 up, float slop)
        {
            contacts.Clear();
            float separationA = MaxSeparation(a, b, Vector2.Zero, out int edgeA);
            if (separationA > 0)
            {
                return;
            }
            float separationB = MaxSeparation(b, a, Vector2.Zero, out int edgeB);
            if (separationB > 0)
            {
                return;
            }
            bool flip = separationB > 0.98f * separationA + 0.001f;
            if ((up.X != 0 || up.Y != 0) && Math.Abs(Dot((flip ? b : a).normals[flip ? edgeB : edgeA], up)) <= 0.8f)
            {
                float floorA = MaxSeparation(a, b, up, out int floorEdgeA), floorB = MaxSeparation(b, a, up, out int floorEdgeB);
                if (Math.Max(floorA, floorB) >= -slop)
                {
                    AddContacts(a, b, floorB > floorA, floorB > floorA ? floorEdgeB : floorEdgeA, contacts);
                    if (contacts.Count > 0)
                    {
                        return;
                    }
                }
            }
            AddContacts(a, b, flip, flip ? edgeB : edgeA, contacts);
        }

        /// <summary>Clips the incident edge against the reference face (b's when flip) and adds the points below it.</summary>
        private static void AddContacts(Geom a, Geom b, bool flip, int edge, ContactList contacts)
        {
            Geom reference = flip ? b : a, incident = flip ? a : b;
            int count = reference.worldVertices.Length, incidentCount = incident.worldVertices.Length;
            Vector2 n = reference.normals[edge], v1 = reference.worldVertices[edge];
            Vector2 v2 = reference.worldVertices[(edge + 1) % count], tangent = new Vector2(-n.Y, n.X);
            int incidentEdge = 0;
            for (int i = 1; i < incidentCount; i++)
            {
                if (Dot(incident.normals[i], n) < Dot(incident.normals[incidentEdge], n))
                {
                    incidentEdge = i;
                }
            }
            Vector2[] points = { incident.worldVertices[incidentEdge], incident.worldVertices[(incidentEdge + 1) % incidentCount] };
            if (!Clip(points, -tangent, -Dot(tangent, v1)) || !Clip(points, tangent, Dot(tangent, v2)))
            {
                return;
            }
            for (int i = 0; i < 2; i++)
            {
                float separation = Dot(n, points[i] - v1);
                if (separation <= 0)
                {
                    contacts.Add(new Contact
                    {
                        Position = points[i],
                        normal = flip ? -n : n,
                        separation = separation,
                        key = (flip ? 1 : 0) | edge << 1 | incidentEdge << 11 | i << 21
                    });
                }
            }
        }

        /// <summary>
        /// The largest separation of b's vertices along a's edge normals, and that edge; with a nonzero up,
        /// only over the near-horizontal edges.
        /// </summary>
        private static float MaxSeparation(Geom a, Geom b, Vector2 up, out int edge)
        {
            float best = float.MinValue;
            edge = 0;
            for (int i = 0; i < a.normals.Length; i++)
            {
                Vector2 n = a.normals[i], v = a.worldVertices[i];
                if ((n.X == 0 && n.Y == 0) || ((up.X != 0 || up.Y != 0) && Math.Abs(Dot(n, up)) <= 0.8f))
                {
                    continue;
                }
                float min = float.MaxValue;
                foreach (Vector2 w in b.worldVertices)
                {
                    min = Math.Min(min, n.X * (w.X - v.X) + n.Y * (w.Y - v.Y));
                }
                if (min > best)
                {
                    best = min;
                    edge = i;
                    if (best > 0)
                    {
                        break;
                    }
                }
            }
            return best;
        }

        /// <summary>Keeps the part of segment points[0..1] where Dot(planeNormal, p) &lt;= offset.</summary>
        private static bool Clip(Vector2[] points, Vector2 planeNormal, float offset)
        {
            float d0 = Dot(planeNormal, points[0]) - offset, d1 = Dot(planeNormal, points[1]) - offset;
            if (d0 > 0 && d1 > 0)
            {
                return false;
            }
            if (d0 > 0)
            {
                points[0] += (points[1] - points[0]) * (d0 / (d0 - d1));
            }
            else if (d1 > 0)
            {
                points[1] += (points[0] - points[1]) * (d1 / (d1 - d0));
            }
            return true;
        }
    }
}
