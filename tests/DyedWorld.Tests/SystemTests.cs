using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xen.Ex.Material;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;
using DyedWorld.Components;
using DyedWorld.Systems;
using EasyConfig;
using Xunit;

namespace DyedWorld.Tests
{
    /// <summary>
    /// Each test gets its own temp directory, which is deleted with all its contents on dispose.
    /// </summary>
    public class SystemTests : IDisposable
    {
        private readonly string dir = Directory.CreateTempSubdirectory("dyedworld-").FullName;

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void Level1LoadsEveryEntityWithItsComponents()
        {
            new Game();

            ConfigFile level = new ConfigFile("LevelData/Level1/LevelEntities.ini");
            Dictionary<string, Setting> listed = level.SettingGroups["LevelEntities"].Settings;
            foreach (string name in listed.Values.Select(s => s.GetValueAsString()))
            {
                // Every setting in an entity's group other than Type and Name names one component.
                // The entity must hold exactly those, compared in sorted order.
                IEnumerable<string> types = level.SettingGroups[name].Settings.Values.Where(s => s.Name != "Type" && s.Name != "Name").Select(s => s.GetValueAsString());
                Assert.Equal(types.OrderBy(t => t), Types(Game.Entity(name)));
            }
            // No entity exists beyond those the level lists.
            Assert.Equal(listed.Count, EntityManager.Instance().EntityList.Count);
            Assert.NotNull(Game.Comp<CMPCheckpoint>("checkpoint1"));
            // The errors log ends with its start line, which shows that loading Level1 logged no
            // error.
            Assert.EndsWith("Error Logging Started", Game.Log("Errors.log").Trim());
        }

        [Fact]
        public void BodyFallsOntoTheGroundAndComesToRest()
        {
            Game game = new Game();
            // The rock is a 4 by 4 body with no bounce, dropped from y = 30, with a 3 by 1 jump
            // sensor 3 below its centre.
            IEntity rock = Game.Load("rock", "C1 = \"CMPPosition\"\nC2 = \"CMPPhys\"\nC3 = \"CMPJumpSensor\"\n[rockCMPPosition]\nPosition = -60, 30, 0\n[rockCMPPhys]\nCollisionCategory = \"CC_PhysObject\"\nScale = 4, 4\nRestitution = 0\n[rockCMPJumpSensor]\nScale = 3, 1\nOffset = 0, -3\n");
            CMPPhys phys = (CMPPhys)rock.GetComponentByType(ComponentType.CMPPhys);
            CMPJumpSensor feet = (CMPJumpSensor)rock.GetComponentByType(ComponentType.CMPJumpSensor);

            game.Step(10);
            // After 10 steps it has fallen below 29 but not yet landed, so it cannot jump.
            Assert.InRange(phys.GetPosition().Y, 3, 29);
            Assert.False(feet.CanJump());

            game.Step(110);
            // After 120 steps it rests between y 1.4 and 2 with a speed under 0.1, and it can
            // jump.
            Assert.InRange(phys.GetPosition().Y, 1.4f, 2f);
            Assert.Equal(0, phys.GetVelocity().Length(), 0.1);
            Assert.True(feet.CanJump());

            // With no player left the sensor goes on.
            EntityManager.Instance().DestroyEntity(Game.Entity("Player").GetEntityID());
            // The sensor must update without throwing.
            game.Step(1);
        }

        [Fact]
        public void WaterPoolKeepsToTheSizeItWasBuiltWith()
        {
            Game game = new Game();
            CMPWaterManager water = (CMPWaterManager)Game.Load("spring", "C1 = \"CMPPosition\"\nC2 = \"CMPWaterManager\"\n[springCMPWaterManager]\nParticleLimit = 300\n").GetComponentByType(ComponentType.CMPWaterManager);
            // Spawning 300 into a pool built for 300 wraps the counter back to 0.
            water.SpawnParticles(300, Vector2.Zero, false);
            Assert.Equal(0, water.m_counter);

            // A limit raised later waits for the next build: spawns wrap and updates stop at 300.
            water.ParticleLimit = 400;
            // The pool is still built for 300, so 301 spawns leave the counter at 1.
            water.SpawnParticles(301, Vector2.Zero, false);
            Assert.Equal(1, water.m_counter);
            Game.Comp<CMPWaterManager>("Player").ParticleLimit = 400;
            // The step must not throw while the player's limit exceeds its built pool.
            game.Step(1);
        }

