using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Common actions a target can receive, plus access to its transform.
/// </summary>
public interface TargetInterface
{
    bool Cocoon(bool swapBodies = true);
    void Panic(Vector2 positionOfPanmic);
    void Charm();
    bool Despawn();
    Transform GetTransform();
}
