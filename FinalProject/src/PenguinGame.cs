using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using OBLERO;
using UWB_XNALib;
using TanksOnAHeightmap;
using XNA_UI_Controls;

namespace FinalProject
{
	/// <summary>
	/// Runs a round. The pad or keyboard drives the Model and a 120-second clock counts down; at
	/// zero, simulation and steering stop until a reset.
	/// </summary>
	public class PenguinGame : Game
	{
		public const int ROUND_SECONDS = 120;
		const float TERRAIN_SCALE = 30.0f;
		const float TERRAIN_HEIGHT = 640.0f;
		
		GraphicsDeviceManager m_Graphics;
		SpriteBatch m_SpriteBatch;
		Texture2D m_TerrainTexture;
		
		XNA_UI_GUI m_GUI;
		Model m_Model;
		UWB_Camera m_Camera;
		SceneTreeXformInfoPrimitiveControl m_SceneControl;
		
		UWB_Controller m_Controller = new UWB_Controller(PlayerIndex.One);
		/// <summary>
		/// These hold last frame's Back and X, so each press acts once rather than every frame it
		/// is held.
		/// </summary>
		bool m_XOldState, m_BackOldState;
		int m_CameraMode;//0: chase, 1: chase with the new camera, 2: penguin's eye
		float m_SecondCounter;
		bool m_RoundOver;
		
		public PenguinGame()
		{
			m_Graphics = new GraphicsDeviceManager(this);
			m_Graphics.PreferredBackBufferWidth = 1024;
			m_Graphics.PreferredBackBufferHeight = 768;
			m_Graphics.GraphicsProfile = GraphicsProfile.HiDef;
			Content.RootDirectory = "Content";
			Window.Title = "Penguin";
		}
		
		protected override void LoadContent()
		{
			// Set first, so the Model and the controls built after it find the device and content.
			UWB_XNAGraphicsContext.Device = GraphicsDevice;
			UWB_XNAGraphicsContext.Content = Content;
			m_SpriteBatch = new SpriteBatch(GraphicsDevice);
			
			m_GUI = new XNA_UI_GUI(this);
			m_Model = new Model();
			m_Camera = m_Model.GetCamera();
			
			Rectangle view = GraphicsDevice.Viewport.Bounds;
			m_SceneControl = new SceneTreeXformInfoPrimitiveControl(new Point(view.Width - SceneTreeXformInfoPrimitiveControl.width, 0), m_Model.GetRootNode(), m_GUI, 120);
			//the bars and the handler add themselves to the GUI
			new EchoStatusBar(new Point(0, view.Height - EchoStatusBar.height), m_GUI);
			new MouseStatusBar(new Point(EchoStatusBar.width, view.Height - MouseStatusBar.height), m_GUI);
			new WorldPointHandler(view, m_Model.WorldBounds, m_GUI);
		}
		
		public Texture2D GetTexture()
		{
			// Loaded on the first call and cached after.
			if (m_TerrainTexture == null)
				m_TerrainTexture = Content.Load<Texture2D>("terrain");
			return m_TerrainTexture;
		}
		
