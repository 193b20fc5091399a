/*
 * Keeps the population around the tree topped up. Humans register through AddAI. Each frame, those
 * whose Despawn returns true and that stand outside the mapSize rectangle around the tree are
 * removed and destroyed, and each queues one spawn on the opposite side. Humans passed to RemoveAI
 * queue a spawn on a random side. SpawnFromBuffer then places every queued human on the edge of
 * the spawnSize rectangle.
 */
using System.Collections.Generic;
using UnityEngine;

public class Spawner : MonoBehaviour
{
    public static Spawner spawner;
    //map size
    [SerializeField] Vector2Int mapSize;

    [SerializeField] Vector2Int spawnSize;
    [SerializeField] GameObject human;
    /// <summary>
    /// These are pending spawn counts for each side of the spawn rectangle. Update and
    /// SpawnFromBuffer add to them, and SpawnFromBuffer empties them in the same frame.
    /// </summary>
    int upSpawn = 0;
    int leftSpawn = 0;
    int downSpawn = 0;
    int rightSpawn = 0;

    /// <summary>
    /// Humans removed through RemoveAI, waiting to be given a random side on the next
    /// SpawnFromBuffer.
    /// </summary>
    int randomSpawn = 0;
    [SerializeField] Transform tree;

    /// <summary>
    /// Holds every registered target. GetallAi hands out this same list rather than a copy.
    /// </summary>
    List<TargetInterface> targets = new List<TargetInterface>();
    private void Awake()
    {
        if (spawner == null)
        {
            spawner = this;
        }
        else Destroy(gameObject);
    }
    public void AddAI(TargetInterface human)
    {
        targets.Add(human);
    }
    public void RemoveAI(TargetInterface human)
    {
        targets.Remove(human);
        // Only removals reported here queue a replacement on a random side; humans that walk off
        // the map are replaced by Update instead.
        randomSpawn++;
    }
    public List<TargetInterface> GetallAi()
    {
        return targets;
    }
    void Update()
    {
        // Removal waits for a second list because targets is being walked by ForEach, and changing
        // it during that walk fails.
        List<TargetInterface> humansToDelete = new List<TargetInterface>();
        targets.ForEach(x =>
        {
            if (x.Despawn())
            {
                Transform target = x.GetTransform();
                // The checks run in order, so a human past both an x and a y edge is counted once,
                // for its x edge. A human left of the map queues a spawn on the right, and the
                // other sides work the same way.
                if (target.position.x < tree.position.x - mapSize.x)
                {
                    humansToDelete.Add(x);
                    rightSpawn++;
                }else if (target.position.x > tree.position.x + mapSize.x)
                {
                    humansToDelete.Add(x);
                    leftSpawn++;
                }
                else if (target.position.y < tree.position.y - mapSize.y)
                {
                    humansToDelete.Add(x);
                    upSpawn++;
                }
                else if (target.position.y > tree.position.y + mapSize.y)
                {
                    humansToDelete.Add(x);
                    downSpawn++;
                }
            }
        });
        // Humans removed here are destroyed without passing through RemoveAI, so they add nothing
        // to randomSpawn.
        humansToDelete.ForEach(x =>
        {
            targets.Remove(x);
            Destroy(x.GetTransform().gameObject);
        });
        SpawnFromBuffer();
    }
    void SpawnFromBuffer()
    {
        while (randomSpawn > 0)
        {
            // Each quarter of the range picks one side, so all four sides are equally likely.
            float random = Random.Range(0f, 1f);
            if (random < .25f)
            {
                upSpawn++;
            } else if (random < .5f)
            {
                downSpawn++;
            } else if (random < .75f)
            {
                leftSpawn++;
            }
            else
            {
                rightSpawn++;
            }
            randomSpawn--;
        }
        while (upSpawn > 0)
        {
            // spawnSize is a Vector2Int, so Random.Range uses its int form: with spawnSize.x 5,
            // the x offset is a whole number from -5 to 4.
            Instantiate(human, new Vector2(tree.position.x + Random.Range(-spawnSize.x, spawnSize.x), tree.position.y + spawnSize.y),Quaternion.identity);
            upSpawn--;
        }
        while (downSpawn > 0)
        {
            Instantiate(human, new Vector2(tree.position.x + Random.Range(-spawnSize.x, spawnSize.x), tree.position.y - spawnSize.y),Quaternion.identity);
            downSpawn--;
        }
        while (leftSpawn > 0)
        {
            // The left and right edges mirror this on y, using the same whole-number range.
            Instantiate(human, new Vector2(tree.position.x - spawnSize.x , tree.position.y + Random.Range(-spawnSize.y, spawnSize.y)),Quaternion.identity);
            leftSpawn--;
        }
        while (rightSpawn > 0)
        {
            Instantiate(human, new Vector2(tree.position.x + spawnSize.x, tree.position.y + Random.Range(-spawnSize.y, spawnSize.y)),Quaternion.identity);
            rightSpawn--;
        }

    }
    /// <summary>
    /// Outlines the despawn rectangle (mapSize) and then the spawn rectangle (spawnSize), both
    /// centred on the tree.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.magenta;
        Gizmos.DrawLine(new Vector3(tree.position.x + mapSize.x, tree.position.y + mapSize.y), new Vector3(tree.position.x + mapSize.x, tree.position.y - mapSize.y));
        Gizmos.DrawLine(new Vector3(tree.position.x + mapSize.x, tree.position.y - mapSize.y), new Vector3(tree.position.x - mapSize.x, tree.position.y - mapSize.y));
        Gizmos.DrawLine(new Vector3(tree.position.x - mapSize.x, tree.position.y - mapSize.y), new Vector3(tree.position.x - mapSize.x, tree.position.y + mapSize.y));
        Gizmos.DrawLine(new Vector3(tree.position.x - mapSize.x, tree.position.y + mapSize.y), new Vector3(tree.position.x + mapSize.x, tree.position.y + mapSize.y));


        // Adding the channels of (1,0,1,1) and (0,1,1,1) gives (1,1,2,2), which sets the inner
        // rectangle apart from the magenta outline.
        Gizmos.color += Color.cyan;
        Gizmos.DrawLine(new Vector3(tree.position.x + spawnSize.x, tree.position.y + spawnSize.y), new Vector3(tree.position.x + spawnSize.x, tree.position.y - spawnSize.y));
        Gizmos.DrawLine(new Vector3(tree.position.x + spawnSize.x, tree.position.y - spawnSize.y), new Vector3(tree.position.x - spawnSize.x, tree.position.y - spawnSize.y));
        Gizmos.DrawLine(new Vector3(tree.position.x - spawnSize.x, tree.position.y - spawnSize.y), new Vector3(tree.position.x - spawnSize.x, tree.position.y + spawnSize.y));
        Gizmos.DrawLine(new Vector3(tree.position.x - spawnSize.x, tree.position.y + spawnSize.y), new Vector3(tree.position.x + spawnSize.x, tree.position.y + spawnSize.y));

    }
}
