using UnityEngine;

/// <summary>
/// Marks the button that MenuTransitions selects when the menu holding it opens.
/// </summary>
public class FirstButton : MonoBehaviour
{
}
