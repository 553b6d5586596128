using System.Collections;
using UnityEngine;

/// <summary>
/// Singleton that builds tutorial prefabs under GameMenu.MiscRoot, picked by string keys, and
/// stores in PlayerPrefs that the ground and fly vehicle tutorials were shown. While either vehicle
/// key is missing, a PlayerVehicleInOutControl waits 0.5 s after the player enters a vehicle, then
/// shows the ground tutorial for a car or the fly tutorial for a flying vehicle. Leaving the
/// vehicle cancels that wait. ShowTutor pauses the game and may hide the main panel and lock the
/// button for a while; its button undoes this, runs the caller's callback and destroys the
/// instance.
/// </summary>
public class TutorialController : MonoSingleton<TutorialController> {
    [System.Serializable]
    private class Node {
        public GameObject GO;
        public float TimerBlock;
        public bool DisableFullUI;
    }

    private PlayerVehicleInOutControl m_InOutVehicle;

    [SerializeField] private Node m_FlyTutor;
    [SerializeField] private Node m_GroundTutor;
    [SerializeField] private Node m_AimTutor;
    [SerializeField] private Node m_FireTutor;
    [SerializeField] private Node m_BonusPanel;
    public const string TUTOR_GROUND_VEH = "Tutorial_Splash_Ground_Vehicle";
    public const string TUTOR_FLY_VEH = "Tutorial_Splash_Fly_Vehicle";
    public const string TUTOR_AIM_ATTACK = "Tutorial_Character_AIM_Attack";
    public const string TUTOR_FIRE_ATTACK = "Tutorial_Character_Fire_Attack";
    public const string TUTOR_BONUS_PANEL = "Tutorial_Bonus_Panel";

    private void Start() {
        // The object is destroyed only when both vehicle keys exist; if either is missing, vehicle
        // tracking starts.
        if (!CheckTutorial(TUTOR_GROUND_VEH) || !CheckTutorial(TUTOR_FLY_VEH)) {
            Active(true);
        }
        else {
            Destroy(gameObject);
        }
    }

    public void Active(bool state) {
        InitEvents(state);
    }

    /// <summary>
    /// Turns the vehicle in/out tracking off when the singleton is torn down.
    /// </summary>
    protected override void Destroy() {
        InitEvents(false);
    }

    private void InitEvents(bool state) {
        // The control is created once, on the first activation; turning it off before then does
        // nothing.
        if (state && m_InOutVehicle == null) {
            m_InOutVehicle = new PlayerVehicleInOutControl(InVehicle, OutVehicle);
        }
        if (m_InOutVehicle != null) {
            m_InOutVehicle.Active(state);
        }
    }

    private bool CheckTutorial(string key) {
        // Only the key's presence counts; the stored "1" is never read.
        return PlayerPrefs.HasKey(key);
    }

    private void SetTutorial(string key, bool state) {
        if (state) {
            PlayerPrefs.SetString(key, "1");
        }
        else {
            PlayerPrefs.DeleteKey(key);
        }
    }

    private void InVehicle(VehicleInfo veh) {
        StartCoroutine(WaitInVehicle());
    }

    private IEnumerator WaitInVehicle() {
        yield return new WaitForSeconds(0.5f);
        // Call reads the vehicle the player is in after the delay, not the one passed to
        // InVehicle.
        Call();
    }

    private void Call() {
        var veh = MonoSingleton<PlayerController>.I.VehicleControl.GetVehicle();
        if (veh == null)
            return;
        // A vehicle that is neither a car nor flying shows nothing.
        if (VehicleHelper.IsCar(veh)) {
            if (CheckTutorial(TUTOR_GROUND_VEH))
                return;
            ShowTutorial(TUTOR_GROUND_VEH);
        }
        else if (VehicleHelper.IsFly(veh)) {
            if (CheckTutorial(TUTOR_FLY_VEH))
                return;
            ShowTutorial(TUTOR_FLY_VEH);
        }
    }

    private void OutVehicle(VehicleInfo veh) {
        StopAllCoroutines();
    }

    public GameObject ShowTutorial(string key, System.Action act = null) {
        return InnerShowTutorial(key, act, false);
    }

    /// <summary>
    /// Only builds the prefab: no pause, no button handling and no callback.
    /// </summary>
    public GameObject ShowTutorialGO(string key) {
        return InnerShowTutorial(key, null, true);
    }

    /// <summary>
    /// The ground and fly keys are marked as shown before the prefab is built, even in onlyGO mode.
    /// The fire, aim and bonus-panel tutorials are never stored, so they can show again. An unknown
    /// key builds nothing and returns null.
    /// </summary>
    public GameObject InnerShowTutorial(string key, System.Action act, bool onlyGO) {
        switch (key) {
            case TUTOR_GROUND_VEH:
                SetTutorial(key, true);
                if (onlyGO)
                    return CreateGO(m_GroundTutor);
                return ShowTutor(m_GroundTutor, act);
            case TUTOR_FLY_VEH:
                SetTutorial(key, true);
                if (onlyGO)
                    return CreateGO(m_FlyTutor);
                return ShowTutor(m_FlyTutor, act);
            case TUTOR_FIRE_ATTACK:
                if (onlyGO)
                    return CreateGO(m_FireTutor);
                return ShowTutor(m_FireTutor, act);
            case TUTOR_AIM_ATTACK:
                if (onlyGO)
                    return CreateGO(m_AimTutor);
                return ShowTutor(m_AimTutor, act);
            case TUTOR_BONUS_PANEL:
                if (onlyGO)
                    return CreateGO(m_BonusPanel);
                return ShowTutor(m_BonusPanel, act);
        }
        return null;
    }

    private GameObject CreateGO(Node node) {
        // Parented under MiscRoot, with scale and local position reset so the prefab sits at the
        // root's origin.
        GameObject go = Instantiate(node.GO, Vector3.zero, Quaternion.identity, GameMenu.MiscRoot);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        return go;
    }

    private GameObject ShowTutor(Node node, System.Action act = null) {
        GameObject go = CreateGO(node);
        // The prefab must contain a UIPointerDownUpElements in its children, because the click
        // handling is attached to it.
        UIPointerDownUpElements button = go.GetComponentInChildren<UIPointerDownUpElements>();
        button.Callback += (int id, bool state) => {
            // Here only a callback whose state is true closes the tutorial.
            if (!state)
                return;
            if (node.DisableFullUI)
                GameMenu.MainPanel.SetActive(true);
            GameController.Pause(false);
            if (act != null)
                act.Invoke();
            Destroy(go);
            return;
        };
        // With a TimerBlock of 2, the button stays unclickable until that timer runs, then becomes
        // clickable again.
        if (node.TimerBlock > 0) {
            button.ActiveAllClickable(false);
            TimerController.StaticAddTimer(node.TimerBlock, () => {
                button.ActiveAllClickable(true);
            }, true);
        }
        // Pauses only after the button is wired, and the button handler is what unpauses.
        GameController.Pause(true);
        if (node.DisableFullUI)
            GameMenu.MainPanel.SetActive(false);
        return go;
    }
}
