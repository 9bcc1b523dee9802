using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using OBLERO;

namespace XNA_UI_Controls{
    /// <summary>
    /// Contains GUI elements.  A mouse listener for all of the contained elements is automatically
    /// created by UWB_UI_Container. The XNA implemention of the mouse messages are not
    /// properly mapped into a virtual method hierarchy. Providing methods to access them is the way
    /// to support tables and containers using engine mouse button test methods... the private methods
    /// within UWB_UI_Container.
    /// </summary>
    public class XNA_UI_Container : UWB_UI_Container {
        /// <summary>
        /// Starts visible with background clearing off, whatever clearColor is passed; set
        /// ClearBackground afterwards to change that.
        /// </summary>
        public XNA_UI_Container(int x, int y, int width, int height, Color clearColor) :
            base(x, y, width, height, clearColor){
            this.IsVisible = true;
            this.ClearBackground = false;
        }
        /// <summary>
        /// These wrappers expose the base mouse tests at internal scope so tables and other
        /// containers in this assembly can call them directly. Each forwards the point and returns
        /// the base result unchanged, adding no hit testing of its own.
        /// </summary>
        internal bool LeftMouseButtonDrag(Point mousePosition) { return base.LeftMouseButtonDrag(mousePosition); }
        internal bool LeftMouseButtonDown(Point mousePosition) { return base.LeftMouseButtonDown(mousePosition); }
        internal bool LeftMouseButtonReleased(Point mousePosition) { return base.LeftMouseButtonReleased(mousePosition); }

        internal bool RightMouseButtonDrag(Point mousePosition) { return base.RightMouseButtonDrag(mousePosition); }
        internal bool RightMouseButtonDown(Point mousePosition) { return base.RightMouseButtonDown(mousePosition); }
        internal bool RightMouseButtonReleased(Point mousePosition) { return base.RightMouseButtonReleased(mousePosition); }

        internal bool MiddleMouseButtonDown(Point mousePosition) { return base.MiddleMouseButtonDown(mousePosition); }
        internal bool MiddleMouseButtonReleased(Point mousePosition) { return base.MiddleMouseButtonReleased(mousePosition); }
        internal bool MiddleMouseButtonDrag(Point mousePosition) { return base.MiddleMouseButtonDrag(mousePosition); }

        internal bool MouseMoved(Point mousePosition) { return base.MouseMoved(mousePosition); }
    }
}
