// Stand-in for XNA Framework 3.1's graphics (Microsoft.Xna.Framework.Graphics). No renderer is
// rebuilt: nothing is drawn, surfaces keep the sizes they are given, effects run no shader and their
// parameters only take values. The text that DrawString is asked for is kept for Game.Run to show.
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum SurfaceFormat
    {
        Color,
        Vector4
    }

    public enum TextureUsage
    {
        None
    }

    public enum SpriteBlendMode
    {
        None,
        AlphaBlend,
        Additive
    }

    public enum SpriteSortMode
    {
        Immediate,
        Deferred
    }

    public enum SaveStateMode
    {
        None
    }

    public enum SpriteEffects
    {
        None,
        FlipHorizontally
    }

    public struct Color
    {
        byte r, g, b, a;

        public Color(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public byte A
        {
            get { return a; }
        }

        public static Color White { get { return new Color(255, 255, 255, 255); } }
        public static Color Black { get { return new Color(0, 0, 0, 255); } }
        public static Color Red { get { return new Color(255, 0, 0, 255); } }
        public static Color LightGreen { get { return new Color(144, 238, 144, 255); } }
        public static Color DarkGray { get { return new Color(169, 169, 169, 255); } }
        public static Color TransparentWhite { get { return new Color(255, 255, 255, 0); } }
    }

    public class PresentationParameters
    {
        public int BackBufferWidth { get; set; }
        public int BackBufferHeight { get; set; }
    }

    public class GraphicsDevice
    {
        RenderTarget renderTarget;

        public GraphicsDevice()
        {
            PresentationParameters = new PresentationParameters();
        }

        public PresentationParameters PresentationParameters { get; private set; }

        public void Clear(Color color)
        {
        }

        /// <summary>
        /// The index is ignored and a single target is kept, unlike XNA, which keeps a target for
        /// each render target index.
        /// </summary>
        public void SetRenderTarget(int renderTargetIndex, RenderTarget2D renderTarget)
        {
            this.renderTarget = renderTarget;
        }

        public RenderTarget GetRenderTarget(int renderTargetIndex)
        {
            return renderTarget;
        }
    }

    public class Texture2D
    {
        public Texture2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, TextureUsage usage, SurfaceFormat format)
        {
            Width = width;
            Height = height;
            Format = format;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
        public SurfaceFormat Format { get; private set; }
    }

    public abstract class RenderTarget
    {
        public int Width { get; protected set; }
        public int Height { get; protected set; }
        public SurfaceFormat Format { get; protected set; }
    }

    public class RenderTarget2D : RenderTarget
    {
        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
        {
            Width = width;
            Height = height;
            Format = format;
        }

        public Texture2D GetTexture()
        {
            return new Texture2D(null, Width, Height, 1, TextureUsage.None, Format);
        }
    }

    public class SpriteFont
    {
        internal SpriteFont()
        {
        }
    }

    public class SpriteBatch
    {
        internal static readonly List<string> DrawnText = new List<string>();

        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
        }

        public void Begin(SpriteBlendMode blendMode)
        {
        }

        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
        {
        }

        public void End()
        {
        }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
        {
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            DrawnText.Add(text);
        }
    }

    public class EffectParameter
    {
        object value;

        public void SetValue(int value) { this.value = value; }
        public void SetValue(float value) { this.value = value; }
        public void SetValue(Vector2 value) { this.value = value; }
        public void SetValue(float[] value) { this.value = value; }
        public void SetValue(Vector2[] value) { this.value = value; }
    }

    public class EffectParameterCollection
    {
        readonly Dictionary<string, EffectParameter> parameters = new Dictionary<string, EffectParameter>();

        /// <summary>
        /// An unknown name creates and keeps a new parameter here, while XNA's collection returns
        /// null for a name that the effect lacks.
        /// </summary>
        public EffectParameter this[string name]
        {
            get
            {
                EffectParameter parameter;
                if (!parameters.TryGetValue(name, out parameter))
                {
                    parameter = new EffectParameter();
                    parameters[name] = parameter;
                }
                return parameter;
            }
        }
    }

    public class EffectPass
    {
        public void Begin()
        {
        }

        public void End()
        {
        }
    }

    public class EffectPassCollection
    {
        readonly EffectPass pass = new EffectPass();

        /// <summary>
        /// Any index gives the same single pass here, while XNA's collection holds only the
        /// effect's own passes.
        /// </summary>
        public EffectPass this[int index]
        {
            get { return pass; }
        }
    }

    public class EffectTechnique
    {
        public EffectTechnique()
        {
            Passes = new EffectPassCollection();
        }

        public EffectPassCollection Passes { get; private set; }
    }

    public class Effect
    {
        internal Effect()
        {
            Parameters = new EffectParameterCollection();
            CurrentTechnique = new EffectTechnique();
        }

        public EffectParameterCollection Parameters { get; private set; }

        public EffectTechnique CurrentTechnique { get; private set; }

        public void Begin()
        {
        }

        public void End()
        {
        }
    }
}
