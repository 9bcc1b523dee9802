using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using OBLERO;
using UWB_XNALib;

namespace XNA_UI_Controls
{
    /*
    * class for the SceneTree Control that has the TreeView and the XformInfoControl
    * Inherits from UWB_UI_Container
    * */
    public class SceneTreeControl : UWB_UI_Container
    {
        /// <summary>
        /// The combined control offsets this tree by a literal 200 rather than this constant, so a
        /// change here must be matched there.
        /// </summary>
        public const int width = 200;
        public int height;

        UWB_UI_TreeView m_ObjectsTreeView;
        XformInfoControl m_XformInfoControl;
        PrimitiveControl m_PrimitiveControl;

        UWB_UI_GUI m_GUI;

        internal void setGUI( UWB_UI_GUI gui )
        {
            m_GUI = gui;
        }

        /*
        * constructor
        * Point upperRight, UWB_SceneNode root, UWB_UI_GUI gui, int height
        * */
        internal SceneTreeControl( Point upperRight, UWB_SceneNode root, UWB_UI_GUI gui, int height )
            :this( upperRight, root, gui.GetBaseContainer(), height )
        {
            // Set after the chained constructor has run. Built through the container overload
            // alone, m_GUI stays null until setGUI is called, and UpdateControls then skips the
            // GUI.
            m_GUI = gui;
        }

        /*
        * constructor
        * Point upperRight, UWB_SceneNode root, UWB_UI_Container container, int height
        * */
        internal SceneTreeControl( Point upperRight, UWB_SceneNode root, UWB_UI_Container container, int height )
            :base( upperRight.X, upperRight.Y, width, height, Color.Azure )
        {
            this.height = height;
            m_XformInfoControl = null;
            m_PrimitiveControl = null;

            //build scene map here
            m_ObjectsTreeView = new UWB_UI_TreeView( root.Name, root, this, UWB_UI_GUI.SmallFont );

            BuildControl( root );

            m_ObjectsTreeView.AddListener( new SceneTreeListener( this ) );
            //listener for status bar update
            AddListener( new UI_ElementListener() );

            // The control registers itself with the container it was given, so callers must not
            // add it a second time.
            container.AddItem( new UWB_UI_Item( "SceneTreeControl", this ) );

        }//end constructor

        /*
        * BuildControl Values
        * */
        private void BuildControl( UWB_SceneNode root )
        {
            //initial position of the TreeView Title
            m_ObjectsTreeView.Position = new Vector2( 5, 30 );

            AddItem( new UWB_UI_Item( "Objects Label", new UWB_UI_Label( "Objects",
                                    new Vector2( 5, 5 ), this, UWB_UI_GUI.LargeFont ) ) );

            //build a basic root TreeNode
            UWB_UI_TreeViewNode treeNode = null;
            // The scene root is the TreeView's own root and gets no tree node here. Each of its
            // children becomes a top-level subtree.
            for( int i = 0; i < root.numChildren(); ++i )
            {
                BuildTree( root.getChildNode(i), ref treeNode );
                if( treeNode != null )
                {
                    m_ObjectsTreeView.AddChild( treeNode );
                    // Cleared so that the next child starts a fresh subtree instead of being
                    // nested under the previous one.
                    treeNode = null;
                }
            }
            // The initial selection is the scene root, matched by its name.
            m_ObjectsTreeView.SetSelectedNode( root.Name );

            //add the TreeView
            AddItem( new UWB_UI_Item( "ObjectsTreeView", m_ObjectsTreeView ) );

        }

        /*
         * Recursive helper method to build the Node Tree 
         */
        private void BuildTree( UWB_SceneNode sceneNode, ref UWB_UI_TreeViewNode treeNode )
        {
            // A null treeNode builds a new node for sceneNode and then adds its children below it.
            // A childless node comes back as a single node with no children.
            if( treeNode == null )
                treeNode = new UWB_UI_TreeViewNode( sceneNode.Name, sceneNode, UWB_UI_GUI.SmallFont, this );
            else if( sceneNode.numChildren() == 0 )
            {
                treeNode.AddChild( sceneNode.Name, sceneNode, UWB_UI_GUI.SmallFont );
                //this was the last node in this recursive branch
                return;
            }

            //add child to the treeNode
            UWB_UI_TreeViewNode childNode = null;
            for( int i = 0; i < sceneNode.numChildren(); ++i )
            {
                BuildTree( sceneNode.getChildNode(i), ref childNode );
                if( childNode != null )
                {
                    treeNode.AddChild( childNode );
                    // Cleared so that each sibling becomes its own subtree under treeNode.
                    childNode = null;
                }
            }

        }//end BuildTree

        /*
         * accessor getter/setters for the controls
         * */

        internal UWB_UI_TreeView SceneTree
        {
            get{ return m_ObjectsTreeView; }
        }

        internal XformInfoControl XformInfoControl
        {
            set{ m_XformInfoControl = value; }
        }

        internal PrimitiveControl PrimitiveControl
        {
            set { m_PrimitiveControl = value; }
        }

        /*
         * notify the dependent controls and the GUI of a selection change
         * */

        internal void UpdateControls()
        {
            //tell active control to update after selection change
            if( m_XformInfoControl != null ) m_XformInfoControl.UpdateControlValues();
            // Each dependent is optional and may be unset, so every call is guarded by a null
            // check.
            if( m_PrimitiveControl != null ) m_PrimitiveControl.NodeChangeUpdate();
            if( m_GUI != null ) m_GUI.NodeChangeUpdate();
        }
    }//end SceneTreeControl
}//end namespace
