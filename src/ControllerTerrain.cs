/*
 * Answers ground-height queries for world positions, either from the active Unity terrains or from
 * the colliders under a parent transform, as chosen by the serialized mode. When OnAwake runs,
 * SetSettings picks the mode, caches what that mode needs in static fields and binds two static
 * delegates to the matching inner functions. GetHeight and GetHeightByRaycast only call through
 * those delegates and return 0 while they are unbound. The raycast variant first takes the terrain
 * height, then casts down from the query point, so a collider between the point and that height
 * wins. Destroy clears all static state so a later instance sets everything up again.
 */
using UnityEngine;

public class ControllerTerrain : MonoSingleton<ControllerTerrain>
{
    /// <summary>
    /// Built once per mesh collider at init: the collider, its world XZ box packed into
    /// ExtremePoints as (maxX, minX, maxZ, minZ), and the top of its bounds, so a query can reject
    /// colliders with a cheap box test before raycasting.
    /// </summary>
    private class ColliderInfoContainer
    {
        public Collider Collider;
        public Vector4 ExtremePoints;
        public float MaxHeight;
    }

    private enum TypeTerrain { UnityTerrain, Meshs }

    private static Terrain[] CurrentTerrains;
    [SerializeField]
    private TypeTerrain m_TypeTerrain;
    [SerializeField]
    private Transform MeshTerrainParent;
    [SerializeField]
    private float PixelError = 200;
    /// <summary>
    /// Static, like the caches and delegates, so all instances share one setup; OnAwake sets it
    /// whatever SetSettings found, and only Destroy clears it again.
    /// </summary>
    private static bool isInit;
    private static System.Func<Vector3, float> m_GetHeightByRaycast;
    private static System.Func<Vector3, float> m_GetHeight;
    private static ColliderInfoContainer[] m_MeshTerrainContainers;

    protected override void OnAwake()
    {
        if (isInit)
            return;

        SetSettings();
        isInit = true;
    }

    protected override void Destroy()
    {
        isInit = false;
        CurrentTerrains = null;
        m_MeshTerrainContainers = null;
        m_GetHeightByRaycast = null;
        m_GetHeight = null;
    }

    public static float GetHeight(Vector3 pos)
    {
        return m_GetHeight == null ? 0 : m_GetHeight(pos);
    }

    public static float GetHeightByRaycast(Vector3 pos)
    {
        return m_GetHeightByRaycast == null ? 0 : m_GetHeightByRaycast(pos);
    }

    private static float Inner_GetHeightFromMeshTerrain(Vector3 pos)
    {
        float height = 0;
        if (m_MeshTerrainContainers == null || m_MeshTerrainContainers.Length == 0)
            return height;

        Ray ray = new Ray(pos, TransUtil.V3Down);
        // Searches from the last container back and stops at the first whose box strictly contains
        // the point, so where boxes overlap the later collider is used; a point outside every box,
        // or a missed raycast, leaves height at 0.
        for (int i = m_MeshTerrainContainers.Length - 1; i >= 0; --i)
        {
            var item = m_MeshTerrainContainers[i];
            var ExtremePoints = item.ExtremePoints;
            if (pos.x < ExtremePoints.x && pos.x > ExtremePoints.y &&
                pos.z < ExtremePoints.z && pos.z > ExtremePoints.w)
            {
                // The ray starts one unit above the collider's top, so even a query point below
                // the surface hits it from above. Example: centre (10, 5, 20) and extents (3, 2,
                // 4) give x 7..13, z 16..24 and MaxHeight 7, so a query at (12, -3, 18) passes and
                // casts down from y 8.
                pos.y = item.MaxHeight + 1;
                ray.origin = pos;
                RaycastHit info;
                if (item.Collider.Raycast(ray, out info, Mathf.Infinity))
                    height = info.point.y;
                break;
            }
        }
        return height;
    }

