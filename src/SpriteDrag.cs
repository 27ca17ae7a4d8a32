using System;
using UnityEngine;

/// <summary>
/// Drags its object with the pointer, keeping the offset at which it was taken, and tells its
/// listeners each step of the drag.
/// </summary>
public class SpriteDrag : MonoBehaviour
{
    public event Action<SpriteDrag> OnPrevBeginDragAction;
    public event Action<SpriteDrag> OnBeginDragAction;
    public event Action<SpriteDrag> OnDragAction;
    public event Action<SpriteDrag> OnEndDragAction;

    Vector3 grab;

    void OnMouseDown()
    {
        if (OnPrevBeginDragAction != null)
        {
            OnPrevBeginDragAction(this);
        }
        grab = transform.position - PointerInWorld();
        if (OnBeginDragAction != null)
        {
            OnBeginDragAction(this);
        }
    }

    void OnMouseDrag()
    {
        Vector3 p = PointerInWorld() + grab;
        transform.position = new Vector3(p.x, p.y, transform.position.z);
        if (OnDragAction != null)
        {
            OnDragAction(this);
        }
    }

    void OnMouseUp()
    {
        if (OnEndDragAction != null)
        {
            OnEndDragAction(this);
        }
    }

    static Vector3 PointerInWorld()
    {
        Vector3 p = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        return new Vector3(p.x, p.y, 0);
    }
}
