/*
 * Callback interface told when a collider enters or leaves a trigger detector.
 */
using UnityEngine;

public interface TriggerListener
{
    void OnDetectorEnter(TriggerDetector detector, Collider2D collider);
    void OnDetectorExit(TriggerDetector detector, Collider2D collider);
}
