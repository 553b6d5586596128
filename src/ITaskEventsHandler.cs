/// <summary>
/// Handles task start, fail, cancel, complete and error, each with TaskParams.
/// </summary>
public interface ITaskEventsHandler
{
	void OnStart(TaskParams prms);
	void OnFail(TaskParams prms);
	void OnCancel(TaskParams prms);
	void OnComplete(TaskParams prms);
	void OnError(TaskParams prms);
}
