using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Tells, with its own GameObject, when another collider comes onto it or leaves it;
/// colliderTarget is that other collider.
/// </summary>
public class ColliderEvent : MonoBehaviour
{
    public Collider2D colliderTarget;
    public UnityEvent<GameObject> onEnter = new UnityEvent<GameObject>();
    public UnityEvent<GameObject> onExit = new UnityEvent<GameObject>();

    void OnTriggerEnter2D(Collider2D other)
    {
        colliderTarget = other;
        onEnter.Invoke(gameObject);
    }

    void OnTriggerExit2D(Collider2D other)
    {
        colliderTarget = other;
        onExit.Invoke(gameObject);
    }
}
