/// <summary>
/// Event delegate whose only argument is the sender of type T.
/// </summary>
public delegate void TemplateEventHandler<T>(T sender);
