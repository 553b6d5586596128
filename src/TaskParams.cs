/// <summary>
/// Параметры события задания для ITaskEventsHandler (аналитика, реклама)
/// </summary>
public struct TaskParams
{
	public TaskDefStates State;
	public string Name;

	private static readonly string[] m_StateStrings = System.Enum.GetNames(typeof(TaskDefStates));

	public static string GetStateString(TaskDefStates state)
	{
		int index = (int)state;
		if (index >= 0 && index < m_StateStrings.Length)
			return m_StateStrings[index];
		return state.ToString();
	}
}
