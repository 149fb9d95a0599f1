// Stand-in for XNA Framework 3.1's content pipeline (Microsoft.Xna.Framework.Content). A texture is
// the PNG file <asset name>.png in RootDirectory beside the exe, and only its width and height are
// read, from the PNG header. Fonts and effects are made without files: no glyph is drawn and no
// shader runs.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    public class ContentManager
    {
        readonly Dictionary<string, object> loadedAssets = new Dictionary<string, object>();

        internal ContentManager()
        {
            RootDirectory = "";
        }

        public string RootDirectory { get; set; }

        public T Load<T>(string assetName)
        {
            lock (loadedAssets)
            {
                object asset;
                if (!loadedAssets.TryGetValue(assetName, out asset))
                {
                    asset = ReadAsset(typeof(T), assetName);
                    loadedAssets[assetName] = asset;
                }
                return (T)asset;
            }
        }

        object ReadAsset(Type type, string assetName)
        {
            if (type == typeof(SpriteFont))
            {
                return new SpriteFont();
            }
            if (type == typeof(Effect))
            {
                return new Effect();
            }
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, RootDirectory, assetName + ".png");
            try
            {
                using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
                {
                    // A PNG starts with an 8-byte signature and the IHDR chunk's length and type;
                    // the big-endian width and height follow at offset 16.
                    reader.BaseStream.Seek(16, SeekOrigin.Begin);
                    int width = ReadBigEndianInt(reader);
                    int height = ReadBigEndianInt(reader);
                    return new Texture2D(null, width, height, 1, TextureUsage.None, SurfaceFormat.Color);
                }
            }
            catch (IOException e)
            {
                throw new ContentLoadException("Error loading \"" + assetName + "\". File not found: " + path, e);
            }
        }

        static int ReadBigEndianInt(BinaryReader reader)
        {
            byte[] bytes = reader.ReadBytes(4);
            return (bytes[0] << 24) | (bytes[1] << 16) | (bytes[2] << 8) | bytes[3];
        }

        public void Unload()
        {
            lock (loadedAssets)
            {
                loadedAssets.Clear();
            }
        }
    }
}
