/*
 * Builds a game world on a heightmap terrain and runs it. The constructor loads the terrain,
 * scatters tigers, trees and coins at random spots inside the terrain bounds, and hangs the
 * penguin under a root scene node. UpdateSimulation advances one step: it moves the tigers, spins
 * the coins, tests the penguin against tigers, coins and tree shadows, then passes any hit to the
 * penguin's update. CenterCamera and GetCamera build the view from the penguin's transform, and
 * DrawModel renders terrain, penguin, tigers, coins and trees with circle shadows. Nearly every
 * helper shares the single m_DrawHelper matrix stack, so each push must be matched by a pop in the
 * same helper.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using UWB_XNALib;
using TanksOnAHeightmap;

namespace FinalProject
{
	/// <summary>
	/// Holds all world state: the terrain, the scene tree, object lists, the camera smoothing
	/// state, the coin count and the timer, and exposes input, update, camera and draw entry
	/// points.
	/// </summary>
	public class Model
	{
		/// <summary>
		/// UpdateSimulation adds back one coin per call while the list is below this count, and
		/// ResetModel refills the list to exactly this count.
		/// </summary>
		public const int MAX_COINS_IN_LEVEL = 200;
		/// <summary>
		/// Collision codes handed to the penguin's update; with ALL_FINE the plain Update overload
		/// is called instead.
		/// </summary>
		public const int ALL_FINE = 0;
		public const int HIT_TREE = 1;
		public const int HIT_TIGER = 2;
		/// <summary>
		/// Radians turned per unit of input in TurnActiveNode, which is 3.75 degrees.
		/// </summary>
		const float TURN_RADIANS = 0.06544985f;
		
		private ContentManager manager;
		private SoundEffect coinSound, hitSound;
		/// <summary>
		/// Copies the components into a new vector; DrawTerrain applies it to every terrain effect
		/// on its next call.
		/// </summary>
		public void SetFogColor(Vector3 color) { fogColor = new Vector3(color.X, color.Y, color.Z); }
		/// <summary>
		/// Only read and written through the Seconds property here.
		/// </summary>
		private int seconds = 120;
		private int coins;
		/// <summary>
		/// Set to true by ResetModel and exposed through the Reset property.
		/// </summary>
		private bool reset;
		private Random rand = new Random();
		/// <summary>
		/// Sliding momentum kept by slide, clamped to the range 0 to 6.
		/// </summary>
		private float speed;
		/// <summary>
		/// currentCameraPosition eases toward newCameraPosition on each CenterCamera call, which
		/// keeps the camera from jumping.
		/// </summary>
		Vector3 currentCameraPosition = Vector3.Zero;
		Vector3 newCameraPosition;
		Vector3 fogColor = new Vector3(200.0f, 200.0f, 250.0f);
		/// <summary>
		/// UpdateSimulation cycles this through (0, 2], and DrawTerrain turns its distance from 1
		/// into a fog end that swings between 9750 and 10250.
		/// </summary>
		float fogStep = 0.1f;
		/// <summary>
		/// Set whenever the penguin moves, so the next CenterCamera clears the camera's own
		/// rotation and the view snaps behind the penguin again.
		/// </summary>
		bool resetCamera = false;

		/// <summary>
		/// Extra X rotation that GetCamera adds to the penguin's transform for the camera only;
		/// TurnActiveNode keeps it within plus or minus two pi, and each penguin move eases it back
		/// toward zero.
		/// </summary>
		float panViewAmount = 0.0f;
		public bool PanView = false;
		
		//for level select
		Microsoft.Xna.Framework.Graphics.Model terrain = null;
		/// <summary>
		/// Source of terrain heights and normals used to seat trees and tigers, to place coin
		/// shadows and to keep the camera above ground.
		/// </summary>
		HeightMapInfo heightMapInfo = null;
		Texture2D tex;
		/// <summary>
		/// The random placement ranges for tigers, trees and coins come from this box.
		/// </summary>
		UWB_BoundingBox terrainBounds;
		
		/// <summary>
		/// Recomputed at the start of every DrawModel, then used by the terrain, penguin and coin
		/// drawing.
		/// </summary>
		Matrix view = Matrix.Identity;
		Matrix projection = Matrix.Identity;
			
		/// <summary>
		/// Selects which direction CenterCamera keeps when it places the camera.
		/// </summary>
		public bool IsNewCameraUsed = false;
		public bool IsReflectionOn = false;
		public bool IsStencilUsed = false;
		
		/// <summary>
		/// Only the penguin node is inserted under this root; tigers, trees and coins sit in their
		/// own lists and are drawn outside the tree.
		/// </summary>
		UWB_SceneNode m_RootNode;
		/// <summary>
		/// Node turned and moved by TurnActiveNode and MoveActiveNodeForward; the constructor
		/// points it at the penguin.
		/// </summary>
		UWB_SceneNode m_pActiveNode;
		UWB_BoundingBox m_WorldBounds = new UWB_BoundingBox();
		/// <summary>
		/// Its elapsed seconds drive coin rotation and the penguin update.
		/// </summary>
		UWB_Clock m_stop_watch = new UWB_Clock();
		
		//draw helper to iterate through scene node structure
		UWB_XNADrawHelper m_DrawHelper = new UWB_XNADrawHelper();
				
		List<UWB_SceneNode> m_Tigers = new List<UWB_SceneNode>();
		List<UWB_SceneNode> m_Trees = new List<UWB_SceneNode>();
		List<Coin> m_Coins = new List<Coin>();
		Penguin pPenguin;
		public bool IsWorldBoundsShown = false;
		
		/// <summary>
		/// Terrain and heightMapInfo must be filled before terrainBounds is read, since every
		/// placement below draws from those bounds.
		/// </summary>
		public Model()
		{
			terrain = null;
			heightMapInfo = null;
			tex = Program.getApp().GetTexture();

			// setup the terrain and get its heightmap
			manager = Program.getApp().SetupTerrain(ref terrain, ref heightMapInfo);
			// The manager returned by SetupTerrain loads the sounds and is passed on to the
			// penguin and to every coin.
			coinSound = manager.Load<SoundEffect>("coinsound");
			hitSound = manager.Load<SoundEffect>("PenguinHit");
						
			// store the terrain bounding box
			terrainBounds = heightMapInfo.GetTerrainBounds();
			
			m_DrawHelper.initializeModelTransform();
			
			//create the root node of the scene world
			m_RootNode = new UWB_SceneNode("Scene");
			
			//create some animated objects
			for(int i = 0; i <= 12; i++) { 
				// Thirteen tigers are made, because the loop runs i from 0 through 12. Each gets a
				// blended, lit, textured mesh and a uniform scale of 10.
				UWB_SceneNode NewTigerNode = new UWB_SceneNode();
				UWB_XNAPrimitiveMesh NewTigerMesh = new UWB_XNAPrimitiveMesh("tiger");
				NewTigerMesh.SetTextureFileName("tigertex");
				NewTigerMesh.EnableBlending(true);
				NewTigerMesh.EnableLighting(true);
				NewTigerMesh.EnableTexturing(true);
				NewTigerNode.setPrimitive(NewTigerMesh);
				
				UWB_XFormInfo TigerTransform = NewTigerNode.getXFormInfo();
				
				// X and Z fall at random inside the bounds while Y sits at the minimum height;
				// UpdateTigers later sets Y from the terrain.
				Vector3 vTigerLocation = new Vector3(terrainBounds.getMin().X + terrainBounds.width()*(float)rand.NextDouble(), terrainBounds.getMin().Y, terrainBounds.getMin().Z + terrainBounds.depth()*(float)rand.NextDouble());
				
				TigerTransform.SetTranslation(vTigerLocation);
				TigerTransform.SetScale(new Vector3(10.0f, 10.0f, 10.0f));
				
				m_Tigers.Add(NewTigerNode);
			}
		
			// setup the penguin
			pPenguin = new Penguin(heightMapInfo, manager);
			
			// setup the trees
			for (int j = 0; j <= 75; j++)//create the trees
			{
				// Seventy-six trees are made, because the loop runs j from 0 through 75. Their
				// meshes are textured but unlit and unblended.
				UWB_SceneNode NewTreeNode = new UWB_SceneNode();
				UWB_XNAPrimitiveMesh NewTreeMesh = new UWB_XNAPrimitiveMesh("tree");
				NewTreeMesh.SetTextureFileName("tree_uv");
				NewTreeMesh.EnableBlending(false);
				NewTreeMesh.EnableLighting(false);
				NewTreeMesh.EnableTexturing(true);
				NewTreeNode.setPrimitive(NewTreeMesh);
				
				UWB_XFormInfo TreeTransform = NewTreeNode.getXFormInfo();
				
				// Trunk height falls between 15 and 30, Y scale adds up to 5 more, and Z scale is
				// drawn on its own; a draw of 0.5 gives a trunk height of 22.5.
				float trunk_height = 15.0f + 15.0f*(float)rand.NextDouble(); 
				TreeTransform.SetScale(new Vector3(trunk_height, trunk_height + 5.0f*(float)rand.NextDouble(), 15.0f + 15.0f*(float)rand.NextDouble()));
				
				TreeTransform.InitializeRotation();
				
				Vector3 vTreeLocation = new Vector3(terrainBounds.getMin().X + terrainBounds.width()*(float)rand.NextDouble(), terrainBounds.getMin().Y, terrainBounds.getMin().Z + terrainBounds.depth()*(float)rand.NextDouble());
				Matrix tempmat = TreeTransform.GetRotation();
				
				Vector3 newUp;
				float height;
				// The tree's up axis is tilted to the terrain normal, then right and forward are
				// rebuilt with cross products and normalized so the rotation stays orthonormal
				// after the tilt.
				heightMapInfo.GetHeightAndNormal(vTreeLocation, out height, out newUp);
				vTreeLocation.Y = height;
				tempmat.Up = newUp;
				tempmat.Right = Vector3.Cross(tempmat.Forward, tempmat.Up);
				tempmat.Right = Vector3.Normalize(tempmat.Right);
				tempmat.Forward = Vector3.Cross(tempmat.Up, tempmat.Right);
				tempmat.Forward = Vector3.Normalize(tempmat.Forward);
				TreeTransform.SetRotation(tempmat);
				// The random yaw is applied after the tilt, so each tree turns about its own
				// terrain-aligned up axis.
				TreeTransform.UpdateRotationYByDegree(360.0f*(float)rand.NextDouble());
				TreeTransform.SetTranslation(vTreeLocation);
				m_Trees.Add(NewTreeNode);
			}
			
			//create the coins
			for(int j = 0; j < MAX_COINS_IN_LEVEL; j++)
			{
				// Random.Next excludes its upper bound, and the bounds are truncated to integers,
				// so coins land on whole-number X and Z at or above the minimum; Y is left at 0
				// here.
				Vector3 vCoinPos = new Vector3(rand.Next((int)terrainBounds.getMin().X, (int)terrainBounds.getMax().X), 0.0f, rand.Next((int)terrainBounds.getMin().Z, (int)terrainBounds.getMax().Z));
				m_Coins.Add(new Coin(heightMapInfo, manager, vCoinPos));
			}
			
			// The penguin is the only child of the root, so SetupTransformsToNode finds it at path
			// index 0.
			m_RootNode.insertChildNode(pPenguin.GetNode());
			m_pActiveNode = m_RootNode;
			
			// ResetModel rebuilds the coin list, zeroes the coin count, sets the root transform to
			// identity and resets the penguin.
			ResetModel();
			SetActiveSceneNode(pPenguin.GetNode());
			
			m_WorldBounds.setCorners(terrainBounds.getMin(), terrainBounds.getMax());
		}
		
		public void CenterCamera(ref UWB_Camera camera) {
			CenterCamera(ref camera, pPenguin.GetNode());
		}
		
		/// <summary>
		/// Aims the camera at a point 25 units above the node and places it 100 units back from
		/// that point. It then keeps the camera above the terrain and eases the stored position
		/// toward the new one.
		/// </summary>
		public void CenterCamera(ref UWB_Camera camera, UWB_SceneNode node)
		{
			// The camera rotation is cleared only once per penguin move, because the flag is
			// lowered right away.
			if(resetCamera) {
				camera.ResetRotation();
				resetCamera = false;
			}
			Vector3 vNodeLoc = GetTransformedPoint(node);
			Vector3 vLook = vNodeLoc + Vector3.Up * 25.0f;//the camera looks at a point above the node
			camera.CameraLookAt = vLook;
			Vector3 temp;
			// In this mode the camera keeps its current bearing around the look point and only its
			// distance becomes 100; otherwise it sits straight behind the node's front axis.
			if(IsNewCameraUsed) {
				temp = -(camera.CameraLookAt - camera.CameraPosition);
				temp.Normalize();
			}
			else {
				temp = -NodeFront(node);
			}
			Vector3 newCameraPos;
			// If either camera vector holds NaN, the target falls back to the origin, so NaN does
			// not enter the smoothed position.
			if(float.IsNaN(camera.CameraPosition.LengthSquared()) || float.IsNaN(camera.CameraLookAt.LengthSquared()))
				newCameraPos = Vector3.Zero;
			else 
				newCameraPos = camera.CameraLookAt + temp * 100.0f;
			// The camera's height above the node is added to the terrain height under the camera.
			// For example, a node at 50 and a camera at 80 give an offset of 30; with the ground
			// under the camera at 70, the camera is raised to at least 100.
			Vector3 camPosTemp = newCameraPos - vNodeLoc;
			if(heightMapInfo.IsOnHeightmap(newCameraPos)) {
				float height;
				Vector3 NewUp;
				heightMapInfo.GetHeightAndNormal(newCameraPos, out height, out NewUp);
				height += camPosTemp.Y;
				if(newCameraPos.Y < height)
					newCameraPos.Y = height;
			}
			if(!IsNewCameraUsed)
				newCameraPos += camera.CameraUp * 20.0f;
			
			// The dot product of the unit view direction with the penguin's up axis is a cosine;
			// below -0.3 the camera looks steeply down.
			Vector3 vCandL  = (camera.CameraLookAt - camera.CameraPosition);
			vCandL.Normalize();
			float angle = Vector3.Dot(vCandL, NodeUp(pPenguin.GetNode()));
			if(angle < -.3f)//camera is higher than the character
			{
				// When looking steeply down, the camera's height is nudged 0.2 units toward the
				// node's height on each call.
				Vector3 vPtoC = vNodeLoc - newCameraPos;
				Vector3 horizontal = new Vector3(vPtoC.X, 0.0f, vPtoC.Z);
				horizontal.Normalize();
				if(newCameraPos.Y > vNodeLoc.Y)
					newCameraPos.Y -= .2f;
				else
					newCameraPos.Y += .2f;
				float phi = 1.0f/horizontal.Length();
				Vector3 temp3 = vNodeLoc - newCameraPos;
				temp3 -= horizontal * .2f;
			}
			
			newCameraPosition = newCameraPos;
			// SmoothStep with 0.15 applies the cubic 3t² − 2t³, so about 6.1 percent of the
			// remaining distance is covered per call.
			currentCameraPosition = Vector3.SmoothStep(currentCameraPosition, newCameraPosition, .15f);
			camera.CameraPosition = currentCameraPosition;
		}
		
		public Vector3 ReflectVector(Vector3 vectorToReflect, Vector3 planeNormal)
		{
			// I is the original vector.
			// N is the normal of the incident plane.
			// R is the reflected vector.
			float length = vectorToReflect.Length();
			Vector3 n = planeNormal;
			n.Normalize();
			Vector3 i = vectorToReflect;
			i.Normalize();
			float cosStuff = Vector3.Dot(i, n);
			
			float hypotenuse = cosStuff*length;
			
			Vector3 reflectedVector = 2.0f*hypotenuse*n - vectorToReflect;
			
			return reflectedVector;
		} 
	
		
		/// <summary>
		/// The stack is reset to identity and the root transform applied, so the penguin draws in
		/// root space; the pop restores what the caller had.
		/// </summary>
		private void DrawPenguin()
		{
			m_DrawHelper.pushModelTransform();
			m_DrawHelper.initializeModelTransform();
			m_RootNode.getXFormInfo().setupModelStack(m_DrawHelper);
			pPenguin.Draw(m_DrawHelper, view, projection);
			m_DrawHelper.popModelTransform();
		}
		
		/// <summary>
		/// Draws one coin in root space. On "High" quality it also draws a translucent black disc
		/// on the terrain below the coin.
		/// </summary>
		private void DrawCoin(Coin coin) {
			UWB_XFormInfo coinTxf = coin.Transform;
			
			m_DrawHelper.pushModelTransform();
			m_DrawHelper.initializeModelTransform();
			m_RootNode.getXFormInfo().setupModelStack(m_DrawHelper);
			
			coin.Draw(m_DrawHelper, view, projection);
			
			// On the high path the stack is pushed twice more and popped twice at the end; on the
			// other path only the first push is popped. Both paths leave the stack balanced.
			if (Program.getGameQuality().Equals("High"))
			{
				m_DrawHelper.pushModelTransform();

				UWB_PrimitiveCircle shadowPrim = new UWB_PrimitiveCircle();//create a circle for the coin shadow
				// Only the second colour is non-zero, black at 0.3 alpha, which draws as a dark
				// see-through disc because blending is enabled below.
				UWB_Material blackMaterial = new UWB_Material(Vector4.Zero, new Vector4(0.0f, 0.0f, 0.0f, .3f), Vector4.Zero, Vector4.Zero, 1.0f);
				shadowPrim.EnableBlending(true);
				shadowPrim.Material = blackMaterial;
				
				// Only the coin's own transform is applied on a fresh identity, which yields its
				// world centre and up axis.
				m_DrawHelper.pushModelTransform();
				m_DrawHelper.initializeModelTransform();
				coinTxf.setupModelStack(m_DrawHelper);
				Vector3 up = m_DrawHelper.MatrixStack.Top().Up;
				Vector3 tempCenter = Vector3.Zero;
				
				m_DrawHelper.TransformPoint(ref tempCenter);
				m_DrawHelper.popModelTransform();
				
				float height;
				Vector3 newUp;
				// The centre is dropped to the terrain height under the coin, then lifted half a
				// unit along the coin's up axis so the disc sits just above the ground.
				heightMapInfo.GetHeightAndNormal(coinTxf.GetTranslation(), out height, out newUp);
				tempCenter.Y = height;
				
				tempCenter += up * .5f;
				shadowPrim.setCenter(tempCenter);
				shadowPrim.setRadius(6.0f);
				
				// A new identity transform pivoted at the disc centre is rotated 90 degrees about
				// X, which lays the circle flat in the same way as the tiger shadows.
				coinTxf = new UWB_XFormInfo();
				coinTxf.toIdentity();
				coinTxf.SetPivot(tempCenter);
				
				coinTxf.UpdateRotationXByRadian(MathHelper.PiOver2);
				coinTxf.setupModelStack(m_DrawHelper);
				shadowPrim.Draw(m_DrawHelper.getLod(), m_DrawHelper);
				
				m_DrawHelper.popModelTransform();
				m_DrawHelper.popModelTransform();
			}
			else
				m_DrawHelper.popModelTransform();
		}
		
		/// <summary>
		/// The view comes from the camera's position, look point and up vector; the projection
		/// comes from its field of view, the aspect ratio and the clip planes.
		/// </summary>
		private void UpdateViewProjection(UWB_Camera camera, float aspectRatio) {
			view = Matrix.CreateLookAt(camera.CameraPosition, camera.CameraLookAt, camera.CameraUp);
			
			float cam_rot_amt_x = 0.0f, cam_rot_amt_y = 0.0f;
			Vector3 cam_rot_vec_x = Vector3.Zero;
			Vector3 cam_rot_vec_y = Vector3.Zero;
			camera.GetMouseRotationsInRadian(ref cam_rot_amt_x, ref cam_rot_vec_x, ref cam_rot_amt_y, ref cam_rot_vec_y);
			
			Matrix rot_mat_x = Matrix.CreateFromAxisAngle(cam_rot_vec_x, cam_rot_amt_x);
			Matrix rot_mat_y = Matrix.CreateFromAxisAngle(cam_rot_vec_y, cam_rot_amt_y);    
			
			Matrix cam_mat = rot_mat_y * rot_mat_x;
			
			projection = Matrix.CreatePerspectiveFieldOfView(camera.FoV, aspectRatio, 
				camera.NearClipping, camera.FarClipping);

		}
		
		/// <summary>
		/// Drawing order is view and projection first, because the terrain, penguin and coins read
		/// them, then terrain, penguin, tigers, coins and trees. The push after the root transform
		/// is matched by the final pop.
		/// </summary>
		public void DrawModel(UWB_Camera camera, float aspectRatio) {
			eLevelofDetail lod = m_DrawHelper.getLod();
			UpdateViewProjection(camera, aspectRatio);
			DrawTerrain();
			DrawPenguin();
			m_DrawHelper.initializeModelTransform();
			m_RootNode.getXFormInfo().setupModelStack(m_DrawHelper);
			m_DrawHelper.pushModelTransform();
			
			//draw all tigers
			for(int i = 0; i < m_Tigers.Count; i++) {
				UWB_SceneNode node = m_Tigers[i];
				// Tiger opacity follows distance from the penguin: full up to 500, then falling
				// linearly, then 0.1 beyond 1250. A tiger 1000 away gets 1 − 0.0012 × 500 = 0.4,
				// and at 1250 the ramp meets the 0.1 floor.
				float distance = (node.getXFormInfo().GetTranslation() - pPenguin.Position).Length();
				
				UWB_Material tigerMaterial = new UWB_Material();
				
				if (distance>1250.0f)
					tigerMaterial.Diffuse = new Vector4(0.0f, 0.0f, 0.0f, .1f);
				else if (distance>500.0f)
					tigerMaterial.Diffuse = new Vector4(0.0f, 0.0f, 0.0f, 1.0f - 0.0012f*(distance - 500.0f));
				else
					tigerMaterial.Diffuse = new Vector4(0.0f, 0.0f, 0.0f, 1.0f);
				node.getPrimitive().Material = tigerMaterial;
				node.Draw(lod, m_DrawHelper);
				
				
				// The shadow sits at the tiger's own origin, half a unit down its up axis and 0.3
				// forward, and is a circle of radius 5.
				Vector3 tigerPosition = GetTransformedPoint(node);
				m_DrawHelper.pushModelTransform();
				UWB_PrimitiveCircle shadow = new UWB_PrimitiveCircle();//create a circle for the tiger shadow
				UWB_Material blackMaterial = new UWB_Material(Vector4.Zero, new Vector4(0.0f, 0.0f, 0.0f, .3f), Vector4.Zero, Vector4.Zero, 1.0f);
				shadow.EnableBlending(true);
				shadow.Material = blackMaterial;
				tigerPosition += -NodeUp(node) * .5f;//put shadow in direct contact with terrain
				tigerPosition += NodeFront(node) * 0.3f;//move the shadow forward a bit to make it seem more real
				shadow.setCenter(tigerPosition);
				shadow.setRadius(5.0f);
				//create an xform that will make the circle flat
				UWB_XFormInfo shadowTxf = new UWB_XFormInfo();
				shadowTxf.toIdentity();//start with a blank xform
				shadowTxf.SetPivot(tigerPosition);//set the origin for the rotation at the circle center
				//xform to give the circle the same orientation as the tiger
				shadowTxf.SetRotation(node.getXFormInfo().GetRotation());
				// The shadow first copies the tiger's rotation, so it follows terrain tilt, then
				// turns 90 degrees about X to lie flat.
				shadowTxf.UpdateRotationXByRadian(MathHelper.PiOver2);//then flatten it with a rotation
				shadowTxf.setupModelStack(m_DrawHelper);//apply models transforms to the shadow circle
				shadow.Draw(lod, m_DrawHelper);
				m_DrawHelper.popModelTransform();
			}
			
			//draw coins
			for(int i = 0; i < m_Coins.Count; i++) {
				DrawCoin(m_Coins[i]);
			}
			
			//draw trees
			for(int i = 0; i < m_Trees.Count; i++) {
				m_Trees[i].Draw(lod, m_DrawHelper);
				
				m_DrawHelper.pushModelTransform();

				UWB_PrimitiveCircle shadow = new UWB_PrimitiveCircle();//create a circle for the tree shadow
				UWB_Material blackMaterial = new UWB_Material(Vector4.Zero, new Vector4(0.0f, 0.0f, 0.0f, .3f), Vector4.Zero, Vector4.Zero, 1.0f);
				shadow.EnableBlending(true);
				shadow.Material = blackMaterial;
				
				Vector3 treeCenter = GetTransformedPoint(m_Trees[i]);
				treeCenter += NodeUp(m_Trees[i]) * .1f;//move the shadow slightly off the ground to prevent it from flickering
				shadow.setCenter(treeCenter);
				// The shadow radius is 1.5 times the larger of the X and Z scales; scales of 20
				// and 25 give a radius of 37.5.
				Vector3 tmp = m_Trees[i].getXFormInfo().GetScale();
				float circleRadius = tmp.X;
				if(tmp.Z > circleRadius)
					circleRadius = tmp.Z;
				shadow.setRadius(1.5f * circleRadius);
				
				//create an xform that will make the circle flat
				UWB_XFormInfo shadowTxf = new UWB_XFormInfo();
				shadowTxf.toIdentity();//start with a blank xform
				shadowTxf.SetPivot(treeCenter);//set the origin for the rotation at the circle center
				
				//xform to give the circle the same orientation as the tree
				shadowTxf.SetRotation(m_Trees[i].getXFormInfo().GetRotation());
				
				shadowTxf.UpdateRotationXByRadian(MathHelper.PiOver2);//then flatten it with a rotation
				
				shadowTxf.setupModelStack(m_DrawHelper);//apply models transforms to the shadow circle
				
				shadow.Draw(lod, m_DrawHelper);
				m_DrawHelper.popModelTransform();
			}
			
			m_DrawHelper.popModelTransform();
		}
		
		/// <summary>
		/// Does nothing when no terrain model is loaded. Every effect on the terrain meshes must be
		/// a BasicEffect, or the foreach cast throws.
		/// </summary>
		private void DrawTerrain() {
			if (terrain == null)
				return;
			
			// Draw the terrain
			Matrix[] transforms = new Matrix[terrain.Bones.Count];
			// Each mesh's world matrix comes from its parent bone's absolute transform.
			terrain.CopyAbsoluteBoneTransformsTo(transforms);
			
			foreach (ModelMesh mesh in terrain.Meshes)
			{
				foreach (BasicEffect effect in mesh.Effects)
				{					
					effect.World = transforms[mesh.ParentBone.Index];
					effect.View = view;
					effect.Projection = projection;
					
					effect.EnableDefaultLighting();
					effect.PreferPerPixelLighting = true;
					// Ambiance
					effect.AmbientLightColor = new Vector3(.1f, .1f, .1f);
					
					effect.Texture = tex;
					effect.TextureEnabled = true;
					
					// Specular
					effect.SpecularPower = 128;
					Vector3 cornflowerBlue = Color.CornflowerBlue.ToVector3();
					// The specular colour is cornflower blue at half strength.
					cornflowerBlue = cornflowerBlue/2.0f;
					effect.SpecularColor = cornflowerBlue;
					
					// Fog 
					effect.FogEnabled = true;
					effect.FogColor = fogColor;
					effect.FogStart = 6000;
					// The fog end grows by 500 times fogStep's distance from 1. For example,
					// fogStep 0.1 gives 10200, 1.0 gives 9750 and 1.5 gives 10000.
					if(fogStep > 1)
						effect.FogEnd = 9750+500*(fogStep-1);
					else
						effect.FogEnd = 9750+500*(1-fogStep);
				}
				
				// Draw the mesh, using the effects set above.
				mesh.Draw();
			}
		}
		
		/// <summary>
		/// A matrix whose translation is NaN is the signal for FaceNode to write the rotation onto
		/// the node instead of returning it.
		/// </summary>
		private void FaceNode(UWB_SceneNode nodeToChange, UWB_SceneNode nodeToFaceTowards) {
			Matrix temp = new Matrix(); temp.Translation = new Vector3(float.NaN, float.NaN, float.NaN);
			FaceNode(nodeToChange, nodeToFaceTowards, false, ref temp);
		}
		
		private void FaceNode(UWB_SceneNode nodeToChange, UWB_SceneNode nodeToFaceTowards, bool matchUpVectors) {
			Matrix temp = new Matrix(); temp.Translation = new Vector3(float.NaN, float.NaN, float.NaN);
			FaceNode(nodeToChange, nodeToFaceTowards, matchUpVectors, ref temp);
		}
		
    	/// <summary>
    	/// Builds an orthonormal basis with right, up and the unit direction to the target as its
    	/// three rows. Since NodeFront reads the third row (Backward), the node's front then points
    	/// at the target. The result goes onto the node, or into saveToMatrix when its translation
    	/// is not NaN.
    	/// </summary>
    	private void FaceNode(UWB_SceneNode nodeToChange, UWB_SceneNode nodeToFaceTowards, bool matchUpVectors,
			ref Matrix saveToMatrix) {

        	const float EPSILON = 0.1f;
			
			UWB_XFormInfo txfTemp;
			
        	Vector3 vNodeToChange = GetTransformedPoint(nodeToChange);
        	Vector3 vNodeToFaceTowards = GetTransformedPoint(nodeToFaceTowards);

        	Vector3 vChangeFront = NodeFront(nodeToChange);

        	Vector3 vChangeToFace = vNodeToFaceTowards - vNodeToChange;
        	// EPSILON is compared with a squared length, so targets closer than about 0.316 leave
        	// the node unchanged.
        	if (vChangeToFace.LengthSquared() < EPSILON)
            	return;
        	vChangeToFace.Normalize();
        	
        	Vector3 vChangeRight, vChangeUp;
        	if (matchUpVectors)
				vChangeUp = NodeUp(nodeToFaceTowards);
        	else
				vChangeUp = Vector3.Up;
		    //vChangeFront x vChangeUp = v90DegreesFromChangeToFace
		    vChangeRight = Vector3.Cross(vChangeUp, vChangeToFace);
		    // When the up vector is almost parallel to the facing direction their cross product
		    // vanishes. The up vector turned 45 degrees about Z then stands in as the right axis.
		    if (vChangeRight.LengthSquared() < EPSILON)
            {
                vChangeRight = vChangeUp;
                //match-up up-vectors
                txfTemp = new UWB_XFormInfo();
                txfTemp.UpdateRotationZByRadian(MathHelper.PiOver4);

				//check direction of rotation match
                m_DrawHelper.pushModelTransform();
				m_DrawHelper.initializeModelTransform();
				txfTemp.setupModelStack(m_DrawHelper);
				m_DrawHelper.TransformPoint(ref vChangeRight);
				m_DrawHelper.popModelTransform();
            }
			//v90DegreesFromChangeToFace x vChangeFront = vChangeUp
			//so since (vChangeUp x vChangeToFace) = vChangeRight
			//        ((vChangeRight x vChangeToFace) x vChangeToFace) = vChangeUp
    		//this way, vChangeUp matches vNodeToFaceTowardsUp if matchUpVectors is true
		    vChangeUp = Vector3.Cross(vChangeToFace, vChangeRight);
		    vChangeUp.Normalize();
		    
			double leftRightAngle = Math.Acos(Vector3.Dot(vChangeToFace, vChangeFront));
			
			Vector3 rotateAround = Vector3.Cross(vChangeToFace, vChangeFront);
			rotateAround.Normalize();
			
			Matrix BillboardMatrix = new Matrix(vChangeRight.X, vChangeRight.Y, vChangeRight.Z, 0.0f, 
				vChangeUp.X, vChangeUp.Y, vChangeUp.Z, 0.0f, vChangeToFace.X, vChangeToFace.Y, 
				vChangeToFace.Z, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f);
			
			// Only the NaN sentinel sends the result to the node; any real matrix passed by
			// reference receives it instead.
			if (float.IsNaN(saveToMatrix.Translation.X)) {
	            txfTemp = nodeToChange.getXFormInfo();
	            txfTemp.SetRotation(BillboardMatrix);
	            nodeToChange.setXFormInfo(txfTemp);
			} else {
				saveToMatrix = BillboardMatrix;
			}
		}
		
		/// <summary>
		/// Works like FaceNode but takes a direction rather than a target node, and always writes
		/// onto the node.
		/// </summary>
		private void FaceDirection(UWB_SceneNode nodeToChange, Vector3 directionToFace, 
			Vector3 upDirection, bool matchUpVectors) {

        	const float EPSILON = 0.1f;
			
			UWB_XFormInfo txfTemp;
			
        	Vector3 vNodeToChange = GetTransformedPoint(nodeToChange);

        	Vector3 vChangeFront = NodeFront(nodeToChange);

        	Vector3 vChangeToFace = directionToFace;
        	if (vChangeToFace.LengthSquared() < EPSILON)
            	return;
        	vChangeToFace.Normalize();
        	
        	Vector3 vChangeRight, vChangeUp;
        	if (matchUpVectors)
				vChangeUp = upDirection;
        	else
				vChangeUp = Vector3.Up;
		    //vChangeFront x vChangeUp = v90DegreesFromChangeToFace
		    vChangeRight = Vector3.Cross(vChangeUp, vChangeToFace);
		    if (vChangeRight.LengthSquared() < EPSILON)
            {
                vChangeRight = vChangeUp;
                //match-up up-vectors
                txfTemp = new UWB_XFormInfo();
                txfTemp.UpdateRotationZByRadian(MathHelper.PiOver4);
				//check direction of rotation match
                m_DrawHelper.pushModelTransform();
				m_DrawHelper.initializeModelTransform();
				txfTemp.setupModelStack(m_DrawHelper);
				m_DrawHelper.TransformPoint(ref vChangeRight);
				m_DrawHelper.popModelTransform();
            }
			//v90DegreesFromChangeToFace x vChangeFront = vChangeUp
			//so since (vChangeUp x vChangeToFace) = vChangeRight
			//        ((vChangeRight x vChangeToFace) x vChangeToFace) = vChangeUp
    		//this way, vChangeUp matches vNodeToFaceTowardsUp if matchUpVectors is true
			if(!matchUpVectors) {
		    	vChangeUp = Vector3.Cross(vChangeToFace, vChangeRight);
		    	vChangeUp.Normalize();
			}
			double leftRightAngle = Math.Acos(Vector3.Dot(vChangeToFace, vChangeFront));
			
			Vector3 rotateAround = Vector3.Cross(vChangeToFace, vChangeFront);
			rotateAround.Normalize();
			
			Matrix BillboardMatrix = new Matrix(vChangeRight.X, vChangeRight.Y, vChangeRight.Z, 0.0f, 
				vChangeUp.X, vChangeUp.Y, vChangeUp.Z, 0.0f, vChangeToFace.X, vChangeToFace.Y, 
				vChangeToFace.Z, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f);
			
			
            txfTemp = nodeToChange.getXFormInfo();
            txfTemp.SetRotation(BillboardMatrix);
            nodeToChange.setXFormInfo(txfTemp);

		}
		
		/// <summary>
		/// Pushes once, then applies the root transform and every transform down the path to the
		/// node. It does not pop, so the caller must pop after reading the stack, as GetCamera
		/// does.
		/// </summary>
		private void SetupTransformsToNode(UWB_SceneNode node)
		{			
			m_DrawHelper.pushModelTransform();
			UWB_SceneNode curNode = m_RootNode;
			UWB_XFormInfo curTFM = curNode.getXFormInfo();
			curTFM.setupModelStack(m_DrawHelper);
			
			// The early return for the root also leaves its single push in place.
			if (m_RootNode == node) return;
			
			//get the path of child indices to reach from the root to the sought node
			List<int> path = new List<int>();
			// FindNode adds indices as its recursion unwinds, deepest level first, and an empty
			// path means only the root transform is applied.
			FindNode(node, path, m_RootNode);//push the indices to the end of the path
			// For example, child 2 of the root's child 0 is collected as [2, 0] and reversed to
			// [0, 2] for the walk down.
			path.Reverse();//because it's easier to add to the end of a list that is delt with front to back, reverse the pathe
			
			//setup the transforms of all nodes along path
			for(int i = 0; i < path.Count; i++)
			{
				curNode = curNode.getChildNode(path[i]);
				curTFM = curNode.getXFormInfo();
				curTFM.setupModelStack(m_DrawHelper);
			}
		}
		
		private bool FindNode(UWB_SceneNode nodeToFind, List<int> path)
		{
			return FindNode(nodeToFind, path, m_RootNode);
		}
			
		/// <summary>
		/// Depth-first search that stops at the first match; on success, path holds child indices
		/// from the match's level up to currentNode's children.
		/// </summary>
		private bool FindNode(UWB_SceneNode nodeToFind, List<int> path, UWB_SceneNode currentNode)
		{
			bool leftReturnedTrue;
			
			if(nodeToFind == currentNode) {
				return true;
			}
			
			int numC = currentNode.numChildren();
			
			//check children
			if(numC > 0) {
				for(int i = 0; i < numC; i++) {
					

					leftReturnedTrue = FindNode(nodeToFind, path, currentNode.getChildNode(i));
					if(leftReturnedTrue) {
						//add the index of the next node to the end of the path list
						path.Add(i);
						return true;
					}
				}
			}
			return false;
		}
		
		public UWB_Camera GetCamera() {
			return GetCamera(pPenguin.GetNode(), 0.0f);
		}

		public UWB_Camera GetCamera(float distanceFromCenter, float eyeLevel) {
			return GetCamera(pPenguin.GetNode(), distanceFromCenter, eyeLevel);
		}

		public UWB_Camera GetCamera(UWB_SceneNode node, float eyeLevel) {
			return GetCamera(node, 0.0f, eyeLevel);
		}
		
		/// <summary>
		/// The pan rotation is added to the node only while its stacked transform is built, then
		/// removed. The camera thus tilts with panViewAmount while the node is left as it was.
		/// </summary>
		public UWB_Camera GetCamera(UWB_SceneNode node, float distanceFromCenter, float eyeLevel) {
			//Get the penguin information
			UWB_XFormInfo PenguinTransform = node.getXFormInfo();
			
			//Pan the camera along with where the penguin is looking
			if(PanView) {
				PenguinTransform.UpdateRotationXByRadian(panViewAmount);
			}
			
			SetupTransformsToNode(node);

			//undo the pan rotation
			if(PanView) {
				PenguinTransform.UpdateRotationXByRadian(-panViewAmount);
			}
			
			Matrix frontside = m_DrawHelper.MatrixStack.Top();
			// Front and up come from the Backward and Up rows of the stacked matrix, matching
			// NodeFront and NodeUp.
			Vector3 nodeFront = frontside.Backward;
			Vector3 nodeUp = frontside.Up;
			
			//get the origin of the node in world coordinates
			Vector3 position = Vector3.Zero;
			m_DrawHelper.TransformPoint(ref position);

			// This pop matches the push left open by SetupTransformsToNode.
			m_DrawHelper.popModelTransform();
			
			//create a camera using this point
			UWB_Camera camera = new UWB_Camera();
			camera.CameraUp = nodeUp;
			// The look point is twice as far along the front as the position. With distance 10 and
			// eye level 2, the camera sits 10 ahead and 2 up and looks at a point 20 ahead at the
			// same height.
			camera.CameraPosition = position + nodeFront*distanceFromCenter + nodeUp*eyeLevel;
			camera.CameraLookAt = position + nodeFront*distanceFromCenter*2.0f + nodeUp*eyeLevel;
			camera.FarClipping = 25000.0f;
			camera.NearClipping = .5f;
			
			return camera;
		}

		/// <summary>
		/// Maps the corners of a 2 by 2 square on the local XZ plane through the node's transform,
		/// then derives the plane's unit normal and offset, so that normal·x + distance = 0 on the
		/// plane. Untransformed, the corners give normal (0, 1, 0) and distance 0.
		/// </summary>
		private void GetPlaneEquation(UWB_SceneNode plane, out Vector3 normal, out float distance,
			out Vector3[] points)
		{
			//the first 3 points must not be collinear
			points = new Vector3[4];
			// Corners run around the square in order, so points 1 and 3 are the two neighbours of
			// point 0 that collideWithObject uses as edges.
			points[0] = new Vector3(1.0f, 0.0f, -1.0f);
			points[1] = new Vector3(1.0f, 0.0f, 1.0f);
			points[2] = new Vector3(-1.0f, 0.0f, 1.0f);
			points[3] = new Vector3(-1.0f, 0.0f, -1.0f);
			
			GetTransformedPoints(plane, ref points);
			Vector3 u = points[2] - points[0];
			Vector3 v = points[1] - points[0];
			normal = Vector3.Cross(u, v);
			normal.Normalize();
			distance = -Vector3.Dot(normal, points[0]);
		}
		
		public UWB_SceneNode GetRootNode() {
			return m_RootNode;
		}

		private Vector3 GetTransformedPoint(UWB_SceneNode node)
		{
			return GetTransformedPoint(node, Vector3.Zero);
		}

		/// <summary>
		/// Only the node's own transform is applied, on a fresh identity, so parent transforms such
		/// as the root's are not included. A null node gives the origin.
		/// </summary>
		private Vector3 GetTransformedPoint(UWB_SceneNode node, Vector3 point)
		{
			if (node == null) return Vector3.Zero;
			
			UWB_XFormInfo nTFM = node.getXFormInfo();
			m_DrawHelper.pushModelTransform();
			m_DrawHelper.initializeModelTransform();
			nTFM.setupModelStack(m_DrawHelper);
			
			Vector3 tempV = point;
			
			m_DrawHelper.TransformPoint(ref tempV);
			m_DrawHelper.popModelTransform();
			
			return tempV;
		}

		/// <summary>
		/// The stack is not reset first, so the result also includes whatever transform is on top
		/// when this is called. The points are changed in place.
		/// </summary>
		private void GetTransformedPoints(UWB_SceneNode node, ref Vector3[] points)
		{
			if (node == null)
				return;
			if (points == null)
				return;
			
			UWB_XFormInfo nTFM = node.getXFormInfo();
			m_DrawHelper.pushModelTransform();
			nTFM.setupModelStack(m_DrawHelper);
			
			m_DrawHelper.pushModelTransform();
			for (int i = 0; i < points.Length; i++)
			{
				m_DrawHelper.TransformPoint(ref points[i]);
			}
			m_DrawHelper.popModelTransform();
			
			m_DrawHelper.popModelTransform();
		}
		
		public UWB_BoundingBox GetWorldBounds() {
			return m_WorldBounds;
		}
		
		public bool Jump() {
			return pPenguin.Jump();
		}
		
		/// <summary>
		/// Returns the Backward row of the node's transform composed onto the current stack top,
		/// which this class treats as the node's front.
		/// </summary>
		private Vector3 NodeFront(UWB_SceneNode node)
		{
			if (node == null) return Vector3.Zero;
			
			UWB_XFormInfo nTFM = node.getXFormInfo();
			m_DrawHelper.pushModelTransform();
			nTFM.setupModelStack(m_DrawHelper);
			
			Matrix front = m_DrawHelper.MatrixStack.Top();
			Vector3 nodeFront = front.Backward;
			m_DrawHelper.popModelTransform();
			
			return nodeFront;
		}
		
		/// <summary>
		/// Returns the Left row of the node's stacked transform.
		/// </summary>
		private Vector3 NodeSide(UWB_SceneNode node)
		{
			if (node == null) return Vector3.Zero;
			
			UWB_XFormInfo nTFM = node.getXFormInfo();
			m_DrawHelper.pushModelTransform();
			nTFM.setupModelStack(m_DrawHelper);
			
			Matrix side = m_DrawHelper.MatrixStack.Top();
			Vector3 nodeSide = side.Left;
			m_DrawHelper.popModelTransform();
			
			return nodeSide;
		}
		
		/// <summary>
		/// Returns the Up row of the node's stacked transform.
		/// </summary>
		private Vector3 NodeUp(UWB_SceneNode node) {
			if (node == null) return Vector3.Zero;
			
			UWB_XFormInfo nTFM = node.getXFormInfo();
			m_DrawHelper.pushModelTransform();
			nTFM.setupModelStack(m_DrawHelper);
			
			Matrix up = m_DrawHelper.MatrixStack.Top();
			Vector3 nodeUp = up.Up;
			m_DrawHelper.popModelTransform();
			
			return nodeUp;
		}
		
		public bool isPenguinJumping() {
			return pPenguin.isJumping;
		}
		
		/// <summary>
		/// Rebuilds all MAX_COINS_IN_LEVEL coins at fresh random spots, zeroes the count, raises
		/// the reset flag, sets the root transform to identity and resets the penguin.
		/// </summary>
		public void ResetModel() {
			m_Coins.Clear();	
			coins = 0;
			for(int j = 0; j < MAX_COINS_IN_LEVEL; j++)
			{
				Vector3 vCoinPos = new Vector3(rand.Next((int)terrainBounds.getMin().X,(int)terrainBounds.getMax().X), 0.0f, rand.Next((int)terrainBounds.getMin().Z, (int)terrainBounds.getMax().Z));
				m_Coins.Add(new Coin(heightMapInfo, manager, vCoinPos));
			}
			reset = true;
			
			UWB_XFormInfo RootTransform = m_RootNode.getXFormInfo();
			RootTransform.toIdentity();
			RootTransform.SetPivot(Vector3.Zero);
			m_RootNode.setXFormInfo(RootTransform);
			pPenguin.Reset();
		}
		
		public void SetActiveSceneNode(UWB_SceneNode node)
		{
			m_pActiveNode = node;
		}
		
		/// <summary>
		/// The 2D direction becomes X and Y, and the rotation becomes Z.
		/// </summary>
		public void TurnActiveNode(Vector2 direction, float rotation) {
			TurnActiveNode(new Vector3(direction.X, direction.Y, rotation));
		}
		
		/// <summary>
		/// X turns about Y, Z turns about Z, and Y turns about X, except on the penguin, where Y
		/// pans the camera instead.
		/// </summary>
		public void TurnActiveNode(Vector3 direction)
		{
			if (direction.Equals(Vector3.Zero))//nothing to do
				return;
			if (m_pActiveNode == null)
				return;
			
			UWB_XFormInfo nTxF = m_pActiveNode.getXFormInfo();
			
			nTxF.UpdateRotationYByRadian(direction.X * TURN_RADIANS);
			if(m_pActiveNode == pPenguin.GetNode()) {
				//pan the camera
				panViewAmount += direction.Y * TURN_RADIANS;
				// Wraps the pan into plus or minus two pi; for example, 6.3 becomes about 0.017.
				while(panViewAmount > MathHelper.TwoPi)
					panViewAmount -= MathHelper.TwoPi;
				while(panViewAmount < -MathHelper.TwoPi)
					panViewAmount = panViewAmount + MathHelper.TwoPi;
			} else {
				nTxF.UpdateRotationXByRadian(direction.Y * TURN_RADIANS);
			}
			nTxF.UpdateRotationZByRadian (direction.Z * TURN_RADIANS);
			m_pActiveNode.setXFormInfo(nTxF);
		}
		
		/// <summary>
		/// Active-node movement is scaled by 4 before moving the node.
		/// </summary>
		public void MoveActiveNodeForward(float amount) {
			MoveNodeForward(m_pActiveNode, 4.0f*amount);
		}
		
		/// <summary>
		/// Amounts below 1e-9 are ignored. The penguin moves through MovePenguin along its front;
		/// any other node has its translation moved directly.
		/// </summary>
		public void MoveNodeForward(UWB_SceneNode node, float amount)
		{
			if (Math.Abs(amount) < 0.000000001) return;
			if (node == null) return;
			
			if(node == pPenguin.GetNode()) {
				MovePenguin(NodeFront(pPenguin.GetNode()) * amount);
				return;
			}
			
			UWB_XFormInfo nTxF = node.getXFormInfo();
			Vector3 currentTranslation = nTxF.GetTranslation();
			currentTranslation += NodeFront(node) * amount;
			nTxF.SetTranslation(currentTranslation);
			node.setXFormInfo(nTxF);
		}
		
		/// <summary>
		/// Each call moves the penguin and eases the camera pan 0.01 toward zero without crossing
		/// it; 0.025 becomes 0.015, then 0.005, then 0.
		/// </summary>
		public void MovePenguin(Vector3 velocity) {
			resetCamera = true;
			pPenguin.Move(velocity);
			if(Math.Abs(panViewAmount) > 0.000000001) {
				if(panViewAmount > 0.0f)
					panViewAmount = Math.Max(panViewAmount - .01f, 0.0f);
				else
					panViewAmount = Math.Min(panViewAmount + .01f, 0.0f);
			}
		}
		
		/// <summary>
		/// Speed gains dir/10, then decays by 3 percent, and is clamped to 0 through 6, so the
		/// slide never runs backward. The velocity is taken before speeds under 0.05 snap to zero;
		/// from rest with dir 1, speed is 0.097, and the penguin moves 0.097 along its front.
		/// </summary>
		public void slide(float dir) {
			resetCamera = true;
			Vector3 vel = NodeFront(pPenguin.GetNode());
			speed += dir/10.0f;
			speed *= .97f;
			speed = MathHelper.Clamp(speed, 0.0f, 6.0f);
			vel *= speed;
			if(speed < .05f)
				speed = 0.0f;
			pPenguin.Move(vel);
			if(Math.Abs(panViewAmount) > 0.000000001) {
				if(panViewAmount > 0.0f)
					panViewAmount = Math.Max(panViewAmount - .01f, 0.0f);
				else
					panViewAmount = Math.Min(panViewAmount + .01f, 0.0f);
			}
		}
		
		public void UpdateSimulation()
		{
			float fSecondsElapsed = m_stop_watch.getSecondsElapsed();
			// Fog advances 0.01 per call and wraps at 2, so one full swing takes 200 calls.
			fogStep +=.01f;
			if(fogStep > 2)
				fogStep -= 2;
			
			UpdateTigers();
			// Coins spin only on "High" quality; their pickup test below runs on any quality.
			if(Program.getGameQuality().Equals("High"))
			{
				foreach(Coin next in m_Coins)//rotate the coins
				{
					next.Update(fSecondsElapsed);
				}
			}
			
			//check for collisions with tigers, coins, tree shadows
			//		and tree geometry
			int collision = ALL_FINE;
			Vector3 collideTiger = Vector3.Zero;
			Vector3 collideVelocity = Vector3.Zero;
			
			// Only the first tiger found touching the penguin counts, and none count while the
			// penguin is invincible.
			foreach(UWB_SceneNode next in m_Tigers) {
				Vector3 tigerCenter = GetTransformedPoint(next);
				// Per-axis absolute distances form a box test rather than a sphere test.
				Vector3 toTiger = GetPenguinPosition() - tigerCenter;
				if(toTiger.X < 0) toTiger.X = toTiger.X * -1;
				if(toTiger.Z < 0) toTiger.Z = toTiger.Z * -1;
				if(toTiger.Y < 0) toTiger.Y = toTiger.Y * -1;
				
				Vector3 tigerScale = next.getXFormInfo().GetScale();
				float tigerScalar = tigerScale.X;//take the biggest scale factor
				if(tigerScale.Z > tigerScale.X) 
					tigerScalar = tigerScale.Z;
				
				// The hit box is 2 times the larger of the X and Z scales, which is 20 for these
				// tigers, but the Y limit of 10 is the tighter one.
				if(pPenguin.isInvincible == false && toTiger.Y < 10 && toTiger.X < 2.0f*tigerScalar && 
					toTiger.Z < 2.0f*tigerScalar && toTiger.Y < 2.0f*tigerScalar) {
					collision = HIT_TIGER;
					collideTiger = tigerCenter;
					// The penguin is handed the tiger's position and a push of 20 units along the
					// tiger's front.
					collideVelocity = 20.0f*NodeFront(next);
					hitSound.Play();
					break;
				}
			}
			
			foreach(Coin next in m_Coins) {//check for collection of coins
				Vector3 coinTranslation = next.Position;
				Vector3 toCoin = GetPenguinPosition() - coinTranslation;
				if(toCoin.X < 0) toCoin.X = toCoin.X * -1;
				if(toCoin.Z < 0) toCoin.Z = toCoin.Z * -1;
				if(toCoin.Y < 0) toCoin.Y = toCoin.Y * -1;

				Vector3 coinScale = next.Transform.GetScale();
				float coinScalar = coinScale.X;//take the biggest scale factor
				if(coinScale.Z > coinScale.X) 
					coinScalar = coinScale.Z;
				
				// A coin is collected when the penguin is within 10 times the coin's larger X or Z
				// scale on every axis.
				if(toCoin.X < 10.0f*coinScalar && toCoin.Z < 10.0f*coinScalar && toCoin.Y < 10.0f*coinScalar) {					
					coins++;
					m_Coins.Remove(next);
					coinSound.Play();
					// Breaking right after Remove is needed, because continuing a foreach over a
					// modified List throws; at most one coin is taken per call.
					break;
				}
			}
			
			// One new random coin replaces a collected one, so the count is back at the maximum by
			// the end of the call.
			if(m_Coins.Count < MAX_COINS_IN_LEVEL) {
				Vector3 vCoinPos = new Vector3(rand.Next((int)terrainBounds.getMin().X,(int)terrainBounds.getMax().X), 0.0f, rand.Next((int)terrainBounds.getMin().Z, (int)terrainBounds.getMax().Z));
				m_Coins.Add(new Coin(heightMapInfo, manager, vCoinPos));
			}
			
			pPenguin.inShadow = false;
			// Trees are tested on X and Z only. The first tree whose shadow box holds the penguin
			// ends the loop, and a tree hit here replaces any tiger hit found above.
			foreach(UWB_SceneNode next in m_Trees) {//check for collision with shadows or trees
				Vector3 tmp = GetTransformedPoint(next);
				Vector3 toTree = GetPenguinPosition() - tmp;
				if(toTree.X < 0) toTree.X = toTree.X * -1;
				if(toTree.Z < 0) toTree.Z = toTree.Z * -1;
				
				Vector3 treeScale = next.getXFormInfo().GetScale();
				float scalar = treeScale.X;//take the biggest scale factor
				if(treeScale.Z > treeScale.X) 
					scalar = treeScale.Z;
				
				//check if penguin is in a tree's shadow
				if(toTree.X < 1.333f*scalar && toTree.Z < 1.333f*scalar) {
					// With a scale of 20, the shadow box reaches 26.66 from the trunk and the tree
					// hit box 7.2.
					pPenguin.inShadow = true;
					UWB_Utility.echoToStatusArea("in shadow");
					//penguin landing on the tree
					if(toTree.X < .36f*scalar && toTree.Z < .36f*scalar) {
						// A tree hit carries the tree's position and, in collideVelocity.X, its
						// larger scale rather than a velocity.
						collision = HIT_TREE;
						collideTiger = tmp;
						collideVelocity.X = scalar;
					}
					break;
				}
			}
			
			if(collision == ALL_FINE)
				pPenguin.Update(fSecondsElapsed);
			else//with collision
				pPenguin.Update(fSecondsElapsed, collision, collideTiger, collideVelocity);
		}
		
		
		/// <summary>
		/// Each tiger's Velocity holds state rather than motion. Far from the penguin, X is the
		/// heading in degrees, Y a target heading and Z a countdown in calls; near it, X is a
		/// wobble in degrees. Every tiger is then seated on the terrain.
		/// </summary>
		public void UpdateTigers()
		{
			for(int i = 0; i < m_Tigers.Count; i++) {
					UWB_XFormInfo tigerTxf = m_Tigers[i].getXFormInfo();
					Vector3 tigerTranslation = tigerTxf.GetTranslation();
					Vector3 tigerCenter = tigerTranslation;
					// Distance is measured from each tiger's own origin to the penguin's.
					Vector3 toTiger = GetTransformedPoint(m_Tigers[i]) - GetPenguinPosition();
					Vector3 tigerVelocity = m_Tigers[i].Velocity;
					if(toTiger.Length() > 500.0f)
					{
						float vx = tigerVelocity.X;
						float vy = tigerVelocity.Y;
						float vz = tigerVelocity.Z;
						// When the countdown drops below zero, it restarts at 120 to 300 calls and
						// a new target heading is drawn.
						vz--;
						if(vz < 0)//change directions
						{
							vz = 120.0f + 180.0f*(float)rand.NextDouble(); 
							vy = 360.0f*(float)rand.NextDouble();
						}
						
						// Within 5 degrees of the target a new one is drawn. Otherwise the heading
						// moves up to 2 degrees toward it numerically, with no shortest-way wrap.
						if(Math.Abs(vy-vx) < 5.0f){
							vy = 360.0f*(float)rand.NextDouble();
						}else if(vx < vy) {
							vx += 2.0f*(float)rand.NextDouble();
						}else{
							vx -= 2.0f*(float)rand.NextDouble();
						}
						
						// The heading is kept within 0 to 360 before it is applied as a fresh yaw.
						while(vx > 360)//map vx in range 0-360
							vx -= 360;
						while(vx < 0)
							vx += 360;
						
						m_Tigers[i].Velocity = new Vector3(vx, vy, vz);
						tigerTxf.InitializeRotation();
						tigerTxf.UpdateRotationYByDegree(vx);
						// Far tigers step up to 0.2 units along their front.
						tigerTranslation += NodeFront(m_Tigers[i]) * (0.2f*(float)rand.NextDouble());
					}else{
						
						//stand still and face penguin
						if(!UWB_Math.UWB_IsZero(tigerVelocity.Y) || !UWB_Math.UWB_IsZero(tigerVelocity.Z)) {
							// Vector3 is a struct, so this zeroes only the local copy; its X feeds
							// the wobble below, starting it from 0 on the first close call.
							tigerVelocity.X = 0;
							tigerVelocity.Y = 0;
							tigerVelocity.Z = 0;
						}
						
						// Passing a real matrix makes FaceNode return the facing rotation here
						// without touching the tiger.
						Matrix BillboardMatrix = Matrix.Identity;
					
			    		FaceNode(m_Tigers[i], pPenguin.GetNode(), false, ref BillboardMatrix);
			    
			    		Quaternion oldQuat = tigerTxf.GetRotationQuat();
			    		Quaternion newQuat = Quaternion.CreateFromRotationMatrix(BillboardMatrix);
			    
			    		// Turns 5 percent of the way toward facing the penguin on each call.
			    		tigerTxf.SetRotationQuat(Quaternion.Slerp(oldQuat, newQuat, .05f));
			    
			    
						// The wobble takes a random walk of one degree per call, biased back
						// toward the range −10 to 10 by comparing it with a uniform draw over that
						// range.
						float dt = -10.0f + 20.0f*(float)rand.NextDouble();
						float rot = tigerVelocity.X;
			    		if (dt < rot)
			        		rot--;
			    		else
			        		rot++;
			    		m_Tigers[i].Velocity = new Vector3(rot, 0.0f, 0.0f);
						tigerTxf.UpdateRotationYByDegree(rot);
						// Near tigers step 0.2 units forward after the wobble yaw, so they circle
						// the penguin loosely.
						tigerTranslation += NodeFront(m_Tigers[i]) * 0.2f;
					}
					
					//match the shape of the tiger to the shape of the terrain
					Matrix tigerRotation = tigerTxf.GetRotation();
					// Kept so the rotation from before seating can be restored if the tiger has
					// left the heightmap.
					Matrix Saveit = tigerRotation;
					
					// On the heightmap, the tiger stands 5 units above the ground with its up axis
					// on the terrain normal. Off it, both translation and rotation revert to their
					// values from the start of this call, so tigers cannot walk off.
					if(heightMapInfo.IsOnHeightmap(tigerTranslation)) {
						//bend up and down
						Vector3 tigerNewUp;
						float tigerHeight;
						heightMapInfo.GetHeightAndNormal(tigerTranslation, out tigerHeight, out tigerNewUp);
						tigerTranslation.Y = tigerHeight;
						tigerRotation.Up = tigerNewUp;
						tigerRotation.Right = Vector3.Cross(tigerRotation.Forward, tigerRotation.Up);
						tigerRotation.Right = Vector3.Normalize(tigerRotation.Right);
						tigerRotation.Forward = Vector3.Cross(tigerRotation.Up, tigerRotation.Right);
						tigerRotation.Forward = Vector3.Normalize(tigerRotation.Forward);
						tigerTranslation.Y = tigerTranslation.Y + 5.0f;
					}else{
						tigerTranslation = tigerCenter;
						tigerRotation = Saveit;
					}
					
					//Update tiger xform
					tigerTxf.SetRotation(tigerRotation);
					tigerTxf.SetTranslation(tigerTranslation);
				}
		}
		
		/// <summary>
		/// Uses only the penguin node's own transform, not the root's.
		/// </summary>
		public Vector3 GetPenguinPosition()
		{
			return GetTransformedPoint(pPenguin.GetNode());
		}

		/// <summary>
		/// Intersects a ray with the plane through the object's origin, then accepts the hit only
		/// inside the square's two edges from corner 0. Untransformed, a ray from (0, 5, 0) heading
		/// down gives t = 5 and a hit at the origin, which is 1 along each edge of length 2, so it
		/// counts.
		/// </summary>
		private bool collideWithObject(Vector3 point, Vector3 direction, UWB_SceneNode obj, ref Vector3 collidePoint, ref Vector3 normal)
		{
			float d;
			Vector3 [] points;
			
			// normal is written even when the method returns false.
			GetPlaneEquation(obj, out normal, out d, out points);
			Vector3 objTranslate = GetTransformedPoint(obj);
			float objDistance = Vector3.Dot(objTranslate, normal);
			
			//find the point at which the ray intersects the object's plane
			float temp = objDistance - Vector3.Dot(point, normal);
			float temp2 = Vector3.Dot(direction, normal);
			// Rays nearly parallel to the plane, with |dir·n| under 0.001, are rejected before the
			// division.
			if(Math.Abs(temp2) < .001)
				return false;
			float animationTime = temp / temp2;
			Vector3 collisionScreenPoint = point + direction*animationTime;
			
			Vector3 v1 = points[1] - points[0];
			Vector3 v2 = points[3] - points[0];
			Vector3 v3 = collisionScreenPoint - points[0];
			
			Vector3 v1prime = v1;
			Vector3 v2prime = v2;
			v1prime.Normalize();
			v2prime.Normalize();
			
			// Projections onto the unit edge directions must fall between 0 and each edge's length
			// for the hit to lie inside the square.
			float d1 = Vector3.Dot(v3, v1prime);
			float d2 = Vector3.Dot(v3, v2prime);
			
			//the intersection is outside the bounds of the plane
			if(d1 < 0 || d1 > v1.Length() || 
				d2 < 0 || d2 > v2.Length())
				return false;

			//the direction of the ray does intersect the plane within the bounds of the plane
			collidePoint = collisionScreenPoint;			
			return true;
		}

		public Rectangle WorldBounds
		{
			get { return m_WorldBounds.Rectangle; }
		}
		
		/// <summary>
		/// Reads the penguin's stored translation directly, unlike GetPenguinPosition, which
		/// transforms the node origin.
		/// </summary>
		public Vector3 getPTranslation() {
			return pPenguin.Transform.GetTranslation();	
		}
		
		/// <summary>
		/// Increased by coin pickups in UpdateSimulation and zeroed by ResetModel.
		/// </summary>
		public int Coins {
			set { coins = value; }
			get { return coins; }
		}
		
		public int Seconds {
			set { seconds = value; }
			get { return seconds; }
		}
		
		public bool Reset {
			set { reset = value; }
			get { return reset; }
		}
	}
}
