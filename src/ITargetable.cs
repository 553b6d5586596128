/*
 * Targeting option property, with options for not targetable, targetable without an HP bar or with
 * an HP bar.
 */
using UnityEngine;

public interface ITargetable
{
    TargetableOptions TargetOptions { get; set; }
}
public enum TargetableOptions
{
    NonTargetable,
    TargetableWitoutHPBar,
    TargetableWithHPBar

}
