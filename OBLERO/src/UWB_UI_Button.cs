using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace OBLERO
{
    /// <summary>
    /// Represents a simple GUI button.
    /// </summary>
    public class UWB_UI_Button : UWB_UI_Element
    {
        #region Member Variables
        
        /// <summary>
        /// The original image prior to scaling
        /// </summary>
        private static Texture2D BUTTON_IMAGE;

        /// <summary>
        /// Left mouse button old state for event handling purposes
        /// </summary>
        private bool m_MouseLeftClickOldState;

        /// <summary>
        /// Highlight state check for when the cursor 'hovers' over the button
        /// </summary>
        private bool m_Highlighted;

        /// <summary>
        /// Pressed state
        /// </summary>
        private bool m_Pressed;

        /// <summary>
        /// Disabled state for when the button should not be usable
        /// </summary>
        private bool m_Disabled;

		/// <summary>
		/// The source image bounds to read from the content image bitmap.
		/// </summary>
        private Rectangle m_SourceImageRect;

		/// <summary>
		/// The destination image bounds to draw from the content image bitmap.
		/// </summary>
        private Rectangle m_DrawArea;

        /// <summary>
        /// The button's screen bounds, used for the mouse tests
        /// </summary>
        private Rectangle m_DisplayBounds;

		/// <summary>
		/// The entity bitmap color tint.
		/// </summary>
        private Color m_TintColor;

        /// <summary>
        /// This button's container
        /// </summary>
        private UWB_UI_Container m_Container;

        /// <summary>
        /// The button's label
        /// </summary>
        private UWB_UI_Label m_Label;

        #endregion Member Variables

        #region Initializing Methods

        /// <summary>
        /// This initializes an instance of a button and places it in the
        /// GUI's base container.
        /// </summary>
        /// <param name="label"></param>
        /// <param name="upperRight"></param>
        /// <param name="gui"></param>
        public UWB_UI_Button(string label, Vector2 upperRight, UWB_UI_GUI gui) : this(label, upperRight, gui.GetBaseContainer(), UWB_UI_GUI.SmallFont) 
        {
        }

        /// <summary>
        /// This initializes an instance of a button and places it in the container 
        /// specified and displays a label with the spriteFont.
        /// </summary>
        /// <param name="container">The container this instance will be placed in.</param>
        /// <param name="upperRight">The position this instance is to be placed in e.g., the upper right hand corner.</param>
        /// <param name="label">The label for this instance of a button.</param>
        /// <param name="font">Shape and color of the label to be displayed.</param>
        public UWB_UI_Button(string label, Vector2 upperRight, UWB_UI_Container container, SpriteFont font)
        {
            // Every constructor goes through Initialize. BUTTON_IMAGE is static and is not loaded
            // here, so InitializeImage must run before the first Draw.
            Initialize(label, upperRight, container, font);
        }

        /// <summary>
        /// The backend initialization method for initializing button instances.
        /// </summary>
        /// <param name="label">The label to be displayed with a button.</param>
        /// <param name="position">The screen position the button is to be placed in.</param>
        /// <param name="container">The container to manage the button.</param>
        /// <param name="font">Font to be used by the button's label.</param>
        private void Initialize(string label, Vector2 position, UWB_UI_Container container, SpriteFont font)
        {
            // The starting state of mouse movement input is not being pressed on the GUI element
            m_MouseLeftClickOldState = false;
            // A new button starts enabled, not hovered and not pressed, so Draw begins from the
            // first slice of the image.
            m_Highlighted            = false;
            m_Pressed                = false;
            m_Disabled               = false;

            // Set a default tint color...set to completely opaque
            m_TintColor = Color.White;

            // The container/panel that will house this button
            m_Container = container;

            // The 'button', having been sliced from left 1/3 of the image).
            m_SourceImageRect = new Rectangle(0, 0, BUTTON_WIDTH, BUTTON_HEIGHT);

            // The drawing area for the button image
            m_DrawArea = new Rectangle((int)position.X + m_Container.X,
                                       (int)position.Y + m_Container.Y,
                                       BUTTON_WIDTH,
                                       BUTTON_HEIGHT);

            // The element's bounds match the drawing area
            m_DisplayBounds = m_DrawArea;

            // The label to be shown in the middle of the button
            m_Label = new UWB_UI_Label(label, container, font);

            // Figure out where to position the label in the center of the button
            m_Label.SetPosition(getFontPosition());

        }

        /// <summary>
        /// This initializes an image in memory to be used my various instances of buttons.
        /// </summary>
        /// <param name="content">Handle to graphic display content.</param>
        public static void InitializeImage(ContentManager content)
        {
            // This loads one texture shared by every button. Calling it again replaces the image
            // for all existing instances.
            BUTTON_IMAGE = content.Load<Texture2D>("..\\" + CONTENT_BUTTON_PATH_NAME);
        }

        #endregion Initializing Methods

        #region Accessors & Mutators
        
        /// <summary>
        /// True on this button being tagged as highlighted by the controller.
        /// </summary>
        public virtual bool IsHighlighted {
            get { return m_Highlighted; }
            set { m_Highlighted = value; }
        
        }

        /// <summary>
        /// The color tint to vary the transparency of the button's image when drawn.
        /// </summary>
        public virtual Color TintColor
        {
            get { return m_TintColor; }
            set { m_TintColor = value; }
        }
        
        /// <summary>
        ///  Set the screen position of the button.
        /// </summary>
        /// <param name="position">The X,Y position for the button to be placed in.</param>
        public virtual void setPosition(Vector2 position)
        {
        	// The position is relative to the container, and the container offset is added to it.
        	// The draw area and the display bounds are kept equal. The label is moved last because
        	// getFontPosition reads the updated m_DrawArea.
        	m_DisplayBounds.X = (int)position.X + m_Container.X;
        	m_DisplayBounds.Y = (int)position.Y + m_Container.Y;
        	m_DrawArea.X = m_DisplayBounds.X;
        	m_DrawArea.Y = m_DisplayBounds.Y;
        	m_Label.SetPosition(getFontPosition());
        }

        /// <summary>
        /// Get the position this button is located at.
        /// </summary>
        /// <returns>The X,Y position this button is residing in.</returns>
        public virtual Vector2 getPosition()
        {
        	// This returns screen coordinates with the container offset included. setPosition
        	// expects coordinates relative to the container, so passing this value back shifts the
        	// button by the container's X and Y.
        	return new Vector2(m_DisplayBounds.X, m_DisplayBounds.Y);
        }

        /// <summary>
        /// The text that this button should display on itself.
        /// </summary>
        public string Text
        {
            get { return m_Label.Text; }
            set 
            {
                m_Label.Text = value;
                // The label is re-centred because its measured width changes with the text.
                m_Label.SetPosition(getFontPosition());
            }
        }

        /// <summary>
        /// Computes the X and Y coordinates for the button's label.
        /// </summary>
        /// <returns>Position in viewport of the button's label.</returns>
        private Vector2 getFontPosition()
        {
            if (m_DrawArea != Rectangle.Empty)
            {
                Vector2 LabelDimensions = m_Label.Font.MeasureString(m_Label.Text);
                // The container offset is subtracted so the label gets a position relative to the
                // container. For a label measuring 40x14 at relative (10,5): X = 10 + 73/2 - 40/2
                // = 10 + 36 - 20 = 26, and Y = 5 + 11 - 7 = 9. X uses integer division, while Y
                // keeps any fraction.
                Vector2 Pos = new Vector2(m_DrawArea.X - m_Container.X + BUTTON_WIDTH / 2 - (int)LabelDimensions.X / 2, // Horzizonal Center
                                      m_DrawArea.Y - m_Container.Y + BUTTON_HEIGHT / 2 - (LabelDimensions.Y / 2));     // Vertical Center
            
                // This prevents the label clipping against the beveled part of the border
                if(m_Pressed == true) { Pos.Y += 1f; }

                return Pos;
            }
            else
            {
                return Vector2.Zero;
            }
        }
        #endregion Accessors & Mutators
    
        #region Event Listener Interface Method
        
        /// <summary>
        /// This gets used when the mouse is hovering over this button.
        /// </summary>
        /// <param name="mousePosition">The current X,Y position of the mouse.</param>
        public override void SetHighlighted(Point mousePosition)
        {
            // Hover state only changes while the left button is up, so it stays frozen for the
            // whole of a press or slide.
            if(!UWB_UI_Mouse.LeftMouseButtonDown)
            {
                // A disabled button never highlights, and so it never fires mouse-over listeners.
                m_Highlighted = (!m_Disabled && m_DisplayBounds.Contains(mousePosition));
                if (m_Highlighted)
                    ExecuteMouseOverListeners();
            }
        }

        /// <summary>
        /// This gets used when the user presses the left mouse button.
        /// </summary>
        public override bool SetMousePressed()
        {

            Point mousePosition = new Point((int)(UWB_UI_Mouse.Position.X), (int)(UWB_UI_Mouse.Position.Y));
            // A press counts only when the button is enabled, the cursor is inside, and the left
            // button is down. In every other case m_Pressed is cleared.
            bool bPressed = (!m_Disabled && m_DisplayBounds.Contains(mousePosition) && (UWB_UI_Mouse.LeftMouseButtonDown));
            
            // Let the rendering code know, the button is pressed and the state was saved
            m_Pressed = bPressed;
            // This records whether the press started on this button. SetMouseMoved only tracks the
            // cursor while this is true.
            m_MouseLeftClickOldState = bPressed;

            // Make sure the label is repositioned on the surface of button to accurately blend with the button's border
            m_Label.SetPosition(getFontPosition());

            // The listener result is passed back only on a real press. A container stops offering
            // the press to later items once one returns true.
            if (bPressed)
                return ExecuteMousePressedListeners();
            else
                return false;
        }

        /// <summary>
        /// This gets used when the user moves the cursor while holding down the left mouse button.
        /// </summary>
        public override bool SetMouseMoved()
        {
            // If the user is 'slide clicking' make sure the button continue to render as such to reflect state menu state
            if (m_MouseLeftClickOldState)
            {
                Point mousePosition = new Point((int)(UWB_UI_Mouse.Position.X), (int)(UWB_UI_Mouse.Position.Y));
                // While sliding, the pressed look follows whether the cursor is inside. Disabled
                // is not checked again here.
                m_Pressed = (m_DisplayBounds.Contains(mousePosition));
                m_Label.SetPosition(getFontPosition());
                if (m_Pressed)
                    return ExecuteMouseMovedListeners();
                
            }
            return false;
        }

        /// <summary>
        /// This gets used when the user releases the left mouse button.
        /// </summary>
        public override bool SetMouseReleased()
        {

            // Execute release event listeners for this instance of button
            Point mousePosition = new Point((int)(UWB_UI_Mouse.Position.X), (int)(UWB_UI_Mouse.Position.Y));
            // Release listeners fire only when the cursor is still inside and the button is still
            // pressed. Their return value is ignored.
            if (m_DisplayBounds.Contains(mousePosition) && m_Pressed)
            {
                ExecuteMouseReleasedListeners();
            }
            else
            {
                // Only when the mouse position has exited this element's render space do we disable hover status
                SetHighlighted(mousePosition);
            }
            m_Pressed = false;

            // Track the fact that the mouse was released...this gets acted upon when the mouse is 'slide clicking'
            m_MouseLeftClickOldState = false;

            // Make sure the label is repositioned on the surface of button to accurately blend with the button's border
            m_Label.SetPosition(getFontPosition());

            // This always returns false, so a container keeps offering the release to later items
            // and then to its own listeners.
            return false;
        }
        #endregion Event Listener Interface Method

        #region Draw Method

        /// <summary>
        /// Draws the button image to the graphics device.
        /// </summary>
        /// <param name="graphics">The graphics device to be drawn to.</param>
        /// <param name="spriteBatch">The sprite batch object to be drawn to.</param>
        public override void Draw(GraphicsDevice graphics, SpriteBatch spriteBatch)
        {
            // Only render if it's visible
            if (m_IsVisible)
            {
                // Lable Variations...for when the mouse is hovering over the button
                int x = 0;
                // The source X picks a slice of the image: 0 for normal, 73 for highlighted and
                // 146 for pressed. Pressed overrides highlighted, so the image must be at least
                // 219 pixels wide.
                if (m_Highlighted) { x = BUTTON_WIDTH; }

                // Show the 'pressed' variation while the button is held down
                if (m_Pressed) { x = BUTTON_WIDTH * 2; }

                // The source location for this is an entry in the content image that has been sliced into three sections
                m_SourceImageRect.X = x;

                // Render the button graphic to the container
                spriteBatch.Draw(BUTTON_IMAGE, m_DrawArea, m_SourceImageRect, m_TintColor);

                // The label is rendered on top of the button
                m_Label.Draw(graphics, spriteBatch);

            }
            
            // Trigger a check in the base element for any event handlers that are 'listening' for a drawing state event check
            base.ExecuteDrawListeners();
        }
        #endregion Draw Methods

        #region Properties.
        /// <summary>
        /// This serves as a control to enable/disable button actions.
        /// </summary>
        public bool Disable
        {
            get { return m_Disabled; }
            set { m_Disabled = value; }
        }

        /// <summary>
        /// The widthe of a button.
        /// </summary>
        public static int Width { 
            get { return BUTTON_WIDTH; }
        }

        /// <summary>
        /// The height of a button.
        /// </summary>
        public static int Height
        {
            get { return BUTTON_HEIGHT; }
        }
        #endregion Properties.

        #region File Constants

        private static readonly string CONTENT_BUTTON_PATH_NAME = "Images/Button";
        /// <summary>
        /// These are the size of one slice of the button image. They are also the fixed size at
        /// which every button is drawn and hit-tested.
        /// </summary>
        private static readonly int BUTTON_WIDTH = 73;
        private static readonly int BUTTON_HEIGHT = 22;
        #endregion File Constants
    }
}
