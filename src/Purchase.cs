/*
 * A MonoBehaviour with an empty Start, so attaching it adds no behavior.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Purchase : MonoBehaviour
{
	void Start()
	{
	}
}
