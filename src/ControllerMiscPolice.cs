/*
 * Accumulates crime points into a wanted star level and notifies listeners through one reused
 * event args object. Points added during a frame are buffered and applied in batches each
 * TransactTimer period, and Change is raised only when the rating actually moved. While stars are
 * above zero and the target is missed, m_CurrentTimer grows after the m_WaitAfterMissTarget delay
 * until it passes the per-star limit, and then the stars drop to zero. Listeners must read args
 * inside their Change handler, because InnerChange resets it straight after raising the event.
 */
using System;
using UnityEngine;

public class ControllerMiscPolice : MonoSingleton<ControllerMiscPolice>
{
    /// <summary>
    /// The empty initial handler lets Change be raised without a null check.
    /// </summary>
    public event EventHandler<PoliceMiscEventArgs> Change = (a, b) => { };
    private PoliceMiscEventArgs args = new PoliceMiscEventArgs();

    private static readonly int[] RatingLevels = new int[] { 0, 10, 20, 100, 500, 1000 };

    private PoliceCrimeRating m_Rating = new PoliceCrimeRating(RatingLevels);

    private bool m_IsTakeRating = true;

    public PoliceCrimeRating CrimeRating
    {
        get { return m_Rating; }
    }

    /// <summary>
    /// -1000 marks an empty buffer; TransactionRating treats it as 0 and restores it after each
    /// batch.
    /// </summary>
    private int TransactRating = -1000;

    [SerializeField]
    private int m_SpeedPoliceStar = 1;

    private MasterTimer m_WaitAfterMissTarget = new MasterTimer(5f, 5f, 1f);

    [SerializeField]
    private float[] m_TimersFindTargetAfterMissTarget;
    private float m_CurrentTimer;

    private bool m_MissTarget;

    private MasterTimer TransactTimer = new MasterTimer(0.3f, 0.3f, 1f);

    // Слушатели, которым контроллер отдаёт себя как Misc
    [SerializeField]
    private EventsHandlerPolice m_EventsHandler;
    [SerializeField]
    private SoundPolice m_Sound;
    [SerializeField]
    private ControllerUIPolice m_UI;

    /// <summary>
    /// ControllerUIPolice subscribes to Misc when it is set.
    /// </summary>
    protected override void OnAwake()
    {
        if (m_UI != null)
            m_UI.Misc = this;
        if (m_Sound != null)
            m_Sound.Misc = this;
    }

    /// <summary>
    /// The events handler subscribes to the player's vehicle control, which is ready only after the
    /// player's Awake.
    /// </summary>
    private void Start()
    {
        if (m_EventsHandler != null)
            m_EventsHandler.Misc = this;
    }

    private MyFuncBool m_GlobalMissTarget = new MyFuncBool(10);
    public event System.Func<bool> GlobalMissTarget
    {
        add { m_GlobalMissTarget += value; }
        remove { m_GlobalMissTarget -= value; }
    }

    public bool IsMissTarget
    {
        get
        {
            // The getter reads only the registered callbacks through CheckAnd and never the stored
            // m_MissTarget flag.
            return m_GlobalMissTarget.CheckAnd();
        }
        set
        {
            // Setting false cannot clear the flag while the callbacks still report a miss.
            value = value || m_GlobalMissTarget.CheckAnd();
            if (m_MissTarget != value)
            {
                m_MissTarget = value;
                args.SetMissTarget(value);
                InnerChange();
            }
        }
    }

    public int Stars
    {
        get
        {
            return m_Rating.Level;
        }
        set
        {
            if (m_Rating.Level == value)
                return;
            int pl = m_Rating.Level;
            m_Rating.Level = value;
            OnChangeStars(pl, m_Rating.Level);
        }
    }

    public int MinStar
    {
        get
        {
            return m_Rating.CrimeLevel.MinStar;
        }
        set
        {
            int pl = m_Rating.Level;
            m_Rating.CrimeLevel.MinStar = value;
            // Level is written back to itself so PoliceCrimeRating's setter runs again after the
            // bound changes; the values before and after decide whether a level change is
            // reported.
            m_Rating.Level = m_Rating.Level;
            OnChangeStars(pl, m_Rating.Level);
        }
    }

    public int MaxStar
    {
        get
        {
            return m_Rating.CrimeLevel.MaxStar;
        }
        set
        {
            int pl = m_Rating.Level;
            m_Rating.CrimeLevel.MaxStar = value;
            m_Rating.Level = m_Rating.Level;
            OnChangeStars(pl, m_Rating.Level);
        }
    }

    private void OnChangeStars(int prevLVL, int curLVL)
    {
        if (prevLVL != curLVL)
            args.SetCrimeLevel(m_Rating.Level);
        // Dropping to zero stars ends the miss state directly, so both changes go out in the
        // single InnerChange below.
        if(curLVL == 0 && m_MissTarget)
        {
            m_MissTarget = false;
            args.SetMissTarget(false);
        }
        InnerChange();
    }

    public bool IsTakeRating
    {
        get
        {
            return m_IsTakeRating;
        }
        set
        {
            m_IsTakeRating = value;
        }
    }

    private void TransactionRating()
    {
        // Example: AddCrimeRating(5) and AddCrimeRating(3) within one TransactTimer period arrive
        // here as a rate of 8 in a single ImprovedAddRating call.
        int rate = TransactRating == -1000 ? 0 : TransactRating;
        int prev = m_Rating.CurrentRating;
        int cur = m_Rating.ImprovedAddRating(rate);
        if (prev != cur)
        {
            args.SetCrimeRating(cur, m_Rating.NextRatingLevel());
            args.SetCrimeLevel(m_Rating.Level);
            InnerChange();
        }
        TransactRating = -1000;
    }

    public void AddCrimeRating(int rating)
    {
        // Points that arrive while IsTakeRating is false are dropped, not deferred.
        if (!m_IsTakeRating || rating == 0)
            return;
        if (TransactRating == -1000)
            TransactRating = 0;
        TransactRating += rating;
    }

    private void InnerChange()
    {
        Change(this, args);
        args.Reset();
    }

    public void OnStarRating(object sender, RatingEventArgs e)
    {
        AddCrimeRating(e.Rating);
    }

    void Update()
    {
        if (TransactTimer.Tick())
            TransactionRating();
        int star = m_Rating.Level;
        // Setting false takes the callbacks' miss, so the flag (and the flashing stars) follows
        // the police at any star level; with no stars it can stay true if they report a miss.
        IsMissTarget = false;
        if (star > 0)
        {
            if (IsMissTarget)
            {
                if(m_WaitAfterMissTarget.Tick())
                {
                    // The limits are indexed by the current star count, so the array needs more
                    // entries than the highest reachable level.
                    if(m_CurrentTimer > m_TimersFindTargetAfterMissTarget[star])
                    {
                        Stars = 0;
                        // Refilling the wait timer makes a later miss wait the full delay again
                        // before counting.
                        m_WaitAfterMissTarget.SetTimerToMax();
                    }
                    else
                        m_CurrentTimer += TimeManager.TimeDeltaTime;
                }
            }
            else
            {
                m_CurrentTimer = 0f;
                m_WaitAfterMissTarget.SetTimerToMax();
            }
        }
        else
        {
            m_CurrentTimer = 0f;
            m_WaitAfterMissTarget.SetTimerToMax();
        }
    }  
 }
