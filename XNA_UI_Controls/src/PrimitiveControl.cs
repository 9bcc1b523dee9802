/*
 * Builds a panel for editing the primitive on the scene node selected in a tree view. It has four
 * colour sliders, a slider that picks one element when the node holds a UWB_PrimitiveList, and
 * nine check boxes. CurrentNode and CurrentPrimitive are recomputed from the tree view and the
 * selector value on every read, so the controls are only refreshed when NodeChangeUpdate or
 * PrimitiveChangeUpdate is called. The constructor must run BuildControl, then InitSliders, then
 * UpdateCheckBoxes, because each step uses what the step before created.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using OBLERO;
using UWB_XNALib;
using System.Collections.Generic;

namespace XNA_UI_Controls
{
    public class PrimitiveControl:UWB_UI_Container
    {
        public const int width = 300;
        public const int height = 240;

        /// <summary>
        /// Red, green, blue and alpha sliders, each set from one byte of the current primitive's
        /// flat colour.
        /// </summary>
        private UWB_UI_SliderBar m_RedSliderBar;
        private UWB_UI_SliderBar m_GreenSliderBar;
        private UWB_UI_SliderBar m_BlueSliderBar;
        private UWB_UI_SliderBar m_AlphaSliderBar;
        /// <summary>
        /// Selects which element of a primitive list is current; CurrentPrimitive reads its value
        /// directly.
        /// </summary>
        private UWB_UI_SliderBar m_PrimitiveSlider;

        /// <summary>
        /// Walked by UpdateCheckBoxes, which tells the boxes apart only by their Text.
        /// </summary>
        private List<UWB_UI_CheckBox> m_CheckBoxes;
        /// <summary>
        /// Holds all five sliders, including the selector, so range setup and per-frame updates
        /// cover every one.
        /// </summary>
        private List<UWB_UI_SliderBar> m_SliderBars;

        /// <summary>
        /// Source of the current scene node; every property below starts from its selected node.
        /// </summary>
        private UWB_UI_TreeView m_Root;

        /// <summary>
        /// Set to the selector value whenever UpdatePrimitiveSlider runs, so it is 0 right after
        /// that call.
        /// </summary>
        private int m_PrevPrimitiveIndex;
        /// <summary>
        /// Captures the node selected at construction time.
        /// </summary>
        private UWB_SceneNode m_PrevNode;

        public PrimitiveControl(Point upperRight, UWB_UI_TreeView root, UWB_UI_GUI gui):
            this(upperRight,root,gui.GetBaseContainer())
        { }

        internal PrimitiveControl(Point upperRight, UWB_UI_TreeView root, UWB_UI_Container container):
            base(upperRight.X,upperRight.Y,width,height,Color.Azure)
        {
            // Must be assigned before CurrentNode is read on the next line, since that property
            // goes through m_Root.
            m_Root=root;
            m_PrevNode=CurrentNode;

            // The lists must exist before BuildControl, which adds to them.
            m_SliderBars=new List<UWB_UI_SliderBar>();
            m_CheckBoxes=new List<UWB_UI_CheckBox>();

            // Order matters: InitSliders needs the sliders that BuildControl creates, and
            // UpdateCheckBoxes needs the selector value that InitSliders resets to 0.
            BuildControl();
            InitSliders();
            UpdateCheckBoxes();

            this.AddListener(new UI_ElementListener());

            container.AddItem(new UWB_UI_Item("Primitive Control",this));
        }

        private void BuildControl()
        {
            base.AddItem(new UWB_UI_Item("Primitive Control Label", new UWB_UI_Label("Primitive Control",new Vector2(130,5),this,UWB_UI_GUI.LargeFont)));

            // Each slider starts at x 75 and is 190 wide, ending at x 265. Its value label goes at
            // x 275, on the same row, 25 pixels below the row above.
            m_RedSliderBar=new UWB_UI_SliderBar(new Vector2(75,30),190,this);
            base.AddItem(new UWB_UI_Item("redLabel",new UWB_UI_Label("Red",new Vector2(10,30),this,UWB_UI_GUI.SmallFont)));
            base.AddItem("redSliderBar",m_RedSliderBar);
            // Shows the slider's initial value; the attached label listener receives the slider's
            // later events.
            UWB_UI_Label redLabel=new UWB_UI_Label(m_RedSliderBar.Value.ToString(),new Vector2(275,30),this,UWB_UI_GUI.SmallFont);
            base.AddItem("redSliderBarLabel",redLabel);
            m_RedSliderBar.AddListener(new PrimitiveControlSliderBarLabelListener(redLabel));

            // The tag string tells the shared listener type which slider raised the event.
            PrimitiveControlListener listener=new PrimitiveControlListener("Red",this);

            m_RedSliderBar.AddListener(listener);
            // Adding to m_SliderBars is what gives this slider its 0 to 255 range in InitSliders
            // and its per-frame Update.
            m_SliderBars.Add(m_RedSliderBar);

            m_GreenSliderBar=new UWB_UI_SliderBar(new Vector2(75,55),190,this);
            base.AddItem(new UWB_UI_Item("greenLabel",new UWB_UI_Label("Green",new Vector2(10,55),this,UWB_UI_GUI.SmallFont)));
            base.AddItem("greenSliderBar",m_GreenSliderBar);
            UWB_UI_Label greenLabel=new UWB_UI_Label(m_GreenSliderBar.Value.ToString(),new Vector2(275,55),this,UWB_UI_GUI.SmallFont);
            base.AddItem("greenSliderBarLabel",greenLabel);
            m_GreenSliderBar.AddListener(new PrimitiveControlSliderBarLabelListener(greenLabel));
            m_GreenSliderBar.AddListener(new PrimitiveControlListener("Green",this));

            m_SliderBars.Add(m_GreenSliderBar);

            m_BlueSliderBar=new UWB_UI_SliderBar(new Vector2(75,80),190,this);
            base.AddItem(new UWB_UI_Item("blueLabel", new UWB_UI_Label("Blue",new Vector2(10,80),this,UWB_UI_GUI.SmallFont)));
            base.AddItem("blueSliderBar",m_BlueSliderBar);
            UWB_UI_Label blueLabel=new UWB_UI_Label(m_BlueSliderBar.Value.ToString(),new Vector2(275,80),this,UWB_UI_GUI.SmallFont);
            base.AddItem("blueSliderBarLabel",blueLabel);
            m_BlueSliderBar.AddListener(new PrimitiveControlSliderBarLabelListener(blueLabel));
            m_BlueSliderBar.AddListener(new PrimitiveControlListener("Blue",this));
            m_SliderBars.Add(m_BlueSliderBar);

            m_AlphaSliderBar=new UWB_UI_SliderBar(new Vector2(75,105),190,this);
            base.AddItem(new UWB_UI_Item("alphaLabel",new UWB_UI_Label("Alpha",new Vector2(10,105),this,UWB_UI_GUI.SmallFont)));
            base.AddItem("alphaSliderBar",m_AlphaSliderBar);
            UWB_UI_Label alphaLabel=new UWB_UI_Label(m_AlphaSliderBar.Value.ToString(),new Vector2(275,105),this,UWB_UI_GUI.SmallFont);
            base.AddItem("alphaSliderBarLabel",alphaLabel);
            m_AlphaSliderBar.AddListener(new PrimitiveControlSliderBarLabelListener(alphaLabel));
            m_AlphaSliderBar.AddListener(new PrimitiveControlListener("Alpha",this));
            m_SliderBars.Add(m_AlphaSliderBar);

            m_PrimitiveSlider=new UWB_UI_SliderBar(new Vector2(75,130),190,this);
            // The two-line caption starts at y 125 instead of 130 so that both lines sit around
            // the slider row.
            base.AddItem(new UWB_UI_Item("selectorLabel",new UWB_UI_Label("Primitive\nSelect",new Vector2(10,125),this,UWB_UI_GUI.SmallFont)));
            base.AddItem("selectorSliderBar",m_PrimitiveSlider);
            UWB_UI_Label primLabel=new UWB_UI_Label(m_PrimitiveSlider.Value.ToString(),new Vector2(275,130),this,UWB_UI_GUI.SmallFont);
            base.AddItem("selectorSliderBarLabel",primLabel);
            m_PrimitiveSlider.AddListener(new PrimitiveControlSliderBarLabelListener(primLabel));
            m_PrimitiveSlider.AddListener(new PrimitiveControlListener("Primitive",this));

            m_SliderBars.Add(m_PrimitiveSlider);

            UWB_UI_CheckBox visCheckBox;
            // Each check box's text is also its item key and its listener tag, and
            // UpdateCheckBoxes matches on it, so the strings must stay identical.
            visCheckBox=new UWB_UI_CheckBox("Visibility",new Vector2(5,160),this,UWB_UI_GUI.SmallFont);
            base.AddItem("Visibility",visCheckBox);
            visCheckBox.AddListener(new XNACheckBoxListener("Visibility",this));
            m_CheckBoxes.Add(visCheckBox);

            UWB_UI_CheckBox shadeModeCheckBox;
            shadeModeCheckBox=new UWB_UI_CheckBox("Shading",new Vector2(5,175),this,UWB_UI_GUI.SmallFont);
            base.AddItem("Shading",shadeModeCheckBox);
            shadeModeCheckBox.AddListener(new XNACheckBoxListener("Shading",this));
            m_CheckBoxes.Add(shadeModeCheckBox);

            UWB_UI_CheckBox drawBoundingBoxCheckBox;
            drawBoundingBoxCheckBox=new UWB_UI_CheckBox("Draw Bounding Box",new Vector2(5,190),this,UWB_UI_GUI.SmallFont);
            base.AddItem("Draw Bounding Box",drawBoundingBoxCheckBox);
            drawBoundingBoxCheckBox.AddListener(new XNACheckBoxListener("Draw Bounding Box",this));
            m_CheckBoxes.Add(drawBoundingBoxCheckBox);

            UWB_UI_CheckBox wireframeCheckBox;
            wireframeCheckBox=new UWB_UI_CheckBox("Wireframe",new Vector2(5,205),this,UWB_UI_GUI.SmallFont);
            base.AddItem("Wireframe",wireframeCheckBox);
            wireframeCheckBox.AddListener(new XNACheckBoxListener("Wireframe",this));
            m_CheckBoxes.Add(wireframeCheckBox);

            UWB_UI_CheckBox sortingCheckBox;
            // The right-hand column starts at x 150; its rows use the same 15-pixel steps as the
            // left column.
            sortingCheckBox=new UWB_UI_CheckBox("Blending",new Vector2(150,160),this,UWB_UI_GUI.SmallFont);
            base.AddItem("Blending",sortingCheckBox);
            sortingCheckBox.AddListener(new XNACheckBoxListener("Blending",this));
            m_CheckBoxes.Add(sortingCheckBox);

            UWB_UI_CheckBox drawBoundingSphereCheckBox;
            drawBoundingSphereCheckBox=new UWB_UI_CheckBox("Draw Bounding Sphere",new Vector2(150,175),this,UWB_UI_GUI.SmallFont);
            base.AddItem("Draw Bounding Sphere",drawBoundingSphereCheckBox);
            drawBoundingSphereCheckBox.AddListener(new XNACheckBoxListener("Draw Bounding Sphere",this));
            m_CheckBoxes.Add(drawBoundingSphereCheckBox);

            UWB_UI_CheckBox textureCheckBox;
            textureCheckBox=new UWB_UI_CheckBox("Texture",new Vector2(150,190),this,UWB_UI_GUI.SmallFont);
            base.AddItem("Texture",textureCheckBox);
            textureCheckBox.AddListener(new XNACheckBoxListener("Texture",this));
            m_CheckBoxes.Add(textureCheckBox);

            UWB_UI_CheckBox defaultLightingCheckBox;
            defaultLightingCheckBox=new UWB_UI_CheckBox("Default Lighting",new Vector2(150,205),this,UWB_UI_GUI.SmallFont);
            base.AddItem("Default Lighting",defaultLightingCheckBox);
            defaultLightingCheckBox.AddListener(new XNACheckBoxListener("Default Lighting",this));
            m_CheckBoxes.Add(defaultLightingCheckBox);

            UWB_UI_CheckBox showRotateAxisCheckBox;
            showRotateAxisCheckBox=new UWB_UI_CheckBox("Show Rotate Axis",new Vector2(150,220),this,UWB_UI_GUI.SmallFont);
            base.AddItem("Show Rotate Axis",showRotateAxisCheckBox);
            showRotateAxisCheckBox.AddListener(new XNACheckBoxListener("Show Rotate Axis",this));
            m_CheckBoxes.Add(showRotateAxisCheckBox);
        }

        /// <summary>
        /// Gives all five sliders a 0 to 255 range. The selector's maximum is then narrowed to fit
        /// the current node.
        /// </summary>
        private void InitSliders()
        {
            foreach(UWB_UI_SliderBar sb in m_SliderBars)
            {
                sb.SetMinValue(0);
                sb.SetMaxValue(255);
            }

            // The selector must be reset first, because UpdateColorSliders reads CurrentPrimitive,
            // which indexes by the selector value.
            UpdatePrimitiveSlider();
            UpdateColorSliders();
        }

        private void UpdatePrimitiveSlider()
        {
            // The value is set to 0 before the maximum shrinks, so an index left over from an
            // earlier, longer list never exceeds the new range.
            m_PrimitiveSlider.SetValue(0);
            // For a list of 3 primitives the range becomes 0 to 2. For a single or null primitive,
            // PrimitiveCount is 1, so the range is 0 to 0.
            m_PrimitiveSlider.SetMaxValue(PrimitiveCount-1);
            m_PrevPrimitiveIndex=m_PrimitiveSlider.Value;
        }

        private void UpdateColorSliders()
        {
            // With no primitive the sliders keep their previous values.
            if(CurrentPrimitive!=null)
            {
                Color co=CurrentPrimitive.getFlatColor();
                m_RedSliderBar.SetValue(co.R);
                m_GreenSliderBar.SetValue(co.G);
                m_BlueSliderBar.SetValue(co.B);
                m_AlphaSliderBar.SetValue(co.A);
            }
        }

        public override void Update(GameTime gameTime)
        {
            // Only the slider bars get the per-frame update here, covering the selector as well as
            // the colour sliders.
            foreach(UWB_UI_SliderBar sb in m_SliderBars)
            {
                sb.Update(gameTime);
            }
        }

        /// <summary>
        /// Resets the selector to index 0 with a range sized to the node's primitive count, then
        /// refreshes the colours and check boxes. Use this instead of PrimitiveChangeUpdate when
        /// the node may have changed, since the old index could be past the end of the new node's
        /// list.
        /// </summary>
        internal void NodeChangeUpdate()
        {
            UpdatePrimitiveSlider();
            PrimitiveChangeUpdate();
        }

        /// <summary>
        /// Refreshes the colour sliders and check boxes for the primitive the selector currently
        /// points at, leaving the selector's range alone.
        /// </summary>
        internal void PrimitiveChangeUpdate()
        {
            UpdateColorSliders();
            UpdateCheckBoxes();
        }

        private void UpdateCheckBoxes()
        {
            // When there is no primitive, every box keeps its previous state.
            if(CurrentPrimitive!=null)
            {
                foreach(UWB_UI_CheckBox cb in m_CheckBoxes)
                {
                    switch(cb.Text)
                    {
                        case "Visibility":
                            cb.IsSelected=CurrentPrimitive.isVisible();
                            break;
                        case "Shading":
                            cb.IsSelected=(CurrentPrimitive.getShadeMode()==eShadeMode.FLAT_SHADE);
                            break;
                        case "Draw Bounding Box":
                            cb.IsSelected=CurrentPrimitive.isDrawingBoundingVolume();
                            break;
                        case "Wireframe":
                            cb.IsSelected=(CurrentPrimitive.getFillMode()==eFillMode.WIREFRAME);
                            break;
                        // This case reads from the node, not the primitive, but still only runs
                        // when a primitive exists.
                        case "Show Rotate Axis":
                            cb.IsSelected=CurrentNode.isPivotVisible();
                            break;
                        // "Blending", "Draw Bounding Sphere", "Texture" and "Default Lighting"
                        // land here and are always cleared on refresh.
                        default:
                            cb.IsSelected=false;
                            break;
                    }
                }
            }
        }

        private int PrimitiveCount
        {
            get
            {
                UWB_Primitive p=CurrentNode.getPrimitive();

                // The exact type test means a subclass of UWB_PrimitiveList counts as 1, just like
                // a single primitive or null.
                if(p!=null&&p.GetType()==typeof(UWB_PrimitiveList))
                {
                    return ((UWB_PrimitiveList)p).count();
                }
                else
                {
                    return 1;
                }
            }
        }

        /// <summary>
        /// Returns the selected list element when the node holds exactly a UWB_PrimitiveList;
        /// otherwise it returns the node's primitive, which may be null.
        /// </summary>
        internal UWB_Primitive CurrentPrimitive
        {
            get
            {
                UWB_Primitive p=CurrentNode.getPrimitive();

                if(p!=null&&p.GetType()==typeof(UWB_PrimitiveList))
                {
                    // Indexed by the selector, so its range must match the list length, which
                    // UpdatePrimitiveSlider ensures.
                    p=((UWB_PrimitiveList)p).primitiveAt(m_PrimitiveSlider.Value);
                }

                return p;
            }
        }

        private UWB_SceneNode CurrentNode
        {
            // Casts the selected tree node's Value; anything other than a UWB_SceneNode throws
            // InvalidCastException here.
            get{ return (UWB_SceneNode)m_Root.GetCurrentSelectedNode().Value; }
        }
    }
}
