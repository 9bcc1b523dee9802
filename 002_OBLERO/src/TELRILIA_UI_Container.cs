using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace OBLERO
{
    public class TELRILIA_UI_Container : TELRILIA_UI_Element
    {
        private Color m_ClearColor;
        protected List<TELRILIA_UI_Item> m_Items;
        #region Data Members
        private bool m_ClearBackground;
        #endregion Data Members

        public TELRILIA_UI_Container(int x, int y, int width, int height, Color clearColor)
        {
            this.mBounds = new Rectangle(x, y, width, height);
            m_Items = new List<TELRILIA_UI_Item>();
            m_ClearColor = clearColor;
            m_ClearBackground = true;
        }

        public void AddItem(TELRILIA_UI_Item item)
        {
            m_Items.Add(item);
        }

        public void AddItem(string name, TELRILIA_UI_Element item)
        {
            m_Items.Add(new TELRILIA_UI_Item(name, item));
        }

        public  TELRILIA_UI_Element GetItem(string name)
        {
            foreach (TELRILIA_UI_Item item in m_Items)
            {
                if (item.Name == name)
                    return item.Item;
            }
            return null;
        }

        public int X
        {
            get
            {
                return this.mBounds.X;
            }

            set
            {
                this.mBounds.X = value;
            }
        }

        public int Y
        {
            get
            {
                return this.mBounds.Y;
            }

            set
            {
                this.mBounds.Y = value;
            }
        }

        public int Width
        {
            get
            {
                return mBounds.Width;
            }

            set
            {
                mBounds.Width = value;
            }
        }

        public int Height
        {
            get
            {
                return this.mBounds.Height;
            }

            set
            {
                this.mBounds.Height = value;
            }
        }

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

        #region TELRILIA_UI_Element Members

        public override void SetHighlighted(Point mousePosition)
        {
            if (mBounds.Contains(mousePosition))
            {
                foreach (TELRILIA_UI_Item item in m_Items)
                    item.Item.SetHighlighted(mousePosition);
                ExecuteMouseOverListeners();
            }
        }

        public override void SetSelected(Point mousePosition)
        {
            if (mBounds.Contains(mousePosition))
            {
                foreach (TELRILIA_UI_Item item in m_Items)
                    item.Item.SetSelected(mousePosition);
            }
        }

        public override void Update(GameTime gameTime)
        {
            foreach (TELRILIA_UI_Item item in m_Items)
                item.Update(gameTime);
            ExecuteUpdateListeners();
        }

        public override void Draw(GraphicsDevice graphics, SpriteBatch spriteBatch)
        {
            if (this.m_IsVisible)
            {
                if (m_ClearBackground)
                {
                    uint[] data = new uint[1];
                    data[0] = m_ClearColor.PackedValue;
                    Texture2D clearTexture = new Texture2D(graphics, 1, 1, 1, TextureUsage.Tiled, SurfaceFormat.Color);
                    clearTexture.SetData<uint>(data);
                    spriteBatch.Draw(clearTexture, this.mBounds, Color.White);
                }
                foreach (TELRILIA_UI_Item  item in m_Items)
                    item.Draw(graphics, spriteBatch);
            }
            ExecuteDrawListeners();
        }

        protected internal virtual bool LeftMouseButtonDrag(Point mousePosition)
        {
            if (mBounds.Contains(mousePosition))
            {
                bool flag = false;
                TELRILIA_UI_Item item = null;
                int i = 0;
                while (i < m_Items.Count && !flag)
                {
                    item = (TELRILIA_UI_Item)m_Items[i++];
                    flag = item.Item.SetMouseDragged();
                }
                return flag || ExecuteMouseDraggedListeners();
            }
            return false;
        }

        protected internal virtual bool LeftMouseButtonDown(Point mousePosition)
        {
            if (mBounds.Contains(mousePosition))
            {
                bool flag = false;
                TELRILIA_UI_Item item = null;
                int i = 0;
                while (i < m_Items.Count && !flag)
                {
                    item = (TELRILIA_UI_Item)m_Items[i++];
                    flag = item.Item.SetMousePressed();
                }
                return flag || ExecuteMousePressedListeners();
            }
            return false;
        }

        protected internal virtual bool LeftMouseButtonReleased(Point mousePosition)
        {
            if (mBounds.Contains(mousePosition))
            {
                bool flag = false;
                TELRILIA_UI_Item item = null;
                int i = 0;
                while (i < m_Items.Count && !flag)
                {
                    item = (TELRILIA_UI_Item)m_Items[i++];
                    flag = item.Item.SetMouseReleased();
                }
                return flag || ExecuteMouseReleasedListeners();
            }
            return false;
        }

        protected internal virtual bool RightMouseButtonDrag(Point mousePosition)
        {
            if (mBounds.Contains(mousePosition))
            {
                bool flag = false;
                TELRILIA_UI_Item item = null;
                int i = 0;
                while (i < m_Items.Count && !flag)
                {
                    item = (TELRILIA_UI_Item)m_Items[i++];
                    flag = item.Item.SetMouseDragged();
                }
                return flag || ExecuteMouseDraggedListeners();
            }
            return false;
        }

        protected internal virtual bool RightMouseButtonDown(Point mousePosition)
        {
            if (mBounds.Contains(mousePosition))
            {
                bool flag = false;
                TELRILIA_UI_Item item = null;
                int i = 0;
                while (i < m_Items.Count && !flag)
                {
                    item = (TELRILIA_UI_Item)m_Items[i++];
                    flag = item.Item.SetMousePressed();
                }
                return flag || ExecuteMousePressedListeners();
            }
            return false;
     
        }

        protected internal virtual bool RightMouseButtonReleased(Point mousePosition)
        {
            if (mBounds.Contains(mousePosition))
            {
                bool flag = false;
                TELRILIA_UI_Item item = null;
                int i = 0;
                while (i < m_Items.Count && !flag)
                {
                    item = (TELRILIA_UI_Item)m_Items[i++];
                    flag = item.Item.SetMouseReleased();
                }
                return flag || ExecuteMouseReleasedListeners();
            }
            return false;
        }

        protected internal virtual bool MouseMoved(Point mousePosition)
        {
            if (mBounds.Contains(mousePosition))
            {
                bool flag = false;
                TELRILIA_UI_Item item = null;
                int i = 0;
                while (i < m_Items.Count && !flag)
                {
                    item = (TELRILIA_UI_Item)m_Items[i++];
                    flag = item.Item.SetMouseMoved();
                }
                return flag || ExecuteMouseMovedListeners();
            }
            return false;
        }
        #endregion TELRILIA_UI_Element Members

        protected internal virtual bool MiddleMouseButtonDown(Point mousePosition)
        {
            if (mBounds.Contains(mousePosition))
            {
                bool flag = false;
                TELRILIA_UI_Item item = null;
                int i = 0;
                while (i < m_Items.Count && !flag)
                {
                    item = (TELRILIA_UI_Item)m_Items[i++];
                    flag = item.Item.SetMousePressed();
                }
                return flag || ExecuteMousePressedListeners();
            }
            return false;
        }

        protected internal virtual bool MiddleMouseButtonReleased(Point mousePosition)
        {
            if (mBounds.Contains(mousePosition))
            {
                bool flag = false;
                TELRILIA_UI_Item item = null;
                int i = 0;
                while (i < m_Items.Count && !flag)
                {
                    item = (TELRILIA_UI_Item)m_Items[i++];
                    flag = item.Item.SetMouseReleased();
                }
                return flag || ExecuteMouseReleasedListeners();
            }
            return false;
        }

        protected internal virtual bool MiddleMouseButtonDrag(Point mousePosition)
        {
            if (mBounds.Contains(mousePosition))
            {
                bool flag = false;
                TELRILIA_UI_Item item = null;
                int i = 0;
                while (i < m_Items.Count && !flag)
                {
                    item = (TELRILIA_UI_Item)m_Items[i++];
                    flag = item.Item.SetMouseDragged();
                }
                return flag || ExecuteMouseDraggedListeners();
            }
            return false;
        }
    }
}
