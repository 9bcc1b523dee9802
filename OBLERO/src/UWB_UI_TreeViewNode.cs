using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace OBLERO
{
    /// <summary>
    /// This class represents the tree node widget object for the GUI.
    /// </summary>
    public class UWB_UI_TreeViewNode
    {
        #region Member Variables

        /// <summary>
        /// This is the content image for the treeview plus and negative symbols. It is two symbols side by side. 
        /// The left graphic is the plus, and the right is the negative.
        /// </summary>
        private static Texture2D TREE_VIEW_IMAGE = null;

		/// <summary>
		/// The source rectangle within the content image for the plus/negative symbols in the treeview.
		/// </summary>
        private Rectangle m_SourceImageRect;

		/// <summary>
		/// The position to draw the treeview symbols: plus, negative.
		/// </summary>
        private Rectangle m_DrawArea;

        /// <summary>
        /// Keep all the child nodes of a given tree view node in order to traverse and draw the tree.
        /// </summary>
        private List<UWB_UI_TreeViewNode> m_Children;

		/// <summary>
		/// The unique identifier for this tree view node.
		/// </summary>
        private string m_Key;

		/// <summary>
		/// The text label for the tree node.
		/// </summary>
        private UWB_UI_Label m_Label;

		/// <summary>
		/// Flag stating if the node is collapsed in the view.
		/// </summary>
        private bool m_IsCollapsed;
        
        /// <summary>
        /// The space in pixels between the node's plus/negative symbol &  the text label.
        /// </summary>
		private int m_CollaspImageToLabelSpacing;
		
        /// <summary>
        /// The space in pixels between the node's and any child node (indenting off to the right.)
        /// </summary>
		private int m_ChildrenHorizontalOffset;
		
        /// <summary>
        /// The vertical space between nodes in pixels.
        /// </summary>
		private int m_VerticalTextSpacing;

        /// <summary>
        /// Cross component top, left position of the element within the tree view.
        /// </summary>
        private Vector2 m_Position;

        /// <summary>
        /// The summed height of the children added to this node.
        /// </summary>
        private float m_ChildrenHeight;

        /// <summary>
        ///  The container that holds the node.
        /// </summary>
        private UWB_UI_Container m_Container;

        /// <summary>
        /// This is a flag that is used to indicate if this node is selected.
        /// </summary>
		private bool m_IsSelected;

        /// <summary>
        ///  Each node within the tree can serve as a data container of arbitrary values.
        /// </summary>
        private object m_Value;

        #endregion Member Variables

        #region Constructors
		/// <summary>
		/// Create and intialize a tree view node.  The treeview node is for a tree control that displays a hierarchy of
		/// labels and values in a tree type form.
		/// </summary>
		/// <param name="key">The name to be used as a key for the entry as well as to be displayed to the user.</param>
		/// <param name="value">The value of the node's data should it need a reference to the underlying data structure.</param>
		/// <param name="spriteFont">The spriteFont used when rendering the tree's text</param>
		/// <param name="container">The container that maintains the treenodes maintained by the container.</param>
        public UWB_UI_TreeViewNode(string key, object value, SpriteFont spriteFont, UWB_UI_Container container)
        {
            // Draw sets X 0 for an expanded node and X 9 for a collapsed one.
            m_SourceImageRect = new Rectangle(0, 0, TREE_VIEW_WIDTH, TREE_VIEW_HEIGHT);
            m_DrawArea = new Rectangle(0, 0, TREE_VIEW_WIDTH, TREE_VIEW_HEIGHT);
            m_Children = new List<UWB_UI_TreeViewNode>();
            m_Key = key;
            m_Value = value;
            m_Label = new UWB_UI_Label(key, container, spriteFont);
			// Pixel defaults: 3 between rows, 10 of indent per level, 5 between symbol and label.
			m_VerticalTextSpacing  = 3;
			m_ChildrenHorizontalOffset = 10;
			m_CollaspImageToLabelSpacing = 5;
			m_Position = new Vector2();
			m_ChildrenHeight = 0;
			m_Container = container;
			m_IsSelected = false;
        }

        #endregion constructors

        /// <summary>
        /// This method is used to initialize the content image in memory to be used by various treeview nodes.
        /// </summary>
        /// <param name="content">The content object used to populate the image in memory.</param>
        public static void InitializeImage(ContentManager content)
        {
            // Must be loaded before any node with children is drawn; the texture is shared by all
            // nodes.
            TREE_VIEW_IMAGE = content.Load<Texture2D>("..\\" + CONTENT_TREE_VIEW_PATH_NAME);
        }

        /// <summary>
        ///  This is the key, a unique identifier of the node within the context of the treeview.
        /// </summary>
        public string Key
        {
            get { return m_Key; }
            set { m_Key = value; }
        }

        /// <summary>
        /// This is the string value of the node's text label.
        /// </summary>
        public string Text
        {
            get { return m_Label.Text; }
            set { m_Label.Text = value; }
        }

        /// <summary>
        /// This represents the label object that the tree node is associated with.
        /// </summary>
        public UWB_UI_Label Label
        {
            get { return m_Label;  }
            set { m_Label = value; }
        }

        /// <summary>
		/// This represents the value the TreeViewNode is containing.
		/// </summary>
		/// <value>The value.</value>
		public object Value
		{
			get { return m_Value; }
			set { m_Value = value; }
		}

        /// <summary>
        /// This is a flag on whether or not the node is selected, i.e., been clicked for focus and data display, etc.
        /// </summary>
        public bool IsSelected
        {
            get { return m_IsSelected; }
            set
            { 
                m_IsSelected = value;
                // The label's background mirrors the selection, so the two never disagree.
                m_Label.DrawSelectedBackground = value;
            }
        }

        /// <summary>
        /// This method returns the x,y position of the node within the container.
        /// </summary>
        public Vector2 Position
        {
            get { return m_Position; }
        }

        /// <summary>
        /// This method sets the x,y position for the node within it's container.
        /// </summary>
        /// <param name="xPos">The X position to be set.</param>
        /// <param name="yPos">The Y position to be set.</param>
        public void setPosition(float xPos, float yPos)
        {
            m_Position.X = xPos;
            m_Position.Y = yPos;
			// m_Position is relative to the container, while the draw area adds the container
			// offset.
			m_DrawArea.X = (int)(m_Position.X) + m_Container.X;
			float labelOffsetY;
			// Centres the shorter item vertically. With LineSpacing 19, the 9-px symbol moves down
			// (19 - 9) / 2 = 5. With LineSpacing 7, the label moves down (9 - 7) / 2 = 1, using
			// integer division.
			if(m_Label.Font.LineSpacing > TREE_VIEW_HEIGHT)
			{
				m_DrawArea.Y = (int)(m_Position.Y) + (m_Label.Font.LineSpacing - TREE_VIEW_HEIGHT)/2 + m_Container.Y;
				labelOffsetY = m_Position.Y;
			}
			else
			{	
				m_DrawArea.Y = (int)(m_Position.Y) + m_Container.Y;
				labelOffsetY = m_Position.Y + (TREE_VIEW_HEIGHT - m_Label.Font.LineSpacing)/2;
			}
            // The label starts 9 + 5 = 14 px right of the node's X.
            m_Label.SetPosition(m_Position.X + TREE_VIEW_WIDTH + m_CollaspImageToLabelSpacing, labelOffsetY);
        }

        /// <summary>
        /// Version of layout method with a Vector2 as the argument.
        /// </summary>
        /// <param name="pos"></param>
		public void setPosition(Vector2 pos)
		{
			setPosition(pos.X, pos.Y);
		}

        /// <summary>
        /// This indicates if the node is expanded in the tree view, or collapsed and not visible.
        /// </summary>
        public bool IsCollapsed
        {
            get { return m_IsCollapsed; }
            set { m_IsCollapsed = value; }
        }
        
		/// <summary>
        ///  This method adds a child node (by way of it's key and value) to the tree view.
        /// </summary>
        /// <param name="key">The unique identifier for the child node.</param>
        /// <param name="value">The value of the node for any arbitrary data.</param>
        /// <param name="spriteFont">The text form used to display the node.</param>
		public void AddChild(string key, object value, SpriteFont spriteFont)
        {
            UWB_UI_TreeViewNode node = new UWB_UI_TreeViewNode(key, value, spriteFont, m_Container);
			// Grows at add time by the child's own height only, not its descendants'. It is never
			// reduced.
			m_ChildrenHeight += node.getHeight();
            m_Children.Add(node);
        }

		/// <summary>
		/// Adds a child to the tree view node.
		/// </summary>
		/// <param name="node">A <see cref="UWB_UI_TreeViewNode"/>
		/// The node to be appended to the current node as a child.
		/// </param>
		public void AddChild(UWB_UI_TreeViewNode node)
		{
			m_ChildrenHeight += node.getHeight();
			m_Children.Add(node);
		}
        
		/// <summary>
		/// Remove a child from a tree view node.
		/// </summary>
		/// <param name="node">A <see cref="UWB_UI_TreeViewNode"/>
		/// The node to remove from being a child.
		/// </param>
		public void RemoveChild(UWB_UI_TreeViewNode node)
		{
			m_Children.Remove(node);
		}
		
		/// <summary>
		/// This serves to return the composite height of the node and its label.
		/// </summary>
		/// <returns>The height of the node.</returns>
		private float getHeight()
		{
			// The draw area height stays 9, so this is the larger of the font's line spacing and
			// 9.
			return Math.Max(m_Label.Font.LineSpacing, m_DrawArea.Height);
		}

        /// <summary>
        ///  This method returns the summed height of the child nodes plus their spacing.
        /// </summary>
        /// <returns>The composite height of all the child nodes w/ spacing.</returns>
		private float getChildrenHeight()
		{
			// Three children 19 px tall give 57 + 3 * 3 = 66.
			return (m_ChildrenHeight + m_Children.Count * m_VerticalTextSpacing);
		}

        /// <summary>
        /// This method gets a handle to the list of the node's children.
        /// </summary>
        /// <returns>The child node list handle.</returns>
		public List<UWB_UI_TreeViewNode> GetChildren()
		{
			// Returns the live list. Changes made through it bypass m_ChildrenHeight.
			return m_Children;
		}

        /// <summary>
        /// This method returns the number of items in the node's child list (and does a minor bit of encapsulation...)
        /// </summary>
        /// <returns>The node's child count.</returns>
		public int getChildCount()
		{
			return m_Children.Count;
		}

        /// <summary>
        /// This method traverses the node tree recursively and return the node that has the key specified.
        /// </summary>
        /// <param name="key">Unique identifier for the child node being requested.</param>
        /// <returns>The node with the key requested in the tree or null.</returns>
        public UWB_UI_TreeViewNode GetChild(string key)
        {
            // Depth-first, with each child tested before its descendants. This node's own key is
            // never compared. With duplicate keys the first found wins.
            foreach (UWB_UI_TreeViewNode node in m_Children)
            {
                if (node.Key == key)
                    return node;
                UWB_UI_TreeViewNode foundNode = node.GetChild(key);
                if (foundNode != null)
                    return foundNode;
            }
            return null; 
        }

        /// <summary>
        /// True if the node being requested is anywhere below this node.
        /// </summary>
        /// <param name="key">The unique identifier for the node being queried.</param>
        /// <returns>True if the node is among the node's descendants.</returns>
        public bool Contains(string key)
        {
            return GetChild(key) != null;
        }

        /// <summary>
        /// True if the node is in child list.
        /// </summary>
        /// <param name="node">The node/treeview object being queried for.</param>
        /// <returns>True if the object is in the child list.</returns>
        public bool Contains(UWB_UI_TreeViewNode node)
        {
            return m_Children.Contains(node);
        }

        /// <summary>
        /// This is the controller status method to set a node as selected in the container of tree nodes.
        /// </summary>
        /// <param name="key">The unique identifier of the node being queries in the tree.</param>
        /// <returns>The node in the tree or null.</returns>
		public UWB_UI_TreeViewNode SetSelectedNode(string key)
		{
			UWB_UI_TreeViewNode foundNode = null;
			// The key must not be null. The whole subtree is always visited so every non-matching
			// node is deselected. If several keys match, all are selected and the last one visited
			// is returned.
			if(key.Equals(m_Key))
			{
				IsSelected = true;
				foundNode = this;
			}
			else
			{
				IsSelected = false;
			}
			foreach(UWB_UI_TreeViewNode node in m_Children)
			{
				UWB_UI_TreeViewNode childNode = node.SetSelectedNode(key);
				if(childNode != null)
				{
					foundNode = childNode;
				}
			}
			
			return foundNode;
		}

        /// <summary>
        /// This method is used to set a node as Selected as a result of a mouse event inside the node's boundary and traverses/test the tree.
        /// </summary>
        /// <param name="mousePosition">The cursor's position.</param>
        /// <returns>The node that was clicked inside and set to selected or null.</returns>
        public UWB_UI_TreeViewNode SetSelected(Point mousePosition)
		{
			// If we clicked the expand/collapse label
			if(m_DrawArea.Contains(mousePosition))
			{
				m_IsCollapsed = !m_IsCollapsed;
				return null;
			}
			else if(m_Label.GetBounds().Contains(mousePosition))
			{
				// Only this node is marked. Clearing the previous selection is left to the caller.
				IsSelected = true;
				return this;
			}
			else
			{
				// Children of a collapsed node are hidden and keep stale positions, so they are
				// not tested.
				if(!m_IsCollapsed)
				{
					foreach(UWB_UI_TreeViewNode childNode in m_Children)
					{
						UWB_UI_TreeViewNode node = childNode.SetSelected(mousePosition);
						if(node != null) return node;
					}
				}
				
				return null;
			}
		}
		
		/// <summary>
		/// Updates the renderer for nodes in the tree view.
		/// </summary>
		/// <param name="pos">The layout location of the tree node within the playing surface..</param>
		public void Update(ref Vector2 pos)
		{
			// pos is a shared layout cursor. Each node moves it down by its height plus spacing
			// and indents it 10 px for its children, then removes the indent so siblings line up.
			// A root at (0,0) with height 19 puts its first child at (10,22).
			setPosition(pos);
			pos.X += m_ChildrenHorizontalOffset;
			float spacing = getHeight() + m_VerticalTextSpacing;
			pos.Y += spacing;
			if (!m_IsCollapsed)
            {
				foreach(UWB_UI_TreeViewNode node in m_Children)
				{
					node.Update(ref pos);
				}
			}
			pos.X -= m_ChildrenHorizontalOffset;
		}

        /// <summary>
        /// This is the draw method for the node in the UI.
        /// </summary>
        /// <param name="graphics">The graphics interface object.</param>
        /// <param name="spriteBatch">The draw object for the UI.</param>
		public void Draw(GraphicsDevice graphics, SpriteBatch spriteBatch)
        {
			// The symbol is only drawn for nodes with children. Expanded children are drawn before
			// this node's symbol and label.
			if(m_Children.Count > 0)
			{
				if(!m_IsCollapsed)
				{
					
					foreach(UWB_UI_TreeViewNode node in m_Children)
					{
						node.Draw(graphics, spriteBatch);
					}
					m_SourceImageRect.X = 0;
				}
				else
				{
					m_SourceImageRect.X = TREE_VIEW_WIDTH;
				}

				// Draw the collapse expand image
				spriteBatch.Draw(TREE_VIEW_IMAGE, m_DrawArea, m_SourceImageRect, Color.White);
			}
            m_Label.Draw(graphics, spriteBatch);
        }

        #region File Constants

        /// <summary>
        /// The symbol frames are 9x9 and sit side by side in the image.
        /// </summary>
        private static readonly string CONTENT_TREE_VIEW_PATH_NAME = "Images/TreeView";
        private static readonly int TREE_VIEW_WIDTH = 9;
        private static readonly int TREE_VIEW_HEIGHT = 9;

        #endregion
    }
}
