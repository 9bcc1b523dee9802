using System;
using System.Collections.Generic;
using System.Reflection;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

using OBLERO;
using UWB_XNALib;
using XNA_UI_Controls;
using FinalProject;

namespace Tests
{
	//the editing panels over the running game, clicked through the game's own GUI
	[Collection("Game")]
	public class PanelTests
	{
		GameFixture m_Fixture;
		PenguinGame m_Game;
		XNA_UI_GUI m_GUI;
		SceneTreeXformInfoPrimitiveControl m_Control;
		UWB_UI_Container m_Xform, m_Prim;
		UWB_UI_TreeView m_Tree;
		
		public PanelTests(GameFixture fixture)
		{
			m_Fixture = fixture;
			m_Game = fixture.Game;
			m_GUI = m_Game.GUI;
			// Released first, so no key from an earlier test reaches these updates.
			GameFixture.Hold();
			// A hidden GUI takes no clicks.
			m_GUI.IsVisible = true;
			m_Fixture.Step(1);
			// Looked up by the names the control registers them under; a mismatch fails the cast
			// or the next lookup.
			m_Control = (SceneTreeXformInfoPrimitiveControl)m_GUI.GetItem("SceneTreeXformPrimitive Control");
			m_Xform = (UWB_UI_Container)m_Control.GetItem("XformInfoControl");
			m_Prim = (UWB_UI_Container)m_Control.GetItem("Primitive Control");
			m_Tree = (UWB_UI_TreeView)((UWB_UI_Container)m_Control.GetItem("SceneTreeControl")).GetItem("ObjectsTreeView");
		}
		
		[Fact]
		public void TreeClickSelectsTheNodeForThePanelsAndTheModel()
		{
			UWB_SceneNode root = m_Game.Model.GetRootNode(), penguin = Penguin;
			Click(m_Tree.GetChild("Penguin").Label.GetBounds().Center);//Scene below is then a change
			Click(m_Tree.GetRoot().Label.GetBounds().Center);
			// The model takes the selection on the next frame, not on the click.
			m_Fixture.Step(1);
			Assert.Same(root, m_Control.GetActiveNode());
			Assert.Same(root, Field(m_Game.Model, typeof(Model), "m_pActiveNode"));
			
			UWB_XFormInfo xf = penguin.getXFormInfo();
			Vector3 saved = xf.GetTranslation();
			// Sliders hold tenths: 1.5, 2.5, -3.5 show as 15, 25, -35.
			xf.SetTranslation(new Vector3(1.5f, 2.5f, -3.5f));
			Click(m_Tree.GetChild("Penguin").Label.GetBounds().Center);
			Assert.Same(penguin, m_Control.GetActiveNode());
			Assert.Equal(new int[] { 15, 25, -35 }, new int[] { Slider(m_Xform, "xSliderBar").Value, Slider(m_Xform, "ySliderBar").Value, Slider(m_Xform, "zSliderBar").Value });
			// The click only flags the change; the model reads it on the following frame.
			Assert.True((bool)Field(m_GUI, typeof(UWB_UI_GUI), "m_nodeChanged"));
			m_Fixture.Step(1);
			Assert.Same(penguin, Field(m_Game.Model, typeof(Model), "m_pActiveNode"));
			// The game is shared by every test in the collection, so changed state is put back.
			xf.SetTranslation(saved);
		}
		
		[Fact]
		public void ControlBuiltInAContainerFollowsTheTreeSelection()
		{
			Vector3 saved = Penguin.getXFormInfo().GetTranslation();
			UWB_UI_Container container = new UWB_UI_Container(0, 0, 300, 600, Color.White);
			SceneTreeXformInfoPrimitiveControl control = new SceneTreeXformInfoPrimitiveControl(Point.Zero, m_Game.Model.GetRootNode(), container, 120);
			UWB_UI_TreeView tree = (UWB_UI_TreeView)((UWB_UI_Container)control.GetItem("SceneTreeControl")).GetItem("ObjectsTreeView");
			// Set directly, without a GUI update, the control must still follow.
			tree.SetSelectedNode("Penguin");
			Assert.Same(Penguin, control.GetActiveNode());
			Penguin.getXFormInfo().SetTranslation(saved);
		}
		
