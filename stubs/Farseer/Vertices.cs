// Stand-in for Farseer Physics 2.x (not on any registry): polygon vertex lists and their helpers.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace FarseerGames.FarseerPhysics.Collisions
{
    /// <summary>A polygon outline; CCW (counter-clockwise) with Y up unless said otherwise.</summary>
    public class Vertices : List<Vector2>
    {
        public enum WindingOrder { Clockwise, CounterClockwise }

        public Vertices()
        {
        }

        public Vertices(Vertices vertices)
            : base(vertices)
        {
        }

        internal Vertices(IEnumerable<Vector2> vertices)
            : base(vertices)
        {
        }

        /// <summary>A w by h rectangle centred on the origin.</summary>
        public static Vertices CreateSimpleRectangle(float width, float height)
        {
            float x = width / 2, y = height / 2;
            return new Vertices(new[] { new Vector2(-x, -y), new Vector2(x, -y), new Vector2(x, y), new Vector2(-x, y) });
        }

        internal static Vertices CreateCircle(float radius, int edges)
        {
            Vertices circle = new Vertices();
            for (int i = 0; i < edges; i++)
            {
                double angle = 2 * Math.PI * i / edges;
                circle.Add(new Vector2((float)(radius * Math.Cos(angle)), (float)(radius * Math.Sin(angle))));
            }
            return circle;
        }

        /// <summary>
        /// Traces the outline of the first (lowest, then leftmost) 4-connected region of pixels whose alpha
        /// byte is at least alphaTolerance, in pixel units with row 0 at y 0, and simplifies it with
        /// hullTolerance (clamped to [0.9, 4]) pixels. Holes and further regions are not traced.
        /// </summary>
        public static List<Vertices> CreatePolygon(uint[] data, int width, int height, float hullTolerance,
            byte alphaTolerance, bool multiPartDetection, bool holeDetection)
        {
            Func<int, int, bool> solid = (x, y) =>
                x >= 0 && y >= 0 && x < width && y < height && (data[y * width + x] >> 24) >= alphaTolerance;
            List<Vertices> result = new List<Vertices>();
            // The multiPartDetection and holeDetection arguments are never read in this stub,
            // unlike Farseer, where they switch on the tracing of further regions and of holes.
            int start = Array.FindIndex(data, 0, width * height, p => (p >> 24) >= alphaTolerance);
            if (start < 0)
            {
                return result;
            }
            // Walk the pixel edges with the solid side on the left, starting down the left edge of the start
            // pixel; a vertex is kept wherever the walk turns.
            int sx = start % width, sy = start / width, cx = sx, cy = sy, dx = 0, dy = -1;
            Vertices outline = new Vertices();
            do
            {
                bool aheadLeft = solid(cx + (dx - dy - 1) / 2, cy + (dy + dx - 1) / 2);
                bool aheadRight = solid(cx + (dx + dy - 1) / 2, cy + (dy - dx - 1) / 2);
                int ndx = dx, ndy = dy;
                if (!aheadLeft)
                {
                    ndx = -dy;
                    ndy = dx;
                }
                else if (aheadRight)
                {
                    ndx = dy;
                    ndy = -dx;
                }
                if (ndx != dx || ndy != dy)
                {
                    outline.Add(new Vector2(cx, cy));
                }
                dx = ndx;
                dy = ndy;
                cx += dx;
                cy += dy;
            } while (cx != sx || cy != sy);
            result.Add(outline.Simplify(Math.Clamp(hullTolerance, 0.9f, 4f)));
            return result;
        }

        public AABB GetAABB()
        {
            Vector2 min = new Vector2(float.MaxValue), max = new Vector2(float.MinValue);
            foreach (Vector2 v in this)
            {
                min = new Vector2(Math.Min(min.X, v.X), Math.Min(min.Y, v.Y));
                max = new Vector2(Math.Max(max.X, v.X), Math.Max(max.Y, v.Y));
            }
            return new AABB(min, max);
        }

        /// <summary>Component-wise scale about the origin.</summary>
        public void Scale(ref Vector2 value)
        {
            for (int i = 0; i < Count; i++)
            {
                this[i] = this[i] * value;
            }
        }

        public void Translate(ref Vector2 vector)
        {
            for (int i = 0; i < Count; i++)
            {
                this[i] = this[i] + vector;
            }
        }

        /// <summary>The area centroid (the vertex average for a polygon without area).</summary>
        public Vector2 GetCentroid()
        {
            float area = 0;
            Vector2 sum = Vector2.Zero, average = Vector2.Zero;
            for (int i = 0; i < Count; i++)
            {
                Vector2 a = this[i], b = this[(i + 1) % Count];
                float cross = Calc.Cross(a, b);
                area += cross;
                sum += (a + b) * cross;
                average += a / Count;
            }
            return area == 0 ? average : sum / (3 * area);
        }

        public bool IsConvex()
        {
            bool left = false, right = false;
            for (int i = 0; i < Count; i++)
            {
                float turn = Calc.Cross(this[(i + 1) % Count] - this[i], this[(i + 2) % Count] - this[(i + 1) % Count]);
                left |= turn > 0;
                right |= turn < 0;
            }
            return !(left && right);
        }

        public Vector2[] GetVerticesArray()
        {
            return ToArray();
        }

        /// <summary>Ear-clips a simple polygon: 3 indices per triangle into verts, in the desired winding.</summary>
        public static void Triangulate(Vector2[] input, WindingOrder desiredWindingOrder, out Vector2[] outputVertices,
            out short[] indices)
        {
            Vertices polygon = new Vertices(input);
            polygon.ForceCounterClockWise();
            outputVertices = polygon.ToArray();
            List<short> list = new List<short>();
            foreach (int[] t in polygon.EarClip())
            {
                bool ccw = desiredWindingOrder == WindingOrder.CounterClockwise;
                list.Add((short)t[0]);
                list.Add((short)t[ccw ? 1 : 2]);
                list.Add((short)t[ccw ? 2 : 1]);
            }
            indices = list.ToArray();
        }

        /// <summary>Twice the signed area; positive for CCW.</summary>
        internal float GetSignedArea2()
        {
            float area = 0;
            for (int i = 0; i < Count; i++)
            {
                area += Calc.Cross(this[i], this[(i + 1) % Count]);
            }
            return area;
        }

        internal void ForceCounterClockWise()
        {
            if (GetSignedArea2() < 0)
            {
                Reverse();
            }
        }

        /// <summary>Moment of inertia per unit mass about the origin.</summary>
        internal float GetMomentOfInertia()
        {
            float numerator = 0, denominator = 0;
            for (int i = 0; i < Count; i++)
            {
                Vector2 a = this[i], b = this[(i + 1) % Count];
                float cross = Calc.Cross(a, b);
                numerator += cross * (Vector2.Dot(a, a) + Vector2.Dot(a, b) + Vector2.Dot(b, b));
                denominator += cross;
            }
            return denominator == 0 ? 0 : numerator / (6 * denominator);
        }

        /// <summary>Splits a simple polygon into convex pieces: ear clipping, then Hertel–Mehlhorn merging.</summary>
        internal List<Vertices> ConvexPartition(int maxPieces)
        {
            Vertices polygon = new Vertices(this);
            polygon.ForceCounterClockWise();
            List<List<int>> pieces = polygon.EarClip().ConvertAll(t => new List<int>(t));
            for (bool merged = true; merged;)
            {
                merged = false;
                for (int p = 0; p < pieces.Count && !merged; p++)
                {
                    for (int q = p + 1; q < pieces.Count && !merged; q++)
                    {
                        List<int> union = Merge(pieces[p], pieces[q]);
                        if (union != null && polygon.Select(union).IsConvex())
                        {
                            pieces[p] = union;
                            pieces.RemoveAt(q);
                            merged = true;
                        }
                    }
                }
            }
            List<Vertices> result = pieces.ConvertAll(polygon.Select);
            return result.Count > maxPieces ? result.GetRange(0, maxPieces) : result;
        }

        /// <summary>Joins two CCW index cycles along a shared edge, or null if they share none.</summary>
        private static List<int> Merge(List<int> p, List<int> q)
        {
            for (int k = 0; k < p.Count; k++)
            {
                int i = p[k], j = p[(k + 1) % p.Count];
                for (int m = 0; m < q.Count; m++)
                {
                    if (q[m] == j && q[(m + 1) % q.Count] == i)
                    {
                        List<int> union = new List<int>();
                        for (int s = 1; s <= p.Count; s++)
                        {
                            union.Add(p[(k + s) % p.Count]);
                        }
                        for (int s = 2; s < q.Count; s++)
                        {
                            union.Add(q[(m + s) % q.Count]);
                        }
                        return union;
                    }
                }
            }
            return null;
        }

        private Vertices Select(List<int> indices)
        {
            return new Vertices(indices.ConvertAll(i => this[i]));
        }

        /// <summary>Ear clipping of this CCW polygon: index triples, degenerate ears dropped.</summary>
        private List<int[]> EarClip()
        {
            List<int[]> triangles = new List<int[]>();
            List<int> left = new List<int>();
            for (int i = 0; i < Count; i++)
            {
                left.Add(i);
            }
            while (left.Count >= 3)
            {
                int n = left.Count, ear = -1, flattest = 0;
                float flattestTurn = float.MaxValue;
                for (int k = 0; k < n && ear < 0; k++)
                {
                    int a = left[(k + n - 1) % n], b = left[k], c = left[(k + 1) % n];
                    float turn = Calc.Cross(this[b] - this[a], this[c] - this[b]);
                    if (Math.Abs(turn) < flattestTurn)
                    {
                        flattestTurn = Math.Abs(turn);
                        flattest = k;
                    }
                    if (turn > 0 && !left.Exists(o => o != a && o != b && o != c && !Calc.Same(this[o], this[a]) &&
                        !Calc.Same(this[o], this[b]) && !Calc.Same(this[o], this[c]) && InTriangle(this[o], this[a], this[b], this[c])))
                    {
                        ear = k;
                    }
                }
                if (ear < 0)
                {
                    // Nothing clips cleanly (collinear or degenerate input): drop the flattest vertex.
                    left.RemoveAt(flattest);
                    continue;
                }
                triangles.Add(new[] { left[(ear + n - 1) % n], left[ear], left[(ear + 1) % n] });
                left.RemoveAt(ear);
            }
            return triangles;
        }

        private static bool InTriangle(Vector2 p, Vector2 a, Vector2 b, Vector2 c)
        {
            return Calc.Cross(b - a, p - a) >= 0 && Calc.Cross(c - b, p - b) >= 0 && Calc.Cross(a - c, p - c) >= 0;
        }

        /// <summary>Douglas–Peucker on the closed outline; keeps the outline if it would drop below 3 vertices.</summary>
        private Vertices Simplify(float tolerance)
        {
            int n = Count, far = 0;
            for (int i = 1; i < n; i++)
            {
                if ((this[i] - this[0]).LengthSquared() > (this[far] - this[0]).LengthSquared())
                {
                    far = i;
                }
            }
            bool[] keep = new bool[n];
            keep[0] = keep[far] = true;
            KeepFarthest(0, far, tolerance, keep);
            KeepFarthest(far, n, tolerance, keep);
            Vertices result = new Vertices();
            for (int i = 0; i < n; i++)
            {
                if (keep[i])
                {
                    result.Add(this[i]);
                }
            }
            return result.Count >= 3 ? result : this;
        }

        private void KeepFarthest(int from, int to, float tolerance, bool[] keep)
        {
            Vector2 a = this[from % Count], b = this[to % Count];
            int farthest = -1;
            float distance = tolerance;
            for (int i = from + 1; i < to; i++)
            {
                float d = Calc.DistanceToSegment(this[i], a, b);
                if (d > distance)
                {
                    distance = d;
                    farthest = i;
                }
            }
            if (farthest >= 0)
            {
                keep[farthest] = true;
                KeepFarthest(from, farthest, tolerance, keep);
                KeepFarthest(farthest, to, tolerance, keep);
            }
        }
    }
}
