/*
 * Renders each frame in fixed passes: opaque geometry is drawn into a group of two textures
 * through a sorter that draws by draw order, the colour texture then gets a black fill at maximum
 * depth and is copied, or outlined using both textures, onto the screen, followed by depth-sorted
 * transparent items, overlays, UI items and an optional fade. GraphicsSys is one shared instance
 * whose Init must run after xenApp, and optionally graphDevMgr, are set and before any Add call,
 * because Init creates the camera, targets, sorters and lights. A separate orthographic 512 by 512
 * target renders a one-off snapshot of a single object when AddToOrtho requests it.
 */
using DyedWorld.Components;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Mathematics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;
using Xen;
using Xen.Camera;
using Xen.Ex.Graphics;
using Xen.Ex.Graphics.Content;
using Xen.Ex.Material;
using Xen.Ex.Scene;
using Xen.Ex.Shaders;
using Xen.Graphics;
using Xen.Graphics.ShaderSystem;
using Xen.Graphics.State;
using Xen.Ex.Graphics2D;
using Xen.Ex.Graphics2D.Statistics;

namespace DyedWorld.Systems
{
    /// <summary>
    /// One sorter entry: the drawable and the order list it was filed under.
    /// </summary>
    public class DrawItem
    {
        public IDraw drawableItem;
        public String textureName;
        public DrawOrders order;
    }
    /// <summary>
    /// Draws opaque items grouped by DrawOrders value, in a fixed list order, and culls each item
    /// itself instead of being culled as a whole.
    /// </summary>
    public class CustomSorter : IDraw, ICullable
    {
        List<DrawItem>[] drawLists;
        public CustomSorter()
        {
            // Sized by the ForcedForward value plus one; Add, Remove and Draw index the lists
            // created below by each order's integer value.
            drawLists = new List<DrawItem>[(int)DrawOrders.ForcedForward+1];
            drawLists[0] = new List<DrawItem>();
            drawLists[1] = new List<DrawItem>();
            drawLists[2] = new List<DrawItem>();
            drawLists[3] = new List<DrawItem>();
            drawLists[4] = new List<DrawItem>();
        }
         
        public void Add(IDraw drawItem, DrawOrders order)
        {
            DrawItem item = new DrawItem();
            item.drawableItem = drawItem;
            item.order = order;
            // Appends, so items of one order draw in the order they were added, and adding the
            // same drawable twice draws it twice.
            drawLists[(int)order].Add(item);
        }
        public void Remove(IDraw drawItem, DrawOrders order)
        {
            // The search keeps the last match, so with duplicates one call removes only the last
            // copy; a drawable not in the list leaves it unchanged.
            int index = -1;
            for (int i = 0; i < drawLists[(int)order].Count; i++)
            {
                if (drawLists[(int)order][i].drawableItem == drawItem)
                    index = i;
            }

            if (index >= 0)
                drawLists[(int)order].RemoveAt(index);
        }
        #region IDraw Members

        public bool CullTest(ICuller culler)
        {
            // Always passes so the sorter itself is always drawn; the per-item CullTest in Draw
            // does the real culling.
            return true;
        }
        
        /// <summary>
        /// Lists are drawn from index 0 to 4, so items in later lists draw after those in earlier
        /// ones within the same pass; each item is tested against the state's culler and skipped if
        /// it fails.
        /// </summary>
        public void Draw(DrawState state)
        {
            for (int i = 0; i < drawLists[0].Count; i++ )
            {
                if (drawLists[0][i].drawableItem.CullTest(state.Culler))
                    drawLists[0][i].drawableItem.Draw(state);
            }
            for (int i = 0; i < drawLists[1].Count; i++)
            {
                if (drawLists[1][i].drawableItem.CullTest(state.Culler))
                    drawLists[1][i].drawableItem.Draw(state);
            }
            for (int i = 0; i < drawLists[2].Count; i++)
            {
                if (drawLists[2][i].drawableItem.CullTest(state.Culler))
                    drawLists[2][i].drawableItem.Draw(state);
            }
            for (int i = 0; i < drawLists[3].Count; i++)
            {
                if (drawLists[3][i].drawableItem.CullTest(state.Culler))
                    drawLists[3][i].drawableItem.Draw(state);
            }
            for (int i = 0; i < drawLists[4].Count; i++)
            {
                if (drawLists[4][i].drawableItem.CullTest(state.Culler))
                    drawLists[4][i].drawableItem.Draw(state);
            }
        }

