using System;
using System.Collections.Generic;
using Xen;
using Xen.Camera;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Factories;
using Microsoft.Xna.Framework;

namespace DyedWorld.Systems
{
    /// <summary>
    /// Loads a texture's pixels and flips them vertically, so that row 0 is the bottom row,
    /// matching physics Y pointing up.
    /// </summary>
    class BitmapShape
    {
        private uint[] pixels;
        public BitmapShape(string filename)
        {
            Microsoft.Xna.Framework.Graphics.Texture2D tex=ContentSys.Instance().GetTexture(filename);
            Height = tex.Height;
            Width = tex.Width;
            pixels = new uint[tex.Width * tex.Height];

            tex.GetData(pixels);
            Reverse();
        }
        private void Reverse()
        {
            // Swaps rows y and Height-1-y. For an odd height the middle row stays in place. For
            // example, with Height 5 rows 0↔4 and 1↔3 are swapped and row 2 is untouched.
            for (int y = 0; y < Height / 2; y++)
            {
                for (int x = 0; x < Width; x++)
                {
                    int top = y * Width + x;
                    int bottom = (Height - y - 1) * Width + x;
                    uint temp=pixels[top];
                    pixels[top] = pixels[bottom];
                    pixels[bottom] = temp;
                }
            }
        }
        public int Height { get; set; }
        public int Width { get; set; }
        public uint[] GetPixels()
        {
            return pixels;
        }
    }
    //class to hold geometry and the verts that were used to create said geometry (if physics object was created from
    //a png physics img file)
    class BodyGeomVerts
    {
        public List<Geom> geometry { get; set; }
        public Body body { get; set; }
        public List<Vertices> verts {get;set;}
        public BodyGeomVerts()
        {
        }
    }
    /// <summary>
    /// Singleton that owns the simulator and a cache of template bodies, geometry and vertices,
    /// keyed by shape file name.
    /// </summary>
    public class PhysicsSys
    {
        public static PhysicsSys Instance()
        {
            return _instance;
        }
        private static PhysicsSys _instance = new PhysicsSys();

        private bool update = false;
        private PhysicsSimulator physicsSim;
        private bool PauseSimulation;
        //dictionary to store physics body names and their geometry array
        //physics body name = level primitive name
        //If body name has an png image corrisponding to it in the "PhysicsShapes" folder, 
        //then the body's shape will use that img as a template to make itsself,
        //otherwise the body with be a default rectangle shape
        private Dictionary<string, BodyGeomVerts> bitShapes;


        public void Init()
        {
            physicsSim = new PhysicsSimulator();
            PhysicsSimulator.NarrowPhaseCollider = NarrowPhaseCollider.SAT;
            physicsSim.BiasFactor = .2f;
            physicsSim.MaxContactsToResolve = 2;
            PhysicsSimulator.MaxContactsToDetect = 2;
            // Gravity points down the negative Y axis, so larger Y means higher. GetFloor relies
            // on this.
            physicsSim.Gravity = new Vector2(0, -100f);
            physicsSim.FrictionType = FrictionType.Average;
            physicsSim.AllowedPenetration = .5f;

            bitShapes = new Dictionary<string, BodyGeomVerts>();
            LoadBitmapShapes();
            
            // The "#DEFAULTBOX" entry must exist, because every Get*Shape call falls back to it
            // when an image cannot be loaded.
            MakeDefaultBox();

            PauseSimulation = false;
            update = true;
        }
        private void MakeDefaultBox()
        {
            //will make default 2x2 unit box
            if (bitShapes.ContainsKey("#DEFAULTBOX"))
            {
                return;
            }
            BodyGeomVerts bgv = new BodyGeomVerts();
            bgv.verts = new List<Vertices>();
            bgv.verts.Add(Vertices.CreateSimpleRectangle(2, 2));
            // The default body and geometry are created without the simulator, so they serve only
            // as templates to copy.
            bgv.body = BodyFactory.Instance.CreateRectangleBody(2, 2, 1f);
            bgv.geometry = new List<Geom>();
            bgv.geometry.Add(GeomFactory.Instance.CreateRectangleGeom(bgv.body, 2, 2));

            bitShapes.Add("#DEFAULTBOX", bgv);
        }

        /// <summary>
        /// A 3000 by 20 static floor centred at Y -40, which puts its top surface at Y -30.
        /// </summary>
        private void MakeDefaultFloor()
        {
            Body floor = BodyFactory.Instance.CreateRectangleBody(physicsSim, 3000, 20, 1f);
            Geom floorGeom = GeomFactory.Instance.CreateRectangleGeom(physicsSim, floor, 3000, 20);

            floor.IgnoreGravity = true;
            floor.IsStatic = true;

            floorGeom.RestitutionCoefficient = 0.0f;
            floorGeom.FrictionCoefficient = 0.9f;
            floorGeom.CollisionCategories = CollisionCategory.Cat1;
            floorGeom.CollidesWith = CollisionCategory.Cat2 | CollisionCategory.Cat4 | CollisionCategory.Cat8 | CollisionCategory.Cat9 | CollisionCategory.Cat10;
            floor.Position = new Vector2(0, -40);
        }

