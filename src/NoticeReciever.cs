/// <summary>
/// Notice callback that takes any number of untyped arguments.
/// </summary>
public delegate void NoticeReciever(params object[] param);
