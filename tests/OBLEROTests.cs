using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

using OBLERO;

namespace Tests
{
	//a GUI of our own over the running game, driven through its Update with keys held
	[Collection("Game")]
	public class OBLEROTests : IDisposable
	{
		UWB_UI_GUI m_Gui;
		GraphicsDevice m_Device;
		/// <summary>
		/// Restored in Dispose, since the mouse position outlives each test.
		/// </summary>
		Vector2 m_OldMouse;
		UWB_UI_Button m_Button;
		UWB_UI_CheckBox m_CheckBox;
		UWB_UI_RadioButtonSet m_RadioSet;
		UWB_UI_RadioButton m_RadioA, m_RadioB;
		UWB_UI_SliderBar m_Slider;
		UWB_UI_TreeView m_Tree;
		
		//remembers the events a control reports, handling them when asked to
		class Recorder : UWB_UI_Listener
		{
			public List<string> m_Heard = new List<string>();
			public int m_Overs;//mouse-over reports, kept apart
			public bool m_Handles;
			
			bool Hear(string what)
			{
				m_Heard.Add(what);
				// The return value decides whether later listeners hear the event.
				return m_Handles;
			}
			
			public override bool MousePressed(UWB_UI_Element obj)
			{
				return Hear("Pressed");
			}
			
			public override bool MouseReleased(UWB_UI_Element obj)
			{
				return Hear("Released");
			}
			
			public override bool ValueChanged(UWB_UI_Element obj)
			{
				return Hear("ValueChanged");
			}
			
			public override bool CheckedChange(UWB_UI_Element obj)
			{
				return Hear("CheckedChange");
			}
			
			public override bool MouseOver(UWB_UI_Element obj)
			{
				// Counted apart and never handled, so exact sequences in m_Heard stay free of
				// mouse-over reports.
				m_Overs++;
				return false;
			}
		}
		
		public OBLEROTests(GameFixture fixture)
		{
			m_OldMouse = UWB_UI_Mouse.Position;
			m_Gui = new UWB_UI_GUI(fixture.Game);
			m_Device = fixture.Game.GraphicsDevice;
			UWB_UI_Container container = m_Gui.GetBaseContainer();
			// One held Right moves the cursor 1 px, so ten updates put it 2 px inside the button.
			m_Button = new UWB_UI_Button("OK", UWB_UI_Mouse.Position + new Vector2(8, 0), m_Gui);
			m_Gui.AddItem("OK", m_Button);
			// Clicks at (105, 105) land inside this box.
			m_CheckBox = new UWB_UI_CheckBox("Box", new Vector2(100, 100), container, UWB_UI_GUI.SmallFont);
			m_Gui.AddItem("Box", m_CheckBox);
			m_RadioSet = new UWB_UI_RadioButtonSet();
			// Rows at 200 and 220; a click at y = 225 lands on B.
			m_RadioA = new UWB_UI_RadioButton("A", new Vector2(100, 200), container, UWB_UI_GUI.SmallFont);
			m_RadioB = new UWB_UI_RadioButton("B", new Vector2(100, 220), container, UWB_UI_GUI.SmallFont);
			m_RadioSet.AddRadioButton(m_RadioA);
			m_RadioSet.AddRadioButton(m_RadioB);
			// A starts selected, so a click on B is a change.
			m_RadioSet.SetSelectedRadioButton("A");
			m_Gui.AddItem("Radio", m_RadioSet);
			m_Slider = new UWB_UI_SliderBar(new Vector2(100, 300), 88, container);
			m_Gui.AddItem("Slider", m_Slider);
			m_Tree = new UWB_UI_TreeView("Root", null, container, UWB_UI_GUI.SmallFont);
			m_Tree.Position = new Vector2(300, 100);
			// Leaf goes under Child, so collapsing the root hides both.
			m_Tree.AddChild("Child", 1);
			m_Tree.AddChild("Child", "Leaf", 2);
			m_Gui.AddItem("Tree", m_Tree);
			m_Gui.Update(new GameTime());//lays the tree out
		}
		
