/*
 * Drives a civilian that wanders around the point where it started. It picks a random destination
 * within sightRange of that point, walks there, waits timeBetweenMoves and picks again. Panic and
 * Charm switch its state and pick a fresh destination at once; while panicked it picks a new one
 * on arrival with no pause. Any state other than Iddle moves at runSpeed. Start registers the
 * human with the spawner.
 */
using UnityEngine;

public class BasicHuman : HumanBase
{

    enum HumanState
    {
        Iddle,
        Panic,
        Attacking,
        Charmed
    }
    [SerializeField]
    HumanState state;

    Vector2 dest;
    [SerializeField]
    float sightRange;
    float lastMove;
    [SerializeField]
    float timeBetweenMoves;

    Vector2 patrolPos;

    bool resting = false;

    [SerializeField] LayerMask maskToIgnore;
    // Start is called before the first frame update
    void Start()
    {
        patrolPos = transform.position;
        GetNewPosition();
        Spawner.spawner.AddAI(this);
    }

    // Update is called once per frame
    void Update()
    {
        // Being within 0.1 units of dest counts as arrival; resting then holds the body still
        // until GetNewPosition clears it.
        if (Vector2.Distance(transform.position, dest) < .1f)
        {
                resting = true;
            if (state == HumanState.Panic)
            {
                //run
                GetNewPosition();
            }
            else
            {
                //walk
                AnimationState = Animation.Iddle;
                lastMove += Time.deltaTime;
                if (lastMove > timeBetweenMoves)
                {
                    GetNewPosition();
                    lastMove = 0;
                }
            }
        }
        if (!resting)
            myBody.velocity = (dest - (Vector2)transform.position).normalized * (state == HumanState.Iddle ? speed : runSpeed);
        else
            myBody.velocity = Vector2.zero;
        // Lower sprites draw in front: y = 2.3 gives order -2, and y = -1.5 gives order 2.
        renderer.sortingOrder = Mathf.CeilToInt(-transform.position.y);
    }

    protected void GetNewPosition()
    {
        resting = false;
        // Draws again while a ray from the current position toward the candidate hits anything
        // outside maskToIgnore. The ray is sightRange long rather than the distance to dest, so an
        // obstacle past the candidate also rejects it.
        do
        {
            dest = patrolPos + Random.insideUnitCircle * sightRange;
        }
        while (Physics2D.Raycast(transform.position, ((dest - (Vector2)transform.position).normalized), sightRange, ~maskToIgnore));
        Vector2 dir = dest - (Vector2) transform.position;
        // Any upward component wins over sideways, so every destination above the human uses the
        // walk-up animation.
        if(dir.y > 0)
        {
            AnimationState = Animation.WalkUp;
        }
        else
        {
            if(dir.x > 0)
            {

            AnimationState = Animation.WalkRight;
            }else
            {

            AnimationState = Animation.WalkLeft;
            }
        }
    }
    public override void Panic(Vector2 positionOfPanmic)
    {
        state = HumanState.Panic;
        GetNewPosition();
    }

    public override void Charm()
    {
        state = HumanState.Charmed;
        GetNewPosition();
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(patrolPos, 1f);
    }
}
