/*
 * Two UI buttons set the main camera's pitch to either 45 or 90 degrees.
 */
using UnityEngine;
using UnityEngine.UI;

public class DemoScene : MonoBehaviour
{
    public Button btn45;
    public Button btn90;

    void Start()
    {
        Transform camT = Camera.main.transform;

        btn45.onClick.AddListener(() => {
            SetXRotation(camT,45f);
        });
        btn90.onClick.AddListener(() => {
            SetXRotation(camT, 90f);
        });
    }

    void SetXRotation(Transform t, float angle)
    {
        // Y and Z are copied from the current angles, so only the X tilt changes.
        t.localEulerAngles = new Vector3(angle, t.localEulerAngles.y, t.localEulerAngles.z);
    }
}
