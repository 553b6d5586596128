using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Показ реплик диалогов (субтитров) одна за другой: большая панель (isMacro) или маленькая строка.
/// Время реплик в макро-диалогах идёт без учёта Time.timeScale. DeepPaused останавливает показ
/// (потеря фокуса, реклама).
/// </summary>
public class DialogViewer : MonoSingleton<DialogViewer>
{
	[Serializable]
	public class RecordDialog
	{
		public string text;
		public float time;

		public RecordDialog(string text, float time)
		{
			this.text = text;
			this.time = time;
		}
	}

	[SerializeField]
	private UIPanelMacroDialog m_MacroDialog;
	[SerializeField]
	private UIPanelMiniDialog m_MiniDialog;

	private readonly Queue<RecordDialog> m_Records = new Queue<RecordDialog>(10);
	private RecordDialog m_Current;
	private float m_Timer;
	private bool m_IsMacro;

	/// <summary>
	/// Глубокая пауза: реплика не сменяется
	/// </summary>
	public bool DeepPaused { get; set; }

	/// <summary>
	/// Сейчас показывается реплика
	/// </summary>
	public bool IsDialogShow
	{
		get { return m_Current != null; }
	}

	protected override void OnAwake()
	{
		if (m_MacroDialog != null && m_MacroDialog.SkipButton != null)
		{
			m_MacroDialog.SkipButton.Callback += OnSkip;
		}
	}

	protected override void Destroy()
	{
		if (m_MacroDialog != null && m_MacroDialog.SkipButton != null)
		{
			m_MacroDialog.SkipButton.Callback -= OnSkip;
		}
	}

	/// <summary>
	/// Показать реплики texts, каждую times[i] секунд
	/// </summary>
	public void ManualShow(string[] texts, float[] times, bool isMacro)
	{
		Hide();
		if (texts == null)
			return;

		m_IsMacro = isMacro;
		for (int i = 0; i < texts.Length; i++)
		{
			m_Records.Enqueue(new RecordDialog(texts[i], times != null && i < times.Length ? times[i] : 0f));
		}
		Next();
	}

	/// <summary>
	/// Показать сообщения msgs, каждое time секунд
	/// </summary>
	public void ManualShow(string[] msgs, bool isMacro, float time)
	{
		if (msgs == null)
			return;

		float[] times = new float[msgs.Length];
		for (int i = 0; i < times.Length; i++)
		{
			times[i] = time;
		}
		ManualShow(msgs, times, isMacro);
	}

	/// <summary>
	/// Показать одно сообщение msg на time секунд
	/// </summary>
	public void ManualShow(string msg, bool isMacro, float time)
	{
		ManualShow(new string[] { msg }, isMacro, time);
	}

	public void Hide()
	{
		m_Records.Clear();
		m_Current = null;

		if (m_MacroDialog != null)
			m_MacroDialog.Active(false);
		if (m_MiniDialog != null)
			m_MiniDialog.Active(false);
	}

	private void Next()
	{
		if (m_Records.Count == 0)
		{
			Hide();
			return;
		}

		m_Current = m_Records.Dequeue();
		m_Timer = m_Current.time;

		if (m_IsMacro)
		{
			if (m_MiniDialog != null)
				m_MiniDialog.Active(false);
			if (m_MacroDialog != null)
				m_MacroDialog.Set(m_Current.text);
		}
		else
		{
			if (m_MacroDialog != null)
				m_MacroDialog.Active(false);
			if (m_MiniDialog != null)
				m_MiniDialog.Set(m_Current.text);
		}
	}

	private void OnSkip(int id, bool down)
	{
		if (down && m_IsMacro && m_Current != null)
		{
			Next();
		}
	}

	private void Update()
	{
		if (m_Current == null || DeepPaused)
			return;

		m_Timer -= m_IsMacro ? Time.unscaledDeltaTime : Time.deltaTime;
		if (m_Timer <= 0f)
		{
			Next();
		}
	}
}
