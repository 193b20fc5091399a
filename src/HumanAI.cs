/*
 * Wandering human behaviour driven by a per-frame event. OnStart picks a first destination and
 * subscribes MoveUpdate, which Update invokes each frame; subclasses can add their own handlers.
 * The human walks toward dest and picks a new one on arrival, choosing by state: idle and panicked
 * humans pick a random point around the soul's position, and charmed ones head straight for it.
 * Cocoon replaces the human with a cocoon, moves the soul into it and panics nearby humans.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;

public class HumanAI : MonoBehaviour
{
    enum HumanState
    {
        Iddle,
        Panic,
        Attacking,
        Charmed
    }

    [SerializeField] HumanState state;

    protected delegate void RunOnUpdate();

    /// <summary>
    /// Handlers run in subscription order. Update invokes the event directly, so OnStart must have
    /// subscribed a handler before the first frame.
    /// </summary>
    protected event RunOnUpdate onUpdate;

    Vector2 dest;
    [SerializeField] protected float speed;
    [SerializeField] protected float runSpeed;
    [SerializeField] float sightRange;
    [SerializeField] GameObject cocoon;
    [SerializeField] SpriteRenderer renderer;

    [SerializeField] bool panicResistance;

    Vector2 panicPoint;

    [SerializeField] float panicsightRange;

    [SerializeField] LayerMask maskToIgnore;

    private void Start()
    {
        OnStart();
    }

    protected void OnStart()
    {
        GetNewPosition();
        onUpdate += MoveUpdate;
    }

    private void Update()
    {
        onUpdate();
    }

    void MoveUpdate()
    {
        // Coming within 0.2 units counts as arriving.
        if (Vector2.Distance(transform.position, dest) < 0.2f)
        {
            GetNewPosition();
        }

        // Idle humans walk at speed; every other state moves at runSpeed.
        transform.position += (Vector3)(dest - (Vector2)transform.position).normalized * (state == HumanState.Iddle ? speed : runSpeed) * Time.deltaTime;
        // Higher on screen gives a lower sorting order, so lower humans draw in front: y 2.3 gives
        // -2, and y -1.5 gives 2.
        renderer.sortingOrder = Mathf.CeilToInt(-transform.position.y);
    }

    protected void GetNewPosition()
    {
        switch (state)
        {
            case HumanState.Iddle:
                do
                {
                    // Random.Range can return a negative value, which flips the unit-circle
                    // offset. The draw repeats while a raycast toward the point hits something
                    // outside maskToIgnore.
                    dest = SoulOfTheForrest.soulOfTheForrest.GetPosition() + UnityEngine.Random.insideUnitCircle * UnityEngine.Random.Range(-sightRange, sightRange);
                } while (Physics.Raycast(transform.position, (dest - (Vector2)transform.position).normalized, sightRange, ~maskToIgnore));
                break;
            case HumanState.Panic:
                do
                {
                    dest = SoulOfTheForrest.soulOfTheForrest.GetPosition() + UnityEngine.Random.insideUnitCircle * UnityEngine.Random.Range(-sightRange, sightRange);
                } while (Physics.Raycast(transform.position, (dest - (Vector2)transform.position).normalized, sightRange, ~maskToIgnore));
             
                break;
            case HumanState.Charmed:
                dest = SoulOfTheForrest.soulOfTheForrest.GetPosition();
                break;
            // Attacking keeps the current destination unchanged.
            case HumanState.Attacking:
                break;
        }
    }

    public bool Cocoon()
    {
        Cocoon cocoonable = Instantiate(cocoon, transform.position, Quaternion.identity).GetComponent<Cocoon>();
        SoulOfTheForrest.soulOfTheForrest.ChangeTarget(cocoonable);
        
        // Every HumanAI whose collider lies within panicsightRange is told to panic at this spot.
        Physics2D.OverlapCircleAll(transform.position, panicsightRange).ToList().ForEach(x =>
        {
            HumanAI humanAI = x.GetComponent<HumanAI>();
            if (humanAI)
            {
                
                humanAI.Panic(transform.position);
            }
        });

        Destroy(gameObject);

        // Always reports success.
        return true;
    }

    public virtual void Panic(Vector2 positionOfPanmic)
    {
        // Resistant humans ignore panic entirely and keep their state and destination.
        if (panicResistance)
        {
            return;
        }
        panicPoint = positionOfPanmic;
        state = HumanState.Panic;
        GetNewPosition();
    }

    public virtual void Charm()
    {
        state = HumanState.Charmed;
        this.GetNewPosition();
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(transform.position, dest);
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireSphere(transform.position, panicsightRange);
        Gizmos.color = Color.red;
        Gizmos.DrawLine(new Vector2(-sightRange, -sightRange), new Vector2(sightRange, sightRange));
        Gizmos.DrawLine(new Vector2(-sightRange, sightRange), new Vector2(sightRange, -sightRange));
    }
}
