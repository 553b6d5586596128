/*
 * Keeps the normal and the attack look sensitivity, each an X/Y pair of FloatValue, and has
 * StaticData persist them as two JSON save records. The load callbacks assign the static fields
 * and apply any saved values. Until they run, the properties and the Get methods have nothing to
 * read.
 */
using UnityEngine;

public class LookSensitivity
{
	const string LOOK_NAME = "SLook";
	const string LOOK_ATTACK_NAME = "SLookAttack";

	static FloatValue _lookX;
	static FloatValue _lookY;
	static FloatValue _lookAttackX;
	static FloatValue _lookAttackY;

	public static float LookX { get { return _lookX.Value; } set { _lookX.Set(value); } }
	public static float LookY { get { return _lookY.Value; } set { _lookY.Set(value); } }
	public static float LookAttackX { get { return _lookAttackX.Value; } set { _lookAttackX.Set(value); } }
	public static float LookAttackY { get { return _lookAttackY.Value; } set { _lookAttackY.Set(value); } }

	/// <summary>
	/// The FloatValue references are captured here but stored only inside the load callbacks. An
	/// empty or null saved string keeps the values the FloatValues already hold.
	/// </summary>
	public static void Init(FloatValue lookX, FloatValue lookY, FloatValue lookAttackX, FloatValue lookAttackY)
	{
		StaticData.AddSaveRecord(LOOK_NAME, arg =>
		{
			_lookX = lookX;
			_lookY = lookY;
			if (!string.IsNullOrEmpty(arg))
			{
				var data = JsonUtility.FromJson<Sensitivity>(arg);
				_lookX.Set(data.X);
				_lookY.Set(data.Y);
			}
		}, () => JsonUtility.ToJson(new Sensitivity(_lookX.Value, _lookY.Value)), false);

		StaticData.AddSaveRecord(LOOK_ATTACK_NAME, arg =>
		{
			_lookAttackX = lookAttackX;
			_lookAttackY = lookAttackY;
			if (!string.IsNullOrEmpty(arg))
			{
				var data = JsonUtility.FromJson<Sensitivity>(arg);
				_lookAttackX.Set(data.X);
				_lookAttackY.Set(data.Y);
			}
		}, () => JsonUtility.ToJson(new Sensitivity(_lookAttackX.Value, _lookAttackY.Value)), false);
	}

	public static void GetLookInfo(out FloatValue lkX, out FloatValue lkY)
	{
		lkX = _lookX;
		lkY = _lookY;
	}

	public static void GetLookAttackInfo(out FloatValue lkAtckX, out FloatValue lkAtckY)
	{
		lkAtckX = _lookAttackX;
		lkAtckY = _lookAttackY;
	}

	public static void SetLookInfo(float x, float y)
	{
		LookX = x;
		LookY = y;
	}

	public static void SetLookAttackInfo(float x, float y)
	{
		LookAttackX = x;
		LookAttackY = y;
	}

	/// <summary>
	/// The JSON shape of both records: an object with X and Y fields.
	/// </summary>
	struct Sensitivity
	{
		public float X;
		public float Y;

		public Sensitivity(float x, float y)
		{
			X = x;
			Y = y;
		}
	}
}