        #endregion
    }
    public class GraphicsSys
    {
        /// <summary>
        /// Built when the class is first used; Instance hands out this one object.
        /// </summary>
        private static GraphicsSys _instance = new GraphicsSys();

        /// <summary>
        /// When null, Init skips all device settings, and the camera keeps a 4:3 aspect while the
        /// textures use 1280 by 720.
        /// </summary>
        public GraphicsDeviceManager graphDevMgr; // graphics manager, used to toggle resolution and such
        
        //actual draw order
        private CustomSorter opaqueGeometry;
        private DepthDrawSorter transparentGeometry;
        private List<IDraw> Overlays;
        private List<IDraw> UILayer;
        /// <summary>
        /// A single slot: AddFadeout replaces any earlier fade rather than adding to it.
        /// </summary>
        private IDraw fadeOut;

        /// <summary>
        /// Holds colourOut and depthTex so opaque geometry is drawn into both textures in one pass.
        /// </summary>
        private DrawTargetTexture2DGroup multiTargets;
        DrawTargetTexture2D depthTex;
        DrawTargetTexture2D colourOut;

        DrawTarget mainTarget;
        DrawTargetScreen mainScreen;

        Camera3D mainCamera;

        MaterialLightCollection lights;

        TexturedElement rainbow;
        /// <summary>
        /// Guards AddRainbow so only one rainbow element exists until RemoveRainbow clears it.
        /// </summary>
        bool rainbowOn;
        DrawTargetTexture2D ortho;
        List<IDraw> orthoDrawList;
        /// <summary>
        /// Set by AddToOrtho and cleared by Draw after rendering, so each request renders the ortho
        /// target exactly once.
        /// </summary>
        bool drawOrtho;

        DrawStatisticsDisplay statistics;

        public static GraphicsSys Instance()
        {
            return _instance;
        }

        public Xen.Application xenApp { get; set; }
        public bool DrawOutlines { get; set; }

