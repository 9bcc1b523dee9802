/*
 * Keeps a single software mouse pointer whose position, buttons and look live in static fields, so
 * every element reads and writes the same pointer state. Init must run first: it loads the pointer
 * image, centers the pointer in the parent container and clears the movement and left and right
 * button flags. MoveMousePosition applies scaled deltas that keep the pointer inside the
 * container. Button flags are set from outside through the properties. GetBounds and Draw place
 * the image with its top-left corner at the current position.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace OBLERO
{
    public class UWB_UI_Mouse : UWB_UI_Element
    {
        private static readonly string CONTENT_MOUSE_PATH_NAME = "Images/MousePointer";
        private static Texture2D m_MouseImage;       // The img that is drawn
        private static Vector2 m_Position;                     // Mouse position
        private static UWB_UI_Container m_ParentContainer;
        private static Rectangle m_DrawArea;             // Drawing area for the mouse obj
        private static Color m_Color;                            // Color of the mouse
        private static float m_Sensitivity;				// Sensitivity of the mouse (how far it moves relative to the hardware mouse)
        /// <summary>
        /// Set true by MoveMousePosition whenever an axis moves; nothing here clears it except
        /// Init, so callers reset it through HasMouseMoved.
        /// </summary>
        private static bool m_HasMouseMoved;
        private static bool m_LeftMouseButtonDown;               // Is the left button clicked
        private static bool m_RightMouseButtonDown;              // Is the right button clicked
        private static bool m_MiddleMouseButtonDown;

        /// <summary>
        /// Pointer-sized rectangle whose X and Y are refreshed from the position on each GetBounds
        /// call.
        /// </summary>
        private static Rectangle m_Bounds;


        public static void Init(UWB_UI_Container parentContainer, ContentManager content)
        {
            // Load mouse icon
            m_MouseImage = content.Load<Texture2D>("..\\" + CONTENT_MOUSE_PATH_NAME);
            // Center of the container in screen coordinates; a container at (0, 0) of size 800 by
            // 600 gives (400, 300).
            m_Position = new Vector2((parentContainer.X + (parentContainer.Width / 2f)), (parentContainer.Y + (parentContainer.Height / 2f)));
            m_Color = Color.White;
            m_Sensitivity = 1.0f;
            m_ParentContainer = parentContainer;
            m_DrawArea = new Rectangle(0, 0, m_MouseImage.Width, m_MouseImage.Height);
            m_Bounds = new Rectangle(0, 0, m_MouseImage.Width, m_MouseImage.Height);

            m_HasMouseMoved = false;
            m_LeftMouseButtonDown = false;
            m_RightMouseButtonDown = false;
        }

        /// <summary>
        /// Each axis is handled separately. The delta is scaled by Sensitivity and applied only if
        /// the new coordinate stays within the container's edges and the scaled step exceeds half a
        /// pixel. A step that would leave the container is dropped, not clamped.
        /// </summary>
        public static void MoveMousePosition(Vector2 delta)
        {
            // With Sensitivity 1 and a delta of (0.3, 4), X fails the half-pixel test and stays
            // put while Y moves by 4.
            if (m_Position.X + (delta.X * m_Sensitivity) <= m_ParentContainer.Width + m_ParentContainer.X &&
                m_Position.X + (delta.X * m_Sensitivity) >= m_ParentContainer.X &&
                Math.Abs(m_Position.X + (delta.X * m_Sensitivity) - m_Position.X) > 0.5f)
            {
                m_Position = m_Position + new Vector2(delta.X * m_Sensitivity, 0);
                m_HasMouseMoved = true;
            }

            if (m_Position.Y + (delta.Y * m_Sensitivity) <= m_ParentContainer.Height + m_ParentContainer.Y &&
                m_Position.Y + (delta.Y * m_Sensitivity) >= m_ParentContainer.Y &&
                Math.Abs(m_Position.Y + (delta.Y * m_Sensitivity) - m_Position.Y) > 0.5f)
            {
                m_Position = m_Position + new Vector2(0, delta.Y * m_Sensitivity);
                m_HasMouseMoved = true;
            }
        }

        public static bool HasMouseMoved		// Mouse Moved property
        {
            get { return m_HasMouseMoved; }
            set { m_HasMouseMoved = value; }
        }

        public static Vector2 Position		// Mouse Positoin property
        {
            get { return m_Position; }
            set { m_Position = value; }
        }

        public static bool LeftMouseButtonDown		// Left mouse button down property
        {
            get { return m_LeftMouseButtonDown; }
            set { m_LeftMouseButtonDown = value; }
        }

        public static bool RightMouseButtonDown		// Right mouse button down property
        {
            get { return m_RightMouseButtonDown; }
            set { m_RightMouseButtonDown = value; }
        }

        public static bool MiddleMouseButtonDown		// Middle mouse button down property
        {
            get { return m_MiddleMouseButtonDown; }
            set { m_MiddleMouseButtonDown = value; }
        }

        public static Color TintColor		// Color of the mouse property
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public static float Sensitivity			// Sensitivity of the mouse
        {
            get { return m_Sensitivity; }
            set { m_Sensitivity = value; }
        }

        /// <summary>
        /// Truncates the float position into the rectangle's X and Y, then returns the rectangle,
        /// which as a struct is handed back as a copy.
        /// </summary>
        public static Rectangle GetBounds () {
            m_Bounds.X = (int) m_Position.X;
            m_Bounds.Y = (int) m_Position.Y;
            return m_Bounds;
        }

        public override void Update(GameTime gameTime)
        {		            // Update
            base.Update(gameTime);
        }

        public override void Draw(GraphicsDevice graphics, SpriteBatch spriteBatch)   // Drawing functionality
        {
            if (m_IsVisible)
            {
                // The pointer's top-left corner sits at the position, truncated to whole pixels.
                m_DrawArea.X = (int)m_Position.X;
                m_DrawArea.Y = (int)m_Position.Y;
                spriteBatch.Draw(m_MouseImage, m_DrawArea, m_Color);	// Draw the mouse
            }
        }
    }
}
