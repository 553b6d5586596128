/*
 * Declares a UI component holding only the constant CATEGORIES_VISIBLE, set to five.
 */
using UnityEngine;
using UnityEngine.UI;

public class WrapperUI : MonoBehaviour
{
    const int CATEGORIES_VISIBLE = 5;
}
