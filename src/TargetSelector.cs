/*
 * On each left click, a ray is cast from this camera through the mouse. The RTS camera then
 * follows a hit object carrying the tag, or drops its target for any other hit.
 */
using UnityEngine;

[RequireComponent(typeof(RTS_Cam.RTS_Camera))]
public class TargetSelector : MonoBehaviour
{
    RTS_Cam.RTS_Camera cam;
    Camera camera;
    public string targetsTag;

    void Start()
    {
        cam = gameObject.GetComponent<RTS_Cam.RTS_Camera>();
        camera = gameObject.GetComponent<UnityEngine.Camera>();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = camera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // A click that hits nothing leaves the current target unchanged.
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.transform.CompareTag(targetsTag))
                {
                    cam.SetTarget(hit.transform);
                }
                else
                {
                    cam.ResetTarget();
                }
            }
        }
    }
}
