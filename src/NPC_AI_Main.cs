/*
 * Sets up an NPC's AI in the editor and announces its settings at runtime. EditorAIInit adds the
 * controller, walker, sound, audio and debug components only for a Human townsperson; other
 * occupations destroy AI_Object and leave AI_Created false. At runtime Start registers the object
 * with the player crosshair and raises NPC_AI_EventSetDefault with the life form, occupation and
 * behavior.
 */
using UnityEngine;
using System;

public class NPC_AI_Main : MonoBehaviour {

    /// <summary>
    /// Guards EditorAIInit, so components are added only once until the flag is cleared.
    /// </summary>
    public bool AI_Created;
    public GameObject AI_Object;

    /// <summary>
    /// Written by the controller from the character's life state.
    /// </summary>
    [HideInInspector]
    public bool npc_Alive = false;

    public NPC_AI_MLifeForm npc_AI_LifeForm;
    public NPC_AI_MOccupation npc_AI_Occupation;
    public NPC_AI_MBehavior npc_AI_Behavior;
    public bool npc_AI_RandomBehaviorOnStart;
    public bool npc_AI_RandomVoiceOnStart;
    [HideInInspector]
    public AudioSource npc_AudioSource;

    /// <summary>
    /// Raised once in Start with the three configured settings.
    /// </summary>
    public event Action<NPC_AI_MLifeForm, NPC_AI_MOccupation, NPC_AI_MBehavior> NPC_AI_EventSetDefault;


    public void EditorAIInit() {
        if (!AI_Created) {
            NPC_CreateInit();
        } else if (AI_Created) {
            Debug.Log("Cant Create: Delete current first");
        }
    }

    private void NPC_CreateInit() {
        // Only Human leads to creation; Other just logs.
        switch (npc_AI_LifeForm) {
            case (NPC_AI_MLifeForm.Other):
                Debug.Log("ERROR NOT CREATED");
                break;
            case (NPC_AI_MLifeForm.Human):
                NPC_HumanInit();
                break;
        }
    }

    private void NPC_HumanInit() {
        if (npc_AI_Occupation == NPC_AI_MOccupation.Townspeople) {
            gameObject.AddComponent<NPC_HumanAI_Controller>();
            gameObject.AddComponent<WalkerController>();
            gameObject.AddComponent<CharacterSoundControl>();
            // Audio is kept and configured as fully 3D (spatialBlend 1), at 0.7 volume, and does
            // not play on awake.
            npc_AudioSource = gameObject.AddComponent<AudioSource>();
            gameObject.AddComponent<AI_Debug>();
            npc_AudioSource.playOnAwake = false;
            npc_AudioSource.volume = 0.7f;
            npc_AudioSource.spatialBlend = 1;
        }

        // Runs after the townsperson block above, so only the Townspeople branch sets AI_Created
        // to true.
        switch (npc_AI_Occupation) {
            case (NPC_AI_MOccupation.ItsEmpty):
                Debug.Log("ERROR NOT CREATED");
                AI_Created = false;
                DestroyImmediate(AI_Object);
                break;
            case (NPC_AI_MOccupation.Bandit):
                Debug.Log("ERROR NOT CREATED");
                DestroyImmediate(AI_Object);
                AI_Created = false;
                break;
            case (NPC_AI_MOccupation.Cop):
                Debug.Log("ERROR NOT CREATED");
                DestroyImmediate(AI_Object);
                AI_Created = false;
                break;
            case (NPC_AI_MOccupation.Townspeople):
                gameObject.AddComponent<NPC_HumanAI_Townspeople>();
                Debug.Log("AI successfully created");
                AI_Created = true;

                break;
        }
    }

    private void Start() {
        AddMesh();
        // Raised only when something has subscribed.
        if (NPC_AI_EventSetDefault != null) {
            NPC_AI_EventSetDefault(npc_AI_LifeForm, npc_AI_Occupation, npc_AI_Behavior);
        }
    }

    private void OnEnable() {
        // OnEnable runs before Start, so on first activation AddMesh is called twice.
        AddMesh();
    }

    private void AddMesh() {
        // Skipped when no crosshair instance is available.
        if (PlayerCrosshair.Can) {
            PlayerCrosshair.I.AddMesh(gameObject);
        }
    }

}
