/*
 * Holds a single instance, reachable through I, that starts a shop tutorial by cloning one of four
 * template ShopTutorial objects and running the clone, so the template keeps its full step list
 * for later runs.
 */
using UnityEngine;

public class KostylForTutorial : MonoBehaviour
{
    public static KostylForTutorial I;

    [SerializeField]
    ShopTutorial WeaponRifleTutor;

    [SerializeField]
    ShopTutorial ClothTutor;

    [SerializeField]
    ShopTutorial WeaponShotgunTutor;

    [SerializeField]
    ShopTutorial WeaponSniperTutor;

    ShopTutorial[] m_ShopTutorials;

    void Awake()
    {
        // A second instance removes only this component, not its GameObject.
        if (I != null)
        {
            Destroy(this);
            return;
        }
        I = this;
        m_ShopTutorials = new ShopTutorial[]
        {
            WeaponRifleTutor,
            ClothTutor,
            WeaponShotgunTutor,
            WeaponSniperTutor
        };
    }

    public void StartWeaponRifleTutor(){ StartTutor(0); }
    public void StartClothTutor(){ StartTutor(1); }
    public void StartWeaponShotgunTutor() { StartTutor(2); }
    public void StartWeaponSniperTutor() { StartTutor(3); }


    void StartTutor(int id)
    {
        var go = Instantiate(m_ShopTutorials[id].gameObject).transform;
        go.parent = m_ShopTutorials[id].transform.parent;
        // Passing true marks the clone as a copy, so it destroys itself once its steps run out.
        go.GetComponent<ShopTutorial>().StartTutorial(true);
    }
}
