using System;

using Microsoft.Xna.Framework;

using UWB_XNALib;

namespace TanksOnAHeightmap
{
	// the heights of a terrain grid (index [x, z]), terrainScale apart, centred on the origin
	public class HeightMapInfo
	{
		float m_TerrainScale;
		float[,] m_Heights;
		Vector3[,] m_Normals;
		Vector3 m_HeightmapPosition;//world position of grid point (0,0)
		float m_HeightmapWidth;
		float m_HeightmapDepth;
		
		public HeightMapInfo(float[,] heights, float terrainScale)
		{
			m_Heights = heights;
			m_TerrainScale = terrainScale;
			int width = heights.GetLength(0);
			int depth = heights.GetLength(1);
			// With 257 samples at scale 4, the width is 1024, so the grid spans -512 to 512.
			m_HeightmapWidth = (width - 1) * terrainScale;
			m_HeightmapDepth = (depth - 1) * terrainScale;
			m_HeightmapPosition = new Vector3(-m_HeightmapWidth / 2.0f, 0.0f, -m_HeightmapDepth / 2.0f);
			
			//a normal per grid point from the slopes to its neighbours
			m_Normals = new Vector3[width, depth];
			for(int x = 0; x < width; x++) {
				for(int z = 0; z < depth; z++) {
					// At the edges the neighbour index clamps, which gives a one-sided difference
					// over one spacing instead of two. Each axis needs at least two samples, or
					// the divisor is zero.
					int x0 = Math.Max(x - 1, 0), x1 = Math.Min(x + 1, width - 1);
					int z0 = Math.Max(z - 1, 0), z1 = Math.Min(z + 1, depth - 1);
					float dx = (heights[x1, z] - heights[x0, z]) / ((x1 - x0) * terrainScale);
					float dz = (heights[x, z1] - heights[x, z0]) / ((z1 - z0) * terrainScale);
					// For a surface y = h(x, z), the normal is (-dh/dx, 1, -dh/dz) normalised.
					m_Normals[x, z] = Vector3.Normalize(new Vector3(-dx, 1.0f, -dz));
				}
			}
		}
		
		public bool IsOnHeightmap(Vector3 position)
		{
			Vector3 positionOnHeightmap = position - m_HeightmapPosition;
			// The comparisons are strict, so a point exactly on the border counts as off the map.
			return (positionOnHeightmap.X > 0 && positionOnHeightmap.X < m_HeightmapWidth &&
				positionOnHeightmap.Z > 0 && positionOnHeightmap.Z < m_HeightmapDepth);
		}
		
		public void GetHeightAndNormal(Vector3 position, out float height, out Vector3 normal)
		{
			Vector3 positionOnHeightmap = position - m_HeightmapPosition;
			
			//the grid cell holding the position, and where in it the position lies
			int left = Math.Min((int)(positionOnHeightmap.X / m_TerrainScale), m_Heights.GetLength(0) - 2);
			// Clamping to length-2 keeps index+1 inside the array. On the far edge the fraction
			// becomes 1. Nothing clamps from below, so the position must not lie a full spacing or
			// more before the grid origin.
			int top = Math.Min((int)(positionOnHeightmap.Z / m_TerrainScale), m_Heights.GetLength(1) - 2);
			float xNormalized = positionOnHeightmap.X / m_TerrainScale - left;
			float zNormalized = positionOnHeightmap.Z / m_TerrainScale - top;
			
			// Bilinear blend. With top corners 0 and 10, bottom corners 20 and 30, and both
			// fractions 0.5: top is 5, bottom is 25, height is 15.
			float topHeight = MathHelper.Lerp(m_Heights[left, top], m_Heights[left + 1, top], xNormalized);
			float bottomHeight = MathHelper.Lerp(m_Heights[left, top + 1], m_Heights[left + 1, top + 1], xNormalized);
			height = MathHelper.Lerp(topHeight, bottomHeight, zNormalized);
			
			Vector3 topNormal = Vector3.Lerp(m_Normals[left, top], m_Normals[left + 1, top], xNormalized);
			Vector3 bottomNormal = Vector3.Lerp(m_Normals[left, top + 1], m_Normals[left + 1, top + 1], xNormalized);
			// A blend of unit normals is shorter than unit length, hence the final normalise.
			normal = Vector3.Normalize(Vector3.Lerp(topNormal, bottomNormal, zNormalized));
		}
		
		public UWB_BoundingBox GetTerrainBounds()
		{
			// Y spans the lowest to highest sample. X and Z mirror the origin corner because the
			// grid is centred.
			float minHeight = float.MaxValue, maxHeight = float.MinValue;
			foreach(float h in m_Heights) {
				minHeight = Math.Min(minHeight, h);
				maxHeight = Math.Max(maxHeight, h);
			}
			UWB_BoundingBox bounds = new UWB_BoundingBox();
			bounds.setCorners(new Vector3(m_HeightmapPosition.X, minHeight, m_HeightmapPosition.Z),
				new Vector3(-m_HeightmapPosition.X, maxHeight, -m_HeightmapPosition.Z));
			return bounds;
		}
	}
}
