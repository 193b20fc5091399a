/*
 * A human that keeps its distance and shoots at the soul. Start subscribes Engage before OnStart
 * adds MoveUpdate, so Engage runs first each frame. Engage fires when the cooldown allows, picks a
 * status by distance, and steps away from or toward the soul.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SoldierAI : HumanAI
{
    public enum SoliderStatus
    {
        Approaching,
        Engaging,
        Fleeing
    }

    SoulOfTheForrest soulOfTheForrest;

    [SerializeField] SoliderStatus status;

    [SerializeField] float safeDistance;
    
    [SerializeField] float shotCD;
    float shotCDRemain;

    [SerializeField] float range;

    [SerializeField]private GameObject bullet;

    private void Start()
    {
        soulOfTheForrest = SoulOfTheForrest.soulOfTheForrest;
        onUpdate += Engage;
        OnStart();
    }

    void Engage()
    {
        Vector2 player = soulOfTheForrest.GetPosition();

        // The status checked here is the one set last frame, since it is recomputed below.
        if (shotCDRemain < 0 && status == SoliderStatus.Engaging && Vector2.Distance(transform.position, soulOfTheForrest.transform.position) < range)
        {
            Debug.Log(Vector2.Angle(transform.position, player));
            Debug.Log(transform.position.ToString() + " " + player.ToString());
            // The bullet travels along its right axis, so it is turned toward the player.
            Instantiate(bullet, transform.position, Quaternion.identity).transform.right = player - (Vector2)transform.position;
            shotCDRemain = shotCD;
        }

        

        // With range 10 and safeDistance 3, a distance of 12 approaches, 5 engages and 2 flees.
        float distance = Vector2.Distance(transform.position, player);
        
        if (distance > range)
        {
            status = SoliderStatus.Approaching;
        }
        else if (distance > safeDistance)
        {
            status = SoliderStatus.Engaging;
        }
        else
        {
            status = SoliderStatus.Fleeing;
        }

        // Engaging adds no movement of its own; MoveUpdate still moves the soldier.
        switch (status)
        {
            case SoliderStatus.Fleeing:
                
                transform.position += (Vector3)((Vector2)transform.position - player).normalized * Time.deltaTime * speed;
                break;
            case SoliderStatus.Approaching:
                
                transform.position += (Vector3)(player - (Vector2)transform.position).normalized * Time.deltaTime * speed;
                break;
        } 

        // Ticks every frame, so it goes negative, and the next shot fires once it is below zero.
        shotCDRemain -= Time.deltaTime;
    }
}
