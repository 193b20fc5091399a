/*
 * A thrown projectile. ThrowMe pushes it with a force and starts its lifetime. Each frame it
 * checks the path it moved since the last frame for hits. Hitting anything on the hit mask, or
 * running out of time, triggers Explode. Explode shakes the screen, removes blockades in the blast
 * radius and leaves a short-lived effect.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Linq;

public class ConeScript : MonoBehaviour
{
    [SerializeField] float speed;
    [SerializeField] float lifeTime;
    float lifeTimeRemain;

    [SerializeField] float radius;

    [SerializeField] GameObject boomObject;

    [SerializeField] Rigidbody2D myBody;

    [SerializeField] LayerMask hitMask;

    Vector2 prevPos;

    Vector2 direction;

    /// <summary>
    /// Must be called right after spawning, because lifeTimeRemain is only set here.
    /// </summary>
    public void ThrowMe(Vector2 dir)
    {
        myBody.AddForce(dir * speed);
        lifeTimeRemain = lifeTime;
    }

    // Start is called before the first frame update
    void Awake()
    {
        prevPos = transform.position; 
    }

    // Update is called once per frame
    void Update()
    {
        if (lifeTimeRemain < 0)
        {
            Explode();
            return;
        }

        RaycastHit2D hit;

        // A line from last frame's position catches anything that a fast body would otherwise pass
        // through between frames.
        if (hit = Physics2D.Linecast(prevPos, transform.position, hitMask))
        {
            Debug.Log(hit.transform.name + hit.transform.position.ToString());
            Explode();
        }


        prevPos = transform.position;
        lifeTimeRemain -= Time.deltaTime;
    }

    void Explode()
    {
        ScreenShake.screenShake.StartScreenShake();
        List<Collider2D> cols = Physics2D.OverlapCircleAll(transform.position, radius).ToList();
        SoundManager.instance.PlayExplosion();

        foreach (Collider2D col in cols)
        {
            // Only colliders tagged Human that carry a BasicBlocade are destroyed.
            if (col.tag == "Human")
            {
                BasicBlocade bb = col.GetComponent<BasicBlocade>();
                if (bb != null)
                {
                    bb.DestroyBlocade();
                }
            }
        }

        // The effect object removes itself after one second.
        GameObject go = Instantiate(boomObject, transform.position, Quaternion.identity);

        Destroy(go, 1f);

        Destroy(gameObject);
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, radius);
    }
}
