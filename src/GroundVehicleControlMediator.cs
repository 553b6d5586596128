/*
 * Turns touch buttons or keyboard axes into gas, steering and brake values for the car or
 * motorbike the player is in. Entering a vehicle through PlayerController's InVeh event stores its
 * controller link, and leaving clears it. While a link is held, Update reads the controller's
 * current output, writes the new inputs into it and sends it back each frame. Touch buttons arrive
 * through OnControlButtons and only set held flags, which Update turns into axis values.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public class GroundVehicleControlMediator : MonoBehaviour
{
    public bool TouchControl = true;
    /// <summary>
    /// Touch steering ramp rate per second, so reaching full lock takes about 0.67 seconds.
    /// </summary>
    private float speed = 1.5f;

    ILinkToController<CarInputOutputData> currCar;
    CarInputOutputData currCarData;

    float currLeft;
    float currRight;
    bool isLeft;
    bool isRight;
    bool isForward;
    bool isBack;

    void Start()
    {
        ListenUI(true);
    }

    public void ListenUI(bool state)
    {
        // Removing the handler first means repeated calls never add it twice.
        MonoSingleton<UIGamePanel>.I.VehiclePanel.ControlButtons.Callback -= OnControlButtons;
        if (state)
        {
            MonoSingleton<UIGamePanel>.I.VehiclePanel.ControlButtons.Callback += OnControlButtons;
        }

    }

    void OnEnable()
    {
        // Subscription is skipped when no PlayerController instance is available.
        if (MonoSingleton<PlayerController>.Can)
        {
            MonoSingleton<PlayerController>.I.VehicleControl.InVeh += OnInCar;
            MonoSingleton<PlayerController>.I.VehicleControl.OutVeh += OnOutCar;
        }
    }

    void OnDisable()
    {
        if (MonoSingleton<PlayerController>.Can)
        {
            MonoSingleton<PlayerController>.I.VehicleControl.InVeh -= OnInCar;
            MonoSingleton<PlayerController>.I.VehicleControl.OutVeh -= OnOutCar;
        }
    }

    void Update()
    {
        if (currCar == null)
        {
            return;
        }
        currCarData = currCar.GetOutput();

        float axisVertical;
        float axisHorizontal;
        float brake = 0;

        if (TouchControl)
        {
            float dt = TimeManager.TimeDeltaTime * speed;
            // Each side ramps toward 1 while held and back to 0 when released, and holding both
            // sides cancels out; with a dt of 0.02 each step is 0.03.
            currRight = Mathf.Clamp01(currRight + (isRight ? dt : -dt));
            currLeft = Mathf.Clamp01(currLeft + (isLeft ? dt : -dt));

            // Forward gives 1 and back gives -1; holding both gives 0.
            axisVertical = (isForward ? 1f : 0) + (isBack ? - 1f : 0);
            axisHorizontal = currRight - currLeft;
        }
        else
        {
            axisVertical = Input.GetAxis("Vertical");
            axisHorizontal = Input.GetAxis (("Horizontal"));
        }
        // Pressing against the current gear becomes braking: in reverse a positive axis brakes,
        // and in forward gear a negative one does, while gas still gets the raw axis. In forward
        // gear with back held, gas is -1 and brake is 1.
        if (currCarData.reverseGear)
        {
            if (axisVertical <= 0)
            {

            }
            else
            {
                brake = axisVertical;
            }
        }
        else
        {
            if (axisVertical > 0)
            {

            }
            else
            {
                brake = -axisVertical;
            }
        }

        currCarData.gasInput = axisVertical;
        currCarData.steerInput = axisHorizontal;
        currCarData.brakeInput = brake;
        currCar.SetInput(currCarData);

    }

    void LossControlGame()
    {
        if (TouchControl)
        {
            // Clears held buttons and steering ramps so no input stays applied after a focus loss
            // or pause.
            isLeft = isRight = isForward = isBack = false;
            currRight = currLeft = 0f;
        }
    }

    void OnApplicationFocus(bool focusStatus)
    {
        if (!focusStatus)
        {
            LossControlGame();
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            LossControlGame();
        }
    }

    void OnInCar(VehicleInfo sender)
    {
        // Only cars and motorbikes are driven here; for other vehicles the previous link stays in
        // place.
        if (!VehicleHelper.IsCar(sender) && !VehicleHelper.IsMoto(sender))
        {
            return;
        }
        currCar = (sender as GroundVehicle).LinkToController;
        if (currCar != null)
        {
            currCarData = currCar.GetOutput();
        }
    }

    void OnOutCar(VehicleInfo sender)
    {
        currCar = null;

    }

    public void OnControlButtons(int id, bool state)
    {
        // Button ids are 0 forward, 1 back, 2 left and 3 right; other ids are ignored.
        switch (id)
        {
            case 0: isForward = state; break;
            case 1: isBack= state; break;
            case 2: isLeft = state; break;
            case 3: isRight = state; break;
        }
    }
}
