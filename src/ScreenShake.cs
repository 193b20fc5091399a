/*
 * Shakes the camera by moving this object to random offsets of up to 0.2 units for a tenth of a
 * second, then putting it back where it was. The child camera is set to this object's position
 * plus offset every frame. A shake runs on Start and on the P key, and other code can start one
 * through the static instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScreenShake : MonoBehaviour
{
    
    public static ScreenShake screenShake;
    Camera cam;
    Vector2 offset;
    private void Awake()
    {
        cam = GetComponentInChildren<Camera>();
        if (screenShake == null) screenShake = this;
        else Destroy(gameObject);
    }
    private void Start()
    {
        StartScreenShake();
    }
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.P)) StartScreenShake();
        cam.transform.position = transform.position + (Vector3)offset;
    }

    public void StartScreenShake()
    {
        StartCoroutine(Shake(.1f, .2f));
    }

    public IEnumerator Shake(float duration, float magnitude)
    {
        // Each shake records the position at its own start and returns there when it ends.
        Vector3 originalPosition = transform.position;
        float elapsed = 0.0f;
        while (elapsed < duration)
        {
            float x = originalPosition.x + Random.Range(-1f, 1f) * magnitude;
            float y = originalPosition.y + Random.Range(-1f, 1f) * magnitude;

            // Z is held at -10 during the shake and restored from originalPosition afterwards.
            transform.position = new Vector3(x, y, -10f);
            elapsed += Time.deltaTime;

            yield return 0;
        }

        transform.position = originalPosition;
    }
}