        [Fact]
        public void TriggerReportsThePlayerEnteringAndLeaving()
        {
            Game game = new Game();
            CMPTrigger wind = Game.Comp<CMPTrigger>("wind1");
            Body player = ((CMPPhys)Game.Entity("Player").GetComponentByType(ComponentType.CMPPhys)).GetBody();
            Assert.False(wind.GetTriggered());

            // x = 230 lies inside wind1. After two steps the trigger reports the player's own id.
            player.Position = new Vector2(230, 5);
            game.Step(2);
            Assert.True(wind.GetTriggered());
            Assert.Equal(Game.Entity("Player").GetEntityID(), wind.GetTriggeredID());

            // Moving back to the origin clears the trigger within two steps.
            player.Position = new Vector2(0, 5);
            game.Step(2);
            Assert.False(wind.GetTriggered());
        }

        /// <summary>
        /// Content/PhysicsShapes/ledge.png is an 8x8 L: a 4x4 block over a full-width bar.
        /// </summary>
        [Fact]
        public void PixelImageGivesAPolygonShape()
        {
            Game game = new Game();
            CMPPhys phys = (CMPPhys)Game.Load("ledge", "C1 = \"CMPPosition\"\nC2 = \"CMPPhys\"\n[ledgeCMPPhys]\nShape = \"ledge\"\nStaticBody = true\nRotation = 0.5\n").GetComponentByType(ComponentType.CMPPhys);
            // The rotation from the settings reaches the body unchanged.
            Assert.Equal(0.5f, phys.GetBody().Rotation);

            List<Geom> pieces = phys.GetGeom();
            // The L is split into several geometries, all on the one body. Together they span 10
            // by 10 within 0.5.
            Assert.True(pieces.Count > 1);
            Assert.All(pieces, g => Assert.Same(phys.GetBody(), g.Body));
            List<Vector2> points = pieces.SelectMany(g => g.LocalVertices).ToList();
            Assert.Equal(10, points.Max(p => p.X) - points.Min(p => p.X), 0.5);
            Assert.Equal(10, points.Max(p => p.Y) - points.Min(p => p.Y), 0.5);

            // The outline kept is the whole L, traced once.
            Vertices outline = Assert.Single(PhysicsSys.Instance().GetVertsShape("ledge"));
            Assert.Equal(10, outline.Max(p => p.X) - outline.Min(p => p.X), 0.5);
            Assert.Equal(10, outline.Max(p => p.Y) - outline.Min(p => p.Y), 0.5);

            // A shape given later goes on the simulated body with the category; a later scale keeps the tag.
            CMPPhys rock = (CMPPhys)Game.Load("rock", "C1 = \"CMPPosition\"\nC2 = \"CMPPhys\"\n[rockCMPPosition]\nPosition = -60, 30, 0\n[rockCMPPhys]\nCollisionCategory = \"CC_PhysObject\"\n").GetComponentByType(ComponentType.CMPPhys);
            // The shape is set after load, once the body already exists.
            rock.ShapeName = "ledge";
            game.Step(10);
            Assert.True(rock.GetPosition().Y < 29);
            // CC_PhysObject ends up as category Cat4 on every piece of the new shape.
            Assert.All(rock.GetGeom(), g => Assert.Equal(FarseerGames.FarseerPhysics.CollisionCategory.Cat4, g.CollisionCategories));
            rock.Scale = new Vector2(2, 2);
            // Every geometry is tagged with the owning component's id, even after a rescale
            // rebuilds it.
            Assert.All(rock.GetGeom(), g => Assert.Equal(rock.GetComponentID(), g.Tag));
        }

