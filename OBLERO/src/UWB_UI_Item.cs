/*
 * Pairs a name string with a UWB_UI_Element and forwards Update and Draw to that element
 * unchanged, so callers can keep elements under a name.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace OBLERO
{
    public class UWB_UI_Item
    {
        private string m_Name;
        private UWB_UI_Element m_Item;

        public UWB_UI_Item(string name, UWB_UI_Element item)
        {
            m_Name = name;
            m_Item = item;
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public UWB_UI_Element Item
        {
            get { return m_Item; }
            set { m_Item = value; }
        }

        /// <summary>
        /// Forwarding assumes Item is set; with a null element, Update and Draw throw
        /// NullReferenceException.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            m_Item.Update(gameTime);
        }

        public void Draw(GraphicsDevice graphics, SpriteBatch spriteBatch)
        {
            m_Item.Draw(graphics, spriteBatch);
        }
    }
}
