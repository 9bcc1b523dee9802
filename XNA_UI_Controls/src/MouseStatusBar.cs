/*
 * Builds a translucent azure strip, 250 by 23 pixels, that shows the mouse position and the
 * left-button state in small-font labels. The constructor lays out two static captions and two
 * live labels, attaches MousePosLabelListener and MouseButtonLabelListener to this container, and
 * finally adds the bar to the given container under the name "Status Bar". Only the listeners
 * change the text after construction.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using OBLERO;
using UWB_XNALib;

namespace XNA_UI_Controls
{
    public class MouseStatusBar : UWB_UI_Container
    {
        public const int margin = 5;
        public const int height = 23;
        public const int width = 250;

        /// <summary>
        /// Uses the GUI's base container as the container that receives the bar.
        /// </summary>
        public MouseStatusBar( Point upperRight, UWB_UI_GUI gui )
            :this( upperRight, gui.GetBaseContainer() )
        {   
        }

        public MouseStatusBar( Point upperRight, UWB_UI_Container container )
            :base( upperRight.X, upperRight.Y, width, height, new Color( new Vector4( Color.Azure.ToVector3(), 0.8f ) ) )
        {
            AddItem( new UWB_UI_Item( "Status", new UWB_UI_Label( "Status:", new Vector2( margin, margin ), this,
                                        UWB_UI_GUI.SmallFont ) ) );
            AddItem( new UWB_UI_Item( "MouseLabel", new UWB_UI_Label( "Mouse:", new Vector2( margin + 40, margin ),
                                        this, UWB_UI_GUI.SmallFont ) ) );
            // The start text uses the same "0" format as MousePosLabelListener, so the label
            // already matches before the first mouse move; e.g. (123.6, 40.2) shows "124 40".
            UWB_UI_Label mousePos = new UWB_UI_Label( UWB_UI_Mouse.Position.X.ToString( "0" ) + ' ' +
                UWB_UI_Mouse.Position.Y.ToString( "0" ),  new Vector2( margin + 80, margin ), this, UWB_UI_GUI.SmallFont );
                AddItem( "MousePosLabel", mousePos );

            AddItem( "LMBLabel", new UWB_UI_Label( "LMB:",new Vector2( margin + 150, margin ), this,
                                        UWB_UI_GUI.SmallFont ) );
            // Starts empty; MouseButtonLabelListener writes "Down", "Drag" or "" into it later.
            UWB_UI_Label mouseButtonState = new UWB_UI_Label( "", new Vector2( margin + 180, margin ), this,
                                        UWB_UI_GUI.SmallFont );
            AddItem( new UWB_UI_Item( "ButtonAStateLabel", mouseButtonState ) );

            AddListener( new MousePosLabelListener( mousePos ) );
            AddListener( new MouseButtonLabelListener( mouseButtonState ) );

            // Registration comes last, after all items and listeners are attached.
            container.AddItem( new UWB_UI_Item( "Status Bar", this ) );
        }
    }//end MouseStatusBar
}//end namespace
