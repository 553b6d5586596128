// Событие смены активности ActivityTemplate
public delegate void ActiveEventHandler(object sender, ActiveEventArgs args);
