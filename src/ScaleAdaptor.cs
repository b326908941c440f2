/*
 * Widens the background to the camera's aspect ratio, always starting from the scale captured in
 * Awake, so repeated calls do not compound.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class ScaleAdaptor : MonoBehaviour
{
    private Camera cam;

    public GameObject Background;
    private Vector3 oneScale;

    private void Awake()
    {
        cam = GetComponent<Camera>();
        oneScale = Background.transform.localScale;
    }

    private void Start()
    {
        ScaleBackToBounds();
    }

    public void ScaleBackToBounds()
    {
        Vector3 scale = oneScale;
        // Example: a base x of 2 at a 16:9 aspect gives about 3.56, while y and z stay as
        // captured.
        scale.x *= cam.aspect;
        Background.transform.localScale = scale;
    }
}
