/*
 * Tracks which configured car shop is current and derives spawn positions around that shop's car
 * generation point. Awake sets the scene-wide Instance. SetCurrentShop selects the shop, and the
 * position helpers then read CarGeneratePoint from that shop, so a shop must be selected before
 * they are called.
 */
using UnityEngine;

public class CarShopController : MonoBehaviour
{
    public static CarShopController Instance
    {
        get;
        private set;
    }

    public CarShopCoordinates[] Shops;
    private CarShopCoordinates currentShop;

    // Буфер для несоздавания 2ух машин.
    private int boughtedCars;


    private void Awake()
    {
        Instance = this;
    }
    
    /// <summary>
    /// Clears the previous selection and the purchase counter, then takes the first Shops entry
    /// whose EnterToShop equals the given object. Entries checked before the match need a non-null
    /// EnterToShop.
    /// </summary>
    public void SetCurrentShop(MapInteractiveObject shop)
    {
        SetEmptyShop();
        boughtedCars = 0;
        
        foreach (CarShopCoordinates CSC in Shops)
        {
            if (CSC.EnterToShop.Equals(shop))
            {
                currentShop = CSC;
                break;
            }
        }
    }
    
    /// <summary>
    /// Selects the shop the same way as the object overload, but compares EnterToShop.ID.
    /// </summary>
    public void SetCurrentShop(int id)
    {
        SetEmptyShop();
        boughtedCars = 0;
        
        foreach (CarShopCoordinates CSC in Shops)
        {
            if (CSC.EnterToShop.ID == id)
            {
                currentShop = CSC;
                break;
            }
        }
    }

    private void SetEmptyShop()
    {
        currentShop.EnterToShop = null;
        currentShop.CarGeneratePoint = null;
    }
    
    public GameObject CreateCar(CarsKinds kind, Vector3 pos, Quaternion quad)
    {
        return null;
    }
    
    public void BuyCarInShop(CarsKinds kind)
    {

    }
    
    /// <summary>
    /// Returns the generation point plus a random X and Z offset, each drawn from the same range,
    /// with Y unchanged. Reversed bounds are swapped. Equal bounds are widened by 0.1 each way, so
    /// (2, 2) draws from 1.9 to 2.1.
    /// </summary>
    private Vector3 ReturnRandomVectorXZ(float min, float max)
    {
        if (min > max)
        {
            float temp = min;
            min = max;
            max = temp;
        }
        else if (min == max)
        {
            min -= 0.1f;
            max += 0.1f;
        }

        return currentShop.CarGeneratePoint.position + new Vector3(Random.Range(min, max), 0, Random.Range(min, max));
    }

    /// <summary>
    /// Picks an offset from the car index. For example, 0 stays at the point, 2 gives (4, 0, 8), 3
    /// gives (0, 0, 8) and 5 gives (4, 0, 16).
    /// </summary>
    private Vector3 SetCarPosition(int cars)
    {
        Vector3 _pos = currentShop.CarGeneratePoint.position;
        switch (cars % 3)
        {
            case 1:
                {
                    _pos += new Vector3(4, 0, 0);
                    break;
                }
            case 2:
                {
                    _pos += new Vector3(4, 0, 8 * (cars / 3 + 1));
                    break;
                }
            default:
                _pos += new Vector3(0, 0, 8 * (cars / 3));
                break;
        }

        return _pos;
    }

}
