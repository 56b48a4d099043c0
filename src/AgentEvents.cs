/// <summary>
/// Listener callback that takes any number of untyped arguments as one object array.
/// </summary>
public delegate void AgentEventListenerDelegate(params object[] param);
