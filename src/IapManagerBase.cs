using System;
using System.Collections.Generic;
using System.IO;
using Store;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Which items are locked (Locks.txt, built into the game) and which rights the player owns. A
/// right comes from the store: bought, or earned by watching a rewarded video.
/// </summary>
public class IapManagerBase
{
    public static readonly IapManagerBase instance = new IapManagerBase();

    readonly HashSet<string> locked = new HashSet<string>();
    readonly HashSet<string> owned = new HashSet<string>();

    IapManagerBase()
    {
        using (Stream data = typeof(IapManagerBase).Assembly.GetManifestResourceStream("Locks.txt"))
        using (StreamReader reader = new StreamReader(data))
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                line = line.Split('#')[0].Trim();
                if (line.Length > 0)
                {
                    locked.Add(line.Replace(' ', '_'));
                }
            }
        }
    }

    static string Product(ItemType type, int index)
    {
        return type + "_" + index;
    }

    /// <summary>
    /// True for a free item and for one whose right is owned.
    /// </summary>
    public bool CheckRights(ItemType type, int index)
    {
        string product = Product(type, index);
        return !locked.Contains(product) || owned.Contains(product);
    }

    /// <summary>
    /// Asks the store for the right; done hears whether the player now owns it.
    /// </summary>
    public void Unlock(ItemType type, int index, LockType lockType, Action<bool> done)
    {
        string product = Product(type, index);
        Action<bool> answer = (paid) =>
        {
            Debug.Log("store: " + product + (paid ? " unlocked" : " not paid"));
            if (paid)
            {
                owned.Add(product);
            }
            done(paid);
        };
        if (lockType == LockType.eVideoLock)
        {
            StoreService.ShowRewardedVideo(product, answer);
        }
        else
        {
            StoreService.Purchase(product, answer);
        }
    }

    /// <summary>
    /// Shows the unlock prompt in popCanvas. Its unlock button asks the store, and once the right is
    /// owned the prompt closes and onUnlock runs; its close button only closes it.
    /// </summary>
    public void ShowUnlock(Transform popCanvas, ItemType type, int index, LockType lockType, Action onUnlock)
    {
        GameObject pop = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/UnlockPop"));
        pop.transform.SetParent(popCanvas, false);
        pop.transform.Find("btnUnlock").GetComponent<Button>().onClick.AddListener(() =>
        {
            Unlock(type, index, lockType, (paid) =>
            {
                if (paid)
                {
                    UnityEngine.Object.Destroy(pop);
                    onUnlock();
                }
            });
        });
        pop.transform.Find("btnClose").GetComponent<Button>().onClick.AddListener(() =>
        {
            UnityEngine.Object.Destroy(pop);
        });
    }
}
