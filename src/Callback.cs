/// <summary>
/// Parameterless void callback, usable for any no-argument method or lambda.
/// </summary>
public delegate void Callback();
