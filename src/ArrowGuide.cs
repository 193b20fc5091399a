/*
 * Keeps one scene-wide arrow that, while shown, is turned each frame so its up axis points along
 * the vector from the target to the camera rig. HideArrow(true) shows it and HideArrow(false)
 * hides it, optionally with a new target, and a destroyed target hides the arrow.
 */
using UnityEngine;

public class ArrowGuide : MonoBehaviour
{
    public static ArrowGuide arrowGuide;
    [SerializeField] GameObject arrow;
    [SerializeField] Transform camRig;
    Transform target;
    bool arrowVisable;
    private void Awake()
    {
        if (arrowGuide == null) arrowGuide = this;
        else Destroy(gameObject);
    }
    public void HideArrow(bool state, Transform newTarget = null)
    {
        arrow.SetActive(state);
        arrowVisable = state;
        if (newTarget != null) target = newTarget;
    }

    public void Update()
    {
        if (arrowVisable)
        {
            if(target != null)
            {
                arrow.transform.up = ((Vector2)(camRig.position - target.position)).normalized;
            }
            else
            {
                HideArrow(false);
            }
        }
    }
}
