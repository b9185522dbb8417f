/*
 * Defines two Exception subclasses that only pass a message to the base constructor.
 */
using System;

public class BroadcastException : Exception
{
    public BroadcastException(string msg) : base(msg)
    {
    }
}

public class ListenerException : Exception
{
    public ListenerException(string msg) : base(msg)
    {
    }
}
