/*
 * Only exposes a pause menu GameObject field for the inspector, with no behavior.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PauseMenu : MonoBehaviour
{
	public GameObject Menu;
}
