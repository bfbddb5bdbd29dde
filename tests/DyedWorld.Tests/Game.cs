using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using FarseerGames.FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using DyedWorld.Components;
using DyedWorld.Systems;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DyedWorld.Tests
{
    /// <summary>
    /// Starts the game the way Program.Main does, with fresh singletons, idle devices and the
    /// data files copied next to the tests.
    /// </summary>
    class Game
    {
        public readonly DyedWorld App;

        /// <summary>
        /// A pad given here is connected from the start, so the player reads it instead of the
        /// keyboard.
        /// </summary>
        public Game(int frames = 2, GamePadState? pad = null)
        {
            Reset();
            Input(pad);
            App = new DyedWorld();
            Step(frames);
        }

        /// <summary>
        /// Gives every game system a new instance and idles the stand-in devices.
        /// </summary>
        public static void Reset()
        {
            // The game's System.Timers callbacks run on the thread pool; keep them on time.
            ThreadPool.SetMinThreads(8, 8);
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            foreach (Type type in typeof(GamePlaySys).Assembly.GetTypes())
            {
                FieldInfo field = type.GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static);
                if (field != null && field.FieldType == type)
                {
                    field.SetValue(null, Activator.CreateInstance(type, true));
                }
            }
            Input();
        }

        /// <summary>
        /// Sets the keys held, the mouse and pad 1 (null: disconnected) until the next call.
        /// </summary>
        public static void Input(GamePadState? pad = null, MouseState? mouse = null, params Keys[] keys)
        {
            Keyboard.SetState(new KeyboardState(keys));
            Mouse.SetState(mouse);
            GamePad.SetState(PlayerIndex.One, pad);
        }

        /// <summary>
        /// Runs frames; false once the game has shut down.
        /// </summary>
        public bool Step(int frames)
        {
            return App.Step(frames);
        }

        public static IEntity Entity(string name)
        {
            return EntityManager.Instance().GetEntityByName(name);
        }

        public static T Comp<T>(string entity) where T : IComponent
        {
            return Entity(entity).Components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Loads one entity of type Test into the running level from an ini, written next to the
        /// tests, holding its group (the header is added) and its component groups.
        /// </summary>
        public static IEntity Load(string name, string ini)
        {
            File.WriteAllText(name + ".ini", "[" + name + "]\n" + ini);
            return EntityManager.Instance().LoadEntity("Test", name, new EasyConfig.ConfigFile(name + ".ini")) ? Entity(name) : null;
        }

        /// <summary>
        /// The body of the entity's CMPPhys, or of its component of another type deriving from it.
        /// </summary>
        public static Body Body(string entity, ComponentType type = ComponentType.CMPPhys)
        {
            return ((CMPPhys)Entity(entity).GetComponentByType(type)).GetBody();
        }

        /// <summary>
        /// Reads a private field of a game object that has no getter for it.
        /// </summary>
        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        public static string Log(string file)
        {
            using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                return new StreamReader(stream).ReadToEnd();
            }
        }
    }
}
