/*
 * Caches a target GameObject with the ITargetable and ILifeControl found for it. Set fills all
 * fields only when both are found, searching the object and its children before its parents.
 * Otherwise it clears everything and returns false.
 */
using UnityEngine;

public struct TargetInfo {
    public GameObject Target;
    public Transform TargetTF;
    public ILifeControl LifeControl;
    public ITargetable Targetable;

    public bool Set(GameObject target) {
        if (target == null) {
            Clear();
            return false;
        }
        ITargetable t = target.GetComponentInChildren<ITargetable>();
        if (t == null) {
            t = target.GetComponentInParent<ITargetable>();
        }
        bool flag;
        if ((flag = t != null)) {
            ILifeControl l = target.GetComponentInChildren<ILifeControl>();
            if (l == null) {
                l = target.GetComponentInParent<ILifeControl>();
            }
            if ((flag = l != null)) {
                Target = target;
                TargetTF = Target.transform;
                this.LifeControl = l;
                Targetable = t;
            }
        }
        if (!flag) {
            Clear();
        }
        return flag;
    }

    /// <summary>
    /// Set calls this on every failure, so a failed Set never leaves a previous target behind.
    /// </summary>
    public void Clear() {
        Target = null;
        TargetTF = null;
        LifeControl = null;
        Targetable = null;
    }




    /// <summary>
    /// Equality compares only Target and the Targetable reference; TargetTF and LifeControl are
    /// ignored.
    /// </summary>
    public override bool Equals(object obj) {
        if (obj is TargetInfo) {
            return this.EqualCheck((TargetInfo)obj);
        }
        return false;
    }

    public override int GetHashCode() {
        return base.GetHashCode();
    }

    public static bool operator ==(TargetInfo t1, TargetInfo t2) {
        return t1.EqualCheck(t2);
    }
    public static bool operator !=(TargetInfo t1, TargetInfo t2) {
        return !(t1 == t2);
    }
    public bool IsTarget {
        get {
            // activeSelf is checked, not activeInHierarchy, so a target under an inactive parent
            // still counts.
            return Target != null &&
                Target.activeSelf &&
                Targetable != null &&
                Targetable.TargetOptions != TargetableOptions.NonTargetable;
        }
    }
    public bool EqualCheck(TargetInfo targ) {
        return Target == targ.Target && (object)Targetable == (object)targ.Targetable;
    }
}
