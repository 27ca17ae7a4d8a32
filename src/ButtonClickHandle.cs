using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Sample
{
    /// <summary>
    /// A button behind a lock, such as a whole scene's. Click on a locked one opens the unlock
    /// prompt in popCanvas, else it calls OnClick; an unlock calls OnUnlock.
    /// </summary>
    public class ButtonClickHandle : MonoBehaviour, IPointerClickHandler
    {
        public Transform popCanvas;
        public Action<GameObject> OnClick;
        public Action<GameObject> OnUnlock;

        ItemType type;
        int index;
        LockType lockType;
        GameObject lockMark;

        /// <summary>
        /// Whether the button is locked. Every caller shows the lock itself (ShowLock), so showLock
        /// is taken as passed.
        /// </summary>
        public bool InitLock(ItemType type, int index, bool showLock, LockType lockType)
        {
            this.type = type;
            this.index = index;
            this.lockType = lockType;
            return !IapManagerBase.instance.CheckRights(type, index);
        }

        public void ShowLock(string prefabPath)
        {
            lockMark = Instantiate(Resources.Load<GameObject>(prefabPath));
            lockMark.transform.SetParent(transform, false);
        }

        public void Click()
        {
            if (IapManagerBase.instance.CheckRights(type, index))
            {
                OnClick(gameObject);
                return;
            }
            IapManagerBase.instance.ShowUnlock(popCanvas, type, index, lockType, () =>
            {
                Destroy(lockMark);
                OnUnlock(gameObject);
            });
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            Click();
        }
    }
}
