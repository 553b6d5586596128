/*
 * A dialog popup. InnerSetParameters takes UserMessageUIParams and chooses between paired widgets:
 * a "with image" variant and an "Only" variant for the main, cancel and accept parts. It fills the
 * chosen widgets and then shows the dialog. Releasing a button hides the dialog, maps the button
 * id to a TypeButton and raises ButtonStatus with this message's type. A slide hides the dialog
 * without raising ButtonStatus.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UserMessages
{
    public class UIUserDialogMessage : UIUserMessageElement
    {
        public event Action<TypeUserMessage, TypeButton> ButtonStatus;

        /// <summary>
        /// These are button ids as reported by Buttons, with defaults 0, 1 and 2. They are tested
        /// as accept, then cancel, then exit, so if two ids share a value the earlier test wins.
        /// </summary>
        [SerializeField] private int iCancel;
        [SerializeField] private int iAccept = 1;
        [SerializeField] private int iExit = 2;

        [SerializeField] private Text MainMessage;
        [SerializeField] private Text MainMesageOnly;
        [SerializeField] private Image MainImage;
        [SerializeField] private Image MainImageOnly;

        [SerializeField] private Text CancelMessage;
        [SerializeField] private Text CancelMessageOnly;
        [SerializeField] private Image CancelImage;
        
        [SerializeField] private Text AcceptMesssage;
        [SerializeField] private Text AcceptMesssageOnly;
        [SerializeField] private Image AcceptImage;
        
        [SerializeField] private UIPointerDownUpElements Buttons;

        [SerializeField] private Sprite Cancel;
        [SerializeField] private Sprite Accept;
        [SerializeField] private Sprite Default;

        [SerializeField] private Color Green;
        [SerializeField] private Color Gray;
        [SerializeField] private UISlideEvent SlideEvent;
        
        [SerializeField] private GameObject ADS;

        private void Validate()
        {
            
        }

        private void Awake()
        {
            if (Buttons)
            {
                Buttons.Callback += OnClickButtonsExtraHelp;   
            }

            Validate();

            if (SlideEvent)
            {
                SlideEvent.Slide += OnSlide;
            }
        }

        /// <summary>
        /// Sliding hides the dialog without raising ButtonStatus.
        /// </summary>
        private void OnSlide()
        {
            Active(false);
        }
        
        private void OnClickButtonsExtraHelp(int id, bool state)
        {
            // Only calls with state false continue; a true state returns at once.
            if (state) {return;}
            
            // The dialog hides before listeners are told, and it hides even when nobody is
            // subscribed.
            Active(false);

            if (ButtonStatus != null)
            {
                // An id that matches none of the three ids is reported as Error.
                var type = TypeButton.Error;
                if (id == iAccept)
                {
                    type = TypeButton.Accept;
                }
                else if (id == iCancel)
                {
                    type = TypeButton.Cancel;
                }
                else if (id == iExit)
                {
                    type = TypeButton.Exit;
                }
                
                ButtonStatus(TypeMessage, type);
            }
        }

        protected override bool InnerSetParameters(DefaultUserMessageUIParams prms)
        {
            // Only the UserMessageUIParams subtype is handled. Any other params return false and
            // leave every widget unchanged.
            var p = prms as UserMessageUIParams;
            if (p == null)
            {
                return false;
            }

            if (ADS != null)
            {
                // The ADS object shows only when accept is enabled and IsADS is set.
                ADS.SetActive(p.isAccept && p.IsADS);
            }
            
            bool mainIs = p.mainSprite != null;
            bool acceptIs = p.isAccept;
            bool cancelSpr = p.cancelSprite != null;
            bool acceptSpr = p.acceptSprite != null;
            
            bool acceptHasText = !String.IsNullOrEmpty(p.accept);
            bool mainHasText = !String.IsNullOrEmpty(p.main);
            
            // The main sprite goes to the image-only slot when there is no main text and that slot
            // exists; otherwise it goes to MainImage. Example: sprite set and main empty means
            // MainImageOnly shows and MainImage is hidden.
            bool mainOnlyImage = !mainHasText && MainImageOnly && mainIs;

            if (MainMessage)
            {
                // MainMessage is used when a main sprite exists or IgnoreMainOnly forces it.
                // MainMesageOnly covers exactly the opposite case. Example: no sprite and
                // IgnoreMainOnly false means only MainMesageOnly shows.
                if (mainIs || p.IgnoreMainOnly)
                {
                    MainMessage.text = p.main;
                }

                MainMessage.enabled = mainIs || p.IgnoreMainOnly;
            }

            if (MainMesageOnly)
            {
                if (!mainIs && !p.IgnoreMainOnly)
                {
                    MainMesageOnly.text = p.main;
                }
                
                MainMesageOnly.enabled = !mainIs && !p.IgnoreMainOnly;
            }

            if (MainImageOnly)
            {
                MainImageOnly.enabled = mainOnlyImage;

                if (mainOnlyImage)
                {
                    MainImageOnly.sprite = p.mainSprite;
                }
            }
            
            if (MainImage)
            {
                MainImage.enabled = mainIs && !mainOnlyImage;

                if (mainIs && !mainOnlyImage)
                {
                    MainImage.sprite = p.mainSprite;
                }
            }
            
            if (CancelImage)
            {
                // Cancel uses the same pairing, keyed on cancelSprite. With a sprite, the image
                // and CancelMessage show; without one, only CancelMessageOnly shows. So the cancel
                // text always appears in one of them.
                CancelImage.enabled = p.cancelSprite != null;
                
                CancelImage.sprite = p.cancelSprite;
            }
            
            if (CancelMessage)
            {
                CancelMessage.enabled = cancelSpr;

                if (cancelSpr)
                {
                    CancelMessage.text = p.cancel;   
                }
            }

            if (CancelMessageOnly)
            {
                CancelMessageOnly.enabled = !cancelSpr;
                
                if (!cancelSpr)
                {
                    CancelMessageOnly.text = p.cancel;   
                }
            }
                    
            if (AcceptMesssage)
            {
                // Accept widgets show only when isAccept is set. The accept sprite then decides
                // between the image-plus-text pair and the text-only label.
                AcceptMesssage.enabled = acceptIs && acceptSpr;

                if (acceptIs && acceptSpr)
                {
                    AcceptMesssage.text = p.accept;
                }
            }

            if (AcceptMesssageOnly)
            {
                AcceptMesssageOnly.enabled = acceptIs && !acceptSpr;
                
                if (acceptIs && !acceptSpr)
                {
                    AcceptMesssageOnly.text = p.accept;
                }
            }
            
            if (AcceptImage)
            {
                AcceptImage.enabled = acceptSpr && acceptIs;

                if (acceptSpr && acceptIs)
                {
                    AcceptImage.sprite = p.acceptSprite;   
                }
            }
            
            if (Buttons)
            {
                // Passes isAccept to Buttons for the accept id.
                Buttons.ShowVisual(iAccept, acceptIs);
            }

            // The dialog is shown only after every widget has been set.
            Active(true);

            return true;
        }
    }
}
