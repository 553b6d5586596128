/// <summary>
/// What ControllerFocusApplication.ChangeFocus reports: the application got its focus back, or lost it.
/// </summary>
public enum FocusState
{
    Focus,
    UnFocus
}
