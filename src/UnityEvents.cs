/*
 * Serializable concrete UnityEvent types that carry a string or an int argument.
 */
using UnityEngine.Events;

[System.Serializable]
public class UnityStringEvent : UnityEvent<string>
{
}

[System.Serializable]
public class UnityIntEvent : UnityEvent<int>
{
}