        /// <summary>
        /// Device defaults are set first, then each Video key that is present overrides one of
        /// them, and ApplyChanges applies them all at once.
        /// </summary>
        public void Init()
        {
            SettingsSys settings = SettingsSys.Instance();
            Dictionary<string, EasyConfig.Setting> vidSection = settings.GetSection("Video").Settings;
            if (graphDevMgr != null)
            {
            
                graphDevMgr.PreferredBackBufferWidth = 1280;
                graphDevMgr.PreferredBackBufferHeight = 720;
                graphDevMgr.PreferMultiSampling = false;
                graphDevMgr.IsFullScreen = false;
            
            
                graphDevMgr.SynchronizeWithVerticalRetrace = false;
                graphDevMgr.PreferredDepthStencilFormat = DepthFormat.Depth16;
                if (vidSection.ContainsKey("Width"))
                {
                    graphDevMgr.PreferredBackBufferWidth = vidSection["Width"].GetValueAsInt();
                }
                if (vidSection.ContainsKey("Height"))
                {
                    graphDevMgr.PreferredBackBufferHeight = vidSection["Height"].GetValueAsInt();
                }
                if (vidSection.ContainsKey("Fullscreen"))
                {
                    graphDevMgr.IsFullScreen = vidSection["Fullscreen"].GetValueAsBool();
                }
                if (vidSection.ContainsKey("AntiAliasing"))
                {
                    graphDevMgr.PreferMultiSampling = vidSection["AntiAliasing"].GetValueAsBool();
                }
                if (vidSection.ContainsKey("VSync"))
                {
                    graphDevMgr.SynchronizeWithVerticalRetrace = vidSection["VSync"].GetValueAsBool();
                }





                graphDevMgr.ApplyChanges();
            
            }
            // Replaced by the back buffer ratio when a device manager exists, e.g. 1920 by 1080
            // gives about 1.78.
            float aspect = 4.0f/3.0f;
            float fov = MathHelper.ToRadians(60);
            float near = 1;
            if (vidSection.ContainsKey("Near"))
            {
                near = vidSection["Near"].GetValueAsFloat();
            }
            float far = 500;
            if (vidSection.ContainsKey("Far"))
            {
                far = vidSection["Far"].GetValueAsFloat();
            }
            if(graphDevMgr != null)
                aspect = (float)graphDevMgr.PreferredBackBufferWidth / (float)graphDevMgr.PreferredBackBufferHeight;

            Camera3D camera = new SideCamera();   // the first camera; a default camera.
            camera.Projection.Aspect = aspect;
            camera.Projection.NearClip = near;//doesn't write to the depth buffer when near is < 1, which leaves holes
            camera.Projection.FarClip = far;
            camera.Projection.FieldOfView = fov; //fov = 60 degrees
            mainCamera = camera;

            SetupOrtho();

            // Needs xenApp to be set before Init runs.
            mainScreen = new DrawTargetScreen(xenApp, camera);
            mainTarget = mainScreen;

            // The screen's colour is never cleared; the full-screen composite element added in
            // Draw covers it each frame.
            mainScreen.ClearBuffer.ClearColourEnabled = false;
            mainScreen.ClearBuffer.ClearStencilEnabled = false;


            // a texture to draw renders to
            int width = 1280, height = 720;
            // Both textures take the back buffer size so they match the screen they are composited
            // onto.
            if(graphDevMgr != null)
            {
                width = graphDevMgr.PreferredBackBufferWidth;
                height = graphDevMgr.PreferredBackBufferHeight;
            }
            colourOut = new DrawTargetTexture2D(camera, width, height, mainScreen.SurfaceFormat, mainScreen.SurfaceDepthFormat);
            depthTex = new DrawTargetTexture2D(camera, width, height, mainScreen.SurfaceFormat, mainScreen.SurfaceDepthFormat);
            DrawTargetTexture2D[] texs = new DrawTargetTexture2D[]{colourOut, depthTex};
            multiTargets = new DrawTargetTexture2DGroup(camera, texs);
            // The group never clears colour: depthTex is cleared by its own draw in Draw, and
            // colourOut's background is covered by the black fill there.
            multiTargets.ClearBuffer.ClearColourEnabled = false;
            multiTargets.ClearBuffer.ClearStencilEnabled = false;
            multiTargets.ClearBuffer.ClearColourEnabled = false;
            multiTargets.ClearBuffer.ClearColour = Color.CornflowerBlue;

            opaqueGeometry = new CustomSorter();
            // Back-to-front depth sort, so each transparent item blends over those behind it.
            transparentGeometry = new DepthDrawSorter(DepthSortMode.BackToFront);
            Overlays = new List<IDraw>();
            UILayer = new List<IDraw>();
            
            // Added first, so the sorter draws before anything later put straight into the group
            // through AddToDTarget.
            multiTargets.Add(opaqueGeometry);

            // One white directional light plus half-strength gray ambient; AddLight and
            // RemoveLight change this same collection.
            lights = new MaterialLightCollection();
            lights.AddDirectionalLight(true, new Vector3(0f, .5f, .5f), Color.White);
            lights.AmbientLightColour = Color.Gray.ToVector3() * .5f;
        }
        /// <summary>
        /// Requires Init to have run; mainCamera is the SideCamera created there.
        /// </summary>
        public void ResetCamera()
        {
            (mainCamera as SideCamera).SetCameraSpeed(.1f);
        }
        public void AddRainbow()
        {
            
            if (!rainbowOn)
            {
                // Sized one by one in normalised units, so it covers the screen; additive blending
                // brightens whatever is under it.
                rainbow = new TexturedElement(ContentSys.Instance().GetTexture("rainbow1"), Vector2.One, true);
                var aB = rainbow.AlphaBlendState;
                aB.Enabled = true;
                aB.SetToAlphaAdditiveBlending();
                rainbow.AlphaBlendState = aB;
                AddUIItem(rainbow);
                rainbowOn = true;
            }
        }
        public void RemoveRainbow()
        {
            // Clears the flag so a later AddRainbow builds a new element; with no rainbow present
            // this removes nothing.
            RemoveUIItem(rainbow);
            rainbow = null;
            rainbowOn = false;
        }
        public void AddStatistics()
        {


            // Each call creates and adds one more display; the font comes through ContentSys's
            // content manager.
            statistics = new DrawStatisticsDisplay(xenApp.UpdateManager);
            statistics.DisplayFullGraphList = true;
            statistics.Font = ContentSys.Instance().content.Load<SpriteFont>("Arial");
            statistics.ToggleGraphs();

            UILayer.Add(statistics);
        }
        public void AddFadeout(IDraw fade)
        {

            fadeOut = fade;

        }
        public void RemoveFadeout(IDraw fade)
        {

            // The argument is ignored; whichever fade is set is cleared.
            fadeOut = null;

        }
        public void AddUIItem(IDraw uiItem)
        {
            UILayer.Add(uiItem);
        }
        public void RemoveUIItem(IDraw uiItem)
        {
            // Removes the first matching entry; like adds, it takes effect on the next Draw
            // because the screen list is rebuilt each frame.
            UILayer.Remove(uiItem);
        }
        public void AddVinette()
        {
            
        }
        

