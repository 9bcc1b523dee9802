using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

using Microsoft.Xna.Framework;
using Xunit;

using FinalProject;
using TanksOnAHeightmap;
using UWB_XNALib;

namespace Tests
{
	//the author's simulation, called directly on the running game's Model
	[Collection("Game")]
	public class ModelTests : IDisposable
	{
		FinalProject.Model m_Model;
		List<UWB_SceneNode> m_Tigers, m_Trees;
		List<Vector3> m_Saved = new List<Vector3>();
		
		public ModelTests(GameFixture fixture)
		{
			m_Model = fixture.Game.Model;
			m_Model.ResetModel();
			// The lists are read after the reset, so these are the ones the reset leaves in place.
			m_Tigers = (List<UWB_SceneNode>)Field("m_Tigers");
			m_Trees = (List<UWB_SceneNode>)Field("m_Trees");
			//tigers and trees off the map (restored after the test): only what a test places is near
			foreach (UWB_SceneNode node in m_Tigers.Concat(m_Trees))
			{
				// Saved in the order of m_Tigers then m_Trees; Dispose walks the same sequence and
				// restores by index.
				m_Saved.Add(node.getXFormInfo().GetTranslation());
				node.getXFormInfo().SetTranslation(new Vector3(100000.0f, 0.0f, 100000.0f));
			}
			m_Model.UpdateSimulation();//the clock counts from here
		}
		
		public void Dispose()
		{
			// Indexes m_Saved in the constructor's order, so neither list may change length during
			// a test.
			int i = 0;
			foreach (UWB_SceneNode node in m_Tigers.Concat(m_Trees))
				node.getXFormInfo().SetTranslation(m_Saved[i++]);
		}
		
		object Field(string name)
		{
			// A renamed field makes GetField return null and GetValue throw, failing every test
			// that reads it.
			return typeof(FinalProject.Model).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_Model);
		}
		
		Penguin ThePenguin
		{
			get { return (Penguin)Field("pPenguin"); }
		}
		
		float Ground(Vector3 position)
		{
			float height;
			Vector3 normal;
			((HeightMapInfo)Field("heightMapInfo")).GetHeightAndNormal(position, out height, out normal);
			return height;
		}
		
		[Fact]
		public void PickedCoinCountsAndIsReplaced()
		{
			List<Coin> coins = (List<Coin>)Field("m_Coins");
			// Put on the penguin, the coin must be collected on the next update, removed, and
			// replaced so the count stays at the maximum.
			Coin picked = coins[0];
			picked.Transform.SetTranslation(m_Model.GetPenguinPosition());
			int before = m_Model.Coins;
			m_Model.UpdateSimulation();
			Assert.Equal(before + 1, m_Model.Coins);
			Assert.DoesNotContain(picked, coins);
			Assert.Equal(FinalProject.Model.MAX_COINS_IN_LEVEL, coins.Count);
		}
		
		[Fact]
		public void TigerHitMakesThePenguinInvincible()
		{
			m_Tigers[0].getXFormInfo().SetTranslation(m_Model.GetPenguinPosition());
			m_Model.UpdateSimulation();
			Assert.True(ThePenguin.isInvincible);
			Assert.True(m_Model.isPenguinJumping());//knocked up
			
			// The simulation runs on elapsed real time, so sleeps stand in for the frames in
			// between; 800 ms is longer than the knock-up jump.
			Thread.Sleep(800);
			m_Model.UpdateSimulation();
			Assert.False(m_Model.isPenguinJumping());//landed
			
			//still invincible: the tiger at the penguin again doesn't knock it
			m_Tigers[0].getXFormInfo().SetTranslation(m_Model.GetPenguinPosition());
			// Some time must pass for this update to move anything.
			Thread.Sleep(20);
			m_Model.UpdateSimulation();
			Assert.True(ThePenguin.isInvincible);
			Assert.False(m_Model.isPenguinJumping());
		}
		
		[Fact]
		public void JumpRisesAndLandsOnTheTerrain()
		{
			float ground = m_Model.GetPenguinPosition().Y;
			// A jump starts only from the ground.
			Assert.True(m_Model.Jump());
			Thread.Sleep(50);
			m_Model.UpdateSimulation();
			Assert.True(m_Model.GetPenguinPosition().Y > ground);
			Assert.False(m_Model.Jump());//no jump in the air
			
			// 50 + 700 ms in all, enough for the jump to end.
			Thread.Sleep(700);
			m_Model.UpdateSimulation();
			Vector3 landed = m_Model.GetPenguinPosition();
			Assert.False(m_Model.isPenguinJumping());
			Assert.Equal(Ground(landed), landed.Y, 3);
		}
		
