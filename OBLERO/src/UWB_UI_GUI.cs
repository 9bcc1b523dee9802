using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace OBLERO
{
	/// <summary>
	/// This class represents a simple API for wrapping your game with a set of 'Windows style' GUI controls.
	/// The GUI will hook into an existing gametime loop and provide event handlers that you can inspect
	/// for results from user input.
	/// </summary>
    public class UWB_UI_GUI
    {
		/// <summary>
        /// The XNA device object for graphics resources
        /// </summary>
        static private GraphicsDevice m_Graphics;

        /// <summary>
        /// The XNA object for drawing 2D pixels
        /// </summary>
        private SpriteBatch m_SpriteBatch;

        /// <summary>
        /// The XNA object that hold the contents of the backbuffer with rendering effects applied to it (needed to prevent transparency bleed-through)
        /// </summary>
        private ResolveTexture2D m_ResolveTexture;

        /// <summary>
		/// The base container in which all other GUI element are added to in order for the GUI to process.
		/// By default the container's background is transparent. If you wish to change this simply change
		/// the background color or create a container whose background is a non-transparent color.
		/// Furthermore, user written GUI objects should inherit UWB_UI_Element and add the element to 
		/// the base container.
		/// </summary>
        protected UWB_UI_Container m_BaseContainer;
        
        /// <summary>
		/// The game's custom mouse object that serves as a visual representation in the application.
		/// The application mouse is independent of the game's OS mouse/cursor.
		/// </summary>
        private UWB_UI_Mouse m_Mouse;

        /// <summary>
        /// Friendly method that provides a means of enabling and disabling XBox controller inputs to the GUI
        /// </summary>
        private UWB_Controller m_Controller;

		/// <summary>
		/// Track the last know left mouse button state.
		/// </summary>
        bool m_MouseLeftClickOldState;

		/// <summary>
		/// Track the last known right mouse button state.
		/// </summary>
        bool m_MouseRightClickOldState;

		/// <summary>
		/// Track the last known middle mouse button state.
		/// </summary>
        bool m_MouseMiddleClickOldState;

		/// <summary>
		/// Track the last know state of the XBox controller's Start button.
		/// </summary>
        bool m_StartOldState;
        
        /// <summary>
        /// One-shot change flag. NodeChangeUpdate sets it, and ActiveNodeChanged reads it and
        /// clears it.
        /// </summary>
        private bool m_nodeChanged;
        
        /// <summary>
        /// The fonts are static and shared by every GUI instance. Constructing another GUI reloads
        /// them, and that last load replaces the earlier fonts.
        /// </summary>
        private static SpriteFont m_smFont;
        private static SpriteFont m_lgFont;
        private static SpriteFont m_titleFont;

        /// <summary>
        /// Kept so the GUI stays tied to the game whose device and content it was built from.
        /// </summary>
        private Game m_Game;

        /// <summary>
        /// Initializes an instance of the GUI and set up various GUI member variables~
        /// </summary>
		/// <param name="game">The game's state.</param>
        public UWB_UI_GUI(Game game)
        {
        	// The game to which the GUI is wrapped around
        	m_Game = game;
        	
        	// The graphics controller from which to read pixels/colors from
            m_Graphics = game.GraphicsDevice;
            
            //The game's content manager for loading resources/partials from the file system
            ContentManager content = game.Content;

            // Starts with no pending change, so the first ActiveNodeChanged call returns false
            // unless NodeChangeUpdate runs first.
            m_nodeChanged = false;

            // Initializes all the GUI's preloaded assets that text and images use.
            UWB_UI_Label.InitializeImage(content);
            // Each control type keeps its images in static fields. A control drawn before this
            // constructor has run would draw with an unloaded texture.
            UWB_UI_CheckBox.InitializeImage(content);
            UWB_UI_RadioButton.InitializeImage(content);
            UWB_UI_TreeViewNode.InitializeImage(content);
            UWB_UI_SliderBar.InitializeImage(content);
            UWB_UI_Button.InitializeImage(content);

            // Load the game's font assets from the file system/content assets
            m_smFont    = content.Load<SpriteFont>(SMALL_FONT_LOC);
            // Until a GUI has been constructed, SmallFont and LargeFont return null. Controls that
            // take a font must be created after this point.
            m_lgFont    = content.Load<SpriteFont>(LARGE_FONT_LOC);
            m_titleFont = content.Load<SpriteFont>(CONTENT_TITLE_FONT_LOC);
            
            // Polling input controller states in the XBox controller is deferred to through the custom UWB_Controller object
            m_Controller = new UWB_Controller(PlayerIndex.One);
            
            // Needed in order to blitt the GUI'S graphics assets on top of the previous flushed content to the back buffer
            m_SpriteBatch = new SpriteBatch(m_Graphics);

            // Initialize the base container to occupy the entire surface area of the game's viewport, transparent background
            m_BaseContainer = new UWB_UI_Container(m_Graphics.Viewport.X, m_Graphics.Viewport.Y, m_Graphics.Viewport.Width, m_Graphics.Viewport.Height, Color.Transparent);

            // Make sure the container's background is always transparent
            m_BaseContainer.ClearBackground = false;

            // Set up the GUI's custom mouse object
            m_Mouse = new UWB_UI_Mouse();
            // The mouse is set up through a static call bound to the base container. Its button
            // and position state is static, so every GUI instance shares one cursor.
            UWB_UI_Mouse.Init(m_BaseContainer, content);

            // Serves as a texture copy object between frames to store the composited graphic intermediate state 
            m_ResolveTexture = new ResolveTexture2D(m_Graphics, m_Graphics.Viewport.Width, m_Graphics.Viewport.Height, 1, SurfaceFormat.Color);
            
            // Initialize the mouse states to default values
        	m_MouseLeftClickOldState = false;
        	// These start as released, so a button already held on the first Update counts as a
        	// fresh press, not a drag. m_StartOldState gets the same false default from its field
        	// type.
        	m_MouseRightClickOldState = false;
        	m_MouseMiddleClickOldState = false;
        }
        
        /// <summary>
        /// True if the base container is to be seen on the viewport
        /// </summary>
        public bool IsVisible
        {
        	// Update and Draw both check this flag. While it is false, mouse events, element
        	// updates and element drawing are all skipped.
        	get{ return m_BaseContainer.IsVisible; }
        	set{ m_BaseContainer.IsVisible = value; }
        }
        
        /// <summary>
        /// Get the base container.
        /// </summary>
        /// <returns>A UWB_UI_Container representing the gui base.</returns>
        public UWB_UI_Container GetBaseContainer()
        {
        	return m_BaseContainer;
        }
        
        /// <summary>
        /// Add a child element to the game's GUI object that belongs to the base container.
        /// </summary>
        /// <param name="item">The child element to be added.</param>
        public void AddItem(UWB_UI_Item item)
        {
        	m_BaseContainer.AddItem(item);
        }
        
        /// <summary>
        /// Add a child element to the game's GUI object that belongs to the base container, where the element has a special indentifier
        /// </summary>
        /// <param name="name">The unique identifier for the child element to be added.</param>
        /// <param name="item">The child element to be added.</param>
        public void AddItem(string name, UWB_UI_Element item)
        {
        	// Wraps the element with its name so that GetItem can later find it by that name.
        	m_BaseContainer.AddItem(new UWB_UI_Item(name, item));
        }
        
        /// <summary>
        /// Get a reference to a child within the base container, where the element's unique identifier is known
        /// </summary>
        /// <param name="name">The unique identifier of the child container being requested.</param>
		/// <returns>A <see cref="UWB_UI_Element"/></returns>
        public UWB_UI_Element GetItem(string name)
        {
        	// The lookup is done entirely by the base container.
        	return m_BaseContainer.GetItem(name);
        }
        
        /// <summary>
        /// Updates the state of the GUI controller/mouse and any pending logic associated with any element on the GUI. Usually called in the update loop.
        /// Things like checkbox updates, mouse interactions, etc. are handled here.
        /// </summary>
        /// <param name="gameTime">The state of the game's speed and play state.</param>
        public void Update(GameTime gameTime)
        {
            // Update the state of the XBox controller input
            m_Controller.UpdateGamePadState();

            KeyboardState kbState = Keyboard.GetState();
            
            // if the GUI's base container is visible then we allow the user to 
            // interact with the game mouse
            if(m_BaseContainer.IsVisible)
            {
                #region XBox Controller Interaction

                // For development, the mouse buttons are mapped to A,B & Y
                UWB_UI_Mouse.LeftMouseButtonDown  = (m_Controller.Buttons.A == ButtonState.Pressed);
                // The mouse button states come only from controller buttons A, B and Y. They are
                // overwritten here every frame that the GUI is visible.
                UWB_UI_Mouse.RightMouseButtonDown = (m_Controller.Buttons.B == ButtonState.Pressed);
                UWB_UI_Mouse.MiddleMouseButtonDown = (m_Controller.Buttons.Y == ButtonState.Pressed);

                // The joy stick on the controller serves as the means of changing the mouse position
                UWB_UI_Mouse.MoveMousePosition(m_Controller.ThumbSticks.Left * new Vector2(1.0f, -1.0f));

                // Cache the newly updated mouse position
                Point mousePosition = new Point((int)(UWB_UI_Mouse.Position.X), (int)(UWB_UI_Mouse.Position.Y));

                #endregion

                // Handle event changes to any of the mouse input controls
                if(UWB_UI_Mouse.HasMouseMoved == true) { MouseMoved(mousePosition); }

                // Handle left click mouse events accounting for the previous control state
                if(UWB_UI_Mouse.LeftMouseButtonDown == true)
                {
                    // Edge detection against last frame's state. Press fires only on the
                    // up-to-down change, drag only while held and moved, and release only on the
                    // down-to-up change. Within one frame a press and a drag never both fire.
                    if(m_MouseLeftClickOldState == false)
                    {
                        // Press goes to the container without changing the selection. Selection
                        // changes only on release.
                        LeftMouseButtonDown(mousePosition);
                    }
                    else if(UWB_UI_Mouse.HasMouseMoved == true)
                    {
                        // A held button with no movement produces no drag event that frame.
                        LeftMouseButtonDrag(mousePosition);
                    }
                }
                else if(m_MouseLeftClickOldState == true)
                {
                    // Release runs once, on the first frame the button is up after being down.
                    LeftMouseButtonReleased(mousePosition);
                }

                // Handle right click mouse events accounting for the previous control state
                if(UWB_UI_Mouse.RightMouseButtonDown == true)
                {
                    // Same press, drag and release rule as the left button, tracked in its own old
                    // state.
                    if(m_MouseRightClickOldState == false)
                    {
                        RightMouseButtonDown(mousePosition);
                    }
                    else if (UWB_UI_Mouse.HasMouseMoved == true)
                    {
                        RightMouseButtonDrag(mousePosition);
                    }
                }
                else if(m_MouseRightClickOldState == true)
                {
                    RightMouseButtonReleased(mousePosition);
                }

                // Handle middle click mouse events accounting for the previous control state
                if(UWB_UI_Mouse.MiddleMouseButtonDown == true)
                {
                    // Same press, drag and release rule as the left button, tracked in its own old
                    // state.
                    if (m_MouseMiddleClickOldState == false)
                    {
                        MiddleMouseButtonDown(mousePosition);
                    }
                    else if (UWB_UI_Mouse.HasMouseMoved == true)
                    {
                        MiddleMouseButtonDrag(mousePosition);
                    }
                }
                else if(m_MouseMiddleClickOldState == true) 
				{ 
					// The release handler selects the element under the cursor before forwarding
					// the event.
					MiddleMouseButtonReleased(mousePosition); 
				}

                // The base container's update handles the animation state updates for most of the
                // various GUI subelements that require logic. 
                m_BaseContainer.Update(gameTime);
            }
            
            // Handle the Xbox controller 'start' button for enable/disabling the GUI
            if (m_Controller.Buttons.Start != ButtonState.Pressed &&
                m_StartOldState == true)
            {
                // The toggle fires when Start goes from pressed to released, so holding Start
                // toggles only once. This check sits outside the visibility test, so Start can
                // also bring a hidden GUI back.
                m_BaseContainer.IsVisible = !m_BaseContainer.IsVisible;
            }
            
            // Prepare for the next set of controller states
            UWB_UI_Mouse.HasMouseMoved  = false;
            // These states are stored after the handlers run, so next frame compares against this
            // frame. Clearing HasMouseMoved means each move is reported in one frame only.
            m_MouseLeftClickOldState    = UWB_UI_Mouse.LeftMouseButtonDown;
            m_MouseRightClickOldState   = UWB_UI_Mouse.RightMouseButtonDown;
            m_MouseMiddleClickOldState  = UWB_UI_Mouse.MiddleMouseButtonDown;
            // Saved for the release test on Start next frame.
            m_StartOldState             = m_Controller.Buttons.Start == ButtonState.Pressed;
        }
      
        /// <summary>
        /// Derived classes can override this method to handle middle mouse button down events.
        /// </summary>
        /// <param name="mousePos">The last known mouse viewport position<</param>
        /// <returns>True on a specialized gui event being handled.</returns>
        protected virtual bool MiddleMouseButtonDown(Point mousePos)
        {
            // Update ignores the return value of every handler. It only tells overriding
            // subclasses whether the container handled the event.
            return m_BaseContainer.MiddleMouseButtonDown(mousePos);
        }
        
        /// <summary>
        /// Derived classes can override this method to handle middle mouse button release events.
        /// </summary>
        /// <param name="mousePos">The last known mouse viewport position<</param>
        /// <returns>True on a specialized gui event being handled.</returns>
        protected virtual bool MiddleMouseButtonReleased(Point mousePos)
        {
            // The selection is set from the release position before the container sees the
            // release, so release handlers see the new selection.
            m_BaseContainer.SetSelected(mousePos);
            return m_BaseContainer.MiddleMouseButtonReleased(mousePos);
        }

        /// <summary>
        /// Derived classes can override this method to handle middle mouse button click and cursor drag events.
        /// </summary>
        /// <param name="mousePos">The last known mouse viewport position<</param>
        /// <returns>True on a specialized gui event being handled.</returns>
        protected virtual bool MiddleMouseButtonDrag(Point mousePos)
        {
            return m_BaseContainer.MiddleMouseButtonDrag(mousePos);
        }
        

        /// <summary>
        /// Derived classes can override this method to handle left mouse button release events.
        /// </summary>
        /// <param name="mousePos">The last known mouse viewport position<</param>
        /// <returns>True on a specialized gui event being handled.</returns>
        protected virtual bool LeftMouseButtonReleased(Point mousePos)
        {
            // The selection is set from the release position before the container sees the
            // release, so release handlers see the new selection.
            m_BaseContainer.SetSelected(mousePos);
            return m_BaseContainer.LeftMouseButtonReleased(mousePos);
        }

        /// <summary>
        /// Derived classes can override this method to handle left mouse button click and cursor drag events.
        /// </summary>
        /// <param name="mousePos">The last known mouse viewport position<</param>
        /// <returns>True on a specialized gui event being handled.</returns>
        protected virtual bool LeftMouseButtonDrag(Point mousePos)
        {
            return m_BaseContainer.LeftMouseButtonDrag(mousePos);
        }        

        /// <summary>
        /// Derived classes can override this method to handle left mouse button down events.
        /// </summary>
        /// <param name="mousePos">The last known mouse viewport position<</param>
        /// <returns>True on a specialized gui event being handled.</returns>
        protected virtual bool LeftMouseButtonDown(Point mousePos)
        {
            return m_BaseContainer.LeftMouseButtonDown(mousePos);
        }

        /// <summary>
        /// Derived classes can override this method to handle right mouse button release events.
        /// </summary>
        /// <param name="mousePos">The last known mouse viewport position<</param>
        /// <returns>True on a specialized gui event being handled.</returns>
        protected virtual bool RightMouseButtonReleased(Point mousePos)
        {
            // The selection is set from the release position before the container sees the
            // release, so release handlers see the new selection.
            m_BaseContainer.SetSelected(mousePos);
            return m_BaseContainer.RightMouseButtonReleased(mousePos);
        }

        /// <summary>
        /// Derived classes can override this method to handle right mouse button click and cursor drag events.
        /// </summary>
        /// <param name="mousePos">The last known mouse viewport position<</param>
        /// <returns>True on a specialized gui event being handled.</returns>
        protected virtual bool RightMouseButtonDrag(Point mousePos)
        {
            return m_BaseContainer.RightMouseButtonDrag(mousePos);
        }

        /// <summary>
        /// Derived classes can override this method to handle right mouse button down events.
        /// </summary>
        /// <param name="mousePos">The last known mouse viewport position<</param>
        /// <returns>True on a specialized gui event being handled.</returns>
        protected virtual bool RightMouseButtonDown(Point mousePos)
        {
            return m_BaseContainer.RightMouseButtonDown(mousePos);
        }

        /// <summary>
        /// Derived classes can override this method to handle mouse cursor motion events.
        /// </summary>
        /// <param name="mousePos">The last known mouse viewport position<</param>
        /// <returns>True on a specialized gui event being handled.</returns>
		protected virtual bool MouseMoved(Point mousePos)
		{
			// The highlight is moved to the element under the cursor before the container handles
			// the move.
			m_BaseContainer.SetHighlighted(mousePos);
    		return m_BaseContainer.MouseMoved(mousePos);
        }
        
        /// <summary>
        /// This method executes the GUI to blitt/composite elements to the current game back buffer
        /// </summary>
        public void Draw()
        {
            // Save the current viewport pixels as a temporary texture to prevent 
            // sprite transparent backgrounds from 'bleeding' through custom elements
            m_Graphics.ResolveBackBuffer(m_ResolveTexture);
            
            // Begin the blitting/drawing operations to the back buffer
            m_SpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            
            // Draw the previous back buffer content to the new back buffer
            m_SpriteBatch.Draw(m_ResolveTexture, Vector2.Zero, Color.White);

            // Only draw the GUI if it's enabled
            if(m_BaseContainer.IsVisible)
            {
                // Draws the child elements of the GUI
                m_BaseContainer.Draw(m_Graphics, m_SpriteBatch);

                // Draw the custom mouse object
                m_Mouse.Draw(null, m_SpriteBatch);
            }
            
            // Blit the GUI colors/pixels and the previous back buffer to the current viewport
            m_SpriteBatch.End();

        }
        
        /// <summary>
        /// The GUI's cursor, usually the mouse arrow icon pointer image...
        /// </summary>
        public UWB_UI_Mouse Mouse
        {
        	get{ return m_Mouse; }
        }
        
        /// <summary>
        /// Null until a GUI has been constructed. After that it is the font loaded by the most
        /// recently constructed GUI.
        /// </summary>
        public static SpriteFont SmallFont
        {
        	get{ return m_smFont; }
        }
        
        public static SpriteFont LargeFont
        {
        	get{ return m_lgFont; }
        }
        
        /// <summary>
        /// This is the device of the most recently constructed GUI. Other classes use it without
        /// needing a GUI reference.
        /// </summary>
        internal static GraphicsDevice Graphics
        {
        	get{ return m_Graphics; }
        }
        
        /// <summary>
        /// Calling this more than once before a check still gives just one true result from
        /// ActiveNodeChanged.
        /// </summary>
        public void NodeChangeUpdate()
        {
        	m_nodeChanged = true;
        }
        
        /// <summary>
        /// Check to see if a node's state as changed since the last check.
        /// </summary>
        /// <returns>True if the node has changed since the last check.</returns>
        public bool ActiveNodeChanged()
        {
        	// Reading the flag clears it, so only the first caller after a change sees true. Later
        	// callers get false until NodeChangeUpdate runs again.
        	if(m_nodeChanged == true)
        	{
        		m_nodeChanged = false;
        		return true;
        	}
        	return false;
        }
        
        #region File Constants
        
        /// <summary>
        /// These asset names are resolved by the game's content manager. The leading "..\\" steps
        /// one folder above its root directory.
        /// </summary>
        private static readonly string SMALL_FONT_LOC = "..\\Font/Arial-8";
        private static readonly string LARGE_FONT_LOC = "..\\Font/Arial-14";
        private static readonly string CONTENT_TITLE_FONT_LOC = "..\\Font/ComicSans-14";
        
        #endregion
    }
}
