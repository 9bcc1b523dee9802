// Stands in for the UWB graphics library (UWB_XNALib), outside code that can't be had:
// camera, bounding box, clock, math and echo helpers, and the viewport handler base.
using System;
using System.Diagnostics;

using Microsoft.Xna.Framework;

namespace UWB_XNALib
{
	public class UWB_Camera
	{
		float m_RotationX = 0.0f, m_RotationY = 0.0f;
		Vector3 m_RotationAxisX = Vector3.Up, m_RotationAxisY = Vector3.Right;

		public Vector3 CameraPosition { get; set; } = new Vector3(0.0f, 0.0f, 100.0f);
		public Vector3 CameraLookAt { get; set; } = Vector3.Zero;
		public Vector3 CameraUp { get; set; } = Vector3.Up;
		public float FoV { get; set; } = MathHelper.PiOver4;
		public float NearClipping { get; set; } = 1.0f;
		public float FarClipping { get; set; } = 25000.0f;

		// the rotation the mouse gave the view: amount and axis for its x and its y movement
		public void GetMouseRotationsInRadian(ref float amountX, ref Vector3 axisX, ref float amountY, ref Vector3 axisY)
		{
			amountX = m_RotationX;
			axisX = m_RotationAxisX;
			amountY = m_RotationY;
			axisY = m_RotationAxisY;
		}

		public void ResetRotation()
		{
			m_RotationX = 0.0f;
			m_RotationY = 0.0f;
			m_RotationAxisX = Vector3.Up;
			m_RotationAxisY = Vector3.Right;
		}
	}

	public class UWB_BoundingBox
	{
		Vector3 m_Min = Vector3.Zero;
		Vector3 m_Max = Vector3.Zero;

		public void setCorners(Vector3 min, Vector3 max)
		{
			m_Min = min;
			m_Max = max;
		}

		public Vector3 getMin() { return m_Min; }
		public Vector3 getMax() { return m_Max; }
		public float width() { return m_Max.X - m_Min.X; }
		public float depth() { return m_Max.Z - m_Min.Z; }

		// the x/z extent
		public Rectangle Rectangle
		{
			get { return new Rectangle((int)m_Min.X, (int)m_Min.Z, (int)width(), (int)depth()); }
		}
	}

	public class UWB_Clock
	{
		Stopwatch m_Watch = Stopwatch.StartNew();

		// real seconds since the previous call
		public float getSecondsElapsed()
		{
			float seconds = (float)m_Watch.Elapsed.TotalSeconds;
			m_Watch.Restart();
			return seconds;
		}
	}

	public static class UWB_Math
	{
		public static bool UWB_IsZero(float value)
		{
			return Math.Abs(value) < 0.00001f;
		}
	}

	public static class UWB_Utility
	{
		public static string mEchoTextBox = "";

		public static void echoToStatusArea(string text)
		{
			mEchoTextBox = text;
		}
	}

	// a region of the screen (device bounds) showing a region of the world (x/z as a Rectangle)
	public abstract class IViewportHandler
	{
		Rectangle m_DeviceBounds;
		Rectangle m_WorldBounds;

		protected IViewportHandler(Rectangle deviceBounds, Rectangle worldBounds)
		{
			m_DeviceBounds = deviceBounds;
			m_WorldBounds = worldBounds;
		}

		public Rectangle Bounds
		{
			get { return m_DeviceBounds; }
		}

		public bool Visible { get; set; } = true;

		public abstract void OnMouseButton(bool down, int x, int y);
		public abstract void OnMouseMove(bool buttonDown, int x, int y);

		// a device point to the world point (x, z) it shows
		protected Vector2 DeviceToWorld(int x, int y)
		{
			return new Vector2(m_WorldBounds.X + (x - m_DeviceBounds.X) * (float)m_WorldBounds.Width / m_DeviceBounds.Width,
				m_WorldBounds.Y + (y - m_DeviceBounds.Y) * (float)m_WorldBounds.Height / m_DeviceBounds.Height);
		}
	}
}
