using System;

/// <summary>
/// Typed publish/subscribe: Dispatch passes the message to every handler subscribed for T.
/// </summary>
public class MessageInterface<T>
{
    public static event Action<T> msgHandler;

    public static void Dispatch(T msg)
    {
        msgHandler?.Invoke(msg);
    }
}
