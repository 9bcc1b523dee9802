using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace OBLERO
{
    /// <summary>
    /// A check box drawn from a 12x12 radio sprite sheet. Grouping into one selection is done by
    /// UWB_UI_RadioButtonSet.
    /// </summary>
    public class UWB_UI_RadioButton : UWB_UI_CheckBox
    {

        private static readonly string CONTENT_RADIOBUTTON_PATH_NAME = "Images/RadioButton";

        private static readonly int RADIOBUTTON_TO_LABEL_SPACING = 3;     // Space between the RadioButton and its accompanying text
        private static readonly int RADIOBUTTON_WIDTH = 12;	// Default width of the RadioButton object
        private static readonly int RADIOBUTTON_HEIGHT = 12;	// Default height of the RadioButton object

        private static Texture2D RADIOBOX_IMAGE;   // The sprite image used when the button is "released" and unchecked

        public UWB_UI_RadioButton(UWB_UI_Container container, SpriteFont font) : base(container, font)
        {
            Initialize(string.Empty, Vector2.Zero, container, font);
        }

        public UWB_UI_RadioButton(string label, UWB_UI_Container container, SpriteFont font) : base(label, container, font)
        {
            Initialize(label, Vector2.Zero, container, font);
        }

        public UWB_UI_RadioButton(string label, Vector2 position, UWB_UI_Container container, SpriteFont font) : base(label, position, container, font)
        {
            Initialize(label, position, container, font);
        }

        /// <summary>
        /// Runs after the base constructor and replaces the draw area, bounds and source rectangle
        /// that the base set. The position is relative to the container. The bounds span button,
        /// gap and label: a label measuring 40 px gives 12 + 3 + 40 = 55.
        /// </summary>
        private void Initialize(string label, Vector2 position, UWB_UI_Container container, SpriteFont font)
        {
            m_DrawArea = new Rectangle((int)position.X + m_Container.X, (int)position.Y + m_Container.Y, RADIOBUTTON_WIDTH, RADIOBUTTON_HEIGHT);
            m_Bounds = new Rectangle((int)position.X + m_Container.X, (int)position.Y + m_Container.Y, RADIOBUTTON_WIDTH + RADIOBUTTON_TO_LABEL_SPACING + (int)font.MeasureString(label).X, getHeight());
            m_SourceImageRect = new Rectangle(0, 0, RADIOBUTTON_WIDTH, RADIOBUTTON_HEIGHT);
        }

        // Desc: Sets the image pointers
        //	Parameters:
        //      content - A reference to the project content manager used to load the radiobutton's image
        public static void InitializeImage(ContentManager content)
        {
            // The texture is shared by all radio buttons and must be loaded before any of them is
            // drawn.
            RADIOBOX_IMAGE = content.Load<Texture2D>("..\\" + CONTENT_RADIOBUTTON_PATH_NAME);
        }

        public override void SetHighlighted(Point mousePosition)
        {
            // The base class decides m_Highlighted. The mouse-over listeners then fire on every
            // call while the mouse is over the button, not just on entry.
            base.SetHighlighted(mousePosition);
            if (m_Highlighted)
                ExecuteMouseOverListeners();
        }

        public override void Draw(GraphicsDevice graphics, SpriteBatch spriteBatch)
        {
            if (m_IsVisible)
            {
                // The sheet holds four 12-px frames side by side: X 0 normal, 12 highlighted, 24
                // selected, 36 selected and highlighted.
                int imageIndex = 0;		// Initialize to an image from state 1

                if (m_Highlighted)
                {					// Offset the image index if the mouse is over this object
                    imageIndex = RADIOBUTTON_WIDTH;
                }

                if (m_Selected)
                {			// Offset again if the radiobutton is pressed
                    imageIndex += RADIOBUTTON_WIDTH * 2;
                }

                m_SourceImageRect.X = imageIndex;

                spriteBatch.Draw(RADIOBOX_IMAGE, m_DrawArea, m_SourceImageRect, m_TintColor);	// Draw the radiobutton

                base.m_Label.Draw(graphics, spriteBatch);			// Draw the text
            }
            // Draw listeners run even when the button is hidden.
            ExecuteDrawListeners();
        }
    }
}
