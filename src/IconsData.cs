/*
 * Static lookup from mission identifiers or indices to sprites in the Icons array of the last
 * awoken instance; both methods return null before any instance has run Awake.
 */
using UnityEngine;
public class IconsData : MonoBehaviour
{
    public Sprite[] Icons;

    private static IconsData I;
    private void Awake() 
    {
        I = this;
    }

    public static Sprite GetSpriteIconFormString(string ID)
    {
        if(I != null)
        {
            int index = 0;
            // Any string other than the two listed falls back to index 0.
            switch(ID)
            {
                case "MissionKillHuman": index = 0; break;
                case "MissionCarSteal":  index = 1; break;
            }

            return I.Icons[index];
        }
        return null;
    }

    public static Sprite GetSpriteIconFormID(int ID)
    {
        if(I != null)
        {
            return I.Icons[ID];
        }
        return null;
    }
}
