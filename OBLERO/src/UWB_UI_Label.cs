/*
 * Draws one line of text over an optional tinted background box, at a position given relative to
 * its parent container. Initialize adds the container's X and Y to that position to get screen
 * coordinates. It also measures the text with the sprite font to size both the hit bounds and the
 * background area. Text, Font and SetPosition keep those two rectangles in step. Every label
 * shares one background texture, which InitializeImage must load before any label draws with
 * DrawSelectedBackground on.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace OBLERO
{
    public class UWB_UI_Label : UWB_UI_Element
    {
        private string m_Text;                      // The text that will be displayed
        private SpriteFont m_SpriteFont;            // The font used by the object
        private Vector2 m_Position;                 // The position of it on the screen
        private Color m_FontColor;                   // The font color of the text
        private UWB_UI_Container m_Container;      // The container that it is in
        private Color m_SelectedColor;               // The color of the background when selected
        /// <summary>
        /// Screen rectangle behind the text: the text bounds widened by BACKGROUND_BORDER_LENGTH on
        /// the left and right, with the same top and height.
        /// </summary>
        private Rectangle m_BackgroundDrawArea;
        private bool m_DrawSelectedBackground;       // If it should draw the selecting background

        private static readonly string CONTENT_SELECTED_BACKGROUND_PATH_NAME = "Images/LabelSelectedBackground";
        private static Texture2D SELECTED_BACKGROUND_IMAGE;
        private static Rectangle SOURCE_BACKGROUND_IMAGE_RECTANGLE = new Rectangle(0, 0, 1, 1);
        private static int BACKGROUND_BORDER_LENGTH = 2;              // Length of the border around text when it is selcted

        public UWB_UI_Label(string text, UWB_UI_Container container, SpriteFont spriteFont)
        {
            Initialize(container, text, Vector2.Zero, Color.Black, spriteFont);
        }

        public UWB_UI_Label(string text, Vector2 position, UWB_UI_Container container, SpriteFont spriteFont)
        {
            Initialize(container, text, position, Color.Black, spriteFont);
        }

        public UWB_UI_Label(string text, Vector2 position, Color color, UWB_UI_Container container, SpriteFont spriteFont)
        {
            Initialize(container, text, position, color, spriteFont);
        }

        private void Initialize(UWB_UI_Container container, string text, Vector2 position, Color color, SpriteFont spriteFont)
        {
            m_Container = container;
            m_Text = text;
            // Stored in screen coordinates; for a container at (100, 50) and a position of (10, 5)
            // this is (110, 55).
            m_Position = position + new Vector2(m_Container.X, m_Container.Y);
            m_FontColor = color;
            m_SpriteFont = spriteFont;

            Vector2 markerSize = m_SpriteFont.MeasureString(text);
            m_Bounds = new Rectangle((int)m_Position.X, (int)m_Position.Y, (int)markerSize.X, (int)markerSize.Y);

            // With a 40 by 20 measured text at (110, 55), the background becomes (108, 55, 44,
            // 20): two pixels of border on each side and none above or below.
            m_BackgroundDrawArea = new Rectangle((int)m_Position.X - BACKGROUND_BORDER_LENGTH, (int)m_Position.Y, ((int)markerSize.X) + (BACKGROUND_BORDER_LENGTH * 2), (int)markerSize.Y);
            m_DrawSelectedBackground = false;
            m_SelectedColor = Color.LightBlue;
        }

        /// <summary>
        /// Loads the single background texture shared by all labels; Draw needs it loaded whenever
        /// DrawSelectedBackground is set.
        /// </summary>
        public static void InitializeImage(ContentManager content)
        {
            SELECTED_BACKGROUND_IMAGE = content.Load<Texture2D>("..\\" + CONTENT_SELECTED_BACKGROUND_PATH_NAME);
        }

        /// <summary>
        /// Absolute screen position including the container offset, unlike the relative values that
        /// SetPosition takes.
        /// </summary>
        public Vector2 Position
        {
            get { return m_Position; }
        }

        public bool DrawSelectedBackground
        {
            get { return m_DrawSelectedBackground; }
            set { m_DrawSelectedBackground = value; }
        }

        /// <summary>
        /// Takes coordinates relative to the container and adds its offset, then moves the bounds
        /// and background to match; sizes stay unchanged.
        /// </summary>
        public void SetPosition(float posX, float posY)                     // Set label position
        {
            m_Position.X = posX + m_Container.X;
            m_Position.Y = posY + m_Container.Y;
            m_Bounds.X = (int)m_Position.X;
            m_Bounds.Y = (int)m_Position.Y;
            m_BackgroundDrawArea.X = m_Bounds.X - BACKGROUND_BORDER_LENGTH;
            m_BackgroundDrawArea.Y = m_Bounds.Y;
        }

        public void SetPosition(Vector2 pos)                                // Set label position
        {
            SetPosition(pos.X, pos.Y);
        }

        public string Text
        {
            get { return m_Text; }
            set
            {
                m_Text = value;
                // Only the width is remeasured here; the height stays as Initialize or the Font
                // setter left it.
                m_Bounds.Width = (int)m_SpriteFont.MeasureString(m_Text).X;
                m_BackgroundDrawArea.Width = m_Bounds.Width + (BACKGROUND_BORDER_LENGTH * 2);
            }
        }

        public Color FontColor
        {
            get { return m_FontColor; }
            set { m_FontColor = value; }
        }

        public SpriteFont Font
        {
            get { return m_SpriteFont; }
            set
            {
                m_SpriteFont = value;
                m_Bounds.Width = (int)m_SpriteFont.MeasureString(m_Text).X;
                // Height comes from the font's LineSpacing here, while Initialize used the
                // measured text height, so the two can differ.
                m_Bounds.Height = m_SpriteFont.LineSpacing;
                m_BackgroundDrawArea.Width = m_Bounds.Width + (BACKGROUND_BORDER_LENGTH * 2);
                m_BackgroundDrawArea.Height = m_SpriteFont.LineSpacing;
            }
        }

        public Color SelectedColor
        {
            get { return m_SelectedColor; }
            set { m_SelectedColor = value; }
        }

        public override void Draw(GraphicsDevice graphics, SpriteBatch spriteBatch)               // Draw the label
        {
            if (m_IsVisible)
            {
                // The background is drawn first so the text lands on top; the whole texture is
                // stretched over the area and tinted with SelectedColor.
                if (m_DrawSelectedBackground)
                {
                    spriteBatch.Draw(SELECTED_BACKGROUND_IMAGE, m_BackgroundDrawArea, m_SelectedColor);
                }
                spriteBatch.DrawString(m_SpriteFont, m_Text, m_Position, m_FontColor);
            }
        }
    }
}
