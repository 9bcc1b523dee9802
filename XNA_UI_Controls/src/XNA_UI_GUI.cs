/*
 * Extends the base GUI with a second, transparent container that covers the same rectangle as the
 * base container. ViewportHandler attaches its ViewportHandlerListener to this container. Every
 * mouse override first offers the event to the base GUI and passes it to this container only when
 * the base returns false. As a result, UI controls that accept an event keep it away from the
 * viewport.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

using OBLERO;
using UWB_XNALib;


namespace XNA_UI_Controls
{
    /*
     * UWB_UI_GUI derivative to initialize a ViewportHandlerContainer that serves no other function other
     * than allow for checking of mouse events within the viewport
     * */
    public class XNA_UI_GUI : UWB_UI_GUI
    {
        /// <summary>
        /// Created in the constructor and never replaced. It holds no items of its own in this
        /// class and serves as a target for viewport listeners.
        /// </summary>
        private XNA_UI_Container m_ViewportHandlerContainer;

        public XNA_UI_GUI( Game game )
            : base( game )
        {
            // The base container has to exist by this point, because its position and size are
            // copied into the new container.
            m_ViewportHandlerContainer = new XNA_UI_Container( m_BaseContainer.X,
                m_BaseContainer.Y,
                m_BaseContainer.Width,
                m_BaseContainer.Height,
                Color.Transparent );

        }

        public XNA_UI_Container ViewportHandlerContainer
        {
            get { return m_ViewportHandlerContainer; }
        }

        protected override bool LeftMouseButtonDown( Point mousePos )
        {
            // || short-circuits, so the viewport container is not called when the base GUI handled
            // the press. All overrides below follow the same order.
            return base.LeftMouseButtonDown( mousePos ) || m_ViewportHandlerContainer.LeftMouseButtonDown( mousePos );
        }

        protected override bool LeftMouseButtonDrag( Point mousePos )
        {
            return base.LeftMouseButtonDrag( mousePos ) || m_ViewportHandlerContainer.LeftMouseButtonDrag( mousePos );
        }

        protected override bool LeftMouseButtonReleased( Point mousePos )
        {
            return base.LeftMouseButtonReleased( mousePos ) || m_ViewportHandlerContainer.LeftMouseButtonReleased( mousePos );
        }

        protected override bool RightMouseButtonDown( Point mousePos )
        {
            return base.RightMouseButtonDown( mousePos ) || m_ViewportHandlerContainer.RightMouseButtonDown( mousePos );
        }

        protected override bool RightMouseButtonDrag( Point mousePos )
        {
            return base.RightMouseButtonDrag( mousePos ) || m_ViewportHandlerContainer.RightMouseButtonDrag( mousePos );
        }

        protected override bool RightMouseButtonReleased( Point mousePos )
        {
            return base.RightMouseButtonReleased( mousePos ) || m_ViewportHandlerContainer.RightMouseButtonReleased( mousePos );
        }

        protected override bool MiddleMouseButtonDown( Point mousePos )
        {
            return base.MiddleMouseButtonDown( mousePos ) || m_ViewportHandlerContainer.MiddleMouseButtonDown( mousePos );
        }

        protected override bool MiddleMouseButtonDrag( Point mousePos )
        {
            return base.MiddleMouseButtonDrag( mousePos ) || m_ViewportHandlerContainer.MiddleMouseButtonDrag( mousePos );
        }

        protected override bool MiddleMouseButtonReleased( Point mousePos )
        {
            return base.MiddleMouseButtonReleased( mousePos ) || m_ViewportHandlerContainer.MiddleMouseButtonReleased( mousePos );
        }

        protected override bool MouseMoved( Point mousePos )
        {
            // Move events take the same path: if the base handles the move, the viewport container
            // is skipped.
            return base.MouseMoved( mousePos ) || m_ViewportHandlerContainer.MouseMoved( mousePos );
        }

    }//end XNA_UI_GUI
}//end namespace XNA_UI_Controls
