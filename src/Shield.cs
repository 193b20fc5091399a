/*
 * A target that ignores every action: it cannot be cocooned or despawned, and charm and panic do
 * nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Shield : MonoBehaviour, TargetInterface
{
    public void Charm()
    {
    }

    public bool Cocoon(bool swapBodies = true)
    {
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
