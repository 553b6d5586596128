/// <summary>
/// Event delegate taking an object sender and a typed argument.
/// </summary>
public delegate void MyEventHandler<T>(object sender, T args);
