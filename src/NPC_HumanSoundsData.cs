using UnityEngine;
using System.Collections;

public class CharacterConstSounds // Do not edit, without to edit programmer
{
    public const int countOptions = 2; // two type var for each name
    public const int countGenders = 2; // two gerders for each name
    public const int countVoices = 3; // Three types of men voices, for each sex

    public static readonly int countNames =
        System.Enum.GetValues(typeof(NPC_HumanSoundList)).Length;

    public static readonly int[] countOptionsNames;

    static CharacterConstSounds()
    {
            //Count name sound
            countOptionsNames = new int[countNames];

            countOptionsNames[(int)NPC_HumanSoundList.sayagro] = 1;
            countOptionsNames[(int)NPC_HumanSoundList.sayhello] = 2;
            countOptionsNames[(int)NPC_HumanSoundList.sayquestion] = 2;
            countOptionsNames[(int)NPC_HumanSoundList.push] = 1;
            countOptionsNames[(int)NPC_HumanSoundList.fear] = 2;
            countOptionsNames[(int)NPC_HumanSoundList.target] = 1;
            countOptionsNames[(int)NPC_HumanSoundList.death] = 2;
            countOptionsNames[(int)NPC_HumanSoundList.hurt] = 1;
    }

    public static int GetCountForName(int name)
    {
        return countOptionsNames[name];
    }
}

public class NPC_HumanSoundsData : MonoBehaviour
{
//  NPC SOUNDS THINGS
    static public NPC_HumanSoundsData npc_dataSound;

    const string path = "Sounds";
    const string category = "Human";
    public static AudioClip[,,,] sound =
            new AudioClip[CharacterConstSounds.countGenders,CharacterConstSounds.countVoices,CharacterConstSounds.countNames,CharacterConstSounds.countOptions];


    //  NPC Limit Fear Sound
    bool nowLimitFear;

// FIND AUDIO CLIP

    public static AudioClip GetClip(int gender,int voice,int name)
    {
        return sound[gender,voice,name, Random.Range(0, CharacterConstSounds.GetCountForName(name))];
    }

// SET SOURCE PROCEDURE

    void SetSound(string langPath,int countGenders, int countVoices,int countNames, int countOptions)
    {
        string[] gendersPath; gendersPath = new string[countGenders];
        string[] voicesPath; voicesPath = new string[countVoices];
        string[] namesPath; namesPath = new string[countNames];
        // Gender Sound Path
        for(int g = 0; g < countGenders; g++)
        { gendersPath[g] = ((NPC_AI_MGender) g).ToString() + "/";}
        // Voice Sound Path
        for(int v = 0; v < countVoices; v++)
        { voicesPath[v] = "_voice" + (v+1);}
        // Name Sound Path
        for(int n = 0; n < countNames; n++)
        { namesPath[n] = ((NPC_HumanSoundList) n).ToString();}

        // Attach to AudioClip Array sound path
        for (int g = 0; g < countGenders; g++)
        {
            for (int v = 0; v < countVoices; v++)
            {
                for (int n = 0; n < countNames; n++)
                {
                    for (int o = 0; o < countOptions; o++)
                    {
                        sound[g,v,n,o] = Resources.Load(langPath + gendersPath[g] + namesPath[n] + "_var" + (o + 1) + voicesPath[v]) as AudioClip;
                    }
                }
            }
        }
    }

// UNITY

    void Awake()
    {
        npc_dataSound = this;
        SetSound("Sounds/" + (StaticData.RUL?"RUS":"ENG") + "/Human/", 2, 3, CharacterConstSounds.countNames, 2);
    }

// LIMIT FEAR

    public bool CanPlayFear()
    {
        if(!nowLimitFear)
        {
            StartCoroutine(FearLimitCounter());
            nowLimitFear = true;
            return true;
        }
        else
        {
            return false;
        }
    }

    IEnumerator FearLimitCounter()
    {
        yield return new WaitForSeconds(0.2f);
        nowLimitFear = false;
    }
}
