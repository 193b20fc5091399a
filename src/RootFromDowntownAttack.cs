/*
 * A root strike that acts once when it spawns: it shakes the screen and calls Cocoon on every
 * TargetInterface found on colliders inside range. DestroyObject removes it.
 */
using UnityEngine;
using System.Linq;
public class RootFromDowntownAttack : MonoBehaviour
{
    [SerializeField]
    float range;
    [SerializeField] GameObject boomObject;
    void Start()
    {
        ScreenShake.screenShake.StartScreenShake();
        // Each collider is handled on its own, so an object with several colliders in range has
        // Cocoon called once per collider.
        Physics2D.OverlapCircleAll(transform.position, range).ToList().ForEach(x =>
        {
            TargetInterface target = x.GetComponent<TargetInterface>();
            if(target != null)
            {
                target.Cocoon();
            }
        });
    }

    public void DestroyObject()
    {
        Destroy(gameObject);
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, range);
    }
}
