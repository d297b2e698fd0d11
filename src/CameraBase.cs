/*
 * Gives the horizontal forward and right directions of the camera found on this object or its
 * children, for movement relative to the view.
 */
using UnityEngine;

public class CameraBase : MonoBehaviour {

    public Camera GetCamera()
    {
        Camera cam = transform.GetComponentInChildren<Camera>();

        if (cam == null)
        {
            cam = GetComponent<Camera>();
        }

        return cam;
    }

    public Vector3 GetForward()
    {
        Vector3 rotation = GetCamera().transform.rotation.eulerAngles;

        // Zeroing pitch and roll keeps the result level when the camera tilts.
        rotation.x = 0;
        rotation.z = 0;

        return (Quaternion.Euler(rotation) * Vector3.forward).normalized;
    }

    public Vector3 GetRight()
    {
        Vector3 rotation = GetCamera().transform.rotation.eulerAngles;

        rotation.x = 0;
        rotation.z = 0;

        return (Quaternion.Euler(rotation) * Vector3.right).normalized;
    }
}
