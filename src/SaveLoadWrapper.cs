/// <summary>
/// Picks the storage backend for player data. Assigning Type stores the value and at once installs
/// the matching loader or saver in StaticData. Default restores PlayerPrefs for both directions,
/// Google replaces only loading, and Apple passes one object as both loader and saver.
/// </summary>
public class SaveLoadWrapper {
	// enum type save load
	public enum TypeSaveLoad { Default, Google, Apple }
	// type save load
    private static TypeSaveLoad type;

    public static TypeSaveLoad Type {
        get { return type; }
        set { 
            type = value;
            // Every assignment, even of the current value, builds and installs a new backend
            // object.
            Init();
        }
    }

    // init
    private static void Init() {
        SetSaveLoad();
    }

    // check type
    private static void CheckType() {
        // Assigns through the property, not the field, so Init runs.
        Type = TypeSaveLoad.Google;
    }

    private static void SetSaveLoad() {
        switch(type) {
            case TypeSaveLoad.Default :
                InitDefault();
            break;
            case TypeSaveLoad.Google :
                InitGoogle();
            break;
            case TypeSaveLoad.Apple :
                InitApple();
            break;
            default : break;
        }	
    }

    // default
    private static void InitDefault() {
        StaticData.PartialOverridesDefault();
    }

    // google
    private static void InitGoogle() {
    	SaveLoadGoogle saveload = new SaveLoadGoogle();
        // Only a loader is passed, so saving stays on PlayerPrefs.
        StaticData.PartialOverridesDefault(saveload);
    }

    // apple
    private static void InitApple() {
        SaveLoadApple saveload = new SaveLoadApple();
        StaticData.PartialOverridesDefault(saveload, saveload);
    }
}
