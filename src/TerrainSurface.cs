/*
 * Finds the dominant texture on the active terrain at a world point by reading one alphamap cell
 * there and picking the heaviest layer.
 */
using UnityEngine;

public class TerrainSurface : MonoBehaviour
{
    //returns an array containing the relative mix of textures on the main terrain at this world position.
    //The number of values in the array will equal the number of textures added to the terrain.

    public static float[] GetTextureMix(Vector3 worldPos)
    {
        Terrain terrain = Terrain.activeTerrain;
        TerrainData terrainData = terrain.terrainData;
        Vector3 terrainPos = terrain.transform.position;

        // The offset from the terrain origin is scaled to alphamap cells. On a 1000-unit terrain
        // with a 512-wide alphamap, 250 units in gives (250/1000)*512 = cell 128, and the cast
        // truncates.
        int mapX = (int)(((worldPos.x - terrainPos.x) / terrainData.size.x) * terrainData.alphamapWidth);
        int mapZ = (int)(((worldPos.z - terrainPos.z) / terrainData.size.z) * terrainData.alphamapHeight);

        float[,,] splatmapData = terrainData.GetAlphamaps(mapX, mapZ, 1, 1);
        float[] cellMix = new float[splatmapData.GetUpperBound(2) + 1];

        for (int n = 0; n < cellMix.Length; n++)
        {
            cellMix[n] = splatmapData[0, 0, n];
        }

        return cellMix;
    }

    public static int GetMainTexture(Vector3 worldPos)
    {
        float[] mix = GetTextureMix(worldPos);
        float maxMix = 0;
        int maxIndex = 0;
        // loop through each mix value and find the maximum
        for (int n = 0; n < mix.Length; n++)
        {
            // Strict comparison keeps the lower index on ties, and all-zero weights yield 0.
            if (mix[n] > maxMix)
            {
                maxIndex = n;
                maxMix = mix[n];
            }
        }

        return maxIndex;
    }
}
