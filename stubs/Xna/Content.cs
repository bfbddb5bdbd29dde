// Stand-in for XNA 3.1 (no real framework available): content loading without .xnb files, plus the imported-only namespaces.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    /// <summary>
    /// Compiled content can't be read here: Load gives a blank placeholder of T, cached per name and type.
    /// </summary>
    public class ContentManager
    {
        private readonly Dictionary<(string, Type), object> m_Loaded = new Dictionary<(string, Type), object>();

        public ContentManager(IServiceProvider serviceProvider, string rootDirectory)
        {
            RootDirectory = rootDirectory;
        }

        public string RootDirectory { get; set; }

        /// <summary>
        /// Texture2D gives a blank 1x1 texture; any other T is made by its parameterless constructor.
        /// </summary>
        public virtual T Load<T>(string assetName)
        {
            if (!m_Loaded.TryGetValue((assetName, typeof(T)), out object asset))
            {
                asset = typeof(T) == typeof(Texture2D) ? new Texture2D(null, 1, 1) : Activator.CreateInstance(typeof(T), nonPublic: true);
                m_Loaded[(assetName, typeof(T))] = asset;
            }
            return (T)asset;
        }
    }
}

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// Placeholder: the game only imports this namespace.
    /// </summary>
    public static class GamerServicesStandIn
    {
    }
}

namespace Microsoft.Xna.Framework.Storage
{
    /// <summary>
    /// Placeholder: the game only imports this namespace.
    /// </summary>
    public static class StorageStandIn
    {
    }
}
