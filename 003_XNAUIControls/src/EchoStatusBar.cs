using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using OBLERO;
using UWB_XNALib;

namespace XNA_UI_Controls
{
    public class EchoStatusBar:TELRILIA_UI_Container
    {
        public const int margin=5;
        public const int height=23;
        public const int width=250;

        private TELRILIA_UI_Label m_StatusLabel;

        public EchoStatusBar(Point upperRight, TELRILIA_UI_GUI gui):
            this(upperRight,gui.GetBaseContainer())
        { }

        internal EchoStatusBar(Point upperRight, TELRILIA_UI_Container container):
            base(upperRight.X,upperRight.Y,width,height,new Color(new Vector4(Color.Azure.ToVector3(),0.8f)))
        {
            m_StatusLabel=new TELRILIA_UI_Label(UWB_Utility.mEchoTextBox,new Vector2(margin,margin),this,TELRILIA_UI_GUI.SmallFont);
            base.AddItem(new TELRILIA_UI_Item("Status",m_StatusLabel));

            this.AddListener(new EchoStatusBarLabelListener(m_StatusLabel));

            container.AddItem(new TELRILIA_UI_Item("Status Bar",this));
        }

        public SpriteFont Font
        {
            set{ m_StatusLabel.Font=value; }
        }
    }
}
