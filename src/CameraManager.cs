/*
 * Smoothly follows the target each frame with SmoothDamp, staying 10 units behind it on z; a
 * larger dampAmmount gives a slower follow. Only one instance survives Awake.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    public static CameraManager cameraManager;
    [SerializeField]
    Transform target;
    Vector3 velocity;
    [SerializeField] float dampAmmount;
    private void Awake()
    {
        if (cameraManager == null) cameraManager = this;
        else Destroy(gameObject);
    }
    void Update()
    {
        transform.position = Vector3.SmoothDamp(transform.position, target.position + new Vector3(0,0,-10), ref velocity, dampAmmount);
    }
}