		//builds the terrain from the heightmap image, as the terrain sample's processor did at build time
		public ContentManager SetupTerrain(ref Microsoft.Xna.Framework.Graphics.Model terrain, ref HeightMapInfo heightMapInfo)
		{
			Texture2D heightMap = Content.Load<Texture2D>("heightmap");
			Color[] pixels = new Color[heightMap.Width * heightMap.Height];
			heightMap.GetData(pixels);
			
			int width = heightMap.Width, depth = heightMap.Height;
			float[,] heights = new float[width, depth];
			for (int z = 0; z < depth; z++)
				for (int x = 0; x < width; x++)
					heights[x, z] = pixels[z * width + x].R / 255.0f * TERRAIN_HEIGHT;
			heightMapInfo = new HeightMapInfo(heights, TERRAIN_SCALE);
			
			//one vertex per pixel, centred on the origin
			VertexPositionNormalTexture[] vertices = new VertexPositionNormalTexture[width * depth];
			// A 129-pixel-wide map spans x from -1920 to 1920. Normals are looked up by world
			// position, so this centring has to match HeightMapInfo's.
			Vector3 corner = new Vector3(-(width - 1) * TERRAIN_SCALE / 2.0f, 0.0f, -(depth - 1) * TERRAIN_SCALE / 2.0f);
			for (int z = 0; z < depth; z++)
				for (int x = 0; x < width; x++)
				{
					Vector3 position = corner + new Vector3(x * TERRAIN_SCALE, heights[x, z], z * TERRAIN_SCALE);
					float height;
					Vector3 normal;
					// Only the normal is kept; Y comes from the heights array.
					heightMapInfo.GetHeightAndNormal(position, out height, out normal);
					// Texture coordinates run from 0 to 1 once over the whole map.
					vertices[z * width + x] = new VertexPositionNormalTexture(position, normal, new Vector2(x / (float)(width - 1), z / (float)(depth - 1)));
				}
			
			// Indices are 16-bit shorts, so the map may hold at most 32768 vertices, such as 128 ×
			// 256. Beyond that the casts wrap negative.
			short[] indices = new short[(width - 1) * (depth - 1) * 6];
			int i = 0;
			for (int z = 0; z < depth - 1; z++)
				for (int x = 0; x < width - 1; x++)
				{
					short a = (short)(z * width + x), b = (short)(a + 1), c = (short)(a + width), d = (short)(c + 1);
					// Two triangles per cell, both clockwise seen from above, so they survive the
					// CullCounterClockwise set in Draw.
					indices[i++] = a; indices[i++] = b; indices[i++] = c;
					indices[i++] = b; indices[i++] = d; indices[i++] = c;
				}
			
			ModelMeshPart part = new ModelMeshPart();
			part.VertexBuffer = new VertexBuffer(GraphicsDevice, typeof(VertexPositionNormalTexture), vertices.Length, BufferUsage.WriteOnly);
			part.VertexBuffer.SetData(vertices);
			part.IndexBuffer = new IndexBuffer(GraphicsDevice, IndexElementSize.SixteenBits, indices.Length, BufferUsage.WriteOnly);
			part.IndexBuffer.SetData(indices);
			part.NumVertices = vertices.Length;
			part.PrimitiveCount = indices.Length / 3;
			
			ModelMesh mesh = new ModelMesh(GraphicsDevice, new List<ModelMeshPart> { part });
			part.Effect = new BasicEffect(GraphicsDevice);
			ModelBone bone = new ModelBone();
			bone.Transform = Matrix.Identity;
			bone.AddMesh(mesh);
			mesh.ParentBone = bone;
			terrain = new Microsoft.Xna.Framework.Graphics.Model(GraphicsDevice, new List<ModelBone> { bone }, new List<ModelMesh> { mesh });
			
			return Content;
		}
		
		protected override void Update(GameTime gameTime)
		{
			m_GUI.Update(gameTime);
			if (m_GUI.ActiveNodeChanged())
				m_Model.SetActiveSceneNode(m_SceneControl.GetActiveNode());
			
			// The flag is cleared here so the clock restarts only once per reset.
			if (m_Model.Reset)//a new round
			{
				m_Model.Reset = false;
				m_Model.Seconds = ROUND_SECONDS;
				m_SecondCounter = 0.0f;
				m_RoundOver = false;
			}
			
			m_Controller.UpdateGamePadState();
			// Buttons are read and stored every frame even while the GUI shows, so a press made
			// then does not fire once the GUI hides.
			bool backPressed = m_Controller.Buttons.Back == ButtonState.Pressed;
			bool xPressed = m_Controller.Buttons.X == ButtonState.Pressed;
			if (!m_GUI.IsVisible)
			{
				Vector2 left = m_Controller.ThumbSticks.Left;
				Vector2 right = m_Controller.ThumbSticks.Right;
				if (backPressed && !m_BackOldState)
					m_Model.ResetModel();
				if (xPressed && !m_XOldState)
					m_CameraMode = (m_CameraMode + 1) % 3;
				// After time runs out, Back and the camera switch still work, but steering does
				// not.
				if (!m_RoundOver)
				{
					m_Model.MoveActiveNodeForward(left.Y);
					m_Model.TurnActiveNode(new Vector2(-left.X, right.Y), -right.X);
					m_Model.slide(m_Controller.Triggers.Right);
					// A is not edge-detected, so holding it calls Jump every frame.
					if (m_Controller.Buttons.A == ButtonState.Pressed)
						m_Model.Jump();
				}
			}
			m_BackOldState = backPressed;
			m_XOldState = xPressed;
			
			if (!m_RoundOver)
			{
				m_Model.UpdateSimulation();
				
				//the round clock
				m_SecondCounter += (float)gameTime.ElapsedGameTime.TotalSeconds;
				// Only whole seconds are taken and the remainder is carried: a 2.5 s stall takes 2
				// and keeps 0.5. The clock never counts below 0 here.
				while (m_SecondCounter >= 1.0f && m_Model.Seconds > 0)
				{
					m_SecondCounter -= 1.0f;
					m_Model.Seconds--;
				}
				// Once set, the simulation and the clock freeze until Model.Reset is raised.
				m_RoundOver = m_Model.Seconds <= 0;
			}
			
			// Set every frame so the Model sees the mode chosen this frame.
			m_Model.IsNewCameraUsed = m_CameraMode == 1;
			m_Model.PanView = m_CameraMode == 2;
			if (m_CameraMode == 2)
				m_Camera = m_Model.GetCamera(4.0f, 15.0f);//the eye just in front of the penguin's body (its front at 3.2), looking along its heading
			else
				m_Model.CenterCamera(ref m_Camera);
			
			base.Update(gameTime);
		}
		
