using System;
using System.Collections.Generic;
using System.Reflection;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

using FinalProject;
using OBLERO;
using UWB_XNALib;

namespace Tests
{
	[Collection("Game")]
	public class GameTests
	{
		GameFixture m_Fixture;
		PenguinGame m_Game;
		
		public GameTests(GameFixture fixture)
		{
			m_Fixture = fixture;
			m_Game = fixture.Game;
			m_Game.Model.ResetModel();
			m_Fixture.Step(1);
			if (m_Game.GUI.IsVisible)
				m_Fixture.Tap(Keys.NumPad8);//hide the GUI: the keys drive the penguin
		}
		
		[Fact]
		public void KeysDriveAndJumpThePenguin()
		{
			Vector3 start = m_Game.Model.GetPenguinPosition();
			GameFixture.Hold(Keys.Up);
			m_Fixture.Step(10);
			GameFixture.Hold();
			Assert.True((m_Game.Model.GetPenguinPosition() - start).Length() > 20.0f);
			for (int i = 0; i < 120 && m_Game.Model.isPenguinJumping(); i++)
				m_Fixture.Step(1);//knocked up by a tiger on the way: down first
			
			float ground = m_Game.Model.GetPenguinPosition().Y;
			m_Fixture.Tap(Keys.NumPad0);
			Assert.True(m_Game.Model.isPenguinJumping());
			Assert.True(m_Game.Model.GetPenguinPosition().Y > ground);
		}
		
		[Fact]
		public void RoundEndsWhenTheClockRunsOutAndBackStartsANewOne()
		{
			m_Game.Model.Seconds = 1;
			for (int i = 0; i < 300 && !m_Game.RoundOver; i++)
				m_Fixture.Step(1);
			Assert.True(m_Game.RoundOver);
			Assert.Equal(0, m_Game.Model.Seconds);
			
			//the simulation has stopped: the penguin can't be driven
			Vector3 stopped = m_Game.Model.GetPenguinPosition();
			GameFixture.Hold(Keys.Up);
			m_Fixture.Step(5);
			GameFixture.Hold();
			Assert.Equal(stopped, m_Game.Model.GetPenguinPosition());
			
			m_Game.Model.Coins = 3;
			m_Fixture.Tap(Keys.NumPad7);
			Assert.False(m_Game.RoundOver);
			Assert.Equal(PenguinGame.ROUND_SECONDS, m_Game.Model.Seconds);
			Assert.Equal(0, m_Game.Model.Coins);
		}
		
		[Fact]
		public void XKeyCyclesTheCameras()
		{
			m_Fixture.Tap(Keys.NumPad9);
			Assert.Equal(1, m_Game.CameraMode);
			Assert.True(m_Game.Model.IsNewCameraUsed);
			
			m_Fixture.Tap(Keys.NumPad9);
			Assert.True(m_Game.Model.PanView);
			//the penguin's own view: the camera stands at the penguin
			Assert.True((m_Game.Camera.CameraPosition - m_Game.Model.GetPenguinPosition()).Length() < 20.0f);
			//and looks along its heading, turned too
			GameFixture.Hold(Keys.Left);
			m_Fixture.Step(5);
			GameFixture.Hold();
			Vector3 front = m_Game.Model.GetRootNode().getChildNode(0).getXFormInfo().GetRotation().Backward;
			Assert.True(Vector3.Dot(Vector3.Normalize(m_Game.Camera.CameraLookAt - m_Game.Camera.CameraPosition), front) > 0.9f);
			
			m_Fixture.Tap(Keys.NumPad9);
			Assert.Equal(0, m_Game.CameraMode);
			Assert.False(m_Game.Model.IsNewCameraUsed || m_Game.Model.PanView);
			m_Fixture.Step(60);
			//the chase camera stays behind and above the penguin
			Assert.True((m_Game.Camera.CameraPosition - m_Game.Model.GetPenguinPosition()).Length() > 50.0f);
		}
		
		[Fact]
		public void PressInTheViewEchoesItsWorldPoint()
		{
			m_Fixture.Tap(Keys.NumPad8);//show the GUI
			Rectangle view = m_Game.GraphicsDevice.Viewport.Bounds;
			Rectangle world = m_Game.Model.WorldBounds;
			try
			{
				UWB_UI_Mouse.Position = Vector2.Zero;
				m_Fixture.Tap(Keys.NumPad0);
				Assert.Equal("World: " + world.Left + ", " + world.Top, UWB_Utility.mEchoTextBox);
				
				UWB_UI_Mouse.Position = new Vector2(view.Width / 2, view.Height / 2);
				m_Fixture.Tap(Keys.NumPad0);
				Assert.Equal("World: " + world.Center.X + ", " + world.Center.Y, UWB_Utility.mEchoTextBox);
			}
			finally
			{
				m_Fixture.Tap(Keys.NumPad8);
			}
		}
		
		[Fact]
		public void LowQualityCoinsDoNotSpin()
		{
			Program.Start(new string[] { "Low" });
			try
			{
				IList<Coin> coins = (IList<Coin>)typeof(FinalProject.Model).GetField("m_Coins", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_Game.Model);
				Quaternion before = coins[0].Transform.GetRotationQuat();
				m_Fixture.Step(10);
				Assert.Equal(before, coins[0].Transform.GetRotationQuat());
			}
			finally
			{
				Program.Start(new string[0]);
			}
		}
	}
}
