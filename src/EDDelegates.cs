/// <summary>
/// Callback types that return nothing and take no argument, an int, or one or two typed arguments.
/// </summary>
public delegate void ED_Void();
public delegate void ED_Void_I(int i);
public delegate void ED_1Param<T>(T t);
public delegate void ED_2Param<T1, T2>(T1 t1, T2 t2);
