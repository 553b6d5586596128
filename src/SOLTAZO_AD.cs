/*
 * Forwards task events to a PriorityADForTaskStates: start, complete, cancel and fail call
 * ChooseAd with 1, 2, 3 and 4 respectively, while an error only writes a log line.
 */
using UnityEngine;

public class SOLTAZO_AD : MonoBehaviour, ITaskEventsHandler {

    [SerializeField]
    PriorityADForTaskStates ad;

    void Awake() {
        ad.Init();
    }

    public void OnCancel(TaskParams prms) {
        ad.ChooseAd(3);
    }

    public void OnComplete(TaskParams prms) {
        ad.ChooseAd(2);
    }

    public void OnError(TaskParams prms) {
        Debug.Log(GetType() + " NONE(CHECK!)");
    }
    public void OnFail(TaskParams prms) {
        ad.ChooseAd(4);
    }
    public void OnStart(TaskParams prms) {
        ad.ChooseAd(1);
    }

}
