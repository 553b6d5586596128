/*
 * Animates a banner panel through a state machine run in Update. StartPanel slides CenterRect
 * down, then the two edge rects spread apart to widen it and reveal the message text. For
 * non-mission panels, after five seconds it squeezes shut and slides back up to WAIT; mission
 * panels stop once widened. dY and dx track the remaining vertical travel and the current
 * half-width, so each phase ends when they reach zero or length.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class InformationPanel : MonoBehaviour 
{
	[Header("Objects:")]
	public RectTransform RightEdgeRect;
	public RectTransform LeftEdgeRect;
	public RectTransform CenterRect;
	public RectTransform AchievmentMessageRect;
    public RectTransform ParentPanelRect;

	private Text AchievmentMessageText;

	private float dx;
	private float delta;
	private float lenX;
	private float dY;
	private float sizeDeltaY;
	private float startWayY;

	[Header("Handle:")]
	public bool isMissionPanel;
	public bool hasMission;
	public float wayY = 160f;

	PanelState state = PanelState.WAIT;
	float speed = 200f;
	float timer = 10f;
	float length = 150f;
	
    private Vector3 leftStartPosition;
    private Vector3 rightStartPosition;
    private Vector3 messageStartPosition;

	private const float MAX_SCREEN_WIDTH = 1280f;

	private void Awake()
	{
		AchievmentMessageText = AchievmentMessageRect.GetComponent<Text>();
		AchievmentMessageText.enabled = false;

		sizeDeltaY = CenterRect.sizeDelta.y;
		lenX = RightEdgeRect.sizeDelta.x;

        leftStartPosition = LeftEdgeRect.localPosition;
        rightStartPosition = RightEdgeRect.localPosition;
        messageStartPosition = AchievmentMessageRect.localPosition;

		// Integer division by screen width: a 1920-pixel screen gives 320 as the widening target.
		length = Screen.width / 6;

		// Vertical travel scales with screen width against 1280, so wayY 160 becomes 240 on a
		// 1920-wide screen.
		startWayY = wayY * (Screen.width / MAX_SCREEN_WIDTH);
	}

	void Start () 
	{
		if(hasMission) 
		{
			StartPanel();
		}
    }
        		
	void Update ()
	{
		if(hasMission) 
		{
			// StartPanel only acts in WAIT, so this call is ignored if Start has already begun the
			// panel; clearing the flag makes it fire once.
			StartPanel();
			hasMission = false;
		}

		if (state != PanelState.WAIT)
		{
			switch (state)
			{
				case PanelState.MOVE_APPEREANCE:
					delta = -1 * speed * Time.deltaTime;

					// Clamping to the remaining dY makes the last step land exactly on the travel
					// distance.
					if(Mathf.Abs(delta) > dY)
					{
						delta = -dY;
					}

					dY += delta;
					CenterRect.Translate(0, delta, 0);
                    
                    if (dY <= 0) state = PanelState.WIDENING;

					break;

				case PanelState.SQUEEZE:
					delta = speed * Time.deltaTime;
					ChangeSize(delta, false);
                    
                    if (dx <= 0) 
                    {
                        CenterRect.sizeDelta = Vector2.zero;
                        dY = startWayY;
                        AchievmentMessageText.enabled = false;
                        state = PanelState.MOVE_HIDING;
                    }

					break;

				case PanelState.WIDENING:
					delta = speed * Time.deltaTime;
					ChangeSize(delta, true);

                    // Widening is not clamped, so dx may pass length by up to one frame's step.
                    if (dx >= length)
                    {
						AchievmentMessageText.enabled = true;

						if(!isMissionPanel)
						{
							timer = 5;
							state = PanelState.VIEWED;
						} else {
							state = PanelState.WAIT;
						}
                    }

					break;

				case PanelState.VIEWED:
					timer -= Time.deltaTime;

                    if (timer <= 0)
                    {
						AchievmentMessageText.enabled = false;
						state = PanelState.SQUEEZE;
					}

					break;

				case PanelState.MOVE_HIDING:
					delta = 1 * speed * Time.deltaTime;

					if(delta > dY)
					{
						delta = dY;
					}

					dY -= delta;

					CenterRect.Translate(0, delta, 0);

					if(dY <= 0) state = PanelState.WAIT;
					break;

				default: 
					state = PanelState.WAIT;
					break;
			}
		}
	}

	/// <summary>
	/// Squeezing never takes dx below zero. Each edge moves dt, so the gap grows by 2dt per call,
	/// while the message shifts by dt/2 and stays at 80% of the centre width.
	/// </summary>
	private void ChangeSize(float dt, bool isWidening)
	{
		if (!isWidening && (dt > dx)) dt = dx;

		dx += (isWidening ? dt : -dt);

		RightEdgeRect.Translate((isWidening ? dt : -dt), 0, 0);
		LeftEdgeRect.Translate((isWidening ? -dt : dt), 0, 0);

		CenterRect.sizeDelta = new Vector2(RightEdgeRect.localPosition.x - LeftEdgeRect.localPosition.x - lenX, sizeDeltaY);
		AchievmentMessageRect.sizeDelta = new Vector2(CenterRect.sizeDelta.x * 0.8f, sizeDeltaY * 0.8f);

		AchievmentMessageRect.Translate((isWidening? dt : -dt) / 2, 0, 0);
	}

	public void SetPanelState(PanelState __state)
	{
		state = __state;
	}

	public void SetPanelText(string text)
	{
		AchievmentMessageText.text = text;
	}

	public void StartPanel()
	{
		if(state == PanelState.WAIT)
		{
			state = PanelState.MOVE_APPEREANCE;

			if(ParentPanelRect != null)
			{
				// The absolute vertical gap to the parent adds 80% of itself to the travel: wayY
				// 160 and a gap of 100 on a 1280-wide screen give 240.
				float vDelta = ParentPanelRect.localPosition.y - CenterRect.localPosition.y;
				if(vDelta < 0) vDelta = -vDelta;

				startWayY = (wayY + (vDelta * 0.8f)) * (Screen.width / MAX_SCREEN_WIDTH);
			}

			dY = startWayY;
		}
	}

	/// <summary>
	/// Restores the edge and message positions and jumps straight to WIDENING without moving
	/// CenterRect back.
	/// </summary>
	public void RestartPanel()
	{
        RightEdgeRect.localPosition = rightStartPosition;
		LeftEdgeRect.localPosition = leftStartPosition;
		AchievmentMessageRect.localPosition = messageStartPosition;
		state = PanelState.WIDENING;
        
        dx = 0;
    }
}
