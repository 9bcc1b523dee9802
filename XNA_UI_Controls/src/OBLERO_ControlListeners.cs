/*
 * Defines listeners that the UI framework calls back on mouse, value, checkbox and update events,
 * each bound at construction to the label or control it changes. Mouse listeners read the shared
 * static UWB_UI_Mouse state for position and buttons. Slider and checkbox listeners turn UI values
 * into edits on the node or primitive that an XformInfoControl or PrimitiveControl currently
 * exposes, and ValueChanged on checkboxes pulls that state back into the UI. Most handlers return
 * false; ViewportHandlerListener returns true when it forwards an event and UI_ElementListener
 * returns its hit test.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using OBLERO;
using UWB_XNALib;

namespace XNA_UI_Controls
{
    /*
     * Base Listener to check that mouse events are happening inside the control
     * I.E. only do things that happen when you are actually interacting with the control
     * not background
     * */
    public class UI_ElementListener : UWB_UI_Listener
    {
        /// <summary>
        /// All four mouse overrides return the same hit test, so each event reports whether the
        /// pointer lies over obj.
        /// </summary>
        public override bool MousePressed( OBLERO.UWB_UI_Element obj )
        {
            return InBounds( obj );
        }

        public override bool MouseMoved( OBLERO.UWB_UI_Element obj )
        {
            return InBounds( obj );
        }

        public override bool MouseReleased( OBLERO.UWB_UI_Element obj )
        {
            return InBounds( obj );
        }

        public override bool MouseDragged( OBLERO.UWB_UI_Element obj )
        {
            return InBounds( obj );
        }

        protected bool InBounds( OBLERO.UWB_UI_Element obj )
        {
            // The float mouse position is truncated to int before the test, e.g. (10.7, 3.9)
            // becomes (10, 3). XNA's Rectangle.Contains includes the left and top edges but
            // excludes the right and bottom ones.
            return obj.GetBounds().Contains( new Point( (int)UWB_UI_Mouse.Position.X, (int)UWB_UI_Mouse.Position.Y ) );

        }
    }//end UI_ElementListener

    /*
    * listener for the XForm Slider Bars
    * this listener updates the value of translate upon new value reading
    */
    public class XformInfoControlListener : UWB_UI_Listener
    {
        /// <summary>
        /// Selects the vector component this slider drives: "X", "Y" or "Z".
        /// </summary>
        private string m_Type;
        private XformInfoControl m_XformInfoControl;

        public XformInfoControlListener( string type, XformInfoControl xFormControl )
            : base()
        {
            m_Type = type;
            m_XformInfoControl = xFormControl;
        }

        /// <summary>
        /// The type checks use exact GetType equality, so subclasses of the slider or radio-button
        /// set fall through both branches.
        /// </summary>
        public override bool ValueChanged( OBLERO.UWB_UI_Element obj )
        {
            if( obj.GetType() == typeof( UWB_UI_SliderBar ) )
            {
                // Vector3 is a struct, so the component is set on a local copy and then assigned
                // back through the property. Editing the property's result in place would be lost.
                Vector3 currValue = CurrentXFormValues;
                // Slider values are scaled down by ten, e.g. Value 25 on an "X" listener sets X to
                // 2.5. TransformSliderBarLabelListener uses the same scale.
                RetreiveSliderValue( ref currValue, ( (UWB_UI_SliderBar)(obj) ).Value / 10.0f );
                CurrentXFormValues = currValue;
            }
            else if( obj.GetType() == typeof( UWB_UI_RadioButtonSet ) )
            {
                //update ranges of control
                RadioButtonChanged();
            }

            // Returns false whichever branch ran.
            return false;
        }

        /// <summary>
        /// An unrecognised m_Type leaves the vector unchanged, but the caller still writes it back.
        /// </summary>
        private void RetreiveSliderValue( ref Vector3 xformValues, float newValue )
        {
            switch( m_Type )
            {
                case "X" : xformValues.X = newValue; break;
                case "Y" : xformValues.Y = newValue; break;
                case "Z" : xformValues.Z = newValue; break;
                default: break;
            }
        }

        private void RadioButtonChanged()
        {
            // Ranges are refreshed before values are pushed back into the sliders, so the values
            // are written against the new ranges.
            m_XformInfoControl.UpdateSliderRanges();
            m_XformInfoControl.UpdateControlValues();

        }

        /// <summary>
        /// Both getting and setting go through to the XformInfoControl. This listener keeps no copy
        /// of the transform.
        /// </summary>
        private Vector3 CurrentXFormValues
        {
            get
            {
                return m_XformInfoControl.CurrentXFormValues;
            }

            set
            {
                m_XformInfoControl.CurrentXFormValues = value;
            }
        }

    }//end XformInfoControlListener

    /*
     * Checkbox Listener for toggling various display options
     * of the current primitive or scene node
     * */
    public class XNACheckBoxListener : UWB_UI_Listener
    {
        private string m_Type;
        private XformInfoControl m_XformInfoControl;
        /// <summary>
        /// Only one of these two controls is set, depending on which public constructor was used;
        /// the other stays null.
        /// </summary>
        private PrimitiveControl m_PrimitiveControl;

        public XNACheckBoxListener( string type, XformInfoControl xFormInfoControl )
            :this( type, xFormInfoControl, null )
        {

        }

        public XNACheckBoxListener( string type, PrimitiveControl primitiveControl )
            :this( type, null, primitiveControl )
        {
        }

        /// <summary>
        /// Both public constructors forward here, passing null for the control they do not take.
        /// </summary>
        private XNACheckBoxListener( string type, XformInfoControl xFormInfoControl, PrimitiveControl primitiveControl )
            :base()
        {
            m_Type = type;
            m_XformInfoControl = xFormInfoControl;
            m_PrimitiveControl = primitiveControl;
        }

        /// <summary>
        /// Pushes the checkbox state into the primitive or node. The cases in ValueChanged mirror
        /// these in the opposite direction.
        /// </summary>
        public override bool CheckedChange( OBLERO.UWB_UI_Element obj )
        {
            // The early exit applies only to listeners built with a PrimitiveControl whose current
            // selection has no primitive.
            if( m_PrimitiveControl != null && CurrentPrimitive == null )
                return false;//a node without a primitive
            switch( m_Type )
            {
                case "Visibility":
                    CurrentPrimitive.setVisible( ( (UWB_UI_CheckBox)obj ).IsSelected );
                    break;
                case "Shading":
                    // Checked means FLAT_SHADE and unchecked means UNLIT.
                    CurrentPrimitive.setShadeMode( ( (UWB_UI_CheckBox)obj ).IsSelected ? eShadeMode.FLAT_SHADE : eShadeMode.UNLIT );
                    break;
                case "Blending":
                    break;
                case "Draw Bounding Box":
                    CurrentPrimitive.setDrawBoundingVolume( ( (UWB_UI_CheckBox)obj ).IsSelected );
                    break;
                case "Draw Bounding Sphere":
                    break;
                case "Wireframe":
                    // Checked means WIREFRAME and unchecked means SOLID.
                    CurrentPrimitive.setFillMode( ( (UWB_UI_CheckBox)obj ).IsSelected ? eFillMode.WIREFRAME : eFillMode.SOLID );
                    break;
                case "Texture":
                    break;
                case "Default Lighting":
                    break;
                case "Show Rotate Axis":
                    break;
                case "Show Pivot":
                    // CurrentNode is null unless the listener was built with an XformInfoControl,
                    // so the pivot is only touched in that case.
                    if( CurrentNode != null )
                        CurrentNode.setPivotVisible( ( (UWB_UI_CheckBox)obj ).IsSelected );
                    break;
                default: break;
            }

            return false;
        }

        /// <summary>
        /// Pulls the current primitive or node state back into the checkbox, for example after the
        /// selection changes.
        /// </summary>
        public override bool ValueChanged( OBLERO.UWB_UI_Element obj )
        {
            if( m_PrimitiveControl != null && CurrentPrimitive == null )
                return false;//a node without a primitive
            switch( m_Type )
            {
                case "Visibility":
                    ( (UWB_UI_CheckBox)obj ).IsSelected = CurrentPrimitive.isVisible();
                    break;
                // The box reads as checked only when the mode is exactly FLAT_SHADE, so any other
                // shade mode shows unchecked.
                case "Shading":
                    ( (UWB_UI_CheckBox)obj ).IsSelected = CurrentPrimitive.getShadeMode() == eShadeMode.FLAT_SHADE;
                    break;
                case "Blending":
                    break;
                case "Draw Bounding Box":
                    ( (UWB_UI_CheckBox)obj ).IsSelected = CurrentPrimitive.isDrawingBoundingVolume();
                    break;
                case "Draw Bounding Sphere":
                    break;
                case "Wireframe":
                    ( (UWB_UI_CheckBox)obj ).IsSelected = CurrentPrimitive.getFillMode() == eFillMode.WIREFRAME;
                    break;
                case "Texture":
                    break;
                case "Default Lighting":
                    break;
                case "Show Rotate Axis":
                    break;
                case "Show Pivot":
                    if( CurrentNode != null )
                        ( (UWB_UI_CheckBox)obj ).IsSelected = CurrentNode.isPivotVisible();
                    break;
                default: break;
            }

            return false;
        }

        /// <summary>
        /// Returns null when this listener was built with a PrimitiveControl instead.
        /// </summary>
        private UWB_XNALib.UWB_SceneNode CurrentNode
        {
            get
            {
                if( m_XformInfoControl != null )
                    return m_XformInfoControl.CurrentNode;
                else
                    return null;
            }
        }

        /// <summary>
        /// Returns null when this listener was built with an XformInfoControl instead.
        /// </summary>
        private UWB_XNALib.UWB_Primitive CurrentPrimitive
        {
            get
            {
                if( m_PrimitiveControl != null )
                    return m_PrimitiveControl.CurrentPrimitive;
                else
                    return null;
            }
        }
        
    }//end XNACheckBoxListener

    /*
     * Listener for the actual GUI to check for mouse actions ONLY within the ViewportHandler Bounds
     */
    public class ViewportHandlerListener : UWB_UI_Listener
    {
        ViewportHandler m_ViewportHandler;

        public ViewportHandlerListener( ViewportHandler handler )
        {
            m_ViewportHandler = handler;
        }

        /// <summary>
        /// Forwards events only while the handler is visible and the pointer is inside its Bounds,
        /// and reports true when it does.
        /// </summary>
        public override bool MousePressed( OBLERO.UWB_UI_Element obj )
        {
            Point mousePos;
            // The && short-circuits, so bounds are not tested while the handler is hidden.
            if( m_ViewportHandler.Visible && InBounds( out mousePos ) )
            {
                m_ViewportHandler.OnMouseButton( true, mousePos.X, mousePos.Y );
                return true;
            }
            return false;
        }

        public override bool MouseReleased( OBLERO.UWB_UI_Element obj )
        {
            Point mousePos;
            if( m_ViewportHandler.Visible && InBounds( out mousePos ) )
            {
                m_ViewportHandler.OnMouseButton( false, mousePos.X, mousePos.Y );
                return true;
            }
            return false;
        }

        public override bool MouseMoved( OBLERO.UWB_UI_Element obj )
        {
            Point mousePos;
            if( m_ViewportHandler.Visible && InBounds( out mousePos ) )
            {
                // The first argument is true when any of the left, middle or right buttons is
                // held.
                m_ViewportHandler.OnMouseMove(
                    UWB_UI_Mouse.LeftMouseButtonDown || UWB_UI_Mouse.MiddleMouseButtonDown || UWB_UI_Mouse.RightMouseButtonDown, mousePos.X, mousePos.Y );

                return true;
            }
            return false;
    }

        /// <summary>
        /// mousePos is always assigned, even when the point is outside the handler's Bounds.
        /// </summary>
        private bool InBounds( out Point mousePos )
        {
            mousePos = new Point( (int)UWB_UI_Mouse.Position.X, (int)UWB_UI_Mouse.Position.Y );
            return m_ViewportHandler.Bounds.Contains( mousePos );
        }
    }

    /*
     * Listener for the Mouse Position Label in the StatusBar
     * that changes text the value based on the position of the mouse
     * */
    public class MousePosLabelListener : UWB_UI_Listener
    {
        protected UWB_UI_Label m_Label;
        public MousePosLabelListener( UWB_UI_Label label )
            : base()
        {
            m_Label = label;
        }
        public override bool MouseMoved( OBLERO.UWB_UI_Element obj )
        {
            // The "0" format rounds each coordinate to a whole number, e.g. 99.5 shows as "100",
            // and a space separates the two values.
            m_Label.Text = UWB_UI_Mouse.Position.X.ToString( "0" ) + " " + UWB_UI_Mouse.Position.Y.ToString( "0" );
            return false;
        }

    }//end MousePosLabelListener

    /*
     * * Listener for the Echo Label in the StatusBar
     * that changes text the value any new message goes to the echo chamber
     * */
    public class EchoStatusBarLabelListener : UWB_UI_Listener
    {
        protected UWB_UI_Label m_Label;
        public EchoStatusBarLabelListener( UWB_UI_Label label )
            : base()
        {
            m_Label = label;
        }
        public override bool Update( OBLERO.UWB_UI_Element obj )
        {
            // Copies UWB_Utility.mEchoTextBox into the label on every Update call, so the label
            // mirrors it one frame at a time.
            m_Label.Text = UWB_Utility.mEchoTextBox;
            return false;
        }

    }//end EchoStatusBarLabelListener

    /*
    * listener for the Transform Slider Bars
    * this listener updates the label next to it to display the correct slider bar value
    */
    public class TransformSliderBarLabelListener : UWB_UI_Listener
    {
        private UWB_UI_Label m_Label;

        public TransformSliderBarLabelListener( UWB_UI_Label label )
        {
            m_Label = label;
        }

        public override bool ValueChanged( OBLERO.UWB_UI_Element obj )
        {
            // Shows the slider value divided by ten with one decimal, e.g. 37 gives "3.7",
            // matching the value XformInfoControlListener applies.
            m_Label.Text = ( ( (UWB_UI_SliderBar)( obj ) ).Value / 10.0f ).ToString( "0.0" );
            return false;
        }
    }//end TransformSliderBarLabelListener

    /*
     * Listener for the left mouse button in the StatusBar
     * that shows the state of the left mouse button
     * */
    public class MouseButtonLabelListener : UWB_UI_Listener
    {
        private UWB_UI_Label m_Label;
        public MouseButtonLabelListener( UWB_UI_Label label )
            :base()
        {
            m_Label = label;
        }

        /// <summary>
        /// Presses of only the right or middle button leave the text unchanged.
        /// </summary>
        public override bool MousePressed( OBLERO.UWB_UI_Element obj )
        {
            if( UWB_UI_Mouse.LeftMouseButtonDown )
                m_Label.Text = "Down";

            return false;
        }

        public override bool MouseDragged( OBLERO.UWB_UI_Element obj )
        {
            if( UWB_UI_Mouse.LeftMouseButtonDown )
                m_Label.Text = "Drag";

            return false;
        }

        public override bool MouseReleased( OBLERO.UWB_UI_Element obj )
        {
            // The text is cleared only when the left button is no longer down at release.
            if( !UWB_UI_Mouse.LeftMouseButtonDown )
                m_Label.Text = "";

            return false;
        }


    }//end MouseButtonLabelListener

    /*
    * listener for the Primitive Control sliders
    * to listen for new color and object change from SceneTreeControl
    */
    public class PrimitiveControlSliderBarLabelListener : UWB_UI_Listener
    {
        private UWB_UI_Label m_Label;

        public PrimitiveControlSliderBarLabelListener( UWB_UI_Label label )
        {
            m_Label = label;
        }

        public override bool ValueChanged( OBLERO.UWB_UI_Element obj )
        {
            // Shows the raw slider value as a whole number, with no scaling.
            m_Label.Text = ( (UWB_UI_SliderBar)obj ).Value.ToString( "0" );
            return false;
        }
    }//end PrimitiveControlSliderBarLabelListener

    /*
 * listener for the Primitive Control sliders
 * to listen for new color values and set them accordingly
 */
    public class PrimitiveControlListener : UWB_UI_Listener
    {
        private string m_SliderBarType;
        private PrimitiveControl m_Control;

        public PrimitiveControlListener( string type, PrimitiveControl primitiveControl )
            : base()
        {
            m_Control = primitiveControl;
            m_SliderBarType = type;
        }

        /// <summary>
        /// Two independent checks: slider changes edit the primitive's flat colour, and tree-view
        /// changes only refresh the control.
        /// </summary>
        public override bool ValueChanged( OBLERO.UWB_UI_Element obj )
        {
            //switch on which slider is being updated
            if ( ( obj.GetType() == typeof( UWB_UI_SliderBar ) ) && ( m_Control.CurrentPrimitive != null ) )
            {
                // Reads the current colour so that only one channel is replaced and the other
                // three are kept.
                Color color = m_Control.CurrentPrimitive.getFlatColor();
                int valueUpdate = ( (UWB_UI_SliderBar)obj ).Value;
                switch( m_SliderBarType )
                {
                    case "Red":
                        // The value is cast to byte. E.g. Red at 128 on (10, 20, 30, 255) gives
                        // (128, 20, 30, 255).
                        color = new Color( (byte)valueUpdate, color.G, color.B, color.A );
                        break;
                    case "Green":
                        color = new Color( color.R, (byte)valueUpdate, color.B, color.A );
                        break;
                    case "Blue":
                        color = new Color( color.R, color.G, (byte)valueUpdate, color.A );
                        break;
                    case "Alpha":
                        color = new Color( color.R, color.G, color.B, (byte)valueUpdate );
                        break;
                    // Refreshes the control, then the unchanged colour is written back below.
                    case "Primitive":
                        UpdateControlValues();
                        break;
                    // Unknown slider types return at once without setting any colour.
                    default:
                        return false;
                }

                // Runs for the four channel cases and for "Primitive".
                m_Control.CurrentPrimitive.setFlatColor( color );
            }
            if( obj.GetType() == typeof( UWB_UI_TreeView ) )
            {
                UpdateControlValues();
            }

            return false;
        }//end ValueChanged

        /// <summary>
        /// Delegates the refresh to the PrimitiveControl.
        /// </summary>
        private void UpdateControlValues()
        {
            m_Control.PrimitiveChangeUpdate();
        }//end UpdateControlValues

    }//end PrimitiveControlListener


}//end namespace XNA_UI_Controls
