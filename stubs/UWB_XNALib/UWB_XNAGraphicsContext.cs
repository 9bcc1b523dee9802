// Stands in for the UWB graphics library (UWB_XNALib), outside code that can't be had.
// What the library took from its own XNA setup: the device, the content and the current view and projection.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace UWB_XNALib
{
	public static class UWB_XNAGraphicsContext
	{
		public static GraphicsDevice Device;
		public static ContentManager Content;
		public static Matrix View = Matrix.Identity;
		public static Matrix Projection = Matrix.Identity;
	}
}