        public void Shutdown()
        {

        }
        public void SetupOrtho()
        {
            // Snapshot camera with a near clip of 1 and far clip of 400; AddToOrtho sets its
            // region and position for each object.
            Camera3D orthoCamera = new Camera3D();   // orthographic camera for snapshots
            orthoCamera.Projection.Orthographic = true;
            orthoCamera.Projection.NearClip = 1;//doesn't write to the depth buffer when near is < 1, which leaves holes
            orthoCamera.Projection.FarClip = 400;
            this.ortho = new DrawTargetTexture2D(orthoCamera, 512, 512, SurfaceFormat.Bgr32, DepthFormat.Depth24Stencil8);
            this.orthoDrawList = new List<IDraw>();
            this.ortho.ClearBuffer.ClearColour = Color.PaleTurquoise;
            this.ortho.Enabled = true;
        }
        public void AddToDTarget(IDraw drawable)
        {
            // Same as passing false: the drawable goes straight into the multi-target group, after
            // the sorter.
            AddToDTarget(drawable, false);
        }
        public void AddToDTarget(IDraw drawable, DrawOrders order)
        {
            // Backdrop items go only into colourOut, so they are drawn in colourOut's own pass
            // along with the black fill and never reach depthTex; other orders go to the sorter
            // list of that order.
            if (order == DrawOrders.Backdrop)
                this.colourOut.Add(drawable);
            else
                this.opaqueGeometry.Add(drawable, order);
        }
        public void AddToDTarget(IDraw drawable, bool transparent)
        {
            // Opaque items are drawn into both textures; transparent ones go to the depth sorter,
            // drawn on screen after the composite.
            if (!transparent)
                this.multiTargets.Add(drawable);
            else
                this.transparentGeometry.Add(drawable);
        }

        public void RemoveFromDTarget(IDraw drawable, DrawOrders order)
        {
            // Backdrop items are removed from colourOut, and the sorter search below runs for
            // every order.
            if (order == DrawOrders.Backdrop)
                this.colourOut.Remove(drawable);
            this.opaqueGeometry.Remove(drawable, order);
        }
        public void RemoveFromDTarget(IDraw drawable, bool transparent)
        {
            if (!transparent)
                this.multiTargets.Remove(drawable);
            else
                this.transparentGeometry.Remove(drawable);
        }

        public void RemoveFromDTarget(IDraw drawable)
        {
            RemoveFromDTarget(drawable, false);
        }

