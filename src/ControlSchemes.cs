/*
 * Shows either the two touch buttons or the touch stick, following the stored control setting,
 * through a scene singleton.
 */
using UnityEngine;
using InControl;

public class ControlSchemes : MonoBehaviour
{
	private static ControlSchemes instance;
	public TouchButtonControl Left;
	public TouchButtonControl Right;
	public TouchStickControl Stick;
	
	void Awake()
	{
		instance = this;
		Changed();
	}
	
	public static void Changed()
	{
		if (instance != null) {
			// A value of 0 selects buttons, and any other value selects the stick.
			bool buttons = Global.Storage.Controls == 0;
			instance.Stick.gameObject.SetActive(!buttons);
			instance.Left.gameObject.SetActive(buttons);
			instance.Right.gameObject.SetActive(buttons);
		}
	}
}
