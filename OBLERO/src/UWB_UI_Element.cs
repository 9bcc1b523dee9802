using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace OBLERO
{
    /// <summary>
    /// Base for all UI elements. It holds the bounds, the visibility flag and a list of listeners
    /// that the Execute methods dispatch to.
    /// </summary>
    public abstract class UWB_UI_Element
    {
        #region Data Members

        /// <summary>
        /// Dimensions of the UI element
        /// </summary>
        protected Rectangle m_Bounds = new Rectangle();

        /// <summary>
        /// Flag determines whether ui element is visible or not
        /// </summary>
        protected bool m_IsVisible = true;

        /// <summary>
        /// list of listeners
        /// </summary>
        protected List<UWB_UI_Listener> m_Listeners = new List<UWB_UI_Listener>();

        #endregion Data Members
        
        /// <summary>
        /// Function must be implemented for every UI Element
        /// </summary>
        /// <param name="graphics">graphics device</param>
        /// <param name="spriteBatch">sprite batch</param>
        public abstract void Draw(GraphicsDevice graphics, SpriteBatch spriteBatch);

        /// <summary>
        /// Get bounds of element
        /// </summary>
        /// <returns></returns>
        public virtual Rectangle GetBounds()
        {
            return m_Bounds;
        }

        /// <summary>
        /// Get/Set visibility of the element
        /// </summary>
        public virtual bool IsVisible
        {
            get { return m_IsVisible; }
            set { m_IsVisible = value; }
        }

        /// <summary>
        /// Retrieve registered listeners for this element
        /// </summary>
        /// <returns></returns>
        public virtual List<UWB_UI_Listener> GetListeners()
        {
            // This returns the live list, so changes made through it affect dispatch directly.
            return m_Listeners;
        }

        /// <summary>
        /// Clear all listeners
        /// </summary>
        public virtual void ClearListener()
        {
            m_Listeners.Clear();
        }

        /// <summary>
        /// Add a listener interface
        /// </summary>
        /// <param name="listener"></param>
        public virtual void AddListener(UWB_UI_Listener listener)
        {
            // Adding the same listener twice makes it receive each event twice.
            m_Listeners.Add(listener);
        }

        /// <summary>
        /// Remove a listener
        /// </summary>
        /// <param name="listener"></param>
        public virtual void RemoveListener(UWB_UI_Listener listener)
        {
            // Only the first matching entry is removed.
            m_Listeners.Remove(listener);
        }

        public virtual void SetSelected(Point mousePosition)
        {
        }

        public virtual void SetHighlighted(Point mousePosition)
        {
        }

        public virtual bool SetMousePressed()
        {
            return ExecuteMousePressedListeners();
        }

        public virtual bool SetMouseDragged()
        {
            return ExecuteMouseDraggedListeners();
        }

        public virtual bool SetMouseReleased()
        {
            return ExecuteMouseReleasedListeners();
        }

        public virtual bool SetMouseMoved()
        {
            return ExecuteMouseMovedListeners();
        }

        public virtual void Update(GameTime gameTime)
        {
            ExecuteUpdateListeners();
        }

        /// <summary>
        /// Mouse is over element
        /// </summary>
        protected virtual void ExecuteMouseOverListeners()
        {
            // Every listener is called, with no short-circuit. Adding or removing a listener
            // inside this callback, or inside the CheckedChange, Update or Draw callbacks, throws,
            // because the list is enumerated with foreach.
            foreach (UWB_UI_Listener listener in m_Listeners)
                listener.MouseOver(this);
        }
        /// <summary>
        /// Mouse has been presssed over element
        /// </summary>
        protected virtual bool ExecuteMousePressedListeners()
        {
            bool flag = false;
            UWB_UI_Listener listener = null;
            int i = 0;
            // Stops at the first listener that returns true and reports true. Later listeners do
            // not see the event. With no listeners the result is false.
            while (i < m_Listeners.Count && !flag)
            {
                listener = m_Listeners[i++];
                flag = listener.MousePressed(this);
            }
            return flag;
                
        }

        /// <summary>
        /// Value of element changed
        /// </summary>
        protected virtual bool ExecuteValueChangedListeners()
        {
            bool flag = false;
            UWB_UI_Listener listener = null;
            int i = 0;
            while (i < m_Listeners.Count && !flag)
            {
                listener = m_Listeners[i++];
                flag = listener.ValueChanged(this);
            }
            return flag;
        }

        /// <summary>
        /// Check has changes on the element
        /// </summary>
        protected virtual void ExecuteCheckedChangeListeners()
        {
            // All listeners are told about the change, and any result they return is ignored.
            foreach (UWB_UI_Listener listener in m_Listeners)
                listener.CheckedChange(this);
        }

        /// <summary>
        /// Execute all update listeners
        /// </summary>
        protected virtual void ExecuteUpdateListeners()
        {
            foreach (UWB_UI_Listener listener in m_Listeners)
                listener.Update(this);
        }

        /// <summary>
        /// Execute drawing listeners
        /// </summary>
        protected virtual void ExecuteDrawListeners()
        {
            foreach (UWB_UI_Listener listener in m_Listeners)
                listener.Draw(this);
        }

        protected virtual bool ExecuteMouseDraggedListeners()
        {
            bool flag = false;
            UWB_UI_Listener listener = null;
            int i = 0;
            while (i < m_Listeners.Count && !flag)
            {
                listener = m_Listeners[i++];
                flag = listener.MouseDragged(this);
            }
            return flag;
        }

        protected virtual bool ExecuteMouseReleasedListeners()
        {
            bool flag = false;
            UWB_UI_Listener listener = null;
            int i = 0;
            while (i < m_Listeners.Count && !flag)
            {
                listener = m_Listeners[i++];
                flag = listener.MouseReleased(this);
            }
            return flag;
        }

        protected virtual bool ExecuteMouseMovedListeners()
        {
            bool flag = false;
            UWB_UI_Listener listener = null;
            int i = 0;
            while (i < m_Listeners.Count && !flag)
            {
                listener = m_Listeners[i++];
                flag = listener.MouseMoved(this);
            }
            return flag;
        }
    }
}
