/*
 * Moves a pooled rocket straight along its direction each frame and checks for hits over the
 * distance it covers. CheckHit sets the cast length from speed times frame time, or the full max
 * distance when the shot is instant, and reports any hits. SetHit then spawns an explosion that
 * carries the damage info prepared in OnSet, and marks the rocket finished.
 */
using UnityEngine;
using System;

public class Rocket : Projectile {
	#region ivars
	private TrailRenderer trail;
	private bool useTrail;
    /// <summary>
    /// Reused across pool cycles. OnSet refills damage, owner and source each time, clearing the
    /// source when there is no owner.
    /// </summary>
    private IncomeDamageInfo m_DamageInfo = new IncomeDamageInfo();
    #endregion

    private void Cast2() {
    }

	private void UpdateView() {
	}

	private void ResetView() {
	}

	protected override void Init() {
		this.hitsInfo = new CastHitsInfo(); 
		this.trail = this.GetComponentInChildren<TrailRenderer>(true);
	}	

	public override void Move() {
        this.UpdateView();

        Vector3 newPos = m_TF.position;
        // For example, a speed of 20 and a frame time of 0.05 move the rocket 1 unit along
        // m_Direction.
        newPos +=  this.m_Direction 
                    * this.Data.Speed 
                    * TimeManager.TimeDeltaTime;

        InnerMove( ref newPos );
    }

    void InnerMove( ref Vector3 newPos ) {
        m_TF.position = newPos;
    }

    /// <summary>
    /// Sorts hits in ascending distance order, so the nearest hit comes first.
    /// </summary>
    public static int CompareHitsByDistance(RaycastHit x, RaycastHit y) {
        return x.distance.CompareTo(y.distance);
    }

	public override MyEffect[] Effects {
		get {
			return new MyEffect[0];
		}
	}


	public override bool CheckHit() {
		m_CastData.Distance = this.Data.Instantly ? this.Data.MaxDistance : this.Data.Speed * TimeManager.TimeDeltaTime;
        Cast();

        bool result = this.hitsInfo.Count > 0;
        if (result)
            this.CallRegistryHit();
        return result;
	}	

	#region Pool
	protected override void OnSet() {
        m_DamageInfo.Damage = this.Data.Damage;
        m_DamageInfo.Owner = this.Data.Owner;
        if (this.Data.Owner != null)
            m_DamageInfo.Source = this.Data.Owner.GameObj;
        else
            m_DamageInfo.Source = null;

		if (this.trail != null) {
			this.trail.gameObject.SetActive(true);
			this.trail.Clear();
		}
		
		// reset view to initial state 
		this.ResetView();
	}
	#endregion 
	

	public override void SetHit(float impulse, Vector3 pos) {
		// Hits are ignored once the stored impulse is zero or below. A negative incoming impulse
		// is clamped to zero.
		if ( this.Data.Impulse <= 0f ) {
			return ;
		}
        
		this.Data.Impulse = impulse < 0f ? 0f : impulse;

        this.isEndCheckHit = true;

        VisualEffectController.AddRocketExplosion(new DefaultParameters(pos, TransUtil.RotZero),
                                                    m_DamageInfo,
                                                    true,
                                                    MasterScript.rand.Next(4, 10),
                                                    1f);
        this.EndMove = true;
        this.Finish = true;
    }
}