		protected override void Draw(GameTime gameTime)
		{
			GraphicsDevice.Clear(Color.CornflowerBlue);
			
			//the 3D states back to their defaults (SpriteBatch leaves its own set)
			GraphicsDevice.BlendState = BlendState.Opaque;
			GraphicsDevice.DepthStencilState = DepthStencilState.Default;
			GraphicsDevice.RasterizerState = RasterizerState.CullCounterClockwise;
			GraphicsDevice.SamplerStates[0] = SamplerState.LinearWrap;
			
			float aspect = GraphicsDevice.Viewport.AspectRatio;
			// The shared context gets this frame's view and projection before the Model draws.
			UWB_XNAGraphicsContext.View = Matrix.CreateLookAt(m_Camera.CameraPosition, m_Camera.CameraLookAt, m_Camera.CameraUp);
			UWB_XNAGraphicsContext.Projection = Matrix.CreatePerspectiveFieldOfView(m_Camera.FoV, aspect, m_Camera.NearClipping, m_Camera.FarClipping);
			m_Model.DrawModel(m_Camera, aspect);
			
			//the HUD
			string hud = "Coins: " + m_Model.Coins + "   Time: " + m_Model.Seconds;
			if (m_RoundOver)
				hud = "Time's up! You won " + m_Model.Coins + " coins. Back (NumPad7) starts a new round.";
			// Drawn after the 3D scene so the HUD sits on top. The GUI is drawn last of all.
			m_SpriteBatch.Begin();
			m_SpriteBatch.DrawString(UWB_UI_GUI.LargeFont, hud, new Vector2(10, 10), Color.Black);
			m_SpriteBatch.End();
			
			m_GUI.Draw();
			base.Draw(gameTime);
		}
		
		public XNA_UI_GUI GUI
		{
			get { return m_GUI; }
		}
		
		public Model Model
		{
			get { return m_Model; }
		}
		
		public UWB_Camera Camera
		{
			get { return m_Camera; }
		}
		
		public int CameraMode
		{
			get { return m_CameraMode; }
		}
		
		public bool RoundOver
		{
			get { return m_RoundOver; }
		}
	}
	
	//reports on the echo bar the world point under a mouse press in the 3D view
	public class WorldPointHandler : ViewportHandler
	{
		public WorldPointHandler(Rectangle deviceBounds, Rectangle worldBounds, XNA_UI_GUI gui)
			: base(deviceBounds, worldBounds, gui)
		{
		}
		
		public override void OnMouseButton(bool down, int x, int y)
		{
			if (down)
			{
				// DeviceToWorld maps between the two rectangles given to the constructor.
				Vector2 world = DeviceToWorld(x, y);
				UWB_Utility.echoToStatusArea("World: " + world.X.ToString("0") + ", " + world.Y.ToString("0"));
			}
		}
		
		/// <summary>
		/// Moves are ignored; only presses are reported.
		/// </summary>
		public override void OnMouseMove(bool buttonDown, int x, int y)
		{
		}
	}
}
