// Stands in for the UWB graphics library (UWB_XNALib), outside code that can't be had:
// a node of the scene graph (xform, primitive, children).
using System.Collections.Generic;

using Microsoft.Xna.Framework;

namespace UWB_XNALib
{
	public class UWB_SceneNode
	{
		static UWB_XNAPrimitiveMesh s_PivotMarker = new UWB_XNAPrimitiveMesh("pivot");

		string m_Name;
		UWB_XFormInfo m_XFormInfo = new UWB_XFormInfo();
		UWB_Primitive m_Primitive;
		List<UWB_SceneNode> m_Children = new List<UWB_SceneNode>();
		Vector3 m_Velocity = Vector3.Zero;
		bool m_PivotVisible = false;

		static UWB_SceneNode()
		{
			s_PivotMarker.setFlatColor(Color.Red);
		}

		public UWB_SceneNode() : this("SceneNode") { }

		public UWB_SceneNode(string name)
		{
			m_Name = name;
		}

		public string Name
		{
			get { return m_Name; }
		}

		public Vector3 Velocity
		{
			get { return m_Velocity; }
			set { m_Velocity = value; }
		}

		public UWB_XFormInfo getXFormInfo() { return m_XFormInfo; }

		// copies, so that whoever holds this node's xform keeps holding the live one
		public void setXFormInfo(UWB_XFormInfo xform)
		{
			m_XFormInfo.SetTranslation(xform.GetTranslation());
			m_XFormInfo.SetScale(xform.GetScale());
			m_XFormInfo.SetRotationQuat(xform.GetRotationQuat());
			m_XFormInfo.SetPivot(xform.GetPivot());
		}

		public UWB_Primitive getPrimitive() { return m_Primitive; }
		public void setPrimitive(UWB_Primitive primitive) { m_Primitive = primitive; }

		public void insertChildNode(UWB_SceneNode child) { m_Children.Add(child); }
		public int numChildren() { return m_Children.Count; }
		public UWB_SceneNode getChildNode(int index) { return m_Children[index]; }

		public bool isPivotVisible() { return m_PivotVisible; }
		public void setPivotVisible(bool visible) { m_PivotVisible = visible; }

		public void Draw(eLevelofDetail lod, UWB_XNADrawHelper helper)
		{
			helper.pushModelTransform();
			if (m_PivotVisible)
			{
				// a small marker where the node rotates: pivot + translation, in the parent's space
				helper.pushModelTransform();
				helper.multiplyModelTransform(Matrix.CreateTranslation(m_XFormInfo.GetPivot() + m_XFormInfo.GetTranslation()));
				s_PivotMarker.Draw(lod, helper);
				helper.popModelTransform();
			}
			m_XFormInfo.setupModelStack(helper);
			if (m_Primitive != null)
				m_Primitive.Draw(lod, helper);
			for (int i = 0; i < m_Children.Count; i++)
				m_Children[i].Draw(lod, helper);
			helper.popModelTransform();
		}
	}
}