        [Fact]
        public void SavedLevelLoadsBackWithTheSameEntitiesAndSettings()
        {
            Game game = new Game();
            // The light uses non-default settings so that the round trip proves they are saved.
            Game.Load("lamp", "C1 = \"CMPPosition\"\nC2 = \"CMPLight\"\n[lampCMPLight]\nEnabled = false\nPerPixel = false\nSpecularPower = 5\nLinear = 2\n");
            string file = Path.Combine(dir, "Saved.level");
            // bush1 latches on the player's touch; the latch is saved too.
            Game.Body("Player").Position = new Vector2(310, 5);
            // One step lets bush1 latch before the snapshot is taken.
            game.Step(1);
            Dictionary<string, string> saved = Snapshot();

            // The level name comes from the file name, so Saved.level loads as "Saved".
            Assert.True(LevelLoader.Instance().SaveLevel(file));
            Assert.True(LevelLoader.Instance().LoadLevelFile(file));

            // Every group of every entity must match by name and raw setting text.
            Assert.Equal(saved, Snapshot());
            Assert.Contains("Level Saved loaded.", Game.Log("Loading.log"));
            // The light is built with the settings, and they come back from the save.
            IMaterialPointLight light = Game.Field<IMaterialPointLight>(Game.Comp<CMPLight>("lamp"), "light");
            Assert.False(light.Enabled || Game.Comp<CMPLight>("lamp").PerPixelLighting);
            // Constant 0 and quadratic 20 come back without being set in the level text.
            Assert.Equal(new[] { 5f, 0f, 2f, 20f }, new[] { light.SpecularPowerScaler, light.ConstantAttenuation, light.LinearAttenuation, light.QuadraticAttenuation });
        }

        [Fact]
        public void DrawingCountsTheObjectsOnScreen()
        {
            Game game = new Game();
            int counted = OnScreen();
            Assert.True(counted > 0);

            // Moving paintpot1 out to x = 5000 takes it out of the count after one draw.
            Game.Comp<CMPPosition>("paintpot1").Position = new Vector3(5000, 2, 0);
            game.Step(1);
            Assert.Equal(counted - 1, OnScreen());
        }

        [Fact]
        public void DrawingRules()
        {
            Game game = new Game();
            // RotateZ is in degrees.
            CMPModel post = (CMPModel)Game.Load("post", "C1 = \"CMPPosition\"\nC2 = \"CMPModel\"\n[postCMPModel]\nRotateZ = 90\n").GetComponentByType(ComponentType.CMPModel);
            game.Step(1);
            // RotateZ 90 in degrees gives cos 90° = 0 in M11. Read as radians, M11 would be about
            // -0.448.
            Assert.Equal(0, post.GetWorldDraw().GetWorld().M11, 0.001);
            // A model swapped for another is no longer drawn.
            int counted = OnScreen();
            // Reassigning the same name still swaps the model, and an unchanged count shows the
            // old one is not drawn as well.
            post.ModelName = post.ModelName;
            game.Step(1);
            Assert.Equal(counted, OnScreen());

            // The snapshot camera stands in front of a flat model at z = 0.
            Xen.Camera.Camera3D ortho = (Xen.Camera.Camera3D)Game.Field<Xen.Graphics.DrawTargetTexture2D>(GraphicsSys.Instance(), "ortho").Camera;
            Assert.Equal(1f, ortho.Position.Z);

            // A sprite given its own size again keeps it.
            CMPColouredSprite pit = Game.Comp<CMPColouredSprite>("backdrop pit1");
            pit.Size = pit.Size;
            Vector3 quad = Game.Field<Vector3>(Game.Field<Backdrop>(pit, "board"), "max");
            Matrix scale = Game.Field<Matrix>(pit, "scale");
            // The board's max corner times the scale matrix gives back the 30 by 20 size.
            Assert.Equal(new Vector2(30, 20), new Vector2(quad.X * scale.M11, quad.Y * scale.M22));
        }