		public void Dispose()
		{
			// No keys held, so the next test starts with every key released.
			GameFixture.Hold();
			UWB_UI_Mouse.Position = m_OldMouse;
		}
		
		void Update(params Keys[] keys)
		{
			// Keys are held before the update so the GUI reads them in the same frame.
			GameFixture.Hold(keys);
			m_Gui.Update(new GameTime());
		}
		
		//A pressed and released at the point
		void Click(Point at)
		{
			// NumPad0 acts as the left button: pressed on one update, released on the next.
			UWB_UI_Mouse.Position = new Vector2(at.X, at.Y);
			Update(Keys.NumPad0);
			Update();
		}
		
		[Fact]
		public void ArrowsMoveTheCursorOntoTheButtonAndAClickReachesItsListener()
		{
			Recorder recorder = new Recorder();
			m_Button.AddListener(recorder);
			for (int i = 0; i < 10; i++)
				Update(Keys.Right);//the cursor starts 8 px left of the button
			Update(Keys.NumPad0);
			Assert.Equal(new[] { "Pressed" }, recorder.m_Heard);
			Update();
			Assert.Equal(new[] { "Pressed", "Released" }, recorder.m_Heard);
			m_Gui.AddItem("Panel", new UWB_UI_Container(400, 400, 50, 50, Color.Azure));//its background cleared
			m_Gui.Draw();//the controls and the cursor
			// Counted after one Draw has already created what the GUI needs.
			int resources = Resources();
			m_Gui.Draw();
			Assert.True(Resources() <= resources);//no new texture a frame
		}
		