		[Fact]
		public void RadioButtonsSetTheSliderRanges()
		{
			UWB_UI_SliderBar x = Slider(m_Xform, "xSliderBar");
			// Translate is clicked last so later tests find the sliders in Translate mode.
			string[] names = { "Scale", "Rotate", "Pivot", "Translate" };//back to Translate at the end
			Vector2[] ranges = { m_Control.ScaleRange, m_Control.RotateRange, m_Control.PivotRange, m_Control.TranslateRange };
			for (int i = 0; i < names.Length; i++)
			{
				Click(Radio(names[i]));
				// Ranges are in units, slider bounds in tenths.
				Assert.Equal(ranges[i] * 10.0f, new Vector2(x.MinValue, x.MaxValue));
			}
		}
		
		[Fact]
		public void XSliderMovesTheSelectedNode()
		{
			SelectPenguin();
			UWB_XFormInfo xf = Penguin.getXFormInfo();
			Vector3 saved = xf.GetTranslation();
			UWB_UI_SliderBar x = Slider(m_Xform, "xSliderBar");
			int before = x.Value;
			Click(Away(x));
			Assert.NotEqual(before, x.Value);
			// Value in tenths, so X becomes Value / 10; Y and Z stay unchanged.
			Assert.Equal(new Vector3(x.Value / 10.0f, saved.Y, saved.Z), xf.GetTranslation());
			xf.SetTranslation(saved);
		}
		
		[Fact]
		public void ShowPivotSetsTheNodesPivotVisibility()
		{
			SelectPenguin();
			Point box = m_Xform.GetItem("Show Pivot").GetBounds().Center;
			Click(box);
			Assert.True(Penguin.isPivotVisible());
			Click(box);
			Assert.False(Penguin.isPivotVisible());
		}
		
		[Fact]
		public void ResetRestoresTheSelectedNodesFirstXform()
		{
			SelectPenguin();
			UWB_UI_Button reset = (UWB_UI_Button)m_Xform.GetItem("Reset Button");
			Point at = (reset.getPosition() + new Vector2(UWB_UI_Button.Width, UWB_UI_Button.Height) / 2.0f).ToPoint();
			Click(at);//to its first xform, then moved off it
			Vector3 first = Penguin.getXFormInfo().GetTranslation();
			Penguin.getXFormInfo().SetTranslation(first + new Vector3(5.0f, 0.0f, 0.0f));
			Penguin.setPivotVisible(true);
			Click(at);
			Assert.Equal(first, Penguin.getXFormInfo().GetTranslation());
			Assert.False(Penguin.isPivotVisible());
			//found by name: the penguin's own start on the terrain at the origin, not the Scene's identity
			Assert.Equal(Vector2.Zero, new Vector2(first.X, first.Z));
			Assert.NotEqual(0.0f, first.Y);
			
			//rotated, then reset: the sliders back at zero, and no stale turn on the next move
			Quaternion firstRotation = Penguin.getXFormInfo().GetRotationQuat();
			UWB_UI_SliderBar x = Slider(m_Xform, "xSliderBar");
			Click(Radio("Rotate"));
			// Rotates the node before the reset.
			x.SetValue(300);
			Click(at);
			Assert.Equal(0, x.Value);
			// Zero after a reset must add no turn beyond the first rotation.
			x.SetValue(0);
			Assert.True(Quaternion.Dot(firstRotation, Penguin.getXFormInfo().GetRotationQuat()) > 0.999f);
			// Back to Translate so later tests in the shared game move, not rotate.
			Click(Radio("Translate"));
		}
		
		[Fact]
		public void RedSliderSetsThePrimitivesColour()
		{
			SelectPenguin();
			UWB_Primitive prim = Penguin.getPrimitive();
			Color saved = prim.getFlatColor();
			UWB_UI_SliderBar red = Slider(m_Prim, "redSliderBar");
			int before = red.Value;
			Click(Away(red));
			Assert.NotEqual(before, red.Value);
			// The slider value is the red byte; the other channels are kept.
			Assert.Equal(new Color(red.Value, saved.G, saved.B, saved.A), prim.getFlatColor());
			// Restored for the tests that follow in the shared game.
			prim.setFlatColor(saved);
		}
		
		[Fact]
		public void VisibilityBoxSetsThePrimitive()
		{
			SelectPenguin();
			UWB_Primitive prim = Penguin.getPrimitive();
			Point box = m_Prim.GetItem("Visibility").GetBounds().Center;
			Click(box);//the box shows the primitive's state, so this hides it
			Assert.False(prim.isVisible());
			Click(box);
			Assert.True(prim.isVisible());
			
			//the Scene, selected at start, has no primitive: its box does nothing
			Click(m_Tree.GetRoot().Label.GetBounds().Center);
			Assert.Null(m_Control.GetActiveNode().getPrimitive());
			Click(box);
			Assert.True(prim.isVisible());
		}
		
