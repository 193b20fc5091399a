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
        // activateTime is set here but never read in the shown code; only the active flag matters
        // to callers.
        activateTime = Time.time + activateOffset;
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Human")
        {
            TargetInterface target = collision.transform.GetComponent<TargetInterface>();
            if (target != null)
            {
                // Every human that touches the root is cocooned, then the root is pulled back, so
                // one root hit catches at most one victim per contact.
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
