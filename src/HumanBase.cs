/*
 * Shared base for humans the soul can act on. Awake gathers the body, animator and enclosing zone,
 * AnimationState drives the animator bools, and Cocoon turns the human into a cocoon. Cocooning
 * panics every TargetInterface nearby, plays a scream chosen by gender, reports the kill to the
 * zone, leaves the spawner list and destroys the human. Charm, Panic and Despawn are hooks for
 * subclasses.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;

public abstract class HumanBase : MonoBehaviour, TargetInterface
{
    protected enum Animation
    {
        Iddle,
        WalkLeft,
        WalkRight,
        WalkUp,
        WalkDown
    }

    [SerializeField] protected bool female;
    [SerializeField] protected float speed;
    [SerializeField] protected float runSpeed;
    [SerializeField] protected SpriteRenderer renderer;
    [SerializeField] protected GameObject cocoon;
    [SerializeField] protected float panicsightRange;

    [SerializeField] protected Rigidbody2D myBody;

    protected ZoneController zoneController;

    protected Animator animatior;

    Animation state;

    protected Animation AnimationState
    {
        get
        {
            return state;
        }
        set
        {
            // Setting the same value returns early, so the animator is only touched on a real
            // change.
            if (value == state)
            {
                return;
            }
            state = value;
            // All walk bools are cleared first, so afterwards only the chosen one is set.
            animatior.SetBool("Iddle", false);
            animatior.SetBool("WalkLeft", false);
            animatior.SetBool("WalkRight", false);
            animatior.SetBool("WalkUp", false);

            switch (value)
            {
                case Animation.Iddle:
                    animatior.SetBool("Iddle", true);
                    break;
                case Animation.WalkLeft:
                    animatior.SetBool("WalkLeft", true);
                    break;
                case Animation.WalkRight:
                    animatior.SetBool("WalkRight", true);
                    break;
                case Animation.WalkUp:
                    animatior.SetBool("WalkUp", true);
                    break;
            }
        }
    }

    private void Awake()
    {
        myBody = transform.GetComponent<Rigidbody2D>();
        // Looked up on parents, so a human not placed under a ZoneController gets null here.
        zoneController = transform.GetComponentInParent<ZoneController>();
        animatior = transform.GetComponent<Animator>();
    }

    public virtual void Charm()
    {
        
    }

    public virtual bool Cocoon(bool swapBodies = true)
    {
        Cocoon cocoonable = Instantiate(cocoon, transform.position, Quaternion.identity).GetComponent<Cocoon>();

        // With swapBodies false, the cocoon is made but the soul stays in its current host.
        if (swapBodies)
        {
            SoulOfTheForrest.soulOfTheForrest.ChangeTarget(cocoonable);
        }

        // Any collider within panicsightRange that carries a TargetInterface is panicked at this
        // position.
        Physics2D.OverlapCircleAll(transform.position, panicsightRange).ToList().ForEach(x =>
        {
            TargetInterface target = x.GetComponent<TargetInterface>();
            if (target != null)
            {
                target.Panic(transform.position);
            }
        });

        if (female)
        {
            SoundManager.instance.PlayScramF();
        }
        else
        {
            SoundManager.instance.PlayScreamM();
        }

        // Must report the kill and leave the spawner list before Destroy so counts stay in step.
        // A human the spawner made stands outside every zone and counts toward none.
        if (zoneController != null)
        {
            zoneController.HumanKill();
        }
        Spawner.spawner.RemoveAI(this);
        Destroy(gameObject);


        // Always reports success.
        return true;
    }

    public virtual void Panic(Vector2 positionOfPanmic)
    {
        
    }

    public virtual Transform GetTransform()
    {
        return transform;
    }

    /// <summary>
    /// Base humans allow despawning; Shield and ZoneBlocade return false instead.
    /// </summary>
    public virtual bool Despawn()
    {
        return true;
    }

}
