using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The click and the lock of a list item. A click calls OnClick with the item. An owner that
/// refuses a locked item sets clicked, and the unlock prompt then shows in popCanvas; once the item
/// is unlocked, OnClick runs again.
/// </summary>
public class ScrollRectItemClickHandle : MonoBehaviour, IPointerClickHandler
{
    public Transform popCanvas;
    public Action<GameObject> OnClick;

    ItemType type;
    int index;
    LockType lockType;
    GameObject lockMark;
    bool isClicked;

    /// <summary>
    /// With showLock, a locked item wears the lock mark.
    /// </summary>
    public void InitLock(ItemType type, int index, bool showLock, LockType lockType = LockType.ePurchaseLock)
    {
        this.type = type;
        this.index = index;
        this.lockType = lockType;
        if (showLock && !IapManagerBase.instance.CheckRights(type, index))
        {
            lockMark = Instantiate(Resources.Load<GameObject>("Prefabs/ItemLock"));
            lockMark.transform.SetParent(transform, false);
        }
    }

    public bool clicked
    {
        get { return isClicked; }
        set
        {
            isClicked = value;
            if (value && !IapManagerBase.instance.CheckRights(type, index))
            {
                IapManagerBase.instance.ShowUnlock(popCanvas, type, index, lockType, Unlocked);
            }
        }
    }

    void Unlocked()
    {
        isClicked = false;
        Destroy(lockMark);
        OnClick(gameObject);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        OnClick(gameObject);
    }
}
