// Stand-in for the Unity engine (UnityEngine.Terrain): own code written from the game's callers.
using System.Linq;

namespace UnityEngine
{
	/// <summary>A terrain with its data; the surface is flat at the terrain's height.</summary>
	public class Terrain : Behaviour
	{
		[SerializeField] private TerrainData m_TerrainData;
		[SerializeField] private float m_HeightmapPixelError = 5f;

		public TerrainData terrainData
		{
			get { return m_TerrainData; }
			set { m_TerrainData = value; }
		}

		public float heightmapPixelError
		{
			get { return m_HeightmapPixelError; }
			set { m_HeightmapPixelError = value; }
		}

		/// <summary>The first enabled terrain of an active object.</summary>
		public static Terrain activeTerrain { get { return activeTerrains.FirstOrDefault(); } }

		/// <summary>Every enabled terrain of an active object.</summary>
		public static Terrain[] activeTerrains { get { return FindObjectsOfType<Terrain>(); } }

		public Vector3 GetPosition() { return transform.position; }

		/// <summary>Height of the surface at the world position, relative to the terrain's position.</summary>
		public float SampleHeight(Vector3 worldPosition)
		{
			if (m_TerrainData == null) return 0f;
			var p = transform.position;
			return m_TerrainData.HeightAt(worldPosition.x - p.x, worldPosition.z - p.z);
		}
	}
}
