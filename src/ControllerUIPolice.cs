/*
 * Mirrors the police controller's star level in the UI, flashing the stars while the target is
 * missed and showing them steady otherwise. Misc may be assigned before or after Awake runs; its
 * Change event is subscribed whenever it is set. A second instance destroys only this component.
 */
using UnityEngine;

public class ControllerUIPolice : MonoBehaviour
{
	private ControllerMiscPolice misc;
	public static ControllerUIPolice I;


	public UIPoliceStars Stars;
	public UISlider Busted;
	public UISlider CrimeRate;

	void Awake()
	{
		if(I == null)
			I = this;
		else
		{
			Destroy(this);
			return;
		}
		if(misc != null)
		{
			misc.Change -= OnChangePoliceMisc;
			misc.Change += OnChangePoliceMisc;
		}
		Stars.Activity += OnActivityStars;
	}

	public ControllerMiscPolice Misc
	{
		get
		{
			return misc;
		}
		set
		{
			if(misc != null)
				misc.Change -= OnChangePoliceMisc;
			misc = value;
			if(misc != null)
				misc.Change += OnChangePoliceMisc;
		}
	}

	void OnValidate()
	{
		this.FindExclusiveObject(ref Stars);
	}

	void Start()
	{
		Stars.StopFlashStars(misc.Stars);
	}

	#region Particle Stars

	private void OnActivityStars(object sender, ActiveEventArgs args)
	{
		// On status 1 the display is synced again, because OnChangePoliceMisc skips updates while
		// the stars object is not fully active.
		if(args.Status == 1)
		{
			if(misc.IsMissTarget)
				Stars.SetFlashStars(misc.Stars);
			else
				Stars.StopFlashStars(misc.Stars);
		}
	}

	private void OnChangePoliceMisc(object sender, PoliceMiscEventArgs args)
	{
		if(Stars.IsFullActiveGO())
		{
			if(args.ChangeLevel)
			{
				if(misc.IsMissTarget)
					Stars.SetFlashStars(misc.Stars);
				else
					Stars.StopFlashStars(misc.Stars);
			}
			if(args.ChangeMissTarget)
			{
				if(args.MissTarget)
					Stars.SetFlashStars(misc.Stars);
				else
					Stars.StopFlashStars(misc.Stars);
			}
		}
	}

	#endregion

	public void SetBustedMessage(bool state)
	{

	}

	public void SetBusted(float value, float max)
	{
		Busted.Set(value, max);
		// The slider is hidden whenever its value is zero or below.
		Busted.Active(Busted.Slider.value > 0);
	}

	public void SetStars(int count)
	{
		Stars.Set(count);
	}
}
