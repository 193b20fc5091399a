using UnityEngine;

public class RootAttack : MonoBehaviour
{
    [SerializeField]
    float activateOffset;
    bool active;
    float activateTime;
    [SerializeField] SpriteRenderer spriteRenderer;
    public void Activate(bool state)
    {
        active = state;
        // activateTime is set here but never read; only the active flag matters to callers.
        activateTime = Time.time + activateOffset;
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (active && collision.tag == "Human")
        {
            TargetInterface target = collision.transform.GetComponent<TargetInterface>();
            if (target != null)
            {
                // A human that touches the extending root is cocooned, then the root is pulled
                // back, so one root attack catches at most one victim.
                target.Cocoon();
                SoulOfTheForrest.soulOfTheForrest.RetractRoot();
            }
        }
    }

    public void Flip(bool flip)
    {
        spriteRenderer.flipY = flip;
    }
}
