/*
 * Handles player death: time slows, a damage overlay appears, and after m_TimeToWaitEndDeath a
 * timer runs NextActionAfterDeath. That method restores the time scale and, by m_TypeRespawn,
 * shows a dialog, accepts or cancels. Accepting plays an ad; a finished ad restores the player
 * where they stand, and any other result falls through to cancel. Cancel resets the player and
 * teleports them to the respawn place. Both paths clear police, traffic and pedestrians. Init runs
 * in Start, so the timer and dialog exist only from then on.
 */
using UnityEngine;
using UserMessages;

public class DefaultRespawnPlayer : DeathAndRessurection
{
    /// <summary>
    /// WithDialog asks the player, Accept and Cancel pick a path without asking, and None leaves
    /// the player in the death state.
    /// </summary>
    public enum TypeRespawn { None, WithDialog, Cancel, Accept }

    [SerializeField]
    private MonoWrapString m_Main;
    [SerializeField]
    private MonoWrapString m_Cancel;
    [SerializeField]
    private MonoWrapString m_Accept;
    [SerializeField]
    private TempLocalization m_Texts;

    private UserDialogMessageParams m_DeathParams;

    [SerializeField]
    private Transform m_PlayerRespawnPlace;

    [SerializeField]
    private GameObject m_VisualDamagePanel;
    [SerializeField]
    private float m_TimeScaleOnDeath = 0.5f;

    [SerializeField]
    private float m_TimeToWaitEndDeath = 3f;
    [SerializeField]
    private float m_TimeForBlackScreen = 1f;
    [SerializeField]
    private TypeRespawn m_TypeRespawn = TypeRespawn.WithDialog;
    [SerializeField]
    private bool m_UseBlackScreen = true;
    [SerializeField]
    private bool m_UseVisualEffect = true;

    private System.Action m_ActionAfterWaitEndDeath;
    private ITimer m_TimerModule;

    public override void OnDeath(DeathArgs args)
    {
        SetScaleTime(m_TimeScaleOnDeath);
        ActiveVisualEffect(true);
        m_TimerModule.AddTimer(m_TimeToWaitEndDeath, m_ActionAfterWaitEndDeath, true);
    }

    public override void OnRespawn()
    {
    }

    private void Init()
    {
        m_TimerModule = TimerController.I;
        m_ActionAfterWaitEndDeath = NextActionAfterDeath;
        m_DeathParams = new UserDialogMessageParams()
        {
            UIParams = new UserMessageUIParams()
            {
                PauseOnActive = false,
                main = m_Texts.Get((string)m_Main),

                cancel = m_Texts.Get((string)m_Cancel),
                accept = m_Texts.Get((string)m_Accept),

                mainSprite = null,
                acceptSprite = SpriteData.I.AdVideoWatch
            },
            OnAccept = AcceptAction,
            OnCancel = CancelAction
        };
    }

    /// <summary>
    /// Runs behind the black screen. Turning the player object off and on re-runs its disable and
    /// enable handling. The final call passes state false, which hides the black screen.
    /// </summary>
    private void OnAcceptAction()
    {
        SetDefaultState();
        Player.Info.gameObject.SetActive(false);
        Player.Info.gameObject.SetActive(true);

        ActiveBlackScreen(m_TimeForBlackScreen, null, false);
    }
    private void SetOnRespawn()
    {
        if (m_PlayerRespawnPlace != null)
        {
            PlayerHelper.Teleport(m_PlayerRespawnPlace, true, true);
        }
    }

    /// <summary>
    /// Same reset as accept, but it also applies the penalty and moves the player to the respawn
    /// place.
    /// </summary>
    private void OnCancelAction()
    {
        SetPenalty();
        SetDefaultState();
        SetOnRespawn();

        ActiveBlackScreen(m_TimeForBlackScreen, null, false);
    }

    /// <summary>
    /// Restores the character, removes the damage overlay and normal time, then despawns wrecks,
    /// police, traffic and pedestrians. Walkers and the newer traffic are respawned instantly, and
    /// only when their singletons exist.
    /// </summary>
    public void SetDefaultState()
    {
        DefaultRespawn();

        ActiveVisualEffect(false);
        SetScaleTime(1f);
        
        WreckedVehiclesController.Static_Clear();

        PrilaVan.FMPoliceController.AllDespawn();

        PrilaVan.FMPoliceTraffic.FULLDespawnAll();

        //рестарт пешиков.
        if (MonoSingleton<WalkerMetaController>.Can)
        {
            MonoSingleton<WalkerMetaController>.I.DespawnAll();
            MonoSingleton<WalkerMetaController>.I.SetInstantSpawn();
        }

        //рестарт нового трафика
        if (MonoSingleton<TSTrafficSpawner>.Can)
        {
            MonoSingleton<TSTrafficSpawner>.I.DespawnAll(true);
            MonoSingleton<TSTrafficSpawner>.I.SetInstantSpawn();
        }
    }

    private void AcceptAction()
    {
        // Any ad result other than Finish goes to CancelAction, so a skipped or failed ad sends
        // the player down the restart path.
        AdGenerator.Static_ShowAnyAD(true, 2, (arg) =>
        {
            if (arg == AdStateResult.Finish)
            {
                ActiveBlackScreen(m_TimeForBlackScreen, OnAcceptAction);
            }
            else
            {
                CancelAction();
            }
        });
    }

    private void CancelAction()
    {
        ActiveBlackScreen(m_TimeForBlackScreen, OnCancelAction);
    }

    private void SetPenalty()
    {

    }
    private void DefaultRespawn()
    {
        CharacterSetDefault();
    }

    private void NextActionAfterDeath()
    {
        SetScaleTime(1f);

        switch (m_TypeRespawn)
        {
            case TypeRespawn.WithDialog:
                ActiveDialogPanel();
                break;
            case TypeRespawn.Accept:
                AcceptAction();
                break;
            case TypeRespawn.Cancel:
                CancelAction();
                break;
            case TypeRespawn.None:
                break;
        }
    }

    /// <summary>
    /// With the black screen disabled, act runs at once. The hide calls pass a null act, so with it
    /// disabled they do nothing.
    /// </summary>
    private void ActiveBlackScreen(float time, System.Action act = null, bool state = true)
    {
        if (m_UseBlackScreen)
        {
            BlackScreenActive(time, act, state);
        }
        else if (act != null)
        {
            act();
        }
    }

    private void ActiveVisualEffect(bool state)
    {
        if (m_UseVisualEffect)
        {
            ActiveVisualDamagePanel(state);
        }
    }

    private void ActiveVisualDamagePanel(bool state)
    {
        if (m_VisualDamagePanel)
        {
            m_VisualDamagePanel.SetActive(state);
        }
    }

    private void SetScaleTime(float value)
    {
        TimeManager.SetScaleTime(value);
    }

    private void ActiveDialogPanel()
    {
        // Re-evaluated on every death, so the accept button reflects whether an ad can be shown
        // right now.
        m_DeathParams.UIParams.isAccept = IsAccept;
        ManagerUserMessages.Static_SetMessage(m_DeathParams);
    }

    private void BlackScreenActive(float time, System.Action act = null, bool state = true)
    {
        // True fades the screen in and runs act when done; false fades it out.
        if (state)
        {
            BlackScreen.StaticShow(time, act);
        }
        else
        {
            BlackScreen.StaticHide(time, null, true);
        }
    }

    private void CharacterSetDefault()
    {
        Player.Info.Character.SetDefault(true);
    }

    private bool IsAccept
    {
        get { return AdGenerator.Static_CanShowAnyAD(true); }
    }


    private void Start()
    {
        Init();
    }
}
