/*
 * Pooled bullet of the guns (ProjectileType.Bullet, and the shotgun's pellets): moves straight along
 * its direction each frame and checks for hits over the distance it covers, or over the full max
 * distance when the shot is instant. Its effect is one DamageEffect with the shot's damage, the
 * bullet as subject and the shooter as owner. SetHit keeps the impulse left after a hit; once
 * nothing is left the bullet stops and finishes.
 */
using UnityEngine;

public class Bullet : Projectile {
	#region ivars
	/// <summary>
	/// Reused across pool cycles; OnSet refills damage, subject and owner each time.
	/// </summary>
	private DamageEffect m_Damage;
	private MyEffect[] m_Effects;
	#endregion

	protected override void Init() {
		this.hitsInfo = new CastHitsInfo();
		this.m_Damage = new DamageEffect();
		this.m_Effects = new MyEffect[] { this.m_Damage };
	}

	public override void Move() {
		Vector3 newPos = m_TF.position;
		newPos += this.m_Direction
				* this.Data.Speed
				* TimeManager.TimeDeltaTime;
		m_TF.position = newPos;
	}

	public override MyEffect[] Effects {
		get {
			return this.m_Effects;
		}
	}

	#region Pool
	protected override void OnSet() {
		m_Damage.Damage = this.Data.Damage;
		m_Damage.Set(m_GO, this.Data.Owner);
	}
	#endregion

	public override void SetHit(float impulse, Vector3 pos) {
		// The target may have absorbed the impulse; with none left the bullet stops here.
		this.Data.Impulse = impulse < 0f ? 0f : impulse;
		if (this.Data.Impulse > 0f) {
			return;
		}

		this.isEndCheckHit = true;
		this.EndMove = true;
		this.Finish = true;
	}
}
