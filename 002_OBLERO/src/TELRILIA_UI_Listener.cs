namespace OBLERO
{
    public abstract class TELRILIA_UI_Listener
    {
        /// <summary>
        /// Mouse is over element
        /// </summary>
        public virtual bool MouseOver(TELRILIA_UI_Element obj)
        {
            return false;
        }

        public virtual bool MouseMoved(TELRILIA_UI_Element obj)
        {
            return false;
        }

        public virtual bool MousePressed(TELRILIA_UI_Element obj)
        {
            return false;
        }

        public virtual bool MouseDragged(TELRILIA_UI_Element obj)
        {
            return false;
        }

        public virtual bool MouseReleased(TELRILIA_UI_Element obj)
        {
            return false;
        }

        public virtual bool ValueChanged(TELRILIA_UI_Element obj)
        {
            return false;
        }

        public virtual bool CheckedChange(TELRILIA_UI_Element obj)
        {
            return false;
        }

        public virtual bool Update(TELRILIA_UI_Element obj)
        {
            return false;
        }

        public virtual bool Draw(TELRILIA_UI_Element obj)
        {
            return false;
        }
    }
}
