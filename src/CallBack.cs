/// <summary>
/// Listener signatures that EventDispatcher takes: no return value, 0 to 3 arguments.
/// </summary>
public delegate void CallBack();
public delegate void CallBack<T>(T arg1);
public delegate void CallBack<T, U>(T arg1, U arg2);
public delegate void CallBack<T, U, V>(T arg1, U arg2, V arg3);
