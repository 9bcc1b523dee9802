using Microsoft.Xna.Framework;

using UWB_XNALib;

namespace XNA_UI_Controls
{
    /*
     * Convenience class for XNA_UI to register a listener that checks mouse events
     * within the bounds of the viewport
     * */
    public abstract class ViewportHandler : IViewportHandler
    {
        public ViewportHandler( Rectangle deviceBounds, Rectangle worldBounds, XNA_UI_GUI gui )
            :base( deviceBounds, worldBounds )
        {
            Initialize( gui );
        }

        private void Initialize( XNA_UI_GUI gui )
        {
            // Each instance registers a listener for itself on the GUI's viewport container, so
            // gui must not be null.
            gui.ViewportHandlerContainer.AddListener( new ViewportHandlerListener( this ) );
        }
    }//end ViewportHandler
}//end namespace XNA_UI_Controls
