using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace OBLERO
{
    /// <summary>
    /// A checkbox with its label drawn to the right of the box. Each click inside its bounds
    /// toggles the checked state.
    /// </summary>
    public class UWB_UI_CheckBox : UWB_UI_Element
    {
        private static readonly string CONTENT_CHECKBOX_PATH_NAME = "Images/CheckBox";

        /// <summary>
        /// This is the gap in pixels between the box and the label. It is used both for the label
        /// position and for the bounds width.
        /// </summary>
        private static readonly int CHECKBOX_TO_LABEL_SPACING = 3;     // Space between the CheckBox and its accompanying text
        private static readonly int CHECKBOX_WIDTH = 13;	// Default width of the CheckBox object
        private static readonly int CHECKBOX_HEIGHT = 13;	// Default height of the CheckBox object

        /// <summary>
        /// This image is shared by all checkboxes and must be loaded with InitializeImage before
        /// the first Draw.
        /// </summary>
        private static Texture2D CHECKBOX_IMAGE;	    // The sprite image used when the button is "released" and unchecked
        protected bool m_Selected;                         // Has this object been pressed?
        protected bool m_Highlighted;                      // Is the mouse over the object?
        protected Rectangle m_SourceImageRect, m_DrawArea; // Area of the image for the object and drawing area
        protected Color m_TintColor;                       // Color of the object image
        protected UWB_UI_Container m_Container;           // The parent container
        protected UWB_UI_Label m_Label;

        public UWB_UI_CheckBox(UWB_UI_Container container, SpriteFont font)
        {
            Initialize(string.Empty, Vector2.Zero, container, font);
        }

        public UWB_UI_CheckBox(string label, UWB_UI_Container container, SpriteFont font)
        {
            Initialize(label, Vector2.Zero, container, font);
        }

        public UWB_UI_CheckBox(string label, Vector2 position, UWB_UI_Container container, SpriteFont font)
        {
            Initialize(label, position, container, font);
        }

        private void Initialize(string label, Vector2 position, UWB_UI_Container container, SpriteFont font)
        {
            m_Selected = false;
            m_Highlighted = false;
            m_TintColor = Color.White;
            m_Container = container;
            m_SourceImageRect = new Rectangle(0, 0, CHECKBOX_WIDTH, CHECKBOX_HEIGHT);
            m_DrawArea = new Rectangle((int)position.X + m_Container.X, (int)position.Y + m_Container.Y, CHECKBOX_WIDTH, CHECKBOX_HEIGHT);
            m_Label = new UWB_UI_Label(label, Vector2.Zero, Color.Black, container, font);
            m_Label.SetPosition(getFontPosition());
            // This must come after m_DrawArea and m_Label are set, because getHeight reads both.
            // The width covers box, gap and label: a label 50 wide gives 13 + 3 + 50 = 66.
            m_Bounds = new Rectangle((int)position.X + m_Container.X, (int)position.Y + m_Container.Y, CHECKBOX_WIDTH + CHECKBOX_TO_LABEL_SPACING + (int)font.MeasureString(label).X, getHeight());
        }

        // Desc: Sets the image pointers
        //	Parameters:
        //      content - A reference to the project content manager used to load the checkbox's image
        public static void InitializeImage(ContentManager content)
        {
            CHECKBOX_IMAGE = content.Load<Texture2D>("..\\" + CONTENT_CHECKBOX_PATH_NAME);
        }

        public virtual bool IsSelected		// Selected property
        {
            get { return m_Selected; }
            set { m_Selected = value; }
        }

        public virtual bool IsHighlighted	// Highlighted property
        {
            get { return m_Highlighted; }
            set { m_Highlighted = value; }
        }

        public virtual Color TintColor
        {
            get { return m_TintColor; }
            set { m_TintColor = value; }
        }

        public virtual Color FontColor
        {
            get { return m_Label.FontColor; }
            set { m_Label.FontColor = value; }
        }

        public virtual void setPosition(Vector2 position)
        {		// Position for the container
            m_DrawArea.X = (int)position.X + m_Container.X;
            m_DrawArea.Y = (int)position.Y + m_Container.Y;
            m_Label.SetPosition(getFontPosition());
            // Only the origin of the bounds moves. The width and height keep their measured
            // values.
            m_Bounds.X = (int)position.X + m_Container.X;
            m_Bounds.Y = (int)position.Y + m_Container.Y;
        }

        private Vector2 getFontPosition()
        {
            if (m_DrawArea != Rectangle.Empty)
            {
                // This position is relative to the container. The label starts 13 + 3 = 16 pixels
                // right of the box and is aligned with its top.
                return new Vector2(m_DrawArea.X - m_Container.X + CHECKBOX_WIDTH + CHECKBOX_TO_LABEL_SPACING, m_DrawArea.Y - m_Container.Y);
            }
            return Vector2.Zero;
        }

        public string Text		// The text associated with the object
        {
            get { return m_Label.Text; }
            set
            {
                m_Label.Text = value;
                // Only the width is re-measured. The label position does not depend on the text,
                // so it is left as is.
                m_Bounds.Width = CHECKBOX_WIDTH + CHECKBOX_TO_LABEL_SPACING + (int)m_Label.Font.MeasureString(value).X;
            }
        }

        public SpriteFont Font
        {
            get { return m_Label.Font; }
            set
            {
                m_Label.Font = value;
                m_Bounds.Width = CHECKBOX_WIDTH + CHECKBOX_TO_LABEL_SPACING + (int)value.MeasureString(m_Label.Text).X;
                m_Bounds.Height = getHeight();
            }
        }

        public virtual int getHeight()
        {
            // The height is the taller of one line of the font and the 13-pixel box.
            return Math.Max(m_Label.Font.LineSpacing, m_DrawArea.Height);
        }

        public override void SetHighlighted(Point mousePosition)
        {	// Detect if the mouse is over the button
            // The bounds include the label, so hovering over the text also highlights the box.
            m_Highlighted = m_Bounds.Contains(mousePosition);
            if (m_Highlighted)
                ExecuteMouseOverListeners();
        }

        public override void SetSelected(Point mousePosition)			// Detect if the mouse clicked the button
        {
            if (m_Bounds.Contains(mousePosition))
            {
                // Every click inside toggles the state. Pressed listeners run first, then
                // checked-change listeners, and the pressed result is ignored.
                m_Selected = !m_Selected;
                ExecuteMousePressedListeners();
                ExecuteCheckedChangeListeners();
            }
        }

        public override void Draw(GraphicsDevice graphics, SpriteBatch spriteBatch)				// Drawing functionality
        {
            if (m_IsVisible)
            {
                int imageIndex = 0;		// Initialize to an image from state 1

                if (m_Highlighted)
                {					// Offset the image index if the mouse is over this object
                    // Slices sit 13 pixels apart: 0 for normal, 13 for highlighted, 26 for
                    // checked, and 39 for checked and highlighted. The image therefore needs four
                    // slices, 52 pixels wide.
                    imageIndex = CHECKBOX_WIDTH;
                }

                if (m_Selected)
                {			// Offset again if the checkbox is pressed
                    imageIndex += CHECKBOX_WIDTH * 2;
                }

                m_SourceImageRect.X = imageIndex;

                spriteBatch.Draw(CHECKBOX_IMAGE, m_DrawArea, m_SourceImageRect, m_TintColor);	// Draw the checkbox

                m_Label.Draw(graphics, spriteBatch);			// Draw the text
            }
            ExecuteDrawListeners();
        }
    }
}
