/*
 * Builds a small status panel with a translucent azure background (alpha 0.8) holding one label,
 * created from UWB_Utility.mEchoTextBox and inset by the margin. The constructor attaches an
 * EchoStatusBarLabelListener bound to that label, then adds the panel to the given container as
 * "Status Bar".
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using OBLERO;
using UWB_XNALib;

namespace XNA_UI_Controls
{
    public class EchoStatusBar:UWB_UI_Container
    {
        public const int margin=5;
        public const int height=23;
        public const int width=250;

        private UWB_UI_Label m_StatusLabel;

        /// <summary>
        /// Takes the GUI's base container and passes it to the internal constructor.
        /// </summary>
        public EchoStatusBar(Point upperRight, UWB_UI_GUI gui):
            this(upperRight,gui.GetBaseContainer())
        { }

        internal EchoStatusBar(Point upperRight, UWB_UI_Container container):
            base(upperRight.X,upperRight.Y,width,height,new Color(new Vector4(Color.Azure.ToVector3(),0.8f)))
        {
            m_StatusLabel=new UWB_UI_Label(UWB_Utility.mEchoTextBox,new Vector2(margin,margin),this,UWB_UI_GUI.SmallFont);
            base.AddItem(new UWB_UI_Item("Status",m_StatusLabel));

            this.AddListener(new EchoStatusBarLabelListener(m_StatusLabel));

            container.AddItem(new UWB_UI_Item("Status Bar",this));
        }

        public SpriteFont Font
        {
            // Forwards straight to the label; the panel itself keeps no font.
            set{ m_StatusLabel.Font=value; }
        }
    }
}
