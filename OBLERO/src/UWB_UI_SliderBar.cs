/*
 * Horizontal slider that maps an integer value in a min-to-max range onto a bar of a given pixel
 * width, with a knob drawn at the value's spot. Update and Draw share the drag state. Draw starts
 * a drag when the left button is held on the knob, recording the grab offset and the free-movement
 * flag; Update then turns the mouse position into a value. A press elsewhere on the bar steps the
 * value toward the mouse. Both read the shared static UWB_UI_Mouse position and left button.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace OBLERO
{
    public class UWB_UI_SliderBar : UWB_UI_Element
    {
        private static readonly string CONTENT_SLIDERBAR_SELECTOR_PATH_NAME = "Images/SliderBarSelector";     // Image path
        private static readonly string CONTENT_SLIDERBAR_PATH_NAME = "Images/SliderBar";
        private static readonly int SLIDERBAR_SELECTOR_WIDTH = 10;
        private static readonly int SLIDERBAR_SELECTOR_HEIGHT = 18;
        /// <summary>
        /// Starting bar draw width; Update's hit test uses it until the first Draw replaces it with
        /// m_Width.
        /// </summary>
        private static readonly int SLIDERBAR_WIDTH = 88;                 // Object default values
        private static readonly int SLIDERBAR_HEIGHT = 4;
        private static Texture2D SELECTOR_IMAGE;
        private static Texture2D BAR_IMAGE;
        /// <summary>
        /// True once a press inside the slider has been handled, so the next Update treats the
        /// button as held rather than newly pressed.
        /// </summary>
        private bool m_MouseLeftClickOldState;             // Previous state of the left mouse click
        /// <summary>
        /// Set by Draw when a press lands on the knob. While it is true, Update sets the value
        /// straight from the mouse position. It is cleared on release or when the mouse leaves the
        /// bounds.
        /// </summary>
        private bool m_SelectorFreeMovement;               // Ignores bar boundaries for smoother slider movements
        private bool m_Highlighted;                     // Is the mouse over the object?
        private bool m_Disabled;
        private bool m_DisabledByCaller;                // Disabled through the Disable property
        private Rectangle m_SelectorImageRect, m_BarImageRect;       // Image area of the object
        private Rectangle m_SelectorDrawArea, m_BarDrawArea;               // Draw area of the object
        private Color m_TintColor;                      // Color of the object image
        private UWB_UI_Container m_Container;         // Parent container
        private Vector2 m_Position;
        private int m_Width;                            // Width of slider bar
        private int m_Value, m_MinValue, m_MaxValue;    // Value and range of the slider
        private int m_MinChange;                        // Minimal change of of the slider (pixel)
        /// <summary>
        /// Fraction of the range: a press at least this far in value from the current value steps
        /// by m_MinChange instead of jumping.
        /// </summary>
        private float m_LargeChange;                    // Minimal change when clicking on the slider bar
        private int m_PrevValue;                        // Previous slider value
        /// <summary>
        /// Grab offset, the mouse's distance from the knob center when the drag began, kept so the
        /// knob does not jump under the mouse.
        /// </summary>
        private int m_PrevDelta;                        // Initial mouse offset
        /// <summary>
        /// Ranges no larger than this step only once per press instead of repeating while held.
        /// </summary>
        private int m_RangeThreshold;                   // Number of pixels of change in the slider size that means a slider is not moving

        public UWB_UI_SliderBar(UWB_UI_Container container)
        {
            Initialize(Vector2.Zero, 100, container);
        }

        public UWB_UI_SliderBar(Vector2 position, int width, UWB_UI_Container container)
        {
            Initialize(position, width, container);
        }

        private void Initialize(Vector2 position, int width, UWB_UI_Container container)
        {
            m_MouseLeftClickOldState = false;
            m_SelectorFreeMovement = false;
            m_Highlighted = false;
            m_Disabled = false;
            m_TintColor = Color.White;
            m_Container = container;
            m_MinValue = 0;
            m_MaxValue = 100;
            m_Width = width;
            m_Value = 50;
            m_MinChange = 1;
            m_LargeChange = 0.01f;
            m_Position = position;
            m_SelectorImageRect = new Rectangle(0, 0, SLIDERBAR_SELECTOR_WIDTH, SLIDERBAR_SELECTOR_HEIGHT);
            m_BarImageRect = new Rectangle(0, 0, SLIDERBAR_WIDTH, SLIDERBAR_HEIGHT);
            m_SelectorDrawArea = new Rectangle((int)position.X + m_Container.X, (int)position.Y + m_Container.Y, SLIDERBAR_SELECTOR_WIDTH, SLIDERBAR_SELECTOR_HEIGHT);
            // The bar sits a third of the knob height down (18 / 3 = 6 pixels), so it runs across
            // the knob rather than along its top.
            m_BarDrawArea = new Rectangle((int)position.X + m_Container.X, (int)position.Y + m_Container.Y +
                                          SLIDERBAR_SELECTOR_HEIGHT / 3, SLIDERBAR_WIDTH, SLIDERBAR_HEIGHT);
            m_Bounds = new Rectangle((int)position.X + m_Container.X, (int)position.Y + m_Container.Y, width + 1, m_SelectorDrawArea.Height);

            m_PrevValue = m_Value;
            m_RangeThreshold = 10;
            m_PrevDelta = 0;
        }

        public static void InitializeImage(ContentManager content)
        {
            SELECTOR_IMAGE = content.Load<Texture2D>("..\\" + CONTENT_SLIDERBAR_SELECTOR_PATH_NAME);
            BAR_IMAGE = content.Load<Texture2D>("..\\" + CONTENT_SLIDERBAR_PATH_NAME);
        }

        /// <summary>
        /// Values outside the range are ignored; an accepted value also resets m_PrevValue and
        /// fires the value-changed listeners.
        /// </summary>
        public void SetValue(int val)                               // Manually set the slider value
        {
            if (val >= m_MinValue && val <= m_MaxValue)
            {
                m_Value = val;
                m_PrevValue = val;
                ExecuteValueChangedListeners();
            }
        }

        public int Value
        {
            get { return m_Value; }
            // Unlike SetValue, this setter checks no range and fires no listeners.
            set { m_Value = value; m_PrevValue = value; }
        }

        public void SetMaxValue(int val)                           // Set the maximum value of the slider bar
        {
            if (val >= m_MinValue)
            {
                m_MaxValue = val;
                // A zero-width range forces the slider disabled; otherwise it follows what the
                // caller last set through Disable.
                m_Disabled = m_DisabledByCaller || val == m_MinValue;
                // Clamping goes through Value, so listeners are not told of this change.
                if (m_Value > m_MaxValue)
                    Value = m_MaxValue;
            }
        }

        public int MaxValue
        {
            get { return m_MaxValue; }
        }


        public void SetMinValue(int val)                           // Set the minimun value of the slider bar
        {
            if (val <= m_MaxValue)
            {
                m_MinValue = val;
                // Same rule as SetMaxValue: equal bounds disable the slider, and a value below the
                // new minimum is raised to it silently.
                m_Disabled = m_DisabledByCaller || val == m_MaxValue;
                if (m_Value < m_MinValue)
                    Value = m_MinValue;
            }
        }

        public int MinValue
        {
            get { return m_MinValue; }
        }


        public void SetWidth(int val)
        {
            if (val > 0)
            {
                m_Width = val;
                m_Bounds.Width = val + 1;
            }
        }

        public int MinIncrement
        {
            get { return m_MinChange; }
            set { m_MinChange = value; }
        }

        public int Width    // Get the width of the slider bar
        {
            get { return m_Width; }
        }

        public virtual bool IsHighlighted                     // Highlight property
        {
            get { return m_Highlighted; }
            set { m_Highlighted = value; }
        }

        public virtual Color TintColor
        {
            get { return m_TintColor; }
            set { m_TintColor = value; }
        }

        /// <summary>
        /// Takes and stores a position relative to the container, as Initialize does; Draw
        /// recomputes the knob's X anyway.
        /// </summary>
        public virtual void setPosition(Vector2 position)             // Set object position
        {
            m_SelectorDrawArea.X = (int)position.X + m_Container.X;
            m_SelectorDrawArea.Y = (int)position.Y + m_Container.Y;
            m_BarDrawArea.X = (int)position.X + m_Container.X;
            m_BarDrawArea.Y = (int)position.Y + m_Container.Y + SLIDERBAR_SELECTOR_HEIGHT / 3;
            m_Bounds.X = (int)position.X + m_Container.X;
            m_Bounds.Y = (int)position.Y + m_Container.Y;
            m_Position = position;
        }

        public virtual Vector2 getPosition()
        {
            return m_Position;
        }

        public virtual int getHeight()
        {
            return m_SelectorDrawArea.Height;
        }

        public override void SetHighlighted(Point mousePosition)               // Highlight on mouse move
        {
            m_Highlighted = m_Bounds.Contains(mousePosition);
            if (m_Highlighted)
                base.ExecuteMouseOverListeners();
        }

        public override void Update(GameTime gameTime)
        {           // Update and set value
            // Pressed listeners fire and m_MouseLeftClickOldState is set for any held press inside
            // the bounds, even when disabled or off the bar's span.
            if (UWB_UI_Mouse.LeftMouseButtonDown)
            {
                Vector2 mouseLoc = UWB_UI_Mouse.Position;
                bool contains = m_Bounds.Contains((int)mouseLoc.X, (int)mouseLoc.Y);
                // Leaving the bounds while held ends any drag, so coming back counts as a new
                // press.
                if (!contains)
                {
                    m_MouseLeftClickOldState = false;
                    m_SelectorFreeMovement = false;
                    return;
                }

                if (!m_Disabled && mouseLoc.X >= m_BarDrawArea.X && mouseLoc.X <= m_BarDrawArea.X + m_BarDrawArea.Width)
                {
                    // Signed distance from the mouse to the knob center; with the knob at X 245, a
                    // mouse at 262 gives 12.
                    int selectorDeltaX = (int)(mouseLoc.X - m_SelectorDrawArea.X - m_SelectorDrawArea.Width / 2f);

                    if (m_SelectorFreeMovement)
                    {
                        // Subtracting the grab offset gives the knob center's spot on the bar.
                        // With the bar at X 100 and width 100, a range of 0 to 100 and an offset
                        // of 0, a mouse at 175 yields 75.
                        int val = Convert.ToInt32(((mouseLoc.X - m_BarDrawArea.X) - m_PrevDelta) / m_BarDrawArea.Width * (m_MaxValue - m_MinValue)) + m_MinValue;
                        if (val != m_Value)
                        {
                            // Positions past either end, possible with a grab offset, are clamped
                            // into the range.
                            if (val > m_MaxValue)
                            {
                                val = m_MaxValue;
                            }
                            else if (val < m_MinValue)
                            {
                                val = m_MinValue;
                            }
                            m_PrevValue = m_Value;
                            m_Value = val;
                            ExecuteValueChangedListeners();
                        }
                    }
                    else
                    {
                        int range = m_MaxValue - m_MinValue;
                        float val = (mouseLoc.X - m_BarDrawArea.X) / m_BarDrawArea.Width * range + m_MinValue;
                        float delta = Math.Abs(val - m_Value);
                        // With the default 0.01 and a range of 100 this is 1, the distance below
                        // which a press jumps straight to the mouse's value.
                        float sliderBarDelta = m_LargeChange * range;
                        float minDelta = m_MinChange;

                        if (val < m_Value)
                        {
                            minDelta = -minDelta;
                        }
                        // Only presses beside the knob step; presses on it are left to Draw's drag
                        // handling.
                        if (Math.Abs(selectorDeltaX) > m_SelectorDrawArea.Width / 2)
                        {
                            // A new press always steps. While held, stepping repeats each Update
                            // only for ranges above m_RangeThreshold, and a step landing back on
                            // m_PrevValue is skipped so the value does not flip between two
                            // numbers.
                            if (!m_MouseLeftClickOldState || (m_Value + minDelta != m_PrevValue && range > m_RangeThreshold))
                            {
                                m_PrevValue = m_Value;
                                // Example: value 50, range 100, mouse over 80: delta 30 is at
                                // least 1, so the value becomes 51, then 52 on the next held
                                // Update.
                                if (delta >= sliderBarDelta)
                                {
                                    m_Value += (int)minDelta;
                                }
                                else
                                {
                                    m_Value = (int)val;
                                }
                                ExecuteValueChangedListeners();
                            }
                        }
                    }
                }

                ExecuteMousePressedListeners();
                m_MouseLeftClickOldState = true;
            }
            else
            {
                m_MouseLeftClickOldState = false;
                m_SelectorFreeMovement = false;
            }
        }
        public override void Draw(GraphicsDevice graphics, SpriteBatch spriteBatch)           // Drawing functionality
        {
            if (m_IsVisible)
            {
                int imageIndex = 0;
                // The highlighted knob is the second sprite frame, 10 pixels to the right.
                if (m_Highlighted)
                {
                    imageIndex = SLIDERBAR_SELECTOR_WIDTH;
                }

                m_SelectorImageRect.X = imageIndex;

                // Keep width the same
                m_BarDrawArea.Width = m_Width;

                Vector2 mouseLoc = UWB_UI_Mouse.Position;
                // During a drag the stored grab offset is reused so the knob keeps its place
                // relative to the mouse.
                int selectorDeltaX = m_SelectorFreeMovement ? m_PrevDelta : (int)(mouseLoc.X - m_SelectorDrawArea.X - m_SelectorDrawArea.Width / 2f);
                Point mousePoint = new Point((int)UWB_UI_Mouse.Position.X, (int)UWB_UI_Mouse.Position.Y);
                // Dragging needs the slider enabled, the button held inside the bounds, the mouse
                // within half a knob width of the knob center, and the value strictly between the
                // ends; at either end the knob snaps to its value spot.
                if (!m_Disabled && UWB_UI_Mouse.LeftMouseButtonDown &&
                    m_Bounds.Contains(mousePoint) &&
                    Math.Abs(selectorDeltaX) <= m_SelectorDrawArea.Width / 2 &&
                    m_Value > m_MinValue && m_Value < m_MaxValue)
                {
                    // Mouse X minus half the knob width minus the grab offset keeps the knob
                    // center at the offset from the mouse.
                    m_SelectorDrawArea.X = (int)(mouseLoc.X - SLIDERBAR_SELECTOR_WIDTH / 2 - selectorDeltaX);
                    m_PrevDelta = selectorDeltaX;
                    m_SelectorFreeMovement = true;
                }
                else
                {
                    // Centers the knob on the value's spot: value 50 of 0 to 100 on a bar at X 200
                    // with width 100 gives 50 + 200 - 5 = 245. Equal bounds center it on the bar.
                    m_SelectorDrawArea.X =
                       m_MinValue != m_MaxValue ? Convert.ToInt32((m_Value - m_MinValue) / (float)(m_MaxValue - m_MinValue) * m_Width + m_BarDrawArea.X - SLIDERBAR_SELECTOR_WIDTH / 2) :
                        Convert.ToInt32(m_BarDrawArea.X + m_Width / 2 - SLIDERBAR_SELECTOR_WIDTH / 2);
                }

                spriteBatch.Draw(BAR_IMAGE, m_BarDrawArea, m_BarImageRect, m_TintColor);

                spriteBatch.Draw(SELECTOR_IMAGE, m_SelectorDrawArea, m_SelectorImageRect, m_TintColor);
            }
            ExecuteDrawListeners();
        }

        /// <summary>
        /// Reading returns the effective state, which stays true while min equals max whatever was
        /// set.
        /// </summary>
        public bool Disable
        {
            get { return m_Disabled; }
            set
            {
                m_DisabledByCaller = value;
                if (m_MinValue == m_MaxValue)
                {
                    m_Disabled = true;
                }
                else
                {
                    m_Disabled = value;
                }
            }
        }
    }
}
