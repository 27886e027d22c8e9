using UnityEngine;

/// <summary>
/// The object that MainMenu places at random on its parent.
/// </summary>
public class Test : MonoBehaviour
{
}