        [Fact]
        public void DebugViewsFollowTheBody()
        {
            // The menu's Start loads the Test level, whose player shows its debug views.
            Game game = new Game(2, SceneTests.Pad());
            // Win, reach the menu, then press and release Start to load the Test level.
            GamePlaySys.Instance().gameCompleted = true;
            game.Step(2);
            Game.Input(SceneTests.Pad(Buttons.Start));
            game.Step(1);
            Game.Input(SceneTests.Pad());
            game.Step(1);
            IEntity player = Game.Entity("Player");
            Game.Input(new GamePadState(Vector2.UnitX, Vector2.Zero, 0, 0));
            game.Step(20);

            Vector2 body = ((CMPPhys)player.GetComponentByType(ComponentType.CMPPhys)).GetPosition();
            PhysDebugDraw shape = Game.Field<PhysDebugDraw>(player.GetComponentByType(ComponentType.CMPPhysRender), "debugView");
            BBox bounds = Game.Field<BBox>(player.GetComponentByType(ComponentType.CMPBBoxDraw), "physBox");
            Assert.True(body.X > 3);
            Assert.True(shape.enabled && shape.onScreen);
            // Both debug views translate to the body's position.
            Assert.Equal(body, new Vector2(shape.WorldMatrix.M41, shape.WorldMatrix.M42));
            Assert.Equal(body, new Vector2(bounds.WorldMatrix.M41, bounds.WorldMatrix.M42));
            Assert.NotNull(Game.Field<BBox>(player.GetComponentByType(ComponentType.CMPBBoxDraw), "AABBox"));
        }

        [Fact]
        public void EntityIsCreatedFromTheMasterTemplate()
        {
            new Game();
            int id = EntityManager.Instance().CreateEntity("Platform");
            IEntity platform = EntityManager.Instance().GetEntityByID(id);

            // With no name given, the entity is named after its template plus its id.
            Assert.Equal("Platform" + id, platform.GetEntityName());
            Assert.Equal(new[] { "CMPModel", "CMPPhys", "CMPPosition" }, Types(platform));
            Assert.Equal("level1/platform", ((CMPModel)platform.GetComponentByType(ComponentType.CMPModel)).ModelName);
            CMPPhys phys = (CMPPhys)platform.GetComponentByType(ComponentType.CMPPhys);
            Assert.Equal(CollCats.CC_Platform, phys.CollisionsCategory);
            Assert.True(phys.StaticBody);
        }

        [Fact]
        public void SettingsSizeTheScreenAndCamera()
        {
            string file = Path.Combine(AppContext.BaseDirectory, "config/settings.ini");
            string shipped = File.ReadAllText(file);
            // The shipped settings are restored in finally, so later tests read the original file
            // even if this one fails.
            try
            {
                // A later group of the same name replaces the shipped one.
                File.AppendAllText(file, "\n[Video]\nWidth = 1024\nHeight = 512\nNear = 2\nFar = 300\n[Camera]\nZoomBase = 60\n");
                Game game = new Game();
                game.Step(60);

                GraphicsDeviceManager device = GraphicsSys.Instance().graphDevMgr;
                Assert.Equal(1024, device.PreferredBackBufferWidth);
                Assert.Equal(512, device.PreferredBackBufferHeight);
                Xen.Camera.Camera3D camera = GraphicsSys.Instance().GetCamera();
                // 1024 / 512 gives an aspect of 2.
                Assert.Equal(2f, camera.Projection.Aspect);
                Assert.Equal(2f, camera.Projection.NearClip);
                Assert.Equal(300f, camera.Projection.FarClip);
                // After sixty steps the camera stands at z = ZoomBase, within 0.1.
                Assert.Equal(60, camera.Position.Z, 0.1);
            }
            finally
            {
                File.WriteAllText(file, shipped);
            }
        }

