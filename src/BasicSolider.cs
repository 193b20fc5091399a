/*
 * Drives a rifle soldier aimed at the soul. Each frame it tries to shoot, then either stands in
 * place facing the soul (stationary) or picks a status from its distance: approach beyond range,
 * hold between safeDistance and range, retreat inside safeDistance. Shots wait for a cooldown, are
 * skipped while the soul is charmed and need a clear line to the soul. Cocoon drains hp one hit at
 * a time, and the last hit swaps the body for a cocoon, panics nearby humans, counts the kill and
 * unregisters from the spawner.
 */
using System.Linq;
using UnityEngine;

public class BasicSolider : HumanBase
{
    SoulOfTheForrest soulOfTheForrest;
    [SerializeField] SoliderStatus status;
    [SerializeField] bool stationary;
    [SerializeField] float safeDistance;
    [SerializeField] float shotCD;
    float shotCDRemain;
    [SerializeField] float range;
    [SerializeField] int hp;
    [SerializeField] GameObject bullet;
    [SerializeField] Transform barrel;
    float barrelOffset;

    [SerializeField] GameObject particle;
    [SerializeField] LayerMask sightToAvoid;
    // Start is called before the first frame update
    void Start()
    {
        soulOfTheForrest = SoulOfTheForrest.soulOfTheForrest;
        // Facing only changes the sign of this x offset, so the offset is read once from the
        // placed barrel.
        barrelOffset = barrel.localPosition.x;
    }

    void Update()
    {
        Vector2 soulPosition = soulOfTheForrest.GetPosition();
        // This points away from the soul, so it also serves as the flee velocity.
        Vector2 direction = ((Vector2)transform.position - soulPosition).normalized;
        Shoot(soulPosition);
        if (soulOfTheForrest.charmed)
        {
            particle.SetActive(true);
        }
        else
        {
            particle.SetActive(false);
        }
        if (stationary)
        {
            
            // Negative x means the soul lies to the right, so the sprite is flipped and the barrel
            // moved to the other side.
            if (direction.x < 0)
            {
                renderer.flipX = true;
                barrel.transform.localPosition = new Vector3(-barrelOffset, barrel.localPosition.y);
            }
            else
            {
                renderer.flipX = false;
                barrel.transform.localPosition = new Vector3(barrelOffset, barrel.localPosition.y);
            }
            myBody.velocity = Vector2.zero;
        }
        else
        {
            float dist = Vector2.Distance(transform.position, soulPosition);
            // With range 8 and safeDistance 3, a distance of 10 approaches, 5 holds and fires, and
            // 2 flees.
            if (dist > range)
            {
                status = SoliderStatus.Approaching;
            } else if (dist > safeDistance)
            {
                status = SoliderStatus.Engaging;
            }
            else
            {
                status = SoliderStatus.Fleeing;
            }
            switch (status)
            {
                case SoliderStatus.Fleeing:
                    myBody.velocity = direction * speed;
                    break;
                case SoliderStatus.Approaching:
                    myBody.velocity = (soulPosition - (Vector2)transform.position).normalized * speed;
                    break;
                case SoliderStatus.Engaging:
                    myBody.velocity = Vector2.zero;
                    break;
            }
        }
    }

    public virtual void Shoot(Vector2 soulPosition)
    {
        // Returning here also stops the cooldown from counting down while the soul is charmed.
        if (soulOfTheForrest.charmed) return;
        // Only an engaging or stationary soldier fires, so a mobile one never shoots while
        // approaching or fleeing.
        if (shotCDRemain < 0)
        {
            if (status == SoliderStatus.Engaging || stationary) 
            {
                if(Vector2.Distance(transform.position, soulOfTheForrest.transform.position) < range)
                {
                    SoundManager.instance.PlayGunShot();
                    // The shot sound plays even when the line is blocked. The cooldown is only
                    // reset when a bullet is fired, so a blocked soldier tries again on the next
                    // frame.
                    if (!Physics2D.Linecast(transform.position, soulPosition, ~sightToAvoid))
                    {
                        Vector2 dir = (soulPosition - (Vector2)transform.position).normalized;
                        Instantiate(bullet, barrel.position, Quaternion.identity).transform.right = dir;
                        shotCDRemain = shotCD;
                    }
                }
            }
        }
        // This counts down on every call that passes the charm check, so with shotCD 1 the next
        // shot comes once a little over a second has passed.
        shotCDRemain -= Time.deltaTime;
    }

    public enum SoliderStatus
    {
        Approaching,
        Engaging,
        Fleeing
    }

    public override bool Cocoon(bool swapBodies = true)
    {
        if (hp > 1)
        {
            hp--;
            return false;
        }
        // The cocoon becomes the soul's new target before this body is destroyed.
        Cocoon cocoon = Instantiate(this.cocoon, transform.position, Quaternion.identity).GetComponent<Cocoon>();
        SoulOfTheForrest.soulOfTheForrest.ChangeTarget(cocoon, false);
        Physics2D.OverlapCircleAll(transform.position, panicsightRange).ToList().ForEach(x => {
            HumanAI humanAI = x.GetComponent<HumanAI>();
            if (humanAI)
                humanAI.Panic(transform.position);
        });
        if (female)
        {
            SoundManager.instance.PlayScramF();
        }
        else
        {
            SoundManager.instance.PlayScreamM();
        }
        zoneController.HumanKill();

        Spawner.spawner.RemoveAI(this);
        Destroy(gameObject);
        return true;
    }
    private void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, range);
    }
}
