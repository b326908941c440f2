/*
 * Shows a spinning panel while any named activity is running, and lists each activity's label.
 * Static Start and End only track ids in shared collections and set flags. The next Update applies
 * those flags on the instance: it shows the panel when the first activity starts, hides it when
 * the last ends, and rebuilds the label text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WaitSpinner : MonoBehaviour
{
    public CanvasRenderer SpinnerPanel;
    public Image Spinner;

	public float SpinningSpeed = 200f;

	void Update() {
		Spinner.transform.Rotate(0, 0, -Time.deltaTime * SpinningSpeed);
		// 1 means show, -1 means hide and 0 means no pending change; the flag is reset once
		// applied.
		if (changeVisibility != 0) {
            instance.SpinnerPanel.gameObject.SetActive(changeVisibility == 1);
		    changeVisibility = 0;
		}
		if (updStr) {
		    UpdateString();
		    updStr = false;
		}
	}

	private static WaitSpinner instance = null;
	private static List<string> activities;
	private static Dictionary<string, string> labels;

    public Text activityText;
    private static int changeVisibility;
	private static bool updStr;

    public bool ShowDebug;
	
	void Awake()
	{
	    instance = this;
	    activities = new List<string>();
	    labels = new Dictionary<string, string>();
	    changeVisibility = 0;
	}

	public static void Start(string activityId, string label) {
	    if (instance == null)
	    {
	        GameObject spinnerObject = Instantiate(Resources.Load<GameObject>("WaitSpinner"));
	        if (spinnerObject != null)
	        {
	            instance = spinnerObject.GetComponent<WaitSpinner>();
	        }
	        else
	        {
	            Debug.LogError("Unable to instantiate WaitSpinner!");
	        }
	    }
	    if (instance.ShowDebug)
	    {
            Debug.Log("Start spinner: " + activityId);
	    }
		// A null activity id is ignored.
		if (!object.ReferenceEquals(instance, null) && activityId != null) {
			// Showing is requested only when going from no activities to one.
			if (activities.Count == 0) {
                changeVisibility = 1;
			}
			// A repeated id keeps its first label, so a single End removes it.
			if (!activities.Contains(activityId)) {
				activities.Add(activityId);
				labels.Add(activityId, label);
			}
		    updStr = true;
		}
	}

	public static void End(string activityId) {
	    if (!object.ReferenceEquals(instance, null) && instance.ShowDebug)
	    {
            Debug.Log("End spinner: " + activityId);
	    }
        if (!object.ReferenceEquals(instance, null) && activityId != null) {
			if (activities.Contains(activityId)) {
				activities.Remove(activityId);
				labels.Remove(activityId);
			}
			// This is checked even for an unknown id, so End on an empty list asks to hide again.
			if (activities.Count == 0) {
                changeVisibility = -1;
			}
		    updStr = true;
		}
	}

    private void UpdateString() {
	    string str = string.Empty;
	    foreach (string id in activities) {
	        // For example, ids with labels Loading and Saving give "- Loading\n- Saving\n".
	        str += "- " + labels[id] + "\n";
	    }
        activityText.text = str;
	}
}