        public void AddLight(IMaterialLight light)
        {
            lights.AddLight(light);
        }
        public void RemoveLight(IMaterialLight light)
        {
            lights.RemoveLight(light);
        }

        /// <summary>
        /// Returns the live collection, so callers that change it change the lights GraphicsSys
        /// holds.
        /// </summary>
        public MaterialLightCollection GetLights()
        {
            return lights;
        }
        //camera getters and setters
        public void SetCamX(float xpos)
        {
            (mainCamera as SideCamera).SetX(xpos);
        }
        public void SetCamY(float ypos)
        {
            (mainCamera as SideCamera).SetY(ypos);
        }
        public void SetViewDir(Vector3 dir)
        {
            (mainCamera as SideCamera).SetViewDir(dir);
        }
        /// <summary>
        /// The state argument is not used; the camera advances with the update state held by
        /// GamePlaySys.
        /// </summary>
        public void Update(UpdateState state)
        {
            //move camera
            if (mainCamera != null)
            {
                (mainCamera as SideCamera).Update(GamePlaySys.Instance().updateState);
            }

        }

        //draw method, where all draw calls occur
        public void Draw(DrawState state)
        {
            // One-shot snapshot: clears colour and depth, renders, then drops the request.
            if (drawOrtho)
            {
                ortho.ClearBuffer.ClearColourEnabled = true;
                ortho.ClearBuffer.ClearDepthEnabled = true;
                ortho.Draw(state);
                drawOrtho = false;
            }

            // depthTex clears only its colour here on its own, since the multi-target pass below
            // never clears colour; its depth is cleared by the group pass.
            depthTex.ClearBuffer.ClearDepthEnabled = false;
            depthTex.ClearBuffer.ClearStencilEnabled = false;
            depthTex.ClearBuffer.ClearColourEnabled = true;

            // A new full-screen black fill element is built each frame.
            var fill = state.GetShader<FillSolidColour>();
            fill.FillColour = Color.Black.ToVector4();
            var blackFill = new ShaderElement(fill, Vector2.One, true);


            depthTex.Draw(state);

            //handle outlines here
            multiTargets.ClearBuffer.ClearDepthEnabled = true;
            // Clears depth, then draws the sorter lists and any direct opaque items into both
            // textures.
            multiTargets.Draw(state);


            
            // colourOut clears nothing, so the multi-target result is kept; the black fill drawn
            // at maximum depth sits behind it, together with any backdrop items, and is removed
            // right after this draw.
            colourOut.ClearBuffer.ClearColourEnabled = false;
            colourOut.ClearBuffer.ClearDepthEnabled = false;
            colourOut.ClearBuffer.ClearStencilEnabled = false;
            blackFill.DrawAtMaxZDepth = true;
            colourOut.Add(blackFill);
            colourOut.Draw(state);
            colourOut.Remove(blackFill);



            // The outline compositor reads the colour and second texture; normal is a plain
            // full-screen copy of colourOut. Both are built each frame and one is used.
            var outlineElement = new ShaderElement(new Dyed_World_Game_Library.Shaders.OutlineCompositor.Outline()
            {
                ColourMap = colourOut.GetTexture(),
                NormalDepthMap = depthTex.GetTexture()
            }, Vector2.One, true);
            var normal = new TexturedElement(this.colourOut.GetTexture(), Vector2.One, true);


            if (DrawOutlines)
            {
                this.mainScreen.Add(outlineElement);
            }
            else
            {
                this.mainScreen.Add(normal);
            }

            // Screen order: composite, transparent geometry, overlays, UI, then the fade last so
            // it covers everything.
            this.mainScreen.Add(transparentGeometry);
            foreach (IDraw e in Overlays)
                this.mainScreen.Add(e);
            foreach (IDraw e in this.UILayer)
                this.mainScreen.Add(e);

            if (fadeOut != null)
                this.mainScreen.Add(fadeOut);
            mainScreen.Draw(state);
            // Everything added this frame is removed after drawing, so the screen's list starts
            // empty next frame.
            if (fadeOut != null)
                this.mainScreen.Remove(fadeOut);
            foreach (IDraw e in this.UILayer)
                this.mainScreen.Remove(e);
            foreach (IDraw e in Overlays)
                this.mainScreen.Remove(e);
            this.mainScreen.Remove(transparentGeometry);
            if (DrawOutlines)
            {
                this.mainScreen.Remove(outlineElement);
            }
            else
            {
                this.mainScreen.Remove(normal);
            }
        }

