using UnityEngine;
using System;

/// <summary>
/// В этом классе хранятся все глобальные эвенты в игре
/// </summary>
public static class GlobalEventInGame
{
	/// <summary>Эвент на смерть персонажа</summary>
	public static Action<DeathArgs> PlayerIsDeath;
	/// <summary>Эвент на смерть персонажа</summary>
	public static Action PlayerIsDeathEmpty;
	/// <summary>Эвент на респавн</summary>
	public static Action PlayerRespawn;
	/// <summary>Эвент после респавна</summary>
	public static Action PlayerAfterRespawn;

	/// <summary>Эвент на смерть главного героя</summary>
	public static Action MissionFail;
	/// <summary>Эвент на победу в миссии</summary>
	public static Action MissionComplete;

	static GlobalEventInGame()
	{
		SetDefault();
	}

	private static Action<DeathArgs> EMPTY_DEATH = (DeathArgs arg1) => PlayerIsDeathEmpty();
	private static Action EMPTY = () => { };

	/// <summary>
	/// Сет значений по умолчанию
	/// </summary>
	public static void SetDefault()
	{
		PlayerIsDeath = EMPTY_DEATH;
		PlayerRespawn = EMPTY;
		PlayerAfterRespawn = EMPTY;
		MissionFail = EMPTY;
		MissionComplete = EMPTY;

		PlayerIsDeathEmpty = EMPTY;
	}
}
