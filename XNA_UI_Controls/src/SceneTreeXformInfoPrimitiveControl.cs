/*
 * Builds one panel that stacks a scene tree, an XformInfoControl and a PrimitiveControl, and ties
 * the scene tree to the other two. The scene tree goes at the top, 100 pixels in from the left
 * edge. The xform controls sit under it, and the primitive controls sit under those. Mouse events
 * go to the primitive, scene tree and xform controls in that order, and the first child that
 * handles an event stops the rest. Colour and slider-range settings are passed on to the children.
 */
using System.Linq;
using OBLERO;
using XNA_UI_Controls;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XNA_UI_Controls{
    /// <summary>
    /// Nice way of bundling all the xform nodes from a scene with the available xforms and primitives.
    /// It places them in a compact aggregate... this container... and provides a means of managing
    /// the content's graphical location.
    /// </summary>
    public class SceneTreeXformInfoPrimitiveControl : UWB_UI_Container {

        public const int width = 300, defaultHeight = 685;
        int height;

        SceneTreeControl m_SceneTree;
        XformInfoControl m_XformInfoControl;
        PrimitiveControl m_PrimitiveControl;

        public int CurrentHeight { get { return height; } }
        /// <summary>
        /// Chains to the container constructor, then also gives the scene tree the GUI.
        /// </summary>
        public SceneTreeXformInfoPrimitiveControl(Point upperRight, UWB_XNALib.UWB_SceneNode rootNode, UWB_UI_GUI gui, int sceneTreeHeight) :
               this(upperRight, rootNode, gui.GetBaseContainer(), sceneTreeHeight) { m_SceneTree.setGUI(gui); }
        // The custom Xform & Primitive contorls.
        public SceneTreeXformInfoPrimitiveControl(Point upperRight, UWB_XNALib.UWB_SceneNode rootNode, UWB_UI_Container container, int sceneTreeHeight) :
            base(upperRight.X, upperRight.Y, width, sceneTreeHeight + XformInfoControl.height + 240, Color.Transparent) { // width and height...
            this.ClearBackground = false;
            // The height is sceneTreeHeight plus 145 plus 240. For example, a 300-pixel tree gives
            // 300 + 145 + 240 = 685, which is defaultHeight.
            this.height = sceneTreeHeight + XformInfoControl.height + 240;
            // The order of the controls here determines visibility.
            Point sTreeUpperRight = new Point(upperRight.X + width - 200, upperRight.Y);
            Point xsUpperRight = new Point(upperRight.X, upperRight.Y + sceneTreeHeight);
            // The primitive controls start XformInfoControl.height (145) pixels below the top of
            // the xform controls.
            Point pcUpperRight = new Point(xsUpperRight.X, xsUpperRight.Y + XformInfoControl.height);
            
            // The scene tree must exist first, because both other controls are built on its
            // SceneTree.
            m_SceneTree = new SceneTreeControl(sTreeUpperRight, rootNode, this, sceneTreeHeight);
            m_XformInfoControl = new XformInfoControl(xsUpperRight, m_SceneTree.SceneTree, this);
            m_PrimitiveControl = new PrimitiveControl(pcUpperRight, m_SceneTree.SceneTree, this);
            // Gives the scene tree references to the other two controls.
            m_SceneTree.XformInfoControl = m_XformInfoControl;
            m_SceneTree.PrimitiveControl = m_PrimitiveControl;

            // This must come after the children are created, because the overridden setter writes
            // to all three of them.
            this.BackgroundColor = new Color(new Vector4(Color.Azure.ToVector3(), 0.75f));

            container.AddItem("SceneTreeXformPrimitive Control", this);
        }

        protected override bool ExecuteMousePressedListeners() {
            // The || operator short-circuits, so a child that returns true keeps later children
            // from seeing the press.
            return m_PrimitiveControl.SetMousePressed() || m_SceneTree.SetMousePressed() || m_XformInfoControl.SetMousePressed();
        }
        protected override bool ExecuteMouseDraggedListeners() {
            return m_PrimitiveControl.SetMouseDragged() || m_SceneTree.SetMouseDragged() || m_XformInfoControl.SetMouseDragged();
        }
        protected override bool ExecuteMouseReleasedListeners() {
            return m_PrimitiveControl.SetMouseReleased() || m_SceneTree.SetMouseReleased() || m_XformInfoControl.SetMouseReleased();
        }
        protected override bool ExecuteMouseMovedListeners() {
            return m_PrimitiveControl.SetMouseMoved() || m_SceneTree.SetMouseMoved() || m_XformInfoControl.SetMouseMoved();
        }
        // Extra stuff to get/set.
        public override Color BackgroundColor {
            // The getter reads only the primitive control, which the setter keeps in step with the
            // others.
            get { return m_PrimitiveControl.BackgroundColor; }
            set { m_PrimitiveControl.BackgroundColor = value; m_SceneTree.BackgroundColor = value; m_XformInfoControl.BackgroundColor = value; }
        }

        /// <summary>
        /// The XformInfoControl setters also recompute the slider limits, at ten slider steps per
        /// unit.
        /// </summary>
        public Vector2 TranslateRange {
            get { return m_XformInfoControl.TranslateRange; }
            set { m_XformInfoControl.TranslateRange = value; }
        }
        public Vector2 ScaleRange {
            get { return m_XformInfoControl.ScaleRange; }
            set { m_XformInfoControl.ScaleRange = value; }
        }
        public Vector2 RotateRange {
            get { return m_XformInfoControl.RotateRange; }
            set { m_XformInfoControl.RotateRange = value; }
        }
        public Vector2 PivotRange {
            get { return m_XformInfoControl.PivotRange; }
            set { m_XformInfoControl.PivotRange = value; }
        }
        public UWB_XNALib.UWB_SceneNode GetActiveNode() {
            // Casts the tree's selected node value to a scene node.
            return (UWB_XNALib.UWB_SceneNode)m_SceneTree.SceneTree.GetCurrentSelectedNodeValue();
        }
    }
}
