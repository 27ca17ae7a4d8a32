using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Turns the player's hold on an object on and off: its drag, its touch, its collider.
/// </summary>
public class InteractionUtile
{
    public static readonly InteractionUtile instance = new InteractionUtile();

    public void EnableDragAndCollider(GameObject go)
    {
        SetDragAndCollider(go, true);
    }

    public void DisableDragAndCollider(GameObject go)
    {
        SetDragAndCollider(go, false);
    }

    void SetDragAndCollider(GameObject go, bool on)
    {
        foreach (SpriteDrag drag in go.GetComponents<SpriteDrag>())
        {
            drag.enabled = on;
        }
        foreach (Collider2D collider in go.GetComponents<Collider2D>())
        {
            collider.enabled = on;
        }
    }

    /// <summary>
    /// The object takes no more taps: its buttons stop and its collider goes off.
    /// </summary>
    public void DisableTouchAndCollider(GameObject go)
    {
        foreach (Selectable touch in go.GetComponents<Selectable>())
        {
            touch.interactable = false;
        }
        foreach (Collider2D collider in go.GetComponents<Collider2D>())
        {
            collider.enabled = false;
        }
    }

    /// <summary>
    /// The button takes no taps for time seconds.
    /// </summary>
    public void DisableButton(Button btn, float time)
    {
        btn.interactable = false;
        ScheduleManager.Schedule(() =>
        {
            btn.interactable = true;
        }, time);
    }
}