        [Fact]
        public void ComponentAndEntityRules()
        {
            new Game();
            // The level gives an unregistered type, CMPPosition twice, and category CC_Nothing.
            IEntity odd = Game.Load("odd", "C1 = \"CMPPosition\"\nC2 = \"CMPScreenMainMenu\"\nC3 = \"CMPPhys\"\nC4 = \"CMPPosition\"\n[oddCMPPhys]\nCollisionCategory = \"CC_Nothing\"\n");

            // An unregistered type becomes CMPNone; a second component of one type is refused.
            Assert.Equal(new[] { "CMPNone", "CMPPhys", "CMPPosition" }, Types(odd));
            Assert.Contains("Component type CMPScreenMainMenu not recognised.", Game.Log("Errors.log"));
            Assert.Contains("Error creating component of type CMPPhys", Game.Log("Errors.log"));

            // The lookup ignores case.
            Assert.Equal(ComponentType.CMPModel, IEntity.StringToCMPType("cmpmodel"));
            Assert.Equal(ComponentType.CMPNone, IEntity.StringToCMPType("CMPBogus"));
            Assert.Contains("StringToCMPType: string is not a component enum", Game.Log("Errors.log"));

            // A level naming a type that doesn't exist fails the entity.
            Assert.Null(Game.Load("bad", "C1 = \"CMPBogus\"\n"));
            Assert.Contains("Entity type Test not defined in master file or no entity file exists.", Game.Log("Errors.log"));
            // The next one loads all the same; a name in use is refused.
            Assert.NotNull(Game.Load("good", "C1 = \"CMPPosition\"\n"));
            // A second entity named "good" is refused.
            Assert.Null(Game.Load("good", "C1 = \"CMPPosition\"\n"));

            // A component removed by its id is gone by type too.
            Assert.True(odd.RemoveComponentByID(odd.GetComponentByType(ComponentType.CMPPosition).GetComponentID()));
            Assert.Null(odd.GetComponentByType(ComponentType.CMPPosition));
        }

        [Fact]
        public void EntityManagerRules()
        {
            new Game();
            EntityManager entities = EntityManager.Instance();

            Assert.Null(Game.Entity("nobody"));
            // The name platform1 is already taken by Level1, so the created entity becomes
            // platform11.
            Assert.Equal("platform11", entities.GetEntityByID(entities.CreateEntity("Platform", "platform1")).GetEntityName());
            // An unknown template returns -1 and logs the error.
            Assert.Equal(-1, entities.CreateEntity("Nothing"));
            Assert.Contains("Entity type Nothing not defined in master file or no entity file exists.", Game.Log("Errors.log"));
            Assert.NotNull(entities.GetEntityByID(entities.CreateEntity("Platform")));

            // Init runs from an empty directory so the master file is missing. The working
            // directory is restored before any assert can fail.
            Directory.SetCurrentDirectory(dir);
            entities.Init();
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            Assert.Empty(entities.GetTemplates());
            Assert.Contains("Entity Master file not found (config/EntityMaster.ini)", Game.Log("Errors.log"));
        }

