using UnityEngine.Events;

/// <summary>
/// Non-generic event types, because Unity serializes only concrete event classes.
/// </summary>
public class UnityStringEvent : UnityEvent<string>
{
}

public class UnityIntEvent : UnityEvent<int>
{
}