		//the graphics resources the device holds
		int Resources()
		{
			// A private field of the graphics device; a rename makes GetField return null.
			return ((System.Collections.IList)typeof(GraphicsDevice).GetField("_resources", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(m_Device)).Count;
		}
		
		[Fact]
		public void ButtonReleasedOffItselfOrDisabledIsNoClick()
		{
			Recorder recorder = new Recorder();
			m_Button.AddListener(recorder);
			// 5 px in from the corner, inside the button.
			Point on = m_Button.getPosition().ToPoint() + new Point(5, 5);
			UWB_UI_Mouse.Position = on.ToVector2();
			Update(Keys.NumPad0);
			// Released 40 px lower, off the button, so no Released event.
			UWB_UI_Mouse.Position = new Vector2(on.X, on.Y + 40);
			Update();
			Assert.Equal(new[] { "Pressed" }, recorder.m_Heard);
			
			//a disabled button neither lights up nor takes a click
			m_Button.Disable = true;
			// One px left, so one Right moves the cursor onto it.
			UWB_UI_Mouse.Position = new Vector2(on.X - 1, on.Y);
			Update(Keys.Right);//a move onto it
			Assert.False(m_Button.IsHighlighted);
			Click(on);
			Assert.Equal(new[] { "Pressed" }, recorder.m_Heard);
		}
		
		[Fact]
		public void ListenersStopAtTheFirstThatHandlesTheEvent()
		{
			Recorder first = new Recorder(), second = new Recorder();
			// The first handles everything, so the second must hear nothing.
			first.m_Handles = true;
			m_Button.AddListener(first);
			m_Button.AddListener(second);
			Click(m_Button.getPosition().ToPoint() + new Point(5, 5));
			Assert.Equal(new[] { "Pressed", "Released" }, first.m_Heard);
			Assert.Empty(second.m_Heard);
		}
		
		[Fact]
		public void ClickTogglesTheCheckBox()
		{
			Recorder recorder = new Recorder();
			m_CheckBox.AddListener(recorder);
			// A move elsewhere first, so any mouse-over counted later comes from the box.
			UWB_UI_Mouse.Position = new Vector2(300, 300);
			Update(Keys.Right);//a move elsewhere
			Assert.Equal(0, recorder.m_Overs);
			// Inside the box at (100, 100).
			UWB_UI_Mouse.Position = new Vector2(104, 105);
			Update(Keys.Right);
			Assert.True(recorder.m_Overs > 0);
			Click(new Point(105, 105));
			Assert.True(m_CheckBox.IsSelected);
			Assert.Contains("CheckedChange", recorder.m_Heard);
			// A second click clears it again.
			Click(new Point(105, 105));
			Assert.False(m_CheckBox.IsSelected);
		}
		
		[Fact]
		public void ClickOnAnotherRadioButtonSelectsItAlone()
		{
			Recorder recorder = new Recorder();
			m_RadioSet.AddListener(recorder);
			Click(new Point(104, 225));
			Assert.True(m_RadioB.IsSelected);
			Assert.False(m_RadioA.IsSelected);
			Assert.Same(m_RadioB, m_RadioSet.GetSelectedRadioButton());
			Assert.Contains("ValueChanged", recorder.m_Heard);
		}
		
		[Fact]
		public void PressOnTheBarMovesTheSliderTowardsIt()
		{
			Recorder recorder = new Recorder();
			m_Slider.AddListener(recorder);
			int before = m_Slider.Value;
			UWB_UI_Mouse.Position = new Vector2(170, 305);
			// Held over two updates, then released.
			Update(Keys.NumPad0);
			Update(Keys.NumPad0);
			Update();
			Assert.True(m_Slider.Value > before);
			Assert.Contains("ValueChanged", recorder.m_Heard);
		}
		
		[Fact]
		public void NarrowedRangeKeepsTheSliderValueInside()
		{
			m_Slider.SetMaxValue(30);//the value is 50
			Assert.Equal(30, m_Slider.Value);
			m_Slider.SetMaxValue(100);
			// The value 30 is now below the minimum, so it is raised to 40.
			m_Slider.SetMinValue(40);
			Assert.Equal(40, m_Slider.Value);
		}
		
		[Fact]
		public void RightStickDownKeyIsNotAlsoTheStickButton()
		{
			UWB_Controller controller = new UWB_Controller(PlayerIndex.One);
			GameFixture.Hold(Keys.M);
			// Read after the key is held, so the state reflects M.
			controller.UpdateGamePadState();
			Assert.Equal(-1.0f, controller.ThumbSticks.Right.Y);
			Assert.Equal(ButtonState.Released, controller.Buttons.RightStick);
		}
		
		[Fact]
		public void TreeLabelClickSelectsAndBoxClickCollapses()
		{
			Recorder recorder = new Recorder();
			m_Tree.AddListener(recorder);
			UWB_UI_TreeViewNode root = m_Tree.GetRoot(), child = m_Tree.GetChild("Child"), leaf = m_Tree.GetChild("Leaf");
			// Taken before the collapse, since the leaf is hidden after it; a click at its old
			// spot must not select it.
			Point leafLabel = leaf.Label.GetBounds().Center;
			Click(child.Label.GetBounds().Center);
			Assert.Same(child, m_Tree.GetCurrentSelectedNode());
			Assert.True(child.IsSelected);
			Assert.Contains("ValueChanged", recorder.m_Heard);
			Click(new Point((int)root.Position.X + 4, root.Label.GetBounds().Center.Y));//the +/- box
			Assert.True(root.IsCollapsed);
			Click(leafLabel);
			Assert.Same(child, m_Tree.GetCurrentSelectedNode());
			Assert.False(leaf.IsSelected);
		}
		
		[Fact]
		public void StartReleaseTogglesTheGuiAndAHiddenGuiTakesNoClicks()
		{
			Recorder recorder = new Recorder();
			m_Button.AddListener(recorder);
			// Held over two updates; the GUI toggles only on release.
			Update(Keys.NumPad8);
			Update(Keys.NumPad8);
			Assert.True(m_Gui.IsVisible);//held: not yet
			Update();
			Assert.False(m_Gui.IsVisible);
			// Over the button while hidden: the listener must hear nothing.
			Click(m_Button.getPosition().ToPoint() + new Point(5, 5));
			Assert.Empty(recorder.m_Heard);
			// Toggled back on.
			Update(Keys.NumPad8);
			Update();
			Assert.True(m_Gui.IsVisible);
		}
	}
}
