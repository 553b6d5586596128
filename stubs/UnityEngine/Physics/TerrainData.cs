// Stand-in for the Unity engine (UnityEngine.TerrainData): own code written from the game's callers.
using System;

namespace UnityEngine
{
	/// <summary>A flat terrain's data: its size and an alphamap whose first layer covers every cell.</summary>
	public class TerrainData : Object
	{
		[SerializeField] private Vector3 m_Size = new Vector3(1000f, 600f, 1000f);
		[SerializeField] private int m_AlphamapResolution = 512;
		[SerializeField] private int m_AlphamapLayers = 1;

		public Vector3 size
		{
			get { return m_Size; }
			set { m_Size = value; }
		}

		public int alphamapWidth { get { return m_AlphamapResolution; } }
		public int alphamapHeight { get { return m_AlphamapResolution; } }

		/// <summary>The mix of layers in the cells [y, x, layer]: all of the first layer.</summary>
		public float[,,] GetAlphamaps(int x, int y, int width, int height)
		{
			if (x < 0 || y < 0 || width < 0 || height < 0 || x + width > m_AlphamapResolution || y + height > m_AlphamapResolution)
				throw new ArgumentException("Trying to access out-of-bounds terrain alphamaps.");
			int layers = Math.Max(1, m_AlphamapLayers);
			var map = new float[height, width, layers];
			for (int j = 0; j < height; j++)
				for (int i = 0; i < width; i++) map[j, i, 0] = 1f;
			return map;
		}

		/// <summary>Height of the surface above the terrain's origin at a world offset: the terrain is flat.</summary>
		internal float HeightAt(float x, float z) { return 0f; }
	}
}
