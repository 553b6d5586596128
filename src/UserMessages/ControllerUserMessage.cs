/*
 * Defines the parameter types for user messages and a controller for death and mission-fail
 * dialogs. Each concrete params class fixes its message kind in its constructor and picks the UI
 * parameter type it carries through the generic base. UIUserMessageElement copies the pause flag
 * before handing the parameters to its subclass. ControllerUserDialogMessage builds its two
 * dialogs once in Start and shows them after hiding every other message.
 */
using UnityEngine;

namespace UserMessages
{
    /// <summary>
    /// Ties the UI parameter type to the params class; GetUIParams returns it as the base type, so
    /// consumers can read PauseOnActive without knowing T.
    /// </summary>
    public class UserMessageParams<T> : DefaultUserMessageParams where T : DefaultUserMessageUIParams
    {
        public T UIParams;

        public override DefaultUserMessageUIParams GetUIParams()
        {
            return UIParams;
        }
    }

    public abstract class UIUserMessageElement : IPanelElementUI
    {
        [SerializeField]
        private TypeUserMessage m_TypeMessage;

        protected abstract bool InnerSetParameters(DefaultUserMessageUIParams prmts);

        public TypeUserMessage TypeMessage { get { return m_TypeMessage; } }

        /// <summary>
        /// The pause flag is copied before the subclass runs, so it is set even when
        /// InnerSetParameters returns false.
        /// </summary>
        public bool SetParameters(DefaultUserMessageUIParams prmts)
        {
            PauseOnActive = prmts.PauseOnActive;
            return InnerSetParameters(prmts);
        }
    }

    public class DefaultUserMessageUIParams
    {
        /// <summary>
        /// Defaults to true, so messages pause the game unless a caller clears it, as the death
        /// dialog in DefaultRespawnPlayer does.
        /// </summary>
        public bool PauseOnActive = true;
    }

    public class UserMessageUIParams : DefaultUserMessageUIParams
    {
        public bool IgnoreMainOnly;
        public bool IsADS;
        public string main;

        public string cancel;
        public string accept;

        public Sprite mainSprite;
        public Sprite cancelSprite;
        public Sprite acceptSprite;

        /// <summary>
        /// In the shown callers, this is set from ad availability just before the dialog is
        /// displayed.
        /// </summary>
        public bool isAccept;

        public TypeSpriteButton TypeCancel;
    }

    public abstract class DefaultUserMessageParams
    {
        /// <summary>
        /// Set only by the subclass constructors below.
        /// </summary>
        protected TypeUserMessage m_Type;
        public TypeUserMessage TypeMessage { get { return m_Type; } }

        public System.Action OnAccept;
        public System.Action OnCancel;

        public abstract DefaultUserMessageUIParams GetUIParams();
    }    

    public class UserDialogMessageParams : UserMessageParams<UserMessageUIParams>
    {
        public UserDialogMessageParams()
        {
            m_Type = TypeUserMessage.Dialog;
        }
    }
    public class UserHintMessageControllerParams : UserMessageParams<UserMessageUIParams>
    {
        public float ShowTime;

        public UserHintMessageControllerParams()
        {
            m_Type = TypeUserMessage.Hint;
        }
    }
    public class UserOfferMessageParams : UserMessageParams<UserOfferMessageUIParams>
    {
        public UserOfferMessageParams()
        {
            m_Type = TypeUserMessage.Offer;
        }
    }
    public class UserTopDialogMessageParams : UserMessageParams<UserMessageUIParams>
    {
        public UserTopDialogMessageParams()
        {
            m_Type = TypeUserMessage.TopDialog;
        }
    }

    public class ControllerUserDialogMessage : MonoBehaviour
    {
        public static ControllerUserDialogMessage I;

        public event System.Action<int> ResultButtonClick;

        private UserDialogMessageParams deathParams;
        private UserDialogMessageParams missionFailParams;

        private void Awake()
        {
            I = this;
        }

        private void Start()
        {
            InitKostili();
        }

        /// <summary>
        /// Builds both dialogs once with localized text. Their callbacks stay null until
        /// OnDeathPlayer or OnMissionFail assigns them.
        /// </summary>
        private void InitKostili()
        {
            deathParams = new UserDialogMessageParams()
            {
                UIParams = new UserMessageUIParams()
                {
                    main = StaticData.RUL ? "Ты погиб.\n Продолжить?" : "You died.\n Continue?",

                    cancel = StaticData.RUL ? "Рестарт" : "Restart",
                    accept = StaticData.RUL ? "Бесплатно" : "Free",

                    mainSprite = null,
                    IsADS = true,
                    acceptSprite = SpriteData.I.AdVideoWatch
                },
            };


            missionFailParams = new UserDialogMessageParams()
            {
                UIParams = new UserMessageUIParams()
                {
                    main = StaticData.RUL ? "Миссия провалена.\n Продолжить с контрольной точки?" : "Mission failed.\n Continue from last checkpoint?",

                    cancel = StaticData.RUL ? "Сначала" : "Try again",
                    accept = StaticData.RUL ? "C контрольной точки" : "From last checkpoint",

                    mainSprite = null,
                    IsADS = true,
                    acceptSprite = SpriteData.I.AdVideoWatch
                },
            };
        }

        /// <summary>
        /// Hides every other message first, so this dialog replaces whatever is on screen.
        /// </summary>
        private void Show(DefaultUserMessageParams prmts)
        {
            ManagerUserMessages.HideAll();
            ManagerUserMessages.Static_SetMessage(prmts);
        }

        /// <summary>
        /// Reuses the same params object, so each call overwrites the previous callbacks and the
        /// accept flag.
        /// </summary>
        public void OnDeathPlayer(System.Action onAccept, System.Action onCancel)
        {
            deathParams.UIParams.isAccept = AdGenerator.Static_CanShowAnyAD(true);
            deathParams.OnAccept = onAccept;
            deathParams.OnCancel = onCancel;

            Show(deathParams);
        }
        public void OnMissionFail(System.Action onAccept, System.Action onCancel)
        {
            missionFailParams.UIParams.isAccept = AdGenerator.Static_CanShowAnyAD(true);
            missionFailParams.OnAccept = onAccept;
            missionFailParams.OnCancel = onCancel;

            Show(missionFailParams);
        }
    }
}