		[Fact]
		public void MovingKeepsThePenguinOnTheHeightmap()
		{
			Vector3 start = m_Model.GetPenguinPosition();
			// The offset moves X and Z only; Y is taken from the terrain.
			m_Model.MovePenguin(new Vector3(100.0f, 0.0f, -60.0f));
			Vector3 moved = m_Model.GetPenguinPosition();
			Assert.Equal(start.X + 100.0f, moved.X, 3);
			Assert.Equal(start.Z - 60.0f, moved.Z, 3);
			Assert.Equal(Ground(moved), moved.Y, 3);
			
			// Far past the edge, the move must stop on the map, still at ground height.
			m_Model.MovePenguin(new Vector3(100000.0f, 0.0f, 0.0f));
			Vector3 edge = m_Model.GetPenguinPosition();
			Assert.True(((HeightMapInfo)Field("heightMapInfo")).IsOnHeightmap(edge));
			Assert.Equal(Ground(edge), edge.Y, 3);
		}
		
		[Fact]
		public void TreeShadowAndTrunk()
		{
			UWB_SceneNode tree = m_Trees[0];
			Vector3 scale = tree.getXFormInfo().GetScale();
			// The larger horizontal scale sets the shadow and trunk sizes.
			float size = Math.Max(scale.X, scale.Z);
			Vector3 penguin = m_Model.GetPenguinPosition();
			
			//in the shadow, away from the trunk: not moved
			UWB_Utility.mEchoTextBox = "";
			tree.getXFormInfo().SetTranslation(penguin + new Vector3(size, 0.0f, 0.0f));
			m_Model.UpdateSimulation();
			Assert.True(ThePenguin.inShadow);
			Assert.Equal("in shadow", UWB_Utility.mEchoTextBox);
			Assert.Equal(penguin, m_Model.GetPenguinPosition());
			
			//on the trunk: stopped just outside it, on the side it came from
			Vector3 trunk = penguin + new Vector3(0.2f * size, 0.0f, 0.0f);
			tree.getXFormInfo().SetTranslation(trunk);
			m_Model.UpdateSimulation();
			Vector3 stopped = m_Model.GetPenguinPosition();
			Assert.InRange(trunk.X - stopped.X, 0.36f * size, 0.4f * size);
			Assert.Equal(penguin.Z, stopped.Z, 3);
			
			//out of the shadow
			tree.getXFormInfo().SetTranslation(penguin + new Vector3(2.0f * size, 0.0f, 0.0f));
			m_Model.UpdateSimulation();
			Assert.False(ThePenguin.inShadow);
		}
		
		[Fact]
		public void HeightMapInterpolatesBoundsAndEdges()
		{
			//a plane on a 3x3 grid 10 apart: height = x + z/2 + 3 around the grid centre, min -12, max 18
			float[,] heights = new float[3, 3];
			for (int x = 0; x < 3; x++)
				for (int z = 0; z < 3; z++)
					heights[x, z] = 10.0f * x + 5.0f * z - 12.0f;
			HeightMapInfo map = new HeightMapInfo(heights, 10.0f);
			
			float height;
			Vector3 normal;
			// Mid-cell point: -5 + 3/2 + 3 = -0.5; the plane's normal before normalising is (-1,
			// 1, -0.5).
			map.GetHeightAndNormal(new Vector3(-5.0f, 0.0f, 3.0f), out height, out normal);
			Assert.Equal(-5.0f + 1.5f + 3.0f, height, 3);
			Vector3 slope = Vector3.Normalize(new Vector3(-1.0f, 1.0f, -0.5f));
			Assert.True((normal - slope).Length() < 0.001f);
			
			// The grid spans -10 to 10 on X and Z, so 9 is inside and ±11 outside.
			Assert.True(map.IsOnHeightmap(new Vector3(9.0f, 0.0f, -9.0f)));
			Assert.False(map.IsOnHeightmap(new Vector3(11.0f, 0.0f, 0.0f)));
			Assert.False(map.IsOnHeightmap(new Vector3(0.0f, 0.0f, -11.0f)));
			
			UWB_BoundingBox bounds = map.GetTerrainBounds();
			// Height is lowest at index (0, 0), -12, and highest at (2, 2), 20 + 10 - 12 = 18.
			Assert.Equal(new Vector3(-10.0f, -12.0f, -10.0f), bounds.getMin());
			Assert.Equal(new Vector3(10.0f, 18.0f, 10.0f), bounds.getMax());
		}
	}
}