    private static float Inner_GetHeightFromUnityTerrain(Vector3 pos)
    {
        var terrains = isInit ? CurrentTerrains : Terrain.activeTerrains;
        float height = pos.y;
        var target = pos;
        for (int i = 0; i < terrains.Length; ++i)
        {
            Terrain terrain = CurrentTerrains[i];
            var collider = terrain.GetComponent<Collider>();
            if (collider == null) continue;
            // Moving the target to the terrain's base height makes the bounds test an XZ test;
            // SampleHeight is relative to the terrain, so its world Y is added back. If no terrain
            // covers the point, the point's own Y is returned.
            target.y = terrain.GetPosition().y;
            if (collider.bounds.Contains(target))
            {
                height = terrain.SampleHeight(pos) + target.y;
                break;
            }
        }
        return height;
    }

    private static float Inner_GetHeightByRaycastFromUnityTerrain(Vector3 pos)
    {
        return GetHeightByRaycast(ref pos, Inner_GetHeightFromUnityTerrain(pos));
    }

    private static float Inner_GetHeightByRaycastFromMeshTerrain(Vector3 pos)
    {
        return GetHeightByRaycast(ref pos, Inner_GetHeightFromMeshTerrain(pos));
    }

    private static float GetHeightByRaycast(ref Vector3 pos, float h)
    {
        // The ray spans only the gap between the query point and the terrain height, on all layers
        // and ignoring triggers, so a roof at y 15 above a point at y 50 over ground at 10
        // replaces the ground height; with no hit the terrain height stands.
        float dist = System.Math.Abs(pos.y - h);
        RaycastHit hit;
        if (Physics.Raycast(pos, TransUtil.V3Down, out hit, dist, -1, QueryTriggerInteraction.Ignore))
            h = hit.point.y;
        return h;
    }

    void SetSettings()
    {
        if (m_TypeTerrain == TypeTerrain.UnityTerrain)
        {
            if (Terrain.activeTerrains.Length == 0)
            {
                Debug.LogError(GetType() + " error: Terrain is no exist");
                return;
            }

            CurrentTerrains = Terrain.activeTerrains;
            bool useCurrentSettings = true;
            useCurrentSettings = false;
            if (!useCurrentSettings)
            {
                for (int i = 0; i < CurrentTerrains.Length; ++i)
                {
                    CurrentTerrains[i].heightmapPixelError = PixelError;
                }
            }

            m_GetHeightByRaycast = Inner_GetHeightByRaycastFromUnityTerrain;
            m_GetHeight = Inner_GetHeightFromUnityTerrain;
        }
        else if (m_TypeTerrain == TypeTerrain.Meshs)
        {
            MeshTerrainInit();
            m_GetHeightByRaycast = Inner_GetHeightByRaycastFromMeshTerrain;
            m_GetHeight = Inner_GetHeightFromMeshTerrain;
        }
    }

    void MeshTerrainInit()
    {
        if (m_TypeTerrain != TypeTerrain.Meshs)
            return;

        if (MeshTerrainParent == null || MeshTerrainParent.childCount == 0)
            return;

        // Passing true includes inactive children, so disabled colliders are cached too; each box
        // is read once here and is not refreshed if a collider moves later.
        var tempColiders = MeshTerrainParent.GetComponentsInChildren<Collider>(true);
        if (tempColiders == null || tempColiders.Length == 0)
            return;

        m_MeshTerrainContainers = new ColliderInfoContainer[tempColiders.Length];
        for (int i = 0; i < m_MeshTerrainContainers.Length; ++i)
        {
            var cols = tempColiders[i].bounds;
            var c = (Vector4)cols.center;
            var e = (Vector4)cols.extents;
            var container = new Vector4()
            {
                x = c.x + e.x,
                y = c.x - e.x,
                z = c.z + e.z,
                w = c.z - e.z,
            };
            m_MeshTerrainContainers[i] = new ColliderInfoContainer
            {
                Collider = tempColiders[i],
                ExtremePoints = container,
                MaxHeight = c.y + e.y,
            };
        }
    }
}