        public PhysicsSimulator GetPhysicsSim()
        {
            return physicsSim;
        }
        private void LoadBitmapShapes()
        {
        }
        /// <summary>
        /// Returns true when the shape is cached or has just been built. With reLoad set, any
        /// cached copy is dropped and rebuilt first.
        /// </summary>
        private bool LoadBitmapShape(string fileName, bool reLoad)
        {
            //check if this shape has already been loaded
            if (bitShapes.ContainsKey(fileName))
            {
                if (reLoad)
                    bitShapes.Remove(fileName);
                else
                    return true;
            }

            //if not load it
            string loadPath = ContentSys.Instance().GetContentDir() + "/PhysicsShapes/";
            string fullName = loadPath + fileName + ".xnb";
            string pngFullName = loadPath + fileName + ".png";
            // A shape counts as existing if either the compiled .xnb or the source .png file is
            // present.
            if(System.IO.File.Exists(fullName)||System.IO.File.Exists(pngFullName))
            {
                string tFile = "PhysicsShapes/" + fileName;
                BitmapShape bShape = new BitmapShape(tFile);
                BodyGeomVerts geom = new BodyGeomVerts();
                //use original sized polygon for vertex wraps, to be able to see bitmap better
                //alphaFactor should really be 0 because intersector test will fail if it finds a pixel has an alpha of 0
                List<Vertices> polys=Vertices.CreatePolygon(bShape.GetPixels(), bShape.Width, bShape.Height,1.5f,255,false,false);
                // Only the first traced polygon is kept. Any other outlines in the image are
                // discarded.
                Vertices v = polys[0];

                AABB aabb = v.GetAABB();
                //scale polygon to defined size
                Vector2 scale = new Vector2(100 / aabb.Width, 100 / aabb.Height);
                v.Scale(ref scale);
                //scale down for farseer
                scale = new Vector2((.1f * aabb.Width) / (bShape.Width),
                                    (.1f * aabb.Height) / (bShape.Height));
                v.Scale(ref scale);
                //translate body to origin
                Vector2 newPos = -v.GetCentroid();
                v.Translate(ref newPos);
                geom.verts = new List<Vertices>() { v };

                geom.body = BodyFactory.Instance.CreatePolygonBody(v, 2.0f);
                // Concave outlines are split into multiple geometries. Convex outlines use a
                // single polygon geometry.
                if (!v.IsConvex())
                {
                    geom.geometry = GeomFactory.Instance.CreateSATPolygonGeom(geom.body, v, 100);
                }
                else
                {
                    geom.geometry = new List<Geom>();
                    geom.geometry.Add(GeomFactory.Instance.CreatePolygonGeom(geom.body, v, 0));
                }
                //add shape to dictionary
                bitShapes.Add(fileName, geom);
                return true;
            }
            return false;
        }
        private bool LoadBitmapShape(string fileName)
        {
            return LoadBitmapShape(fileName, false);
        }
        public Body GetBodyShape(string fileName)
        {
            // Returns a new Body copied from the cached template, so callers never alter the
            // template itself.
            if (LoadBitmapShape(fileName))
                return new Body(bitShapes[fileName].body);

            //if can't get shape return default box
            return new Body(bitShapes["#DEFAULTBOX"].body);
        }
        public List<Geom> GetGeomShape(string fileName)
        {
            //return body location and shape of body (list of geom shapes)
            BodyGeomVerts bGeom = null;
            if (LoadBitmapShape(fileName))
            {
                bGeom = bitShapes[fileName];

                // A new list is returned, but the Geom objects inside it are the same cached
                // instances.
                return new List<Geom>(bGeom.geometry);
            }
            
            bGeom = bitShapes["#DEFAULTBOX"];
            return new List<Geom>(bGeom.geometry);
        }
        public List<Vertices> GetVertsShape(string fileName)
        {
             //return body location and shape of body (list of geom shapes)
            BodyGeomVerts bGeom = null;
            if (LoadBitmapShape(fileName))
            {
                bGeom = bitShapes[fileName];
                return new List<Vertices>(bGeom.verts);
            }

            bGeom = bitShapes["#DEFAULTBOX"];
            return new List<Vertices>(bGeom.verts);
            
        }
        /// <summary>
        /// Casts a vertical ray from Y 10000 down to Y -10000 and returns the highest hit on Cat1
        /// or Cat3 geometry. If nothing is hit, it returns negative infinity.
        /// </summary>
        public float GetFloor(float xPos)
        {
            List<GeomPointPair> data=RayHelper.LineSegmentAllGeomsIntersect(new Vector2(xPos, 10000f),
                                                                new Vector2(xPos, -10000f),
                                                                physicsSim, true);
            float maxHeight = Single.NegativeInfinity;
            foreach (GeomPointPair geomPointPair in data)
            {
                if (geomPointPair.Geom.CollisionCategories == CollisionCategory.Cat1 ||
                    geomPointPair.Geom.CollisionCategories == CollisionCategory.Cat3)
                {
                    foreach (Vector2 point in geomPointPair.Points)
                    {
                        if (point.Y > maxHeight)
                            maxHeight = point.Y;
                    }
                }
            }
            return maxHeight;
        }
        /// <summary>
        /// Any exception thrown by the simulator step is logged here, and the game goes on. While
        /// paused, the simulator is stepped with 0 instead of being skipped.
        /// </summary>
        public void Update(float dt)
        {
            try
            {
                if (!PauseSimulation)
                    physicsSim.Update(dt);
                else
                    physicsSim.Update(0.0f);
            }
            catch (Exception e)
            {
                Logger.Instance().Log(ErrorLevel.Error, "PhysicsSys::Update: " + e.Message);
            }
        }
        public void Pause()
        {
            // Each call flips the paused state, so calls must be paired. Shutdown, by contrast,
            // always pauses.
            PauseSimulation = !PauseSimulation;
        }
        public void Shutdown()
        {
            PauseSimulation = true;
        }
    }
}
