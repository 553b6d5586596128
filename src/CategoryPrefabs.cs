/*
 * Holds prefab entries loaded from Unity's Resources by path, either cached in Prefab or loaded
 * again on each Get. CategoryPrefabs keeps an array of entries and returns the prefab of the first
 * entry whose ID matches, or null.
 */
using UnityEngine;

public class PrefabInfo {
    public int ID = 0;
    public string Path;

    public GameObject Prefab;

    private bool cache;
    public bool Cache {
    	get { return cache; }
    	set {
    		cache = value;

    		// Turning caching on loads only if nothing is held yet; turning it off drops the held
    		// reference.
    		if(cache) {
    			if(Prefab == null) Prefab = Resources.Load(Path, typeof(GameObject)) as GameObject;
    		} else {
    			Prefab = null;
    		}
    	}
    }

    public GameObject Get() {
    	// кэш вкл или выкл
    	return Cache ? Prefab : Resources.Load(Path, typeof(GameObject)) as GameObject;
    }
}

public class CategoryPrefabs {
    public PrefabInfo[] Prefabs;

    public CategoryPrefabs(int count = 0) {
        // Slots start null and must be filled before Get, which reads the ID of each slot it
        // passes.
        Prefabs = new PrefabInfo[count];
    }

    // получить префаб подтипа из категории
    public GameObject Get(int _ID) {
        int count = Prefabs.Length;
        for(int i = 0; i < count; i++) {
            if(Prefabs[i].ID == _ID) {
                return Prefabs[i].Get();
            }
        }
        return null;
    }
}
