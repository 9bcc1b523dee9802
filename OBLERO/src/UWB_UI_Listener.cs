namespace OBLERO
{
    /// <summary>
    /// Every hook returns false by default, meaning not handled. Subclasses override only the
    /// events they care about.
    /// </summary>
    public abstract class UWB_UI_Listener
    {
        /// <summary>
        /// Mouse is over element
        /// </summary>
        public virtual bool MouseOver(UWB_UI_Element obj)
        {
            return false;
        }

        public virtual bool MouseMoved(UWB_UI_Element obj)
        {
            return false;
        }

        public virtual bool MousePressed(UWB_UI_Element obj)
        {
            return false;
        }

        public virtual bool MouseDragged(UWB_UI_Element obj)
        {
            return false;
        }

        public virtual bool MouseReleased(UWB_UI_Element obj)
        {
            return false;
        }

        public virtual bool ValueChanged(UWB_UI_Element obj)
        {
            return false;
        }

        public virtual bool CheckedChange(UWB_UI_Element obj)
        {
            return false;
        }

        public virtual bool Update(UWB_UI_Element obj)
        {
            return false;
        }

        public virtual bool Draw(UWB_UI_Element obj)
        {
            return false;
        }
    }
}
