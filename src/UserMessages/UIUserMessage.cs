/*
 * An offer popup. Each OfferContainer pairs an offer type with a UIOffer view and its buttons.
 * Awake wires all the buttons to one handler. InnerSetParameters shows the container whose type
 * matches the request, hides the rest, and passes on the main text and a review flag. Releasing a
 * button hides the popup and raises ButtonStatus with the mapped TypeButton.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UserMessages
{
    public class UserOfferMessageUIParams : DefaultUserMessageUIParams
    {
        public TypeOffer Type;
        public ShowTypeOffer ShowType;
        public string MainText;
    }
  
    public class UIUserOfferMessage : UIUserMessageElement
    {
        [Serializable]
        private class OfferContainer
        {
            public TypeOffer Type;
            
            [SerializeField] private UIOffer Offer;
            [SerializeField] private UIPointerDownUpElements Buttons;

            public void Init(Action<int, bool> callbackBtns)
            {
                if (Buttons != null)
                {
                    // Removing the handler before adding it keeps it from being subscribed twice
                    // if Init runs again.
                    Buttons.Callback -= callbackBtns;
                    Buttons.Callback += callbackBtns;
                }
            }
            public void Active(bool state, String mainText, bool additional = false)
            {
                if (Offer != null)
                {
                    Offer.Active(state, mainText, additional);
                }
            }
        }

        public event Action<TypeUserMessage, TypeButton> ButtonStatus;

        [SerializeField] private OfferContainer[] Offers;

        [SerializeField] private int iCancel;
        [SerializeField] private int iAccept = 1;
        [SerializeField] private int iExit = 2;

        private void Validate()
        {
            
        }

        private void Awake()
        {
            Validate();
            LocalInit();
        }

        private void LocalInit()
        {
            // A single delegate instance is shared by all containers.
            Action<int, bool> action = OnClickButtonsExtraHelp; 
            for (int i = 0; i < Offers.Length; ++i)
            {
                Offers[i].Init(action);
            }
        }

        private void OnClickButtonsExtraHelp(int id, bool state)
        {
            // Only calls with state false are handled. Ids are tested as accept, then cancel, then
            // exit, and an unmatched id becomes Error.
            if (state) {return;}
            
            Active(false);

            if (ButtonStatus != null)
            {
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
            var p = prms as UserOfferMessageUIParams;
            if (p == null)
            {
                return false;
            }

            bool exist = false;
            bool su = false;
            for (int i = 0; i < Offers.Length; ++i)
            {
                var offer = Offers[i];
                
                // exist is recomputed for each container. Every container gets Active called, true
                // for the matching type and false for the others. If several containers share the
                // type, all of them show.
                exist = offer.Type == p.Type;
                if (exist)
                {
                    // su records any match. With no match, the method returns false and the
                    // element itself is never activated.
                    su = true;
                    
                    Active(true);   
                }

                // additional is true only for the Review show type.
                offer.Active(exist, p.MainText, p.ShowType == ShowTypeOffer.Review);
            }

            return su;
        }
    }
}
