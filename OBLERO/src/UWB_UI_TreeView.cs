/*
 * A tree view that hangs UWB_UI_TreeViewNode children under one root and leaves layout,
 * hit-testing and drawing to that root. It keeps the current node and, whenever selection moves to
 * a different node, fires checked-change then value-changed listeners. Each Update lays the tree
 * out again, starting from Position.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace OBLERO
{
    public class UWB_UI_TreeView : UWB_UI_Element
    {
        #region Data Members

        /// <summary>
        /// Built from the constructor's key and value; every child added through this class hangs
        /// below it.
        /// </summary>
        private UWB_UI_TreeViewNode m_Root;
        private UWB_UI_Container m_Container;
        private SpriteFont m_SpriteFont;
        /// <summary>
        /// Layout origin; Update passes a copy, so the root's layout pass never changes it.
        /// </summary>
        private Vector2 m_Position;
        private UWB_UI_TreeViewNode m_CurrentNode;

        #endregion Data Members

        public UWB_UI_TreeView(
            string key,
            object value,
            UWB_UI_Container container,
            SpriteFont spriteFont)
        {
            // The root receives the same font and container that later root-level children get.
            m_Root = new UWB_UI_TreeViewNode(key, value, spriteFont, container);
            m_Container = container;
            m_SpriteFont = spriteFont;
            m_Position = new Vector2();
            m_CurrentNode = null;
        }

        public UWB_UI_TreeViewNode GetCurrentSelectedNode()
        {
            return m_CurrentNode;
        }

        /// <summary>
        /// Returns null when no node is selected.
        /// </summary>
        public object GetCurrentSelectedNodeValue()
        {
            if (m_CurrentNode != null)
                return m_CurrentNode.Value;
            return null;
        }

        public Vector2 Position
        {
            get { return m_Position; }
            set { m_Position = value; }
        }

        public UWB_UI_Container Container
        {
            get { return m_Container; }
            // Affects only nodes created afterwards through AddChild(key, value); existing nodes
            // keep what they were built with.
            set { m_Container = value; }
        }

        public SpriteFont SpriteFont
        {
            get { return m_SpriteFont; }
            // As with Container, only nodes created later pick up the new font.
            set { m_SpriteFont = value; }
        }

        public void AddChild(UWB_UI_TreeViewNode node)
        {
            m_Root.AddChild(node);
        }

        public void AddChild(string key, object value)
        {
            // A root-level child built with the view's current font and container.
            m_Root.AddChild(new UWB_UI_TreeViewNode(key, value, m_SpriteFont, m_Container));
        }

        /// <summary>
        /// Silently does nothing when no node matches parent. Only the font is passed on for the
        /// new node.
        /// </summary>
        public void AddChild(string parent, string key, object value)
        {
            UWB_UI_TreeViewNode node = GetChild(parent);
            if (node != null)
                node.AddChild(key, value, m_SpriteFont);
        }

        /// <summary>
        /// The search is left entirely to the root node.
        /// </summary>
        public UWB_UI_TreeViewNode GetChild(string key)
        {
            return m_Root.GetChild(key);
        }

        public UWB_UI_TreeViewNode GetRoot()
        {
            return m_Root;
        }

        #region UWB_UI_Element Members

        /// <summary>
        /// Listeners fire only when the matched node differs from the current one; an unknown key
        /// changes nothing.
        /// </summary>
        public void SetSelectedNode(string key)
        {
            UWB_UI_TreeViewNode node = m_Root.SetSelectedNode(key);
            if (node != null && m_CurrentNode != node)
            {
                m_CurrentNode = node;
                ExecuteCheckedChangeListeners();
                ExecuteValueChangedListeners();
            }
        }

        /// <summary>
        /// Clears the previous node's IsSelected before switching. A click on the current node or
        /// on no node leaves the selection and listeners untouched.
        /// </summary>
        public override void SetSelected(Point mousePosition)
        {
            UWB_UI_TreeViewNode node = m_Root.SetSelected(mousePosition);
            if (node != null && m_CurrentNode != node)
            {
                if (m_CurrentNode != null)
                    m_CurrentNode.IsSelected = false;
                m_CurrentNode = node;
                ExecuteCheckedChangeListeners();
                ExecuteValueChangedListeners();
            }
        }

        public override void Update(GameTime gameTime)
        {
            // A local copy passed by ref lets the root advance the position as it lays out nodes
            // without moving m_Position.
            Vector2 position = new Vector2(m_Position.X, m_Position.Y);
            m_Root.Update(ref position);
            ExecuteUpdateListeners();
        }

        public override void Draw(GraphicsDevice graphics, SpriteBatch spriteBatch)
        {
            m_Root.Draw(graphics, spriteBatch);
            ExecuteDrawListeners();
        }
        #endregion UWB_UI_Element Members
    }
}
