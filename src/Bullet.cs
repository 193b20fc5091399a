/*
 * Moves a bullet along its right axis each frame and linecasts over the stretch it covered since
 * the last frame, so colliders passed between frames are still found. The first hit outside
 * toAvoid destroys the bullet, after damaging the hit object if it is tagged Cocoon. The bullet
 * also expires after lifeDuration.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    [SerializeField] float speed;
    [SerializeField] float lifeDuration;
    float lifeDurationRemain;
    [SerializeField] LayerMask toAvoid;

    Vector2 prevPos;
    void Start()
    {
        lifeDurationRemain = lifeDuration;
        prevPos = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        
        transform.position += transform.right * speed * Time.deltaTime;
        RaycastHit2D hit;
        if(hit = Physics2D.Linecast(prevPos, transform.position, ~toAvoid))
        {
            if(hit.transform.tag == "Cocoon")
            {
                hit.transform.GetComponent<Cocoon>().TakeDamage();
            }
            Destroy(gameObject);
        }
        if (lifeDurationRemain < 0)
        {
            Destroy(gameObject);
        }
        prevPos = transform.position;
        lifeDurationRemain -= Time.deltaTime;
    }
}
