using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

using UWB_XNALib;
using TanksOnAHeightmap;

namespace FinalProject
{
	/// <summary>
	/// Keeps its scene node on the heightmap: it walks on the ground, jumps under gravity, is
	/// knocked up by a tiger and is held at a tree's trunk.
	/// </summary>
	public class Penguin
	{
		const float JUMP_SPEED = 120.0f;//units per second upwards when a jump starts
		/// <summary>
		/// With JUMP_SPEED 120, the top is reached after 120/360 = 1/3 s, about 120²/(2·360) = 20
		/// units up. A jump on flat ground lasts about 2/3 s.
		/// </summary>
		const float GRAVITY = 360.0f;//units per second per second
		const float INVINCIBLE_SECONDS = 3.0f;//after a tiger hit
		const float TRUNK = .37f;//a little past the trunk test of Model (.36f*scale)
		
		HeightMapInfo m_HeightMapInfo;
		UWB_SceneNode m_Node;
		float m_VerticalSpeed;
		Vector3 m_KnockVelocity;//the push of a tiger, while in the air
		float m_InvincibleSeconds;
		
		public bool isJumping;
		public bool isInvincible;
		public bool inShadow;
		
		public Penguin(HeightMapInfo heightMapInfo, ContentManager content)
		{
			m_HeightMapInfo = heightMapInfo;
			m_Node = new UWB_SceneNode("Penguin");
			
			UWB_XNAPrimitiveMesh mesh = new UWB_XNAPrimitiveMesh("penguin");
			mesh.setFlatColor(new Color(50, 50, 70));
			mesh.EnableLighting(true);
			m_Node.setPrimitive(mesh);
			
			Reset();
		}
		
		public UWB_SceneNode GetNode() {
			return m_Node;
		}
		
		public UWB_XFormInfo Transform {
			get { return m_Node.getXFormInfo(); }
		}
		
		public Vector3 Position {
			get { return m_Node.getXFormInfo().GetTranslation(); }
		}
		
		public void Reset()
		{
			// The transform goes to identity first, so the penguin restarts at the origin and
			// takes its height and up from the terrain there.
			m_Node.getXFormInfo().toIdentity();
			isJumping = false;
			isInvincible = false;
			inShadow = false;
			m_VerticalSpeed = 0.0f;
			m_KnockVelocity = Vector3.Zero;
			m_InvincibleSeconds = 0.0f;
			StandOnTerrain();
		}
		
		public void Move(Vector3 velocity)
		{
			UWB_XFormInfo xf = m_Node.getXFormInfo();
			// Only X and Z are used. A step that would leave the heightmap is dropped whole, not
			// shortened.
			Vector3 position = xf.GetTranslation() + new Vector3(velocity.X, 0.0f, velocity.Z);
			if(!m_HeightMapInfo.IsOnHeightmap(position))
				return;
			xf.SetTranslation(position);
			// In the air the height belongs to the jump arc, so only a grounded penguin is snapped
			// to the terrain.
			if(!isJumping)
				StandOnTerrain();
		}
		
		public bool Jump()
		{
			// There is no second jump while airborne. A new jump clears any tiger push.
			if(isJumping)
				return false;
			isJumping = true;
			m_VerticalSpeed = JUMP_SPEED;
			m_KnockVelocity = Vector3.Zero;
			return true;
		}
		
		public void Update(float seconds)
		{
			if(isJumping) {
				// The horizontal step comes first. Move leaves Y alone here because isJumping is
				// still true.
				Move(m_KnockVelocity * seconds);
				UWB_XFormInfo xf = m_Node.getXFormInfo();
				Vector3 position = xf.GetTranslation();
				m_VerticalSpeed -= GRAVITY * seconds;
				position.Y += m_VerticalSpeed * seconds;
				xf.SetTranslation(position);
				
				float height;
				Vector3 normal;
				m_HeightMapInfo.GetHeightAndNormal(position, out height, out normal);
				// A frame may overshoot below the ground. StandOnTerrain lifts Y back to the
				// terrain height.
				if(position.Y <= height) {//landed
					isJumping = false;
					m_KnockVelocity = Vector3.Zero;
					StandOnTerrain();
				}
			}
			
			if(isInvincible) {
				m_InvincibleSeconds -= seconds;
				if(m_InvincibleSeconds <= 0.0f)
					isInvincible = false;
			}
		}
		
		/// <summary>
		/// Applies a collision reported by Model, then the usual step. For a tiger, velocity is the
		/// push per second.
		/// </summary>
		public void Update(float seconds, int collision, Vector3 point, Vector3 velocity)
		{
			if(collision == Model.HIT_TIGER) {
				//knocked up and along the tiger's front
				isJumping = true;
				m_VerticalSpeed = JUMP_SPEED;
				m_KnockVelocity = velocity;
				isInvincible = true;
				m_InvincibleSeconds = INVINCIBLE_SECONDS;
			}
			else if(collision == Model.HIT_TREE) {
				//stopped at the trunk: out from the tree centre along the nearer side (velocity.X is the tree's scale)
				float trunk = TRUNK * velocity.X;
				Vector3 fromTree = Position - point;
				Vector3 target = Position;
				// Ties go to Z. For example, scale 2 gives a trunk of 0.74, and an offset of (0.3,
				// 0, 0.1) from the centre puts target.X at point.X + 0.74.
				if(Math.Abs(fromTree.X) > Math.Abs(fromTree.Z))
					target.X = point.X + (fromTree.X < 0.0f ? -trunk : trunk);
				else
					target.Z = point.Z + (fromTree.Z < 0.0f ? -trunk : trunk);
				m_KnockVelocity = Vector3.Zero;
				Move(target - Position);
			}
			Update(seconds);
		}
		
		public void Draw(UWB_XNADrawHelper helper, Matrix view, Matrix projection)
		{
			UWB_XNAGraphicsContext.View = view;
			UWB_XNAGraphicsContext.Projection = projection;
			GetNode().Draw(helper.getLod(), helper);
		}
		
		//stand at the terrain height, up along the terrain normal, keeping the heading
		private void StandOnTerrain()
		{
			UWB_XFormInfo xf = m_Node.getXFormInfo();
			Vector3 position = xf.GetTranslation();
			Vector3 newUp;
			float height;
			m_HeightMapInfo.GetHeightAndNormal(position, out height, out newUp);
			position.Y = height;
			
			Matrix rotation = xf.GetRotation();
			// Up becomes the terrain normal and Right is taken across the old Forward. Forward is
			// then rebuilt from Up and Right, so the three stay perpendicular and the heading is
			// laid onto the slope.
			rotation.Up = newUp;
			rotation.Right = Vector3.Cross(rotation.Forward, rotation.Up);
			rotation.Right = Vector3.Normalize(rotation.Right);
			rotation.Forward = Vector3.Cross(rotation.Up, rotation.Right);
			rotation.Forward = Vector3.Normalize(rotation.Forward);
			xf.SetRotation(rotation);
			xf.SetTranslation(position);
		}
	}
}
