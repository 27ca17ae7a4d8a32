/*
 * Puts a game layer behind a shop lock. On start it builds a lock button from a prefab and asks
 * ButtonClickHandle whether the item for sceneName is still locked. If it is not locked, the game
 * starts at once. If it is locked, the map button is shown, the screen is blocked for one second
 * and then the lock button is clicked on the player's behalf. The click callback and the unlock
 * callback both end in OnBtnClick, which hides the map and the lock and starts the game.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using OpenCVForUnity;
using Sample;
using System.Collections.Generic;

public class ModuleUI : MonoBehaviour
{
    public RectTransform handTip;

    private Sequence m_HandTipQue;
    public BaseLayer game;
    public GameObject btnMap;
    public string sceneName = "";
    /// <summary>
    /// Maps sceneName to a one-based shop position, and InitLock subtracts one, so "Graffiti"
    /// becomes index 2; a name not listed here throws on lookup.
    /// </summary>
    private Dictionary<string, int> shopSort = new Dictionary<string, int>()
    {
        { "MakeUp", 1 },
        { "DressUp", 2 },
        { "Graffiti", 3 },
        { "Trainning", 4 },
    };
    GameObject shopLock = null;

    void Start()
    {
        if(!InitLock(sceneName))
        {
            OnBtnClick(null);
        } else
        {
            btnMap.SetActive(true);
            UIManager.instance.LockScreen(-1f);
            ScheduleManager.Schedule(() =>
            {
                UIManager.instance.UnlockScreen();
                shopLock.GetComponent<ButtonClickHandle>().Click();
            }, 1f);
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }

    protected bool InitLock(string name)
    {
        shopLock = Instantiate(Resources.Load<GameObject>("Prefabs/ShopLock"));
        return lockItem(shopLock, ItemType.eShop, shopSort[name] - 1);
    }

    public void OnUnlock(GameObject go)
    {
        OnBtnClick(null);
    }

    private bool lockItem(GameObject go, ItemType type, int idx)
    {
        ButtonClickHandle btnHandle = go.transform.GetComponent<ButtonClickHandle>();
        if (btnHandle == null)
        {
            btnHandle = go.AddComponent<ButtonClickHandle>();
        }
        Transform lockCanvas = GameObject.Find("CanvasLock").transform;
        btnHandle.popCanvas = lockCanvas.transform;
        btnHandle.OnClick = OnBtnClick;
        btnHandle.OnUnlock = OnUnlock;
        bool isLock = btnHandle.InitLock(type, idx, false, LockType.eVideoLock);
        if (isLock)
        {
            btnHandle.ShowLock("Prefabs/SceneLock");
            // Only a locked item is reparented under CanvasLock and stretched to fill it; zero
            // offsets make its rect match the parent's.
            go.transform.parent = lockCanvas;
            go.transform.localScale = Vector3.one;
            go.transform.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            go.transform.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            return true;
        }
        return false;
    }

    void OnBtnClick(GameObject go)
    {        
        btnMap.SetActive(false);
        shopLock.GetComponent<Image>().DOFade(0, 0);
        ScheduleManager.Schedule(() =>
        {
            shopLock.SetActive(false);
        }, 1f);
        game.UnlockGame();
        game.StartGame();
    }
}