		[Fact]
		public void EchoBarShowsTheEchoText()
		{
			UWB_Utility.echoToStatusArea("penguin echo");
			// The echo text reaches the bar only on a GUI update.
			m_GUI.Update(new GameTime());
			Assert.Equal("penguin echo", Label<EchoStatusBar>("Status").Text);
		}
		
		[Fact]
		public void MouseBarShowsTheCursorAfterAMove()
		{
			UWB_UI_Mouse.Position = new Vector2(400, 300);
			// One update with Right held moves the cursor 1 px: 400 becomes 401.
			GameFixture.Hold(Keys.Right);
			m_GUI.Update(new GameTime());
			GameFixture.Hold();
			Assert.Equal("401 300", Label<MouseStatusBar>("MousePosLabel").Text);
		}
		
		[Fact]
		public void MouseBarShowsTheLeftButtonUntilReleased()
		{
			UWB_UI_Label lmb = Label<MouseStatusBar>("ButtonAStateLabel");
			UWB_UI_Mouse.Position = new Vector2(400, 300);
			GameFixture.Hold(Keys.NumPad0);
			m_GUI.Update(new GameTime());
			Assert.Equal("Down", lmb.Text);
			GameFixture.Hold();
			// After release, the label is emptied.
			m_GUI.Update(new GameTime());
			Assert.Equal("", lmb.Text);
		}
		
		[Fact]
		public void PressOnAPanelStopsAtThePanel()
		{
			Rectangle panel = m_Prim.GetBounds();
			UWB_Utility.echoToStatusArea("before");
			UWB_UI_Mouse.Position = new Vector2(panel.Right - 3, panel.Bottom - 3);//an empty corner
			GameFixture.Hold(Keys.NumPad0);
			m_GUI.Update(new GameTime());
			GameFixture.Hold();
			Assert.NotEqual("Down", Label<MouseStatusBar>("ButtonAStateLabel").Text);//the status bar after it
			Assert.Equal("before", UWB_Utility.mEchoTextBox);//the 3D view after the panels
			// An update with no key held, so the press ends here and not in the next test.
			m_GUI.Update(new GameTime());
		}
		
		//a press and a release, one GUI update each
		void Click(Point at)
		{
			UWB_UI_Mouse.Position = new Vector2(at.X, at.Y);
			GameFixture.Hold(Keys.NumPad0);
			m_GUI.Update(new GameTime());
			GameFixture.Hold();
			m_GUI.Update(new GameTime());
		}
		
		Point Radio(string name)
		{
			// The set keeps its buttons in a private list; matched by their label text.
			List<UWB_UI_RadioButton> buttons = (List<UWB_UI_RadioButton>)Field(m_Xform.GetItem("ControlsRadioSet"), typeof(UWB_UI_RadioButtonSet), "m_RadioButtons");
			return buttons.Find(b => b.Text == name).GetBounds().Center;
		}
		
		UWB_SceneNode Penguin
		{
			// The penguin is taken to be the root's first child.
			get { return m_Game.Model.GetRootNode().getChildNode(0); }
		}
		
		//the Scene has no primitive; a frame draws the sliders at their values
		void SelectPenguin()
		{
			Click(m_Tree.GetChild("Penguin").Label.GetBounds().Center);
			m_Fixture.Step(1);
		}
		
		static UWB_UI_SliderBar Slider(UWB_UI_Container panel, string name)
		{
			return (UWB_UI_SliderBar)panel.GetItem(name);
		}
		
		//the end of the bar away from the selector, where a press steps the value
		static Point Away(UWB_UI_SliderBar bar)
		{
			Rectangle b = bar.GetBounds();
			// Pressed near the end opposite the value's half, 2 or 3 px inside, so the step always
			// changes the value.
			return new Point(bar.Value > (bar.MinValue + bar.MaxValue) / 2 ? b.Left + 2 : b.Right - 3, b.Center.Y);
		}
		
		//both status bars are named "Status Bar" in the GUI
		UWB_UI_Label Label<T>(string name) where T : UWB_UI_Container
		{
			List<UWB_UI_Item> items = (List<UWB_UI_Item>)Field(m_GUI.GetBaseContainer(), typeof(UWB_UI_Container), "m_Items");
			// Found by type, since a name lookup could return either bar.
			return (UWB_UI_Label)((T)items.Find(i => i.Item is T).Item).GetItem(name);
		}
		
		static object Field(object obj, Type type, string name)
		{
			// A renamed field makes GetField return null and GetValue throw.
			return type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(obj);
		}
	}
}
