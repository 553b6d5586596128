/*
 * Life events: death and resurrection each have before, empty and after events, and further events
 * report changes to life, health and armor.
 */
using System;

public interface ILifeEvents
{
    event EventHandler<DeathArgs> BeforeDeath;
    event Action EmptyDeath;
    event EventHandler<DeathArgs> AfterDeath;

    event EventHandler<ResurrectionArgs> BeforeResurrection;
    event Action EmptyResurrection;
    event EventHandler<ResurrectionArgs> AfterResurrection;

    event MonoBehaviourEventHandler<LifeArgs> Change;
    event TemplateEventHandler<FloatValue> ChangeHealth;
    event TemplateEventHandler<FloatValue> ChangeArmor;
}