        public Camera3D GetCamera()
        {
            return mainCamera;
        }

        /// <summary>
        /// Changes only the main camera's projection, not the size of any render target.
        /// </summary>
        public void ChangeAspect(float aspectRatio)
        {
            if (mainCamera != null)
            {
                mainCamera.Projection.Aspect = aspectRatio;
            }
        }

        /// <summary>
        /// Replaces any earlier snapshot subject, so the ortho target holds one object at a time.
        /// </summary>
        public void AddToOrtho(WorldDraw worldDraw)
        {
            foreach (IDraw dr in this.orthoDrawList)
            {
                this.ortho.Remove(dr);
            }
            this.orthoDrawList.Clear();
            //max.x  -min.x = vector3.x.  max-min = vector

            //x center is local * ((max.x + min.x) / 2);
            Xen.Ex.Graphics.Content.GeometryBounds bounds = worldDraw.GetBounds();
            Camera3D cam = (Camera3D)this.ortho.Camera;

            //right dimensions of object's world space AABB
            Matrix world = worldDraw.GetWorld();
            {
                // The eight corners of the local bounds are moved to world space and reduced to
                // per-axis min and max, giving a box that still covers rotated objects.
                BoundingBox box = new BoundingBox(bounds.Minimum, bounds.Maximum);
                Vector3[] corners = box.GetCorners();
                Vector3[] srcs = new Vector3[corners.Length];
                Vector3.Transform(corners, ref world, srcs);
                //then figure out which dimensions are the max and the mins
                Vector3 min = srcs[0];
                Vector3 max = srcs[0];
                for (int i = 0; i < srcs.Length; i++)
                {
                    Vector3 src = srcs[i];
                    if (min.X > src.X)
                        min.X = src.X;
                    if (min.Y > src.Y)
                        min.Y = src.Y;
                    if (min.Z > src.Z)
                        min.Z = src.Z;
                    if (max.X < src.X)
                        max.X = src.X;
                    if (max.Y < src.Y)
                        max.Y = src.Y;
                    if (max.Z < src.Z)
                        max.Z = src.Z;
                }
                
                Vector3 diff = max - min;
                // center holds half the extents and pos the midpoint: min (0,0,-2) and max (4,2,2)
                // give half extents (2,1,2), pos (2,1,0) and an eye at z 3.
                Vector3 center = (diff) * .5f;
                Vector3 pos = min + center;
                Vector3 lookAt = pos;
                Vector3 nextPos = pos;
                // Places the eye one unit beyond max.Z, on the side of max.Z's sign (in front
                // when max.Z is 0).
                nextPos.Z = max.Z + (max.Z < 0 ? -1 : 1);
                // With those half extents the region becomes (-1.5, -0.5, 2.5, 1.5): the half-size
                // box shifted by 0.5 on each axis.
                cam.Projection.Region = new Vector4(
                    -center.X + .5f, -center.Y+.5f,
                     center.X+.5f, center.Y+.5f);
                
                // Looks from nextPos toward the box midpoint, straight along the Z axis.
                cam.LookAt(lookAt, nextPos, Vector3.Up);
                ortho.Add(worldDraw);
                orthoDrawList.Add(worldDraw);
                // The snapshot renders on the next Draw, which clears this flag.
                drawOrtho = true;
            }
        }

        public void RemoveFromOrtho(WorldDraw worldDraw)
        {
            // The tracking list keeps its entry until the next AddToOrtho clears it.
            ortho.Remove(worldDraw);
        }
        public Texture2D GetOrthoTex()
        {
            // Holds the latest snapshot only after the Draw that follows AddToOrtho.
            return this.ortho.GetTexture();
        }
    }
}
