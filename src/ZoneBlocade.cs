/*
 * A barrier between zones that opens when cocooned, if its current zone allows it. Opening points
 * navigation at the next zone, unlocks an ability and loads that zone.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ZoneBlocade : MonoBehaviour, TargetInterface
{
    [SerializeField] ZoneController zoneToLoad;
    [SerializeField] ZoneController loadedZone;

    [SerializeField] int unlockAbility;
    public void Charm()
    {
    }

    public bool Cocoon(bool swapBodies = true)
    {
        if (!loadedZone.OpenNextZone())
        {
            return false;
        }
               
        SoulOfTheForrest.soulOfTheForrest.UpdateNav(zoneToLoad.GetNextNav());
        SoulOfTheForrest.soulOfTheForrest.UnlockAbility(unlockAbility);
        zoneToLoad.Load();
        Destroy(gameObject);

        // Returns false on both paths, even when the blockade opened.
        return false;
    }

    public bool Despawn()
    {
        return false;
    }

    public Transform GetTransform()
    {
        return transform;
    }

    public void Panic(Vector2 positionOfPanmic)
    {
    }
}
