using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace OBLERO
{
    public class TELRILIA_UI_Item
    {
        private string m_Name;
        private TELRILIA_UI_Element m_Item;

        public TELRILIA_UI_Item(string name, TELRILIA_UI_Element item)
        {
            m_Name = name;
            m_Item = item;
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public TELRILIA_UI_Element Item
        {
            get { return m_Item; }
            set { m_Item = value; }
        }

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
