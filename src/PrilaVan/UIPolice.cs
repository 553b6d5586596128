/*
 * Thin view over the police HUD, where each setter forwards its values to one widget. SetBusted
 * reads the slider back after Set, so the slider's visibility follows the value it actually holds.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PrilaVan
{
    public class UIPolice : MonoBehaviour
    {
        public UISpritesDraw Stars;
        public UISlider Busted;   // виден тоьлко при busted > 0
        public UISlider StarInc;
        public Text BustedMessage;
        
        public void SetBustedMessage(bool state) {
            BustedMessage.gameObject.SetActive( state );
        }
        public void SetIncForStar( float value, float max ) {
            StarInc.Set( value, max );
        }
        public void SetBusted( float value, float max ) {
            Busted.Set( value, max );
            Busted.Active( Busted.Slider.value > 0 );
        }
        public void SetStars( int count ) {
            Stars.Set( count );
        }
    }
}
