/*
 * Runs a pay-and-spray zone. When its TriggerZone reports a vehicle entering, an eligible vehicle
 * is polled once a second until its speed is 1 or less, then stopped and shown a repaint dialog.
 * The dialog offers a free repaint after an ad or a paid one for 5000 money, and both paths end in
 * AcceptRepaint, which repairs, recolors and straightens the vehicle and raises the static
 * SprayVehicle event. Leaving the zone clears the tracked vehicle and stops polling.
 */
using UnityEngine;
using System.Collections;
using UserMessages;

public class PayAndSpray : MonoBehaviour
{
    private bool isChecking = false;

    private YieldInstruction yi = new WaitForSeconds(1f);
    private YieldInstruction yiActive = new WaitForSeconds(2f);

    VehicleInfo vehicle = null;
    TriggerZone TZ = null;
    UserDialogMessageParams messageInfo;
    private Vector3 pos;
    private Quaternion qua;
    /// <summary>
    /// Shared by all instances; Awake loads it from Resources only while it is still null.
    /// </summary>
    static AudioClip source = null;

    /// <summary>
    /// Starts as an empty delegate so AcceptRepaint can invoke it without a null check; OnDestroy
    /// restores the empty delegate, dropping every subscriber of this static event.
    /// </summary>
    public static event System.EventHandler<System.EventArgs> SprayVehicle = (a, b) => { };
    void OnDestroy()
    { SprayVehicle = (a, b) => { }; }
    void Awake()
    {
        TZ = GetComponent<TriggerZone>();

        TZ.EnterSender += new System.Action<GameObject>(StartCheckRepaint);
        TZ.Exit += new System.Action(ExitFromPaintSpray);
        var tf = transform;
        pos = tf.position;
        qua = tf.rotation;

        if (source == null)
            source = Resources.Load("Audio/Repaint") as AudioClip;
    }

    private void Start()
    {
        // Cancel shows the 5000 price with the money sprite and pays in money, accept shows the ad
        // sprite and repaints for free; StaticData.RUL picks between two language versions of each
        // label.
        messageInfo = new UserMessages.UserDialogMessageParams()
        {
            UIParams = new UserMessages.UserMessageUIParams()
            {
                main = StaticData.RUL ? "Перекраска транспорта" : "Repaint Vehicle",
                cancel = "5000",
                accept = StaticData.RUL ? "Бесплатно" : "Free",
                IsADS = true,
                acceptSprite = MonoSingleton<SpriteData>.I.AdVideoWatch,
                cancelSprite = MonoSingleton<SpriteData>.I.Money
            },
            OnCancel = OnMoneyPaint,
            OnAccept = OnAdPaint
        };
    }

    void OnAdPaint()
    {
        AcceptRepaint();
    }

    void StartCheckRepaint(GameObject sender)
    {
        vehicle =  sender.GetComponent<VehicleInfo>();

        // Destroyed vehicles and tanks are not repainted; clearing vehicle also ends a running
        // RepaintChecking without a dialog.
        if (vehicle.IsDestroy() || VehicleHelper.IsCar(vehicle, CarsKinds.Tank))
        {
            vehicle = null;
            return;
        }

        var tmp = vehicle.Details as GroundVehDetails;

        if (tmp != null && tmp.Police)
        {
            vehicle = null;
            return;
        }



        // Only one polling coroutine runs; a second vehicle entering during polling just replaces
        // the vehicle it watches.
        if (!isChecking)
        {
            StartCoroutine(RepaintChecking());
        }
    }

    void StopCheckRepaint()
    {

        if (isChecking)
        {
            isChecking = false;
            StopAllCoroutines();
        }
    }

    void ExitFromPaintSpray()
    {
        isChecking = false;
        vehicle = null;
        StopAllCoroutines();
    }

    IEnumerator RepaintChecking()
    {
        isChecking = true;

        // A car entering at speed 12 that brakes to 0.8 is caught on the next one-second tick; the
        // loop also ends when vehicle is set to null.
        while (vehicle != null && vehicle.LinkToController.GetOutput().speed > 1f)
        {         
            yield return yi;
        }

        if (vehicle != null)
        {
            vehicle.RB.velocity = Vector3.zero;
            vehicle.LinkToController.ResetInput();
            Repaint();
        }

        isChecking = false;
    }

    IEnumerator WaitRepaint()
    {
        yield return yiActive;
    }

    void OnMoneyPaint()
    {
        // Money is checked before it is subtracted, so with 4999 nothing is charged and a
        // five-second message appears instead.
        if (MonoSingleton<PlayerController>.I.ControlCurrency.Money >= 5000)
        {
            MonoSingleton<PlayerController>.I.ControlCurrency.Money -= 5000;
            AcceptRepaint();
        }
        else
        {
            DialogViewer.I.ManualShow(
                new string[] { StaticData.RUL ? "Не хватает денег" : "No money" },
                false, 5f
                );
            BlackScreen.StaticHide(0.5f);
        }
    }

    void CancelRepaint()
    {
    }

    void AcceptRepaint()
    {
        // The repair request goes through the controller: the current output is copied with
        // repairNow set and fed back as input.
        var help = vehicle.LinkToController.GetOutput();

        help.repairNow = true;

        vehicle.LinkToController.SetInput(help);
        vehicle.LifeControl.SetDefault();

        var tf = vehicle.TF;

        // Only pos.y follows the vehicle, so the sound plays at the zone's horizontal position at
        // the car's height.
        pos.y = tf.position.y;

        tf.rotation = qua;

        vehicle.Details.SetRandomColor();

        if (source != null)
        {
            AudioController.PlaySoundAtPosition( source,   pos);
        }

        BlackScreen.StaticHide(3f);

        SprayVehicle(this, null);
    }


    void Repaint()
    {
        messageInfo.UIParams.isAccept = AdGenerator.Static_CanShowAnyAD(true, -1);

        ManagerUserMessages.Static_SetMessage(messageInfo);
    }
}
