/*
 * Plays the character's hurt sound on each pre-damage notification and its death sound on the
 * empty death event. Handlers are attached on enable and detached on disable, so toggling the
 * component does not stack duplicate handlers.
 */
using UnityEngine;

public class PlayerSoundControl : CharacterSoundControl {
	private ILifeEvents lifeEvents;
	private IDamageReceiver dmgReceiver;

	protected override void onDisable() {
		base.onDisable();

		CharacterInfo ci = GetComponent<CharacterInfo>();

		// Without a life control, no sound handlers are hooked.
		if(ci.LifeControl != null) {
			ci.LifeControl.PreTakenDamage -= TakeDMG;
			ci.LifeControl.EmptyDeath -= OLDDeath;
		}
	}

	protected override void onEnable() {
		base.onEnable();

		CharacterInfo ci = GetComponent<CharacterInfo>();

		if(ci.LifeControl != null)
		{
			ci.LifeControl.PreTakenDamage += TakeDMG;
			ci.LifeControl.EmptyDeath += OLDDeath;
		}
	}

	void TakeDMG(object sender, DamageArgs args)
	{
		SoundPlayHurt();
	}

	void Death(object sender, DeathArgs args) {
		SoundPlayDeath();
	}

	void OLDDeath()
	{
		SoundPlayDeath();
	}
}
