// Stands in for XNA 3.1 graphics API that MonoGame dropped: ResolveTexture2D,
// GraphicsDevice.ResolveBackBuffer, SpriteBlendMode, SaveStateMode and
// SpriteBatch.Begin(SpriteBlendMode, SpriteSortMode, SaveStateMode).
namespace Microsoft.Xna.Framework.Graphics
{
    public enum SpriteBlendMode { None, AlphaBlend, Additive }

    // MonoGame saves no device state; the game resets its 3D states itself.
    public enum SaveStateMode { None, SaveState }

    /// <summary>
    /// A texture the back buffer is copied into.
    /// </summary>
    public class ResolveTexture2D : Texture2D
    {
        internal Color[] m_Pixels;     // Back buffer copy, kept to spare a large allocation per frame

        public ResolveTexture2D(GraphicsDevice graphics, int width, int height, int levels, SurfaceFormat format)
            : base(graphics, width, height, levels > 1, format)
        {
            m_Pixels = new Color[width * height];
        }
    }

    public static class XNA31Extensions
    {
        /// <summary>
        /// Copies the back buffer into the texture.
        /// </summary>
        public static void ResolveBackBuffer(this GraphicsDevice graphics, ResolveTexture2D texture)
        {
            graphics.GetBackBufferData(new Rectangle(0, 0, texture.Width, texture.Height), texture.m_Pixels, 0, texture.m_Pixels.Length);
            texture.SetData(texture.m_Pixels);
        }

        /// <summary>
        /// Begins a sprite batch with the XNA 3.1 blend mode.
        /// </summary>
        public static void Begin(this SpriteBatch spriteBatch, SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
        {
            BlendState blend = BlendState.Opaque;
            if (blendMode == SpriteBlendMode.AlphaBlend)
                blend = BlendState.NonPremultiplied;   // XNA 3.1 blended straight (not premultiplied) alpha
            else if (blendMode == SpriteBlendMode.Additive)
                blend = BlendState.Additive;
            spriteBatch.Begin(sortMode, blend);
        }
    }
}
