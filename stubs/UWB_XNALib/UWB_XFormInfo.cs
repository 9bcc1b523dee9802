// Stands in for the UWB graphics library (UWB_XNALib), outside code that can't be had:
// the transform of a scene node and the matrix stack it is drawn with.
using System.Collections.Generic;

using Microsoft.Xna.Framework;

namespace UWB_XNALib
{
	public class UWB_XFormInfo
	{
		Vector3 m_Translation = Vector3.Zero;
		Vector3 m_Scale = Vector3.One;
		Quaternion m_Rotation = Quaternion.Identity;
		Vector3 m_Pivot = Vector3.Zero;

		public void toIdentity()
		{
			m_Translation = Vector3.Zero;
			m_Scale = Vector3.One;
			m_Rotation = Quaternion.Identity;
			m_Pivot = Vector3.Zero;
		}

		public Vector3 GetTranslation() { return m_Translation; }
		public void SetTranslation(Vector3 translation) { m_Translation = translation; }
		public Vector3 GetScale() { return m_Scale; }
		public void SetScale(Vector3 scale) { m_Scale = scale; }
		public Vector3 GetPivot() { return m_Pivot; }
		public void SetPivot(Vector3 pivot) { m_Pivot = pivot; }

		public Quaternion GetRotationQuat() { return m_Rotation; }
		public void SetRotationQuat(Quaternion rotation) { m_Rotation = Quaternion.Normalize(rotation); }
		public Matrix GetRotation() { return Matrix.CreateFromQuaternion(m_Rotation); }
		public void SetRotation(Matrix rotation) { SetRotationQuat(Quaternion.CreateFromRotationMatrix(rotation)); }
		public void InitializeRotation() { m_Rotation = Quaternion.Identity; }

		// rotations about the node's own axes: the new rotation comes first, in local space
		void UpdateRotation(Vector3 axis, float radian)
		{
			SetRotationQuat(Quaternion.Concatenate(Quaternion.CreateFromAxisAngle(axis, radian), m_Rotation));
		}
		public void UpdateRotationXByRadian(float radian) { UpdateRotation(Vector3.UnitX, radian); }
		public void UpdateRotationYByRadian(float radian) { UpdateRotation(Vector3.UnitY, radian); }
		public void UpdateRotationZByRadian(float radian) { UpdateRotation(Vector3.UnitZ, radian); }
		public void UpdateRotationXByDegree(float degree) { UpdateRotationXByRadian(MathHelper.ToRadians(degree)); }
		public void UpdateRotationYByDegree(float degree) { UpdateRotationYByRadian(MathHelper.ToRadians(degree)); }
		public void UpdateRotationZByDegree(float degree) { UpdateRotationZByRadian(MathHelper.ToRadians(degree)); }

		// scale, then rotation about the pivot, then translation, onto the top of the stack
		public void setupModelStack(UWB_XNADrawHelper helper)
		{
			helper.multiplyModelTransform(Matrix.CreateScale(m_Scale) * Matrix.CreateTranslation(-m_Pivot) *
				GetRotation() * Matrix.CreateTranslation(m_Pivot + m_Translation));
		}
	}

	public enum eLevelofDetail { LOW, MEDIUM, HIGH }

	public class UWB_MatrixStack : Stack<Matrix>
	{
		public Matrix Top() { return Peek(); }
	}

	public class UWB_XNADrawHelper
	{
		UWB_MatrixStack m_MatrixStack = new UWB_MatrixStack();
		eLevelofDetail m_Lod = eLevelofDetail.HIGH;

		public UWB_XNADrawHelper()
		{
			m_MatrixStack.Push(Matrix.Identity);
		}

		public UWB_MatrixStack MatrixStack
		{
			get { return m_MatrixStack; }
		}

		public eLevelofDetail getLod() { return m_Lod; }

		public void initializeModelTransform()
		{
			m_MatrixStack.Pop();
			m_MatrixStack.Push(Matrix.Identity);
		}

		public void pushModelTransform() { m_MatrixStack.Push(m_MatrixStack.Peek()); }
		public void popModelTransform() { m_MatrixStack.Pop(); }

		// top = m * top: m acts first, in the space of the top
		internal void multiplyModelTransform(Matrix m)
		{
			m_MatrixStack.Push(m * m_MatrixStack.Pop());
		}

		public void TransformPoint(ref Vector3 point)
		{
			point = Vector3.Transform(point, m_MatrixStack.Peek());
		}
	}
}
