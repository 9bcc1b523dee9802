/*
 * A rectangular panel that holds an ordered list of named child elements, optionally fills its
 * bounds with a solid color and passes frame and mouse events on to its children. Update and Draw
 * reach every child and then run the container's own listeners. The mouse handlers act only when
 * the point lies inside m_Bounds. They offer the event to children in insertion order and stop at
 * the first child that returns true. Only when no child handles it do the container's own
 * listeners get the event.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace OBLERO
{
    /// <summary>
    /// The order of items matters: it is the draw order and the priority order for mouse events.
    /// </summary>
    public class UWB_UI_Container : UWB_UI_Element
    {
        /// <summary>
        /// Tint applied to the white pixel texture, so this value is the background color actually
        /// drawn.
        /// </summary>
        private Color m_ClearColor;
        /// <summary>
        /// Protected so derived containers can walk the same list; entries are wrapped with a name
        /// for lookup.
        /// </summary>
        protected List<UWB_UI_Item> m_Items;
        #region Data Members
        private bool m_ClearBackground;
        /// <summary>
        /// Created lazily in Draw, because making a texture needs the GraphicsDevice, which the
        /// constructor does not get.
        /// </summary>
        private Texture2D m_ClearTexture;   // white, tinted with the clear color
        #endregion Data Members

        /// <summary>
        /// The background is painted by default; the texture stays null until the first visible
        /// Draw.
        /// </summary>
        public UWB_UI_Container(int x, int y, int width, int height, Color clearColor)
        {
            this.m_Bounds = new Rectangle(x, y, width, height);
            m_Items = new List<UWB_UI_Item>();
            m_ClearColor = clearColor;
            m_ClearBackground = true;
        }

        /// <summary>
        /// No duplicate check, so the same item or name can appear more than once.
        /// </summary>
        public void AddItem(UWB_UI_Item item)
        {
            m_Items.Add(item);
        }

        public void AddItem(string name, UWB_UI_Element item)
        {
            // Wraps the element with its lookup name before storing it.
            m_Items.Add(new UWB_UI_Item(name, item));
        }

        /// <summary>
        /// Linear search in insertion order. With duplicate names the first match wins, and an
        /// unknown name returns null.
        /// </summary>
        public  UWB_UI_Element GetItem(string name)
        {
            foreach (UWB_UI_Item item in m_Items)
            {
                if (item.Name == name)
                    return item.Item;
            }
            return null;
        }

        /// <summary>
        /// Moves only the container's own rectangle; children keep their own positions.
        /// </summary>
        public int X
        {
            get
            {
                return this.m_Bounds.X;
            }

            set
            {
                this.m_Bounds.X = value;
            }
        }

        public int Y
        {
            get
            {
                return this.m_Bounds.Y;
            }

            set
            {
                this.m_Bounds.Y = value;
            }
        }

        /// <summary>
        /// No check on the value, so a zero or negative width makes every Contains test fail and
        /// the container stops taking mouse events.
        /// </summary>
        public int Width
        {
            get
            {
                return m_Bounds.Width;
            }

            set
            {
                m_Bounds.Width = value;
            }
        }

        public int Height
        {
            get
            {
                return this.m_Bounds.Height;
            }

            set
            {
                this.m_Bounds.Height = value;
            }
        }

        /// <summary>
        /// When false, Draw skips the fill and draws only the children.
        /// </summary>
        public bool ClearBackground
        {
            get
            {
                return m_ClearBackground;
            }
            set
            {
                m_ClearBackground = value;
            }
        }

        public virtual Color BackgroundColor
        {
            get
            {
                return m_ClearColor;
            }
            set
            {
                m_ClearColor = value;

            }
        }

        #region UWB_UI_Element Members

        /// <summary>
        /// Every child is asked to highlight whatever the position, but this container's mouse-over
        /// listeners run only when the point is inside its bounds.
        /// </summary>
        public override void SetHighlighted(Point mousePosition)
        {
            foreach (UWB_UI_Item item in m_Items)
                item.Item.SetHighlighted(mousePosition);
            if (m_Bounds.Contains(mousePosition))
                ExecuteMouseOverListeners();
        }

        /// <summary>
        /// A click outside the bounds is not passed to any child, even one drawn beyond the
        /// container's edges.
        /// </summary>
        public override void SetSelected(Point mousePosition)
        {
            if (m_Bounds.Contains(mousePosition))
            {
                foreach (UWB_UI_Item item in m_Items)
                    item.Item.SetSelected(mousePosition);
            }
        }

        /// <summary>
        /// Children update first, then the container's update listeners, so listeners see this
        /// frame's child state.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            foreach (UWB_UI_Item item in m_Items)
                item.Update(gameTime);
            ExecuteUpdateListeners();
        }

        /// <summary>
        /// The background is drawn before the children, so children are painted over it.
        /// </summary>
        public override void Draw(GraphicsDevice graphics, SpriteBatch spriteBatch)
        {
            if (this.m_IsVisible)
            {
                if (m_ClearBackground)
                {
                    if (m_ClearTexture == null)
                    {
                        m_ClearTexture = new Texture2D(graphics, 1, 1, false, SurfaceFormat.Color);
                        // A single white pixel tinted by m_ClearColor and stretched to m_Bounds
                        // gives a solid rectangle in any color without one texture per color.
                        m_ClearTexture.SetData<uint>(new uint[] { Color.White.PackedValue });
                    }
                    spriteBatch.Draw(m_ClearTexture, this.m_Bounds, m_ClearColor);
                }
                foreach (UWB_UI_Item  item in m_Items)
                    item.Draw(graphics, spriteBatch);
            }
            // Runs outside the visibility check, so draw listeners fire even when the container is
            // hidden.
            ExecuteDrawListeners();
        }

        /// <summary>
        /// Children are tried in order until one returns true. For example, with items A and B
        /// where A returns false and B true, B stops the loop, the container's listeners are
        /// skipped and the method returns true. The position is not passed down, so children decide
        /// without it.
        /// </summary>
        protected internal virtual bool LeftMouseButtonDrag(Point mousePosition)
        {
            if (m_Bounds.Contains(mousePosition))
            {
                bool flag = false;
                UWB_UI_Item item = null;
                int i = 0;
                while (i < m_Items.Count && !flag)
                {
                    item = m_Items[i++];
                    flag = item.Item.SetMouseDragged();
                }
                return flag || ExecuteMouseDraggedListeners();
            }
            return false;
        }

        /// <summary>
        /// Same first-handler-wins pattern as drag, using each child's pressed hook.
        /// </summary>
        protected internal virtual bool LeftMouseButtonDown(Point mousePosition)
        {
            if (m_Bounds.Contains(mousePosition))
            {
                bool flag = false;
                UWB_UI_Item item = null;
                int i = 0;
                while (i < m_Items.Count && !flag)
                {
                    item = m_Items[i++];
                    flag = item.Item.SetMousePressed();
                }
                return flag || ExecuteMousePressedListeners();
            }
            return false;
        }

        /// <summary>
        /// Release follows the same order; a point outside the bounds returns false without asking
        /// anyone.
        /// </summary>
        protected internal virtual bool LeftMouseButtonReleased(Point mousePosition)
        {
            if (m_Bounds.Contains(mousePosition))
            {
                bool flag = false;
                UWB_UI_Item item = null;
                int i = 0;
                while (i < m_Items.Count && !flag)
                {
                    item = m_Items[i++];
                    flag = item.Item.SetMouseReleased();
                }
                return flag || ExecuteMouseReleasedListeners();
            }
            return false;
        }

        /// <summary>
        /// Uses the same drag hooks as the left button, so children and listeners cannot tell which
        /// button is held.
        /// </summary>
        protected internal virtual bool RightMouseButtonDrag(Point mousePosition)
        {
            if (m_Bounds.Contains(mousePosition))
            {
                bool flag = false;
                UWB_UI_Item item = null;
                int i = 0;
                while (i < m_Items.Count && !flag)
                {
                    item = m_Items[i++];
                    flag = item.Item.SetMouseDragged();
                }
                return flag || ExecuteMouseDraggedListeners();
            }
            return false;
        }

        /// <summary>
        /// Identical to LeftMouseButtonDown; the pressed hooks carry no button information.
        /// </summary>
        protected internal virtual bool RightMouseButtonDown(Point mousePosition)
        {
            if (m_Bounds.Contains(mousePosition))
            {
                bool flag = false;
                UWB_UI_Item item = null;
                int i = 0;
                while (i < m_Items.Count && !flag)
                {
                    item = m_Items[i++];
                    flag = item.Item.SetMousePressed();
                }
                return flag || ExecuteMousePressedListeners();
            }
            return false;
     
        }

        /// <summary>
        /// Identical to the left release path, sharing the same released hooks.
        /// </summary>
        protected internal virtual bool RightMouseButtonReleased(Point mousePosition)
        {
            if (m_Bounds.Contains(mousePosition))
            {
                bool flag = false;
                UWB_UI_Item item = null;
                int i = 0;
                while (i < m_Items.Count && !flag)
                {
                    item = m_Items[i++];
                    flag = item.Item.SetMouseReleased();
                }
                return flag || ExecuteMouseReleasedListeners();
            }
            return false;
        }

        /// <summary>
        /// Children's moved hooks run in order; the container's moved listeners run only if none
        /// returned true.
        /// </summary>
        protected internal virtual bool MouseMoved(Point mousePosition)
        {
            if (m_Bounds.Contains(mousePosition))
            {
                bool flag = false;
                UWB_UI_Item item = null;
                int i = 0;
                while (i < m_Items.Count && !flag)
                {
                    item = m_Items[i++];
                    flag = item.Item.SetMouseMoved();
                }
                return flag || ExecuteMouseMovedListeners();
            }
            return false;
        }
        #endregion UWB_UI_Element Members

        /// <summary>
        /// The middle button also reuses the shared pressed hooks.
        /// </summary>
        protected internal virtual bool MiddleMouseButtonDown(Point mousePosition)
        {
            if (m_Bounds.Contains(mousePosition))
            {
                bool flag = false;
                UWB_UI_Item item = null;
                int i = 0;
                while (i < m_Items.Count && !flag)
                {
                    item = m_Items[i++];
                    flag = item.Item.SetMousePressed();
                }
                return flag || ExecuteMousePressedListeners();
            }
            return false;
        }

        /// <summary>
        /// The middle release shares the released hooks with the other buttons.
        /// </summary>
        protected internal virtual bool MiddleMouseButtonReleased(Point mousePosition)
        {
            if (m_Bounds.Contains(mousePosition))
            {
                bool flag = false;
                UWB_UI_Item item = null;
                int i = 0;
                while (i < m_Items.Count && !flag)
                {
                    item = m_Items[i++];
                    flag = item.Item.SetMouseReleased();
                }
                return flag || ExecuteMouseReleasedListeners();
            }
            return false;
        }

        /// <summary>
        /// The middle drag shares the dragged hooks, so all three buttons behave the same here.
        /// </summary>
        protected internal virtual bool MiddleMouseButtonDrag(Point mousePosition)
        {
            if (m_Bounds.Contains(mousePosition))
            {
                bool flag = false;
                UWB_UI_Item item = null;
                int i = 0;
                while (i < m_Items.Count && !flag)
                {
                    item = m_Items[i++];
                    flag = item.Item.SetMouseDragged();
                }
                return flag || ExecuteMouseDraggedListeners();
            }
            return false;
        }
    }
}
