/*
 * Picks a loading-screen sprite for LoadBackImage. An index is drawn from IndexLoadingImages,
 * mapped through IndexByAtlasName to an atlas folder under Resources/LoadingImages, and the sprite
 * named after the screen's aspect class and that index is loaded from it. Init sets the aspect
 * class once from the screen size; SetRandomImage runs in Awake when SwitchOnAwake is set, or from
 * the context menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwitchPromoImage : MonoBehaviour
{
    [SerializeField]
    private int m_FixedImageID;
    [SerializeField]
    private Node[] IndexByAtlasName;
    [SerializeField]
    private int m_FixedImageShowCount = 4;

    int img = -1;
    PlatformAR pl = PlatformAR.AR0;

    public bool SwitchOnAwake;
    public Image LoadBackImage;
    public int[] IndexLoadingImages;
   /// <summary>
   /// Serves both as the PlayerPrefs key of the fixed-image counter and as the Resources folder
   /// holding the atlases.
   /// </summary>
   private string m_LoadImagesKey = "LoadingImages";

    public int GetIndex()
    {
        return img;
    }
    void OnValidate()
    {
        if (!Application.isPlaying)
        {
            Init();
        }
    }

    void OnDestroy()
    {
        if (!Application.isPlaying)
        {
            if (LoadBackImage)
                LoadBackImage.sprite = null;
        }
    }

    /// <summary>
    /// Runs only while pl is still AR0; 1920x1080 gives 1.78 &gt; 1.55 and so AR16_9, while
    /// 1024x768 gives 1.33 and so AR4_3.
    /// </summary>
    void Init()
    {
        if (pl == PlatformAR.AR0)
        {
            pl = (float)Screen.width / (float)Screen.height > 1.55f ? PlatformAR.AR16_9 : PlatformAR.AR4_3;
        }
    }

    void Awake()
    {
        Init();
        if (SwitchOnAwake)
        {
            SetRandomImage();
        }
    }

    [ContextMenu("SetRandomImage")]
    public void SetRandomImage()
    {
        // With no indices configured the background turns black and no sprite is loaded.
        if(IndexLoadingImages == null || IndexLoadingImages.Length == 0)
        {
            if(LoadBackImage)
            {
                LoadBackImage.color = Color.black;
            }
            return;
        }

        var m_Platform = Application.platform;
        bool fixedImage = false;
        // fixedImage is false here, so GetImageIndex takes its fixed-image path only on Android.
        img = GetImageIndex(
            !fixedImage  
            && m_Platform == RuntimePlatform.Android
            );
        string atlasName = IndexToNameAtlas(img);
        if (string.IsNullOrEmpty(atlasName))
        {
            return;
        }
        // Names are the enum name plus the index, e.g. AR4_3_7 for index 7.
        string nameSprite = pl + "_" + img;
        Sprite sprite = LoadSpriteFromAtlasByName(atlasName, nameSprite);
        // A 4:3 screen falls back to the 16:9 sprite when no 4:3 one exists; pl stays AR16_9
        // afterwards, so later calls look up 16:9 directly.
        if (sprite == null && pl == PlatformAR.AR4_3)
        {
            pl = PlatformAR.AR16_9;
            nameSprite = pl + "_" + img;
            sprite = LoadSpriteFromAtlasByName(atlasName, nameSprite);
        }

        if (sprite != null)
        {
            if (LoadBackImage)
                LoadBackImage.sprite = sprite;
        }
    }

    /// <summary>
    /// The stored counter starts at m_FixedImageShowCount and drops by one per call: with 4, the
    /// first four calls return m_FixedImageID (counter 3, 2, 1, 0) and later calls pick at random;
    /// Random.Range excludes its int upper bound, so any array index can come up.
    /// </summary>
    int GetImageIndex(bool fixedImage = false)
    {
        if (fixedImage)
        {
            if (!PlayerPrefs.HasKey(m_LoadImagesKey))
            {
                PlayerPrefs.SetInt(m_LoadImagesKey, m_FixedImageShowCount);
                PlayerPrefs.Save();
            }

            var count = PlayerPrefs.GetInt(m_LoadImagesKey);
            if(count > 0)
            {
                PlayerPrefs.SetInt(m_LoadImagesKey, --count);
                PlayerPrefs.Save();

                return m_FixedImageID;
            }
        }

        return IndexLoadingImages[Random.Range(0, IndexLoadingImages.Length)]; 
    }

    Sprite LoadSpriteFromAtlasByName(string atlas, string nameSprite)
    {
        Sprite[] sprites = Resources.LoadAll<Sprite>(m_LoadImagesKey +"/" + atlas);

        if (sprites != null)
        {
            for (int a = 0; a < sprites.Length; a++)
            {

                if (sprites[a].name == nameSprite)
                {
                    return sprites[a];
                }
            }
        }

        return null;
    }

    /// <summary>
    /// The first node listing the index wins; null makes SetRandomImage leave the current sprite
    /// unchanged.
    /// </summary>
    string IndexToNameAtlas(int index)
    {
        for(int i = 0; i < IndexByAtlasName.Length; i++)
        {
            for (int a = 0; a < IndexByAtlasName[i].IndexsImg.Length; a++)
            {
                if (IndexByAtlasName[i].IndexsImg[a] == index)
                {
                    return IndexByAtlasName[i].AtlasName;
                }
            }
        }

        return null;
    }

    [System.Serializable]
    class Node   
    {
        public int[] IndexsImg;
        public string AtlasName;
    }

}
