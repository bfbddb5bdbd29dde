/*
 * Keeps one shared loader for textures and model data, read through the XNA ContentManager by
 * names relative to its root directory. Init must run before any lookup because it creates the
 * dictionaries, and content and gDev must be assigned by the caller. Textures are cached by name
 * after their first successful load. Missing or unloadable assets fall back to the "reddot"
 * texture or the "evil_mushroom" model.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Xen;
using Xen.Ex.Graphics.Content;

namespace DyedWorld.Systems
{
    public class ContentSys
    {
        /// <summary>
        /// Created by the static initializer. Instance always returns this same object.
        /// </summary>
        private static ContentSys _instance = new ContentSys();
        public ContentManager content { get; set; }
        public GraphicsDevice gDev { get; set; }

        public Dictionary<string, Texture2D> textures;
        public Dictionary<string, ModelData> modelData;

        public static ContentSys Instance()
        {
            return _instance;
        }

        public void Init()
        {
            textures = new Dictionary<string, Texture2D>();
            modelData = new Dictionary<string, ModelData>();
        }

        public void Shutdown()
        {
        }

        public string GetContentDir()
        {
            return content.RootDirectory;
        }

        /// <summary>
        /// Reads the modelData dictionary but never adds to it, so repeat loads go through the
        /// ContentManager, which keeps its own cache.
        /// </summary>
        public ModelData GetModelData(string name)
        {
            if (modelData.ContainsKey(name))
            {
                return modelData[name];
            }

            // Example: with root "Content", the name "trees/oak" is checked as
            // "Content/trees/oak.xnb", relative to the working directory.
            var modelFile = content.RootDirectory + "/" + name + ".xnb";

            if (File.Exists(modelFile))
            {
                return content.Load<ModelData>(name);
            }
            else
            {
                return content.Load<ModelData>("evil_mushroom");
            }
        }

        /// <summary>
        /// A compiled .xnb is tried first, then a raw .png loaded with Texture2D.FromFile. Only
        /// successes are cached, so a failed name is retried on every call.
        /// </summary>
        public Texture2D GetTexture(string name)
        {
            if (textures.ContainsKey(name))
            {
                return textures[name];
            }

            if (File.Exists(content.RootDirectory + "/" + name + ".xnb"))
            {
                Texture2D tex;
                try
                {
                    tex = content.Load<Texture2D>(name);
                    textures.Add(name, tex);
                }
                catch
                {
                    // The fallback texture is returned but not cached under the requested name.
                    Logger.Instance().Log(ErrorLevel.Error, "Texture file exist but is unloadable: " + name);
                    tex = content.Load<Texture2D>("reddot");
                }
                return tex;
            }
            else if (File.Exists(content.RootDirectory + "/" + name + ".png"))
            {
                Texture2D tex;
                try
                {
                    tex = Texture2D.FromFile(gDev, content.RootDirectory + "/" + name + ".png");
                    textures.Add(name, tex);
                }
                catch
                {
                    Logger.Instance().Log(ErrorLevel.Error, "Texture file exist but is unloadable: " + name);
                    tex = content.Load<Texture2D>("reddot");
                }
                return tex;
            }
            else
            {
                return content.Load<Texture2D>("reddot");
            }
        }
    }
}
