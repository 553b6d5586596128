/*
 * Tints a vehicle's MeshRenderer with BaseColor when ConcreteColor is set. It applies the tint
 * either once in Awake and then removes itself, or in Start and on each Set call.
 */
using UnityEngine;

public class RandomVehicleColor : MonoBehaviour
{
    public bool SetAndDestroyInAwake;

    public bool ConcreteColor;
    public bool ConcreteIndex;

    public int Index;

    MeshRenderer mf;

    public Color BaseColor = Color.white;

    public int ID;

    public CategoryVehicle Category;
    public CarsKinds CarKind;
    public MotoKinds MotoKind;

    void Awake()
    {
        mf = GetComponent<MeshRenderer>();
        if (SetAndDestroyInAwake)
        {
            SetColor();
            Destroy(this);
        }
    }

    void Start()
    {
        SetColor();
    }

    public void Set(bool concreteColor, Color color)
    {
        if (concreteColor) BaseColor = color;

        ConcreteColor = concreteColor;

        SetColor();
    }


    public void SetColor()
    {
        // The renderer is fetched again so Set works even before Awake. Writing .material gives
        // this renderer its own material copy, leaving other users of the shared material
        // unchanged.
        mf = GetComponent<MeshRenderer>();
        if (mf == null) return;

        if (ConcreteColor)
        {
            mf.material.color = BaseColor;
        }

        else Debug.LogError("Need Refactor");

    }
}