        [Fact]
        public void LevelLoaderRules()
        {
            new Game();
            LevelLoader loader = LevelLoader.Instance();
            // An unlisted name throws, after Level1 has been unloaded.
            Assert.Throws<KeyNotFoundException>(() => loader.LoadLevel("Nowhere"));

            string level = Path.Combine(dir, "Broken.level");
            // Each call fails at the next stage. Broken.level is missing, Broken.txt has the wrong
            // type, then Broken/LevelData.ini is missing, then Broken/LevelEntities.ini is
            // missing.
            Assert.False(loader.LoadLevelFile(level));
            Assert.False(loader.LoadLevelFile(Write(Path.Combine(dir, "Broken.txt"), "")));
            Write(level, "");
            Assert.False(loader.LoadLevelFile(level));
            Write(Path.Combine(dir, "Broken/LevelData.ini"), "");
            Assert.False(loader.LoadLevelFile(level));
            string log = Game.Log("Loading.log");
            foreach (string line in new[] { "Level marker file does not exist", "Level marker file not correct type", "Level Data file does not exist", "Entity data file does not exist" })
            {
                Assert.Contains("Loading Failed: " + line, log);
            }

            // The load stops at a listed entity without its group; those before it stay.
            Write(Path.Combine(dir, "Broken/LevelEntities.ini"), "[LevelEntities]\nE1 = \"a\"\nE2 = \"ghost\"\nE3 = \"b\"\n[a]\nType = \"Thing\"\n[b]\nType = \"Thing\"\n");
            loader.LoadLevelFile(level);
            // "ghost" has no group, so loading stops there. "a" stays, "b" is never made, and the
            // level counts as not loaded.
            Assert.False(loader.IsLevelLoaded());
            Assert.NotNull(Game.Entity("a"));
            Assert.Null(Game.Entity("b"));

            // A name listed twice loads once; the entity loaded before it keeps its own name.
            Write(Path.Combine(dir, "Broken/LevelEntities.ini"), "[LevelEntities]\nE1 = \"a\"\nE2 = \"b\"\nE3 = \"a\"\n[a]\nType = \"Thing\"\n[b]\nType = \"Thing\"\n");
            Assert.True(loader.LoadLevelFile(level));
            // The repeated "a" adds no third entity and leaves the order a, b.
            Assert.Equal(new[] { "a", "b" }, EntityManager.Instance().EntityList.Values.Select(e => e.GetEntityName()));
        }

        [Fact]
        public void SettingsLookups()
        {
            Game.Reset();
            SettingsSys settings = SettingsSys.Instance();
            settings.Init("settings.ini");

            Assert.Equal(1280, settings.GetSetting("Video", "Width").GetValueAsInt());
            // A missing section or setting gives null, not an exception.
            Assert.Null(settings.GetSection("Nowhere"));
            Assert.Null(settings.GetSetting("Video", "Nowhere"));
            Assert.Null(settings.GetSetting("Nowhere", "Width"));
            // Init with a missing file drops the sections read before.
            settings.Init("missing.ini");
            Assert.Null(settings.GetSection("Video"));
        }

        [Fact]
        public void LoggerWritesEachLevelToItsFile()
        {
            Game.Reset();
            Logger logger = Logger.Instance();
            logger.Log(ErrorLevel.Error, "first error");
            logger.Log(ErrorLevel.Loading, "a load");
            logger.Log(ErrorLevel.Default, "a note");
            // logErrorCrit is written to none of the three files.
            logger.Log(ErrorLevel.logErrorCrit, "a crisis");

            string errors = Game.Log("Errors.log"), loading = Game.Log("Loading.log"), notes = Game.Log("DyedWorld.log");
            Assert.Contains("Error Logging Started", errors);
            Assert.Contains("first error", errors);
            Assert.Contains("a load", loading);
            Assert.Contains("a note", notes);
            Assert.DoesNotContain("first error", loading + notes);
            Assert.DoesNotContain("a load", errors + notes);
            Assert.DoesNotContain("a note", errors + loading);
            Assert.DoesNotContain("a crisis", errors + loading + notes);
        }

        private static IEnumerable<string> Types(IEntity entity)
        {
            // Sorting makes the comparison independent of the order components were added.
            return entity.Components.Select(c => c.GetComponentType().ToString()).OrderBy(t => t);
        }

        private static string Write(string path, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        private static Dictionary<string, string> Snapshot()
        {
            // ToDictionary throws on a repeated group name, so every group name across all
            // entities must be unique.
            return EntityManager.Instance().EntityList.Values.SelectMany(e => e.Serialize().Values)
                .ToDictionary(g => g.Name, g => string.Join("; ", g.Settings.Values.Select(s => s.Name + " = " + s.RawValue)));
        }

        private static int OnScreen()
        {
            return Game.Field<int>(GamePlaySys.Instance(), "objectsOnScreen");
        }

    }
}
