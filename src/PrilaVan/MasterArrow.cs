/*
 * Pairs an arrow RectTransform with the first Text among its children, including inactive ones,
 * and blanks that text.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace PrilaVan
{
    public class MasterArrow
    {
        public RectTransform Obj;
        public Text Text;

        public MasterArrow(RectTransform rect)
        {
            Obj = rect;
            Text = rect.GetComponentInChildren<Text>(true);
            Text.text = string.Empty;
        }
    }
}
