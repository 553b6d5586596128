/*
 * Updates the in-game weapon buttons. SetSprite puts the category sprite for elem on button id,
 * and Set also shows or hides the ammo label, writing its text only when it is shown.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIPanelChooseWeaponInGame : MonoBehaviour
{
    public readonly int Left = 0,
                 Right = 1,
                 Center = 2;
    public UIPointerDownUpElements ButtonsChooseWeapon;
    public Text LabelCountAmmoInGame;
    public void SetSprite(int id, int elem)
    {
        ButtonsChooseWeapon.SetVisualImageSprite(id, MonoSingleton<SpriteData>.I.GetCategoryWeaponSprite(elem));
    }
    public void Set(int id, int elem, bool isLabel, string str)
    {
        SetSprite(id, elem);
        LabelCountAmmoInGame.enabled = isLabel;
        if (isLabel)
            LabelCountAmmoInGame.text = str;
    }

}
