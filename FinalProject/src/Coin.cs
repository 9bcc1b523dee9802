using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

using UWB_XNALib;
using TanksOnAHeightmap;

namespace FinalProject
{
	/// <summary>
	/// A gold coin that sits a fixed lift above the terrain and spins about its Y axis. All coins
	/// share one mesh.
	/// </summary>
	public class Coin
	{
		const float COIN_SCALE = 1.5f;//Model picks a coin up within 10 times its scale
		const float LIFT = 2.0f;//above the terrain
		const float SPIN_SPEED = MathHelper.Pi;//radians per second
		
		//one mesh for all coins
		static UWB_XNAPrimitiveMesh s_Primitive;
		
		UWB_XFormInfo m_Transform = new UWB_XFormInfo();
		
		public Coin(HeightMapInfo heightMapInfo, ContentManager content, Vector3 position)
		{
			// The first coin built creates the shared mesh, and every later coin reuses it,
			// including coins made after a reset.
			if(s_Primitive == null) {
				s_Primitive = new UWB_XNAPrimitiveMesh("coin");
				s_Primitive.setFlatColor(Color.Gold);
				s_Primitive.EnableLighting(true);
			}
			
			float height;
			Vector3 normal;
			// Only the height is used, so the coin stays upright on slopes. The position must lie
			// on the heightmap grid.
			heightMapInfo.GetHeightAndNormal(position, out height, out normal);
			position.Y = height + LIFT;
			m_Transform.SetTranslation(position);
			m_Transform.SetScale(new Vector3(COIN_SCALE, COIN_SCALE, COIN_SCALE));
		}
		
		public UWB_XFormInfo Transform {
			get { return m_Transform; }
		}
		
		public Vector3 Position {
			get { return m_Transform.GetTranslation(); }
		}
		
		public void Update(float seconds)
		{
			// The rotation accumulates, so 0.5 seconds adds PI/2, which is a quarter turn.
			m_Transform.UpdateRotationYByRadian(SPIN_SPEED * seconds);
		}
		
		public void Draw(UWB_XNADrawHelper helper, Matrix view, Matrix projection)
		{
			UWB_XNAGraphicsContext.View = view;
			UWB_XNAGraphicsContext.Projection = projection;
			// The push/pop pair keeps this coin's transform from leaking into later draws that use
			// the same helper.
			helper.pushModelTransform();
			m_Transform.setupModelStack(helper);
			s_Primitive.Draw(helper.getLod(), helper);
			helper.popModelTransform();
		}
	}
}
