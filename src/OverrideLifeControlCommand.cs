/*
 * Wraps a serializable command that overrides health, armour and the Immortal and Invulnerable
 * flags on a GameObject's ILifeControl, with each part switched on by its own flag.
 */
using UnityEngine;



public class OverrideLifeControlCommandMono : IICommand
{
    [SerializeField]
    private OverrideLifeControlCommand m_Command;

    public override ICommand<GameObject> GetExecutor()
    {
        return m_Command;
    }
}
//Переопределяем дефолтное значение жизни и armor
[System.Serializable]
public class OverrideLifeControlCommand : ICommand<GameObject>
{
    [SerializeField]
    private bool SetArmor;
    [SerializeField]
    private bool SetOptions;
    [SerializeField]
    private bool Immortal;
    [SerializeField]
    private bool Invulnerable;

    [SerializeField]
    private bool SetHP = true;
    [SerializeField]
    private float CurrentHP = 100f;
    [SerializeField]
    private float MaxHP = 100f;

    [SerializeField]
    private float CurrentArmor = 50f;
    [SerializeField]
    private float MaxArmor = 50f;


    public bool Execute(GameObject go)
    {
        // Only the object's own components are searched. The method returns false when none
        // implements ILifeControl and true otherwise, whatever flags are set.
        var lifeControl = go.GetComponent<ILifeControl>();
        //Если нету такого компонента, то выходим
        if (lifeControl == null)
            return false;

        // Both setters get 0 as their middle argument. With the defaults this sets health to 100
        // of 100 and leaves armour alone, since SetArmor starts false.
        if (SetHP)
        {
            //Проверяем два поля назначения жизней (cur ,max)
            lifeControl.SetHealth(CurrentHP, 0f, MaxHP);
        }

        if (SetArmor)
        {
            lifeControl.SetArmor(CurrentArmor, 0f, MaxArmor);
        }
        if (SetOptions)
        {
            lifeControl.Immortal = Immortal;
            lifeControl.Invulnerable = Invulnerable;
        }

        return true;
    }
}
