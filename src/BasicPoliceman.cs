/*
 * Drives a policeman that walks straight at the soul and stops to attack once it is within
 * blockDistance. While the soul is charmed it keeps walking instead. Cocoon absorbs hits until hp
 * is down to 1. The next hit replaces the body with a cocoon, panics nearby HumanAI components,
 * plays a scream, counts the kill in the zone and unregisters from the spawner.
 */
using System.Linq;
using UnityEngine;

public class BasicPoliceman : HumanBase
{    
    SoulOfTheForrest soulOfTheForrest;
    [SerializeField] SoliderStatus status;
    [SerializeField] int hp;
    [SerializeField] float blockDistance;
    [SerializeField] GameObject particles;
    void Start()
    {
        soulOfTheForrest = SoulOfTheForrest.soulOfTheForrest;
    }

    // Update is called once per frame
    void Update()
    {
        // Its length is the distance to the soul.
        Vector2 toSoul = soulOfTheForrest.GetPosition() - (Vector2)transform.position;
        if(toSoul.y > 0)
        {
            AnimationState = Animation.WalkUp;
        }else if(toSoul.x > 0)
        {
            AnimationState = Animation.WalkRight;
        }
        else
        {
            AnimationState = Animation.WalkLeft;
        }
        // It moves with particles on while farther than blockDistance or while the soul is
        // charmed; otherwise it stands still with the Attack animator flag set.
        if (toSoul.magnitude >= blockDistance || soulOfTheForrest.charmed)
        {
            animatior.SetBool("Attack", false);
            myBody.velocity = toSoul.normalized * speed;
            particles.SetActive(true);
        }
        else
        {
            
            animatior.SetBool("Attack", true);
            myBody.velocity = Vector2.zero;
            particles.SetActive(false);
        }
    }
    public override bool Cocoon(bool swapBodies = true)
    {
        // Each call with hp above 1 only costs one point, so hp 3 takes three calls before a
        // cocoon appears. The false return tells the caller that no cocoon was made.
        if (hp > 1)
        {
            hp--;
            return false;
        }
        Cocoon cocoon = Instantiate(this.cocoon, transform.position, Quaternion.identity).GetComponent<Cocoon>();
        SoulOfTheForrest.soulOfTheForrest.ChangeTarget(cocoon, false);
        Physics2D.OverlapCircleAll(transform.position, panicsightRange).ToList().ForEach(x => {
            HumanAI humanAI = x.GetComponent<HumanAI>();
            if(humanAI)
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
    public enum SoliderStatus
    {
        Approaching,
        Engaging,
        Fleeing
    }
}
