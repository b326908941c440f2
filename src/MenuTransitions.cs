/*
 * Switches between full-screen menus by rotating the outgoing and incoming menu together around a
 * shared pivot, keeping a breadcrumb stack for going back. SlideToMenu picks the angle, pivot and
 * axis, pre-rotates the target and starts the timer. Update then turns both menus by eased steps
 * each frame, and at the end it hides and restores the old one. Static Do wrappers reach the
 * single scene instance. Every navigation call does nothing while a transition runs, and UI input
 * stays off until it ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class MenuTransitions : MonoBehaviour
{
	/// <summary>
	/// The first entry is the home menu, shown at start and used by Clear, and entries are keyed by
	/// GameObject name, so names must be unique for Dictionary.Add.
	/// </summary>
	public GameObject[] Menus;
	Dictionary<string, GameObject> menuDict;

	/// <summary>
	/// fromTransition is the menu on screen, and toTransition is the one rotating in.
	/// </summary>
	GameObject fromTransition;
	GameObject toTransition;
	
	public enum TransitionType {
		SLIDE_LEFT,
		TURN_LEFT,
		SPIN_LEFT,
		SLIDE_RIGHT,
		TURN_RIGHT,
		SPIN_RIGHT,
		SLIDE_UP,
		TURN_UP,
		SPIN_UP,
		SLIDE_DOWN,
		TURN_DOWN,
		SPIN_DOWN,
	}
	/// <summary>
	/// Progress runs from 0 to 1, and exactly 1 means idle, which each navigation method checks
	/// before acting.
	/// </summary>
	private float transition;
	private float transSpeed;
	private float transAngle;
	private Vector3 transPivot;
	private Vector3 transAxis;

	public bool RespondToBackButton = true;
	public bool ExitOnEmptyBackButton = true;
	
	/// <summary>
	/// Holds the names to return to, and NavigateBack pops it.
	/// </summary>
	Stack<string> breadcrumbs;
	string currentMenu;
	
	public RectTransform MainCanvas;
	public Camera MainCamera;
	
	EventSystem events;
	
	static MenuTransitions instance = null;
	public static string Current {
		get {return instance.currentMenu;}
	}
	
	void Start()
	{
		instance = this;
		
		transition = 1f;
		transSpeed = 1f;
		
		menuDict = new Dictionary<string, GameObject>();
		// Starts from the home menu so the first transition has something to rotate out.
		fromTransition = Menus[0];
		foreach (GameObject menu in Menus) {
			menuDict.Add(menu.name, menu);
			menu.SetActive(false);
		}
		
		Menus[0].SetActive(true);
		
		breadcrumbs = new Stack<string>();
		currentMenu = Menus[0].name;
		
		events = EventSystem.current;
	}
	
	void Update()
	{
		if (transition < 1f) {
			// Rotating by the difference in eased progress makes the steps add up to exactly
			// transAngle, for example progress 0.25 to 0.5 gives eased values 0.125 to 0.5, a step
			// of 0.375 of the angle.
			float oldt = EaseInOut(transition, 0f, 1f, 1f);
			transition += Time.deltaTime * transSpeed;
			
			// Clamping makes the last step land exactly on eased 1.
			if (transition >= 1f) {
				transition = 1f;
			}
			
			float newt = EaseInOut(transition, 0f, 1f, 1f);
			float t = newt - oldt;
			
			fromTransition.transform.RotateAround(transPivot, transAxis, transAngle * t);
			toTransition.transform.RotateAround(transPivot, transAxis, transAngle * t);
			
			// The old menu is hidden and then turned back by the full angle so it is in its
			// resting pose the next time it is shown, while the incoming menu, pre-rotated by
			// minus the angle, now rests where it started.
			if (transition >= 1) {
				fromTransition.SetActive(false);
				fromTransition.transform.RotateAround(transPivot, transAxis, -transAngle);
				fromTransition = toTransition;
				
				// Input comes back on, and without touch support the first FirstButton under the
				// new menu, inactive ones included, gets keyboard or gamepad focus.
				events.enabled = true;
				if (!Input.touchSupported) {
					FirstButton first = toTransition.GetComponentInChildren<FirstButton>(true);
					if (first != null)
						events.SetSelectedGameObject(first.gameObject);
				}
			}
		}
		
		// Checked every frame, even during a transition, when NavigateBack does nothing.
		if (Input.GetKeyUp(KeyCode.Escape) || Input.GetButtonUp("AnyPause"))
			NavigateBack();
	}
	
	/// <summary>
	/// Changes neither breadcrumbs nor currentMenu, because NavigateForward does that before
	/// calling.
	/// </summary>
	public void SlideForward(string menu)
	{
		SlideToMenu(menu, TransitionType.SLIDE_LEFT, 0.5f);
	}
	
	public void SlideBack(string menu)
	{
		SlideToMenu(menu, TransitionType.SLIDE_RIGHT, 0.5f);
	}
	
	public static void DoNavigateForward(string menu)
	{
		if (instance != null) {
			instance.NavigateForward(menu);
		}
	}
	/// <summary>
	/// Leaving OptionsMenu calls Global.OptionsDone, and the current name is pushed so back
	/// navigation can return to it.
	/// </summary>
	public void NavigateForward(string menu)
	{
		if (transition == 1f) {
			if (currentMenu == "OptionsMenu") {
				Global.OptionsDone();
			}
			breadcrumbs.Push(currentMenu);
			currentMenu = menu;
			SlideForward(currentMenu);
		}
	}
	public static void DoNavigateBack()
	{
		if (instance != null) {
			instance.NavigateBack();
		}
	}
	/// <summary>
	/// An empty stack means the top level, so the app exits if ExitOnEmptyBackButton is set and
	/// nothing happens otherwise.
	/// </summary>
	public void NavigateBack()
	{
		if (transition == 1f) {
			if (currentMenu == "OptionsMenu") {
				Global.OptionsDone();
			}
			if (breadcrumbs.Count == 0) {
				if (ExitOnEmptyBackButton) {
					MenuLogic.instance.ExitApp();
				}
			} else {
				currentMenu = breadcrumbs.Pop();
				SlideBack(currentMenu);
			}
		}
	}
	public static void DoClear()
	{
		if (instance != null) {
			instance.Clear();
		}
	}
	/// <summary>
	/// Drops all history and goes back to the first menu, sliding only if it is not already shown.
	/// </summary>
	public void Clear()
	{
		if (transition == 1f) {
			breadcrumbs.Clear();
			if (currentMenu != Menus[0].name) {
				currentMenu = Menus[0].name;
				SlideBack(currentMenu);
			}
		}
	}
	
	/// <summary>
	/// Quadratic ease-in-out with a speeding first half and a slowing second half, where with start
	/// 0, delta 1 and duration 1, time 0.5 gives 0.5 and time 1 gives 1.
	/// </summary>
	public static float EaseInOut(float time, float start, float delta, float duration)
	{
		time /= duration / 2f;
		if (time < 1f) {
			return delta / 2 * time * time + start;
		}
		time -= 1f;
		return -delta / 2 * (time * (time - 2) - 1) + start;
	}
	
	/// <summary>
	/// Skips a target that is already current and changes neither currentMenu nor breadcrumbs.
	/// </summary>
	public static void DoSlideToMenu(string target, TransitionType transitionType, float transitionTime = 0.5f) {
		if (instance != null && instance.currentMenu != target) {
			instance.SlideToMenu(target, transitionType, transitionTime);
		}
	}
	public void SlideToMenu(string target, TransitionType transitionType, float transitionTime = 0.5f)
	{
		if (transition == 1f) {

			if (GoogleAnalyticsV4.instance)
				GoogleAnalyticsV4.instance.LogScreen(target);

			// For example, 0.5 seconds gives a speed of 2, so progress from 0 to 1 takes half a
			// second.
			transSpeed = 1f / transitionTime;

			// Dictionary indexing throws KeyNotFoundException for a name that is not in Menus.
			toTransition = menuDict[target];
			
			// Visible height and width at the canvas distance are height = 2·d·tan(fov/2) and
			// width = height·aspect, and they scale the pivot offsets below.
			float dist = (MainCanvas.transform.position - MainCamera.transform.position).magnitude;
			float height = 2f * dist * Mathf.Tan(MainCamera.fieldOfView * 0.5f * Mathf.Deg2Rad);
			float width = height * MainCamera.aspect;
			
			if (toTransition != null) {
				// Each pivot sits at width/2 (or height/2) divided by tan(angle/2), so neighboring
				// menus meet edge to edge like faces of an octagon at 45°, a square at 90° or a
				// hexagon at 60°. SPIN pivots lie beyond the canvas rather than on the camera
				// side, so their angles have the opposite sign to keep the same on-screen
				// direction.
				float diag1 = (1 + Mathf.Sqrt(2));
				switch (transitionType) {
				case TransitionType.SLIDE_LEFT:
					transAngle = -45;
					transPivot = MainCanvas.transform.position - MainCamera.transform.forward * (width / 2) * diag1;
					transAxis = MainCamera.transform.up;
					break;
				case TransitionType.TURN_LEFT:
					transAngle = -90;
					transPivot = MainCanvas.transform.position - MainCamera.transform.forward * width / 2;
					transAxis = MainCamera.transform.up;
					break;
				case TransitionType.SPIN_LEFT:
					transAngle = 60;
					transPivot = MainCanvas.transform.position + MainCamera.transform.forward * (width / 2) * Mathf.Sqrt(3);
					transAxis = MainCamera.transform.up;
					break;
				case TransitionType.SLIDE_RIGHT:
					transAngle = 45;
					transPivot = MainCanvas.transform.position - MainCamera.transform.forward * (width / 2) * diag1;
					transAxis = MainCamera.transform.up;
					break;
				case TransitionType.TURN_RIGHT:
					transAngle = 90;
					transPivot = MainCanvas.transform.position - MainCamera.transform.forward * (width) / 2;
					transAxis = MainCamera.transform.up;
					break;
				case TransitionType.SPIN_RIGHT:
					transAngle = -60;
					transPivot = MainCanvas.transform.position + MainCamera.transform.forward * (width / 2) * Mathf.Sqrt(3);
					transAxis = MainCamera.transform.up;
					break;
					
				// Vertical transitions use the height and turn about the camera's right axis.
				case TransitionType.SLIDE_UP:
					transAngle = -45;
					transPivot = MainCanvas.transform.position - MainCamera.transform.forward * (height / 2) * diag1;
					transAxis = MainCamera.transform.right;
					break;
				case TransitionType.TURN_UP:
					transAngle = -90;
					transPivot = MainCanvas.transform.position - MainCamera.transform.forward * height / 2;
					transAxis = MainCamera.transform.right;
					break;
				case TransitionType.SPIN_UP:
					transAngle = 60;
					transPivot = MainCanvas.transform.position + MainCamera.transform.forward * (height / 2) * Mathf.Sqrt(3);
					transAxis = MainCamera.transform.right;
					break;
				case TransitionType.SLIDE_DOWN:
					transAngle = 45;
					transPivot = MainCanvas.transform.position - MainCamera.transform.forward * (height / 2) * diag1;
					transAxis = MainCamera.transform.right;
					break;
				case TransitionType.TURN_DOWN:
					transAngle = 90;
					transPivot = MainCanvas.transform.position - MainCamera.transform.forward * (height) / 2;
					transAxis = MainCamera.transform.right;
					break;
				case TransitionType.SPIN_DOWN:
					transAngle = -60;
					transPivot = MainCanvas.transform.position + MainCamera.transform.forward * (height / 2) * Mathf.Sqrt(3);
					transAxis = MainCamera.transform.right;
					break;
				}
				
				// Pre-rotating by minus the angle places the target next to the current menu, and
				// Update's total turn of plus the angle brings it to rest.
				toTransition.transform.RotateAround(transPivot, transAxis, -transAngle);
				
				toTransition.SetActive(true);
				// Setting progress to 0 starts Update's animation and blocks further navigation,
				// and turning off the EventSystem stops clicks during the motion.
				transition = 0f;
				events.enabled = false;
			}
		}
	}
}
