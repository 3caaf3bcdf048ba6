using System;
using System.Collections.Generic;


namespace Yuyuko
{
    /// <summary>
    /// Caches textures so they don't need to be loaded more than once
    /// </summary>
    public class TextureCache
    {
        /// <summary>
        /// Starts with the empty context name, which means the first NewTextureContext call unloads
        /// nothing.
        /// </summary>
        static TextureCache()
        {
            //Determines the CacheContext (the scope of the cache)
            _contextName = string.Empty;
            CreateTextureCache();
        }

        private static void CreateTextureCache()
        {
            // Names are matched ignoring case, so "A.png" and "a.png" share one texture.
            _textures = new Dictionary<string, Texture>(StringComparer.InvariantCultureIgnoreCase);
            _contextTextures = new List<string>();
        }

        /// <summary>
        /// Gets the texture specified by name.
        /// </summary>
        /// <param name="fileName">The name of the texture to load.</param>
        public static Texture GetTexture(string fileName)
        {
            // A texture is loaded on first request and recorded against the current context so it
            // can be unloaded later.
            if (!_textures.ContainsKey(fileName))
            {
                System.Drawing.Bitmap bitmap = GameContext.Current.IO.GetBitmapFile(fileName);
                _textures.Add(fileName, new Texture(bitmap)); 
                _contextTextures.Add(fileName);
            }
            return _textures[fileName];
        }

        /// <summary>
        /// Sets the current cache context. When the context is changed, all textures in the cache will be disposed.
        /// </summary>
        public static void NewTextureContext(string name)
        {
            // The cache clears only when a previous context was named; every texture loaded since
            // the last switch is deleted from GL and from the cache.
            if (_contextName != string.Empty)
            {      
                //Unload Textures
                List<int> textureIds = new List<int>();
                foreach (string fileName in _contextTextures)
                {
                    textureIds.Add(_textures[fileName].Id);
                    _textures.Remove(fileName);
                }
                // Texture objects still held elsewhere keep Ids that now refer to deleted GL
                // textures.
                Tao.OpenGl.Gl.glDeleteTextures(textureIds.Count, textureIds.ToArray());
            }

            _contextTextures.Clear();
            _contextName = name;
        }

        //Token name for the current context.
        private static string _contextName;

        //Internal list of textures for this cache context.
        private static List<string> _contextTextures;
        
        //Internal list of all textures.
        private static Dictionary<string, Texture> _textures;
    }
}
