using System;
using System.Collections.Generic;
using System.Linq;
using OBLERO;
using XNA_UI_Controls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XNA_UI_Controls {
    /// <summary>
    /// Container for XForm controllers to Set Translate, Scale, Rotate and Pivot values for either a node in a TreeView or for a 
    /// set of xform values.
    /// </summary>
    public class XformInfoControl : UWB_UI_Container {
        public const int width = 300;
        public const int height = 145;
        public const int margin = 5;

        /// <summary>
        /// This text is both the button label and a case label in the switches below. Renaming it
        /// changes both together.
        /// </summary>
        private const string initRadioButton = "Translate";
        UWB_UI_RadioButtonSet m_controlsRadioSet;

        UWB_UI_SliderBar m_xSliderBar;
        UWB_UI_SliderBar m_ySliderBar;
        UWB_UI_SliderBar m_zSliderBar;
        UWB_UI_CheckBox m_PivotCheckBox;
        UWB_UI_Button m_ResetButton;

        // We need to save the initial xform and pivot values to reset to when the button is pressed.
        internal struct sNodeInfo
        {
            /// <summary>
            /// In tree mode only name is filled and index stays 0. In list mode only index and
            /// xFormInfo are filled.
            /// </summary>
            public string name;         // For TreeView nodes.
            public int index;           // For Xform Lists.
            public bool pivotVisible;
            public UWB_XNALib.UWB_XFormInfo xFormInfo;
        }
        /// <summary>
        /// Tree mode fills this in pre-order from the root. List mode fills it in list order, so
        /// entry i belongs to list item i.
        /// </summary>
        List<sNodeInfo> m_ResetInfo;    

        UWB_UI_TreeView m_Root;     // Optional. When invalid allows selection from a list of xforms... m_Xforms. 
        // UWB_SceneNode [TreeView].GetCurrentSelectedNodeValue() is used for the controls.

        List<UWB_XNALib.UWB_XFormInfo> m_Xforms;    // An alternative list for stand alone xform operations.
        int m_Index;                                // The current xform if cycling through the list of xforms.

        /// <summary>
        /// Want to control a single xform.  Need to add this container to the supplied GUI/Container.
        /// </summary>
        /// <param name="upperRight">m_Bounds is assumed to be anchored at the uppperRight corner..</param>
        /// <param name="xform"></param>
        /// <param name="gui"></param>
        public XformInfoControl(Point upperRight, UWB_XNALib.UWB_XFormInfo xform, UWB_UI_GUI gui) :
            this(upperRight, xform, gui.GetBaseContainer()){}
        /// <summary>
        /// Want to control xforms associated with nodes in the TreeView.  Need to add this container to the supplied GUI/Container.
        /// </summary>
        /// <param name="upperRight">m_Bounds is assumed to be anchored at the uppperRight corner..</param>
        /// <param name="root"></param>
        /// <param name="gui"></param>
        public XformInfoControl(Point upperRight, UWB_UI_TreeView root, UWB_UI_GUI gui) :
            this(upperRight, root, gui.GetBaseContainer()) {}
        /// <summary>
        /// Want to control the xforms associated with objects in the list.  Need to add this container to the supplied GUI/Container.
        /// </summary>
        /// <param name="upperRight">m_Bounds is assumed to be anchored at the uppperRight corner..</param>
        /// <param name="xformList"></param>
        /// <param name="gui"></param>
        public XformInfoControl(Point upperRight, List<UWB_XNALib.UWB_XFormInfo> xformList, UWB_UI_GUI gui) :
            this(upperRight, xformList, gui.GetBaseContainer()) {}
        /// <summary>
        /// Want to control a single xform.  Container set by caller includes the necessary container management.
        /// </summary>
        /// <param name="upperRight">m_Bounds is assumed to be anchored at the uppperRight corner..</param>
        /// <param name="xform"></param>
        /// <param name="container"></param>
        internal XformInfoControl(Point upperRight, UWB_XNALib.UWB_XFormInfo xform, UWB_UI_Container container) :
        this(upperRight, container) {
            // A single xform is wrapped in a one-element list so it follows the list-mode paths.
            // Index then always stays 0.
            m_Xforms = new List<UWB_XNALib.UWB_XFormInfo>();
            m_Xforms.Add(xform);
            SaveResetInfo();
            UpdateControlValues();
        }
        /// <summary>
        /// Want to control xforms associated with nodes in the TreeView.  Container set by caller includes the necessary container management.
        /// </summary>
        /// <param name="upperRight">m_Bounds is assumed to be anchored at the uppperRight corner..</param>
        /// <param name="root"></param>
        /// <param name="container"></param>
        internal XformInfoControl(Point upperRight, UWB_UI_TreeView root, UWB_UI_Container container) :
        this(upperRight, container) {
            m_Root = root;
            // The snapshot covers the whole tree as it is at construction. Nodes added later have
            // no entry, so Reset does nothing for them.
            SaveResetInfo((UWB_XNALib.UWB_SceneNode)m_Root.GetRoot().Value);
            UpdateControlValues();
        }
        /// <summary>
        /// Want to control the xforms associated with objects in the list.  Container set by caller includes the necessary container management.
        /// </summary>
        /// <param name="upperRight">m_Bounds is assumed to be anchored at the uppperRight corner..</param>
        /// <param name="xformList"></param>
        /// <param name="container"></param>
        internal XformInfoControl(Point upperRight, List<UWB_XNALib.UWB_XFormInfo> xformList, UWB_UI_Container container) :
        this(upperRight, container){
            // The caller's list is stored by reference, not copied. Later changes to its items
            // show through here.
            m_Xforms = xformList;
            SaveResetInfo();
            UpdateControlValues();
        }
        /// <summary>
        /// Runs before the mode-specific body, so m_Root and m_Xforms are still null while the
        /// widgets are built.
        /// </summary>
        XformInfoControl(Point upperRight, UWB_UI_Container container) :
            base(upperRight.X, upperRight.Y, width, height, Color.Azure) {
            m_Root = null;
            m_Xforms = null;
            m_ResetInfo = new List<sNodeInfo>();
            BuildXformInfoControl();
            this.AddListener(new UI_ElementListener());
            container.AddItem(new UWB_UI_Item("XformInfoControl", this));
        }
        // Top Left Corner of this control is always... X = 0,0, Y = m_Bounds.Bottom
        void BuildXformInfoControl() {
            AddItem(new UWB_UI_Item("XformInfo Label", new UWB_UI_Label("XformInfo Control", new Vector2(115, 5), this, UWB_UI_GUI.LargeFont)));
            AddItem(new UWB_UI_Item("Controls Label", new UWB_UI_Label("Controls", new Vector2(20, 28), this, UWB_UI_GUI.SmallFont)));
            m_controlsRadioSet = new UWB_UI_RadioButtonSet();
            m_controlsRadioSet.AddRadioButton(new UWB_UI_RadioButton(initRadioButton, new Vector2(10f, 45), this, UWB_UI_GUI.SmallFont));
            m_controlsRadioSet.AddRadioButton(new UWB_UI_RadioButton("Scale", new Vector2(10f, 60), this, UWB_UI_GUI.SmallFont));
            m_controlsRadioSet.AddRadioButton(new UWB_UI_RadioButton("Rotate", new Vector2(10f, 75), this, UWB_UI_GUI.SmallFont));
            m_controlsRadioSet.AddRadioButton(new UWB_UI_RadioButton("Pivot", new Vector2(10f, 90), this, UWB_UI_GUI.SmallFont));
            // UpdateSliderRanges, called below, switches on the selected button's text, so a
            // button must already be selected.
            m_controlsRadioSet.SetSelectedRadioButton(initRadioButton);
            m_controlsRadioSet.AddListener(new XformInfoControlListener("", this));
            AddItem(new UWB_UI_Item("ControlsRadioSet", m_controlsRadioSet));
            AddItem(new UWB_UI_Item("Transform Label", new UWB_UI_Label("Transform", new Vector2(160f, 28), this, UWB_UI_GUI.SmallFont)));

            m_xSliderBar = new UWB_UI_SliderBar(new Vector2(105, 45), 160, this);
            m_xSliderBar.SetValue(0);
            AddItem("xSliderBar", m_xSliderBar);
            AddItem(new UWB_UI_Item("XLabel", new UWB_UI_Label("X/R", new Vector2(85f, 45), this, UWB_UI_GUI.SmallFont)));
            // Sliders hold integers in tenths. A slider value of 25 is shown as 2.5.
            float value = m_xSliderBar.Value / 10f;
            UWB_UI_Label xSliderBarLabel = new UWB_UI_Label(value.ToString("0.0"), new Vector2(275f, 45f), this, UWB_UI_GUI.SmallFont);
            AddItem("xSliderBarLabel", xSliderBarLabel);
            m_xSliderBar.AddListener(new TransformSliderBarLabelListener(xSliderBarLabel));
            m_xSliderBar.AddListener(new XformInfoControlListener("X", this));

            m_ySliderBar = new UWB_UI_SliderBar(new Vector2(105, 70), 160, this);
            m_ySliderBar.SetValue(0);
            AddItem("ySliderBar", m_ySliderBar);
            AddItem(new UWB_UI_Item("YLabel", new UWB_UI_Label("Y", new Vector2(90f, 70), this, UWB_UI_GUI.SmallFont)));
            value = m_ySliderBar.Value / 10f;
            UWB_UI_Label ySliderBarLabel = new UWB_UI_Label(value.ToString("0.0"), new Vector2(275f, 70f), this, UWB_UI_GUI.SmallFont);
            AddItem("ySliderBarLabel", ySliderBarLabel);
            m_ySliderBar.AddListener(new TransformSliderBarLabelListener(ySliderBarLabel));
            m_ySliderBar.AddListener(new XformInfoControlListener("Y", this));

            m_zSliderBar = new UWB_UI_SliderBar(new Vector2(105, 95), 160, this);
            m_zSliderBar.SetValue(0);
            AddItem("zSliderBar", m_zSliderBar);
            AddItem(new UWB_UI_Item("ZLabel", new UWB_UI_Label("Z", new Vector2(90f, 95), this, UWB_UI_GUI.SmallFont)));
            UWB_UI_Label zSliderBarLabel = new UWB_UI_Label((m_zSliderBar.Value / 10f).ToString("0.0"),
                                            new Vector2(275f, 95f), this, UWB_UI_GUI.SmallFont);
            AddItem("zSliderBarLabel", zSliderBarLabel);
            m_zSliderBar.AddListener(new TransformSliderBarLabelListener(zSliderBarLabel));
            m_zSliderBar.AddListener(new XformInfoControlListener("Z", this));

            m_PivotCheckBox = new UWB_UI_CheckBox("Show Pivot", new Vector2(10f, 120f), this, UWB_UI_GUI.SmallFont);
            m_PivotCheckBox.AddListener(new XNACheckBoxListener("Show Pivot", this));
            AddItem(new UWB_UI_Item("Show Pivot", m_PivotCheckBox));
            // Applies the Translate range, since that button is selected. The default -50..50
            // becomes slider limits -500..500.
            UpdateSliderRanges();
            m_ResetButton = new UWB_UI_Button("Reset", new Vector2(222f, 118f), this, UWB_UI_GUI.SmallFont);
            m_ResetButton.AddListener(new ResetButtonListener(this));
            AddItem(new UWB_UI_Item("Reset Button", m_ResetButton));
        }
        internal void UpdateControlValues() {
            this.SetSliderValues(this.CurrentXFormValues);
            // The pivot checkbox is only synced in tree mode. In list mode it keeps whatever state
            // it had.
            if (CurrentNode != null)
                m_PivotCheckBox.IsSelected = CurrentNode.isPivotVisible();
        }
        void SetSliderValues(Vector3 values) {
           // The cast truncates toward zero. For example, 1.27 becomes 12 and -1.27 becomes -12,
           // shown as 1.2 and -1.2.
           m_xSliderBar.SetValue((int)(values.X * 10f));
           m_ySliderBar.SetValue((int)(values.Y * 10f));
           m_zSliderBar.SetValue((int)(values.Z * 10f));
        }
        void SetSliderRange(int min, int max) {
            m_xSliderBar.SetMinValue(min);
            m_ySliderBar.SetMinValue(min);
            m_zSliderBar.SetMinValue(min);
            m_xSliderBar.SetMaxValue(max);
            m_ySliderBar.SetMaxValue(max);
            m_zSliderBar.SetMaxValue(max);
        }
        // Called when a different radio button is selected.
        internal void UpdateSliderRanges() {
            // Text that matches no case leaves the previous slider limits in place.
            switch (CurrentRadioButton) {
                case initRadioButton:
                    // Each range is scaled into tenths. Rotate -360..360 gives -3600..3600, and
                    // Scale -10..10 gives -100..100.
                    this.SetSliderRange((int)(this.TranslateRange.X * 10f), (int)(this.TranslateRange.Y * 10f));
                    break;
                case "Scale":
                    this.SetSliderRange((int)(this.ScaleRange.X * 10f), (int)(this.ScaleRange.Y * 10f));
                    break;
                case "Rotate":
                    this.SetSliderRange((int)(this.RotateRange.X * 10f), (int)(this.RotateRange.Y * 10f));
                    break;
                case "Pivot":
                    this.SetSliderRange((int)(this.PivotRange.X * 10f), (int)(this.PivotRange.Y * 10f));
                    break;
            }
        }
        // Used for TreeView scene nodes.
        void SaveResetInfo(UWB_XNALib.UWB_SceneNode curNode) {
            sNodeInfo resetInfo = new sNodeInfo();
            resetInfo.name = curNode.Name;
            resetInfo.pivotVisible = curNode.isPivotVisible();
            // Copied so that later edits to the node's live xform do not alter the saved reset
            // state.
            resetInfo.xFormInfo = CopyXFormInfo(curNode.getXFormInfo());
            m_ResetInfo.Add(resetInfo);
            // Recursion visits every descendant in pre-order, so the list holds one entry per node
            // in the tree.
            for (uint i = 0; i < curNode.numChildren(); i++)
                SaveResetInfo(curNode.getChildNode((int)i));
        }
        // Used for standalone xformlists.
        void SaveResetInfo() {
            // In tree mode m_Xforms is null and this does nothing.
            if (m_Xforms != null)
                for (int i = 0; i < m_Xforms.Count; i++){
                    sNodeInfo resetInfo = new sNodeInfo();
                    resetInfo.index = i;
                    resetInfo.xFormInfo = CopyXFormInfo(m_Xforms[i]);
                    m_ResetInfo.Add(resetInfo);
                }
        }
        UWB_XNALib.UWB_XFormInfo CopyXFormInfo(UWB_XNALib.UWB_XFormInfo source) {
            UWB_XNALib.UWB_XFormInfo copy = new UWB_XNALib.UWB_XFormInfo();
            // Only translation, scale, rotation quaternion and pivot are carried over.
            copy.SetTranslation(source.GetTranslation());
            copy.SetScale(source.GetScale());
            Quaternion quat = source.GetRotationQuat();
            copy.SetRotationQuat(quat);
            copy.SetPivot(source.GetPivot());
            return copy;
        }
        /// <summary>
        /// Reset the node to its initial condition.
        /// </summary>
        internal void ResetCurrentXform() {
            UWB_XNALib.UWB_SceneNode node = CurrentNode;
            // Rotate sliders apply deltas from m_CurrentRotation. Once the saved quaternion is
            // restored, the slider baseline must return to zero before the sliders are refreshed.
            m_CurrentRotation = Vector3.Zero;   // The initial rotation is the sliders' zero.
            if (node != null) {
                int i = 0;
                bool found = false;
                // Matching is by name and stops at the first hit, so nodes that share a name all
                // reset to the first saved snapshot with that name.
                while (i < m_ResetInfo.Count && !found) {
                    if (m_ResetInfo[i].name == node.Name) {
                        // Copied again so later edits cannot change the saved snapshot and a
                        // second Reset still restores the same values.
                        node.setXFormInfo(CopyXFormInfo(m_ResetInfo[i].xFormInfo));
                        node.setPivotVisible(m_ResetInfo[i].pivotVisible);
                        UpdateControlValues();  // Update the sliders.
                        found = true;
                    }
                    i++;
                }
            } else if (m_Xforms != null) {
                int i = 0;
                // Entries were saved with index equal to their position, so m_ResetInfo[i] and
                // m_Xforms[i] refer to the same xform.
                for (bool found = false; i < m_Xforms.Count && !found; i++)
                    if (m_ResetInfo[i].index == this.Index) {
                        UWB_XNALib.UWB_XFormInfo resetXform = m_ResetInfo[i].xFormInfo;
                        m_Xforms[i].SetTranslation(resetXform.GetTranslation());
                        m_Xforms[i].SetScale(resetXform.GetScale());
                        m_Xforms[i].SetRotationQuat(resetXform.GetRotationQuat());
                        m_Xforms[i].SetPivot(resetXform.GetPivot());
                        UpdateControlValues();  // Update the sliders.
                        found = true;
                    }
            }
        }

        public override bool SetMousePressed() {
            // Reads the global mouse position, because these overrides take no position argument.
            Point localMousePosition = new Point((int)UWB_UI_Mouse.Position.X, (int)UWB_UI_Mouse.Position.Y);
            return LeftMouseButtonDown(localMousePosition);
        }
        public override bool SetMouseReleased() {
            Point localMousePosition = new Point((int)UWB_UI_Mouse.Position.X, (int)UWB_UI_Mouse.Position.Y);
            return LeftMouseButtonReleased(localMousePosition);
        }
        public override bool SetMouseMoved() {
            Point localMousePosition = new Point((int)UWB_UI_Mouse.Position.X, (int)UWB_UI_Mouse.Position.Y);
            return MouseMoved(localMousePosition);
        }
        protected override bool MiddleMouseButtonDown(Point mousePosition) {
            // A middle click inside the bounds moves to the next xform in list mode, wrapping to
            // the first. In tree mode the Index setter ignores the change.
            if (m_Bounds.Contains(mousePosition)) {
                this.Index = this.Index + 1;
                this.ExecuteUpdateListeners();
            }
            return false;     // Not interested in retaining middle mouse state.
        }
        #region Accessors
        /// <summary>
        /// Values at or above Count wrap to 0. When m_Xforms is null the assignment is ignored and
        /// m_Index keeps its value.
        /// </summary>
        int Index {
            get { return m_Index; }
            set {
                if (m_Xforms != null)
                    m_Index = (value >= m_Xforms.Count) ? 0 : value;
            }
        }
        internal string CurrentRadioButton {
            get { return m_controlsRadioSet.GetSelectedRadioButton().Text; }
        }
        internal UWB_XNALib.UWB_SceneNode CurrentNode {
            get {
                if (m_Root != null)
                    return (UWB_XNALib.UWB_SceneNode)m_Root.GetCurrentSelectedNodeValue();
                return null;
            }
        }
        internal UWB_XNALib.UWB_XFormInfo CurrentXFormInfo {
            get {
                // List mode is checked first. The two modes are never set together by the
                // constructors.
                if (m_Xforms != null)
                    return m_Xforms[Index];
                if (m_Root != null)
                    return CurrentNode.getXFormInfo();
                return null;
            }
        }
        // Gets the xform value based upon the selected controls parameter.
        internal Vector3 CurrentXFormValues {
            get {
                if (CurrentXFormInfo != null) {
                    switch (CurrentRadioButton) {
                        case initRadioButton: return CurrentXFormInfo.GetTranslation();
                        // Rotation is stored as a quaternion, so the sliders show the degrees
                        // accumulated in m_CurrentRotation rather than values read back from the
                        // xform.
                        case "Rotate": return m_CurrentRotation;
                        case "Scale": return CurrentXFormInfo.GetScale();
                        case "Pivot": return CurrentXFormInfo.GetPivot();
                    }
                }
                return Vector3.Zero;
            }
            set {
                if (CurrentXFormInfo != null)
                    switch (CurrentRadioButton) {
                        case initRadioButton: 
                            CurrentXFormInfo.SetTranslation(value);
                            break;
                        case "Rotate":
                            // Only the change since the last call is applied. For example, moving
                            // X from 20 to 30 rotates a further 10 degrees about X. The X, Y, Z
                            // order of the updates affects the result.
                            Vector3 degreesToRotate = value - m_CurrentRotation;
                            CurrentXFormInfo.UpdateRotationXByDegree(degreesToRotate.X);
                            CurrentXFormInfo.UpdateRotationYByDegree(degreesToRotate.Y);
                            CurrentXFormInfo.UpdateRotationZByDegree(degreesToRotate.Z);
                            // Saved so that the next slider move is again applied as a delta from
                            // here.
                            m_CurrentRotation = value;
                            break;
                        case "Scale":
                            CurrentXFormInfo.SetScale(value);
                            break;
                        case "Pivot":
                            CurrentXFormInfo.SetPivot(value);
                            break;
                    }
            }
        }

        // Ranges for the sliders.  Determines Rate of Change... 
        Vector2 m_TranslateRange = new Vector2(-50.0f, 50.0f);
        /// <summary>
        /// Scale sliders run from -100 to 100 in tenths, so zero and negative scales can be set.
        /// </summary>
        Vector2 m_ScaleRange     = new Vector2(-10.0f, 10f);
        Vector2 m_RotateRange    = new Vector2(-360.0f, 360.0f);
        Vector2 m_PivotRange     = new Vector2(-50.0f, 50f);
        // Store the rotation parameters for later use.
        Vector3 m_CurrentRotation = new Vector3(0);

        public Vector2 TranslateRange {
            get { return m_TranslateRange; }
            // Slider limits are reapplied at once, but only the range of the selected button
            // affects them.
            set { m_TranslateRange = value; UpdateSliderRanges(); }
        }
        public Vector2 ScaleRange {
            get { return m_ScaleRange; }
            set { m_ScaleRange = value; UpdateSliderRanges(); }
        }
        public Vector2 RotateRange {
            get { return m_RotateRange; }
            set { m_RotateRange = value; UpdateSliderRanges(); }
        }
        public Vector2 PivotRange {
            get { return m_PivotRange; }
            set { m_PivotRange = value; UpdateSliderRanges(); }
        }
        #endregion
    }
}
