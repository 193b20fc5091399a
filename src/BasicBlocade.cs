/*
 * A blockade that meets TargetInterface with do-nothing reactions: charming and panicking do
 * nothing, Cocoon and Despawn return false, and it leaves the scene only through DestroyBlocade.
 */
using UnityEngine;

public class BasicBlocade : MonoBehaviour, TargetInterface
{
    [SerializeField] int hp;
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
    public void DestroyBlocade()
    {
        Destroy(gameObject);
    }
}
