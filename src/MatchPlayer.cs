/*
 * Runs a dance scene with three dancers. Before the show, an item panel lets the player pick a
 * category and tap items that play a cheer or recolour two trails. Once the show starts, a
 * repeating camera tour moves between the dancers. Start opens the panel on "guzhang". ShowItems
 * builds one cell per icon found in Resources, and OnClickItem turns a cell's name into a 1-based
 * item number for PlayEffect. Dancing starts the tour, and MoveCamera and Update share
 * cameraTarget, which Update follows only while it is non-null.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class MatchPlayer : Performance
{
    public TALDALIA.Match match;

	/// <summary>
	/// Turned off when a dancer finishes its last clip, in OnAllDanceEnd.
	/// </summary>
	public GameObject[] particles;

    /// <summary>
    /// sortBox holds the category toggles and itemBox the scrolling item list; OnOk and
    /// OnSortToggle switch between the two.
    /// </summary>
    public GameObject sortBox;
    public GameObject itemBox;
    /// <summary>
    /// scrollRect is the visible viewport and itemsParent the content with a GridLayoutGroup that
    /// ShowItems fills from the scrollItem template.
    /// </summary>
    public Transform  scrollRect;
    public Transform  scrollItem;
    public Transform  itemsParent;
    public Transform  sortParent;

    /// <summary>
    /// Dancer objects; the clip choice in Performance depends on their GameObject names.
    /// </summary>
    public GameObject leader;
    public GameObject redGirl;
    public GameObject darkGirl;

    /// <summary>
    /// Trails recoloured and switched on by PlayParticle.
    /// </summary>
    public TrailRenderer tr1;
    public TrailRenderer tr2;

    /// <summary>
    /// Transform the camera follows in Update. It is null while MoveCamera tweens the camera, so
    /// the tween and Update don't fight over the position.
    /// </summary>
    private Transform cameraTarget;
    /// <summary>
    /// Position in directions of the next dancer MoveCamera visits; it wraps to 0 after the fourth
    /// entry, which triggers a fresh shuffle.
    /// </summary>
    private int idx = 0;
    /// <summary>
    /// Dancer order for one camera cycle: 0 is the leader, 1 darkGirl and 2 redGirl. The leader is
    /// listed twice, so each cycle of four moves visits her twice.
    /// </summary>
    private int[] directions = new int[] {0, 1, 2, 0};

    /// <summary>
    /// Category name to lock index plus one; initLock subtracts one, so "particle" gives 0 and
    /// "guzhang" gives 1. A child with any other name throws KeyNotFoundException.
    /// </summary>
    Dictionary<string, int> decoSort = new Dictionary<string, int>()
    {
        {"particle", 1},
        {"guzhang", 2}
    };
    /// <summary>
    /// Per category, whether its item list has been opened. ShowItemBox sets the flag, and OnOk
    /// passes the map to CheckSortBox and AllDecorated.
    /// </summary>
    Dictionary<string, bool> decoedSort = new Dictionary<string, bool>()
    {
        {"particle", false},
        {"guzhang", false}
    };

    /// <summary>
    /// Scroll step for the up and down buttons; MoveCamera declares a local offsetY that hides this
    /// field.
    /// </summary>
    float offsetY = 20f;

    /// <summary>
    /// Lower-cased category whose items are on screen; OnClickItem passes it to PlayEffect.
    /// </summary>
    string sortName;
    int itemIndex;
    /// <summary>
    /// Path of the last cheer, kept so StopSound can stop it; it stays empty until PlaySound runs.
    /// </summary>
    string curSoundPath = string.Empty;

    /// <summary>
    /// Opening the "guzhang" list here also marks that category as opened in decoedSort.
    /// </summary>
    protected override void Start()
    {
        ShowBox(itemBox);
        ShowItemBox("guzhang");

        Breath(leader);
        Breath(redGirl);
        Breath(darkGirl);
    }

    private void Update()
    {
        if (cameraTarget == null)
        {
            return;
        }

        // Only the target's x is followed. y keeps the camera's own height and z is pinned at -10,
        // which also undoes the z of 0 that MoveCamera's tween ends on.
        Vector3 pos = cameraTarget.position;

        Vector3 camPos = Camera.main.transform.position;
        Camera.main.gameObject.transform.position  = new Vector3(pos.x, camPos.y, -10f);
        // Re-read after the move so the vcr object gets exactly the camera's new position.
        camPos = Camera.main.transform.position;
        {// vcr
            match.vcr.gameObject.transform.position = new Vector3(pos.x, camPos.y, -10f);
        }
    }
    /// <summary>
    /// Shuffles in place by swapping each slot r with a random later slot. Random.Range(i, len)
    /// excludes len and i equals r + 1, so an element is never swapped with itself. For the
    /// length-4 directions array the loop runs three times, with r = 0, 1, 2.
    /// </summary>
    void Shuffle(int[] values)
    {
        int i = 1, len = values.Length, r = 0, swapped = 0;
        while (i != len)
        {
            int t = UnityEngine.Random.Range(i++, len);
            swapped = values[r];
            values[r] = values[t];
            values[t] = swapped;
            r++;
        }
    }
    /// <summary>
    /// Called every five seconds by InvokeRepeating from Dancing. Each call zooms out over 1 s,
    /// then picks the next dancer and moves the camera and vcr there over 1 s, then zooms in over 2
    /// s. One step thus fits inside the 5 s period.
    /// </summary>
    void MoveCamera()
    {
        // shuffle directions
        if (idx == 0)
        {
            // Only at the start of a cycle, so the whole shuffled order is used before a new one
            // is drawn.
            Shuffle(directions);
        }

        Transform target = null;

        // The callbacks capture these locals, so the values the switch sets are the ones the
        // zoom-in uses.
        float initScale = 0.7f;
        float maxScale = 1.6f;

        // Added to the target's y: 0 for the two girls, 0.5 for the leader.
        float offsetY = 0;

        // The callback is appended after the scale tween, so it runs only once the 1 s zoom-out
        // has finished.
        Sequence sequence = DOTween.Sequence();
        sequence.Append(match.gameObject.transform.DOScale(
            new Vector3(initScale, initScale, initScale), 
            1f));

        sequence.AppendCallback(delegate
            {
                Vector3 pos = Vector3.zero;
                int direction = directions[idx];
                Debug.Log("direction: " + direction);
                // Advanced before the switch so the next call takes the next entry; the modulo
                // wraps 3 back to 0.
                idx++;
                idx %= directions.Length;
                switch (direction)
                {
                    case 0 :
                        target = leader.transform.Find("slots/body_1");
                        maxScale = 1.5f;
                        offsetY = 0.5f;
                        break;
                    case 1 :
                        target = darkGirl.transform.Find("slots/body_1");
                        break;
                    case 2 :
                        target = redGirl.transform.Find("slots/body_1");
                        break;
                    case 3 :

                        break;
                    case 4 :

                        break;
                    default :
                        break;
                }

                // Stops Update's following while the camera moves; following resumes in
                // OnComplete.
                cameraTarget = null;
                pos = target.transform.position;
                pos = new Vector3(pos.x, pos.y, 0) + new Vector3(0, offsetY, 0);

                // move to target
                match.vcr.gameObject.transform.DOMove(pos, 1f);
                // This tween ends at z 0; once cameraTarget is set again, Update puts z back to
                // -10.
                Camera.main.gameObject.transform.DOMove(pos, 1f).OnComplete(()=>
                    {
                        cameraTarget = target;

                        // zoom in
                        match.gameObject.transform.DOScale(new Vector3(maxScale, maxScale, maxScale), 2f).OnComplete(()=>
                            {
                            });
                    });
            });
    }
    /// <summary>
    /// Starts the non-rehearsal dance for all three dancers and frames the leader at once. It then
    /// starts the camera tour with no delay, repeating every five seconds until OnAllDanceEnd
    /// cancels it.
    /// </summary>
    public void Dancing()
    {
        Dancing(leader);
        Dancing(redGirl);
        Dancing(darkGirl);

        cameraTarget = leader.transform.Find("slots/body_1").transform;

        float initScale = 0.7f;
        match.gameObject.transform.DOScale(new Vector3(initScale, initScale, initScale), 1f);

        Vector3 pos = cameraTarget.transform.position;
        Vector3 camPos = Camera.main.gameObject.transform.position;
        Camera.main.gameObject.transform.position = new Vector3(pos.x, pos.y, camPos.z);

        InvokeRepeating("MoveCamera", 0, 5f);
    }

    /// <summary>
    /// Runs each time a dancer reaches its last clip, so it can run once per dancer. The base
    /// freezes that dancer, then the match is told and the tour and particles stop.
    /// </summary>
    override protected void OnAllDanceEnd(GameObject player)
    {
        base.OnAllDanceEnd(player);

        match.OnDanceEnd();

        CancelInvoke("MoveCamera");

		for (int i = 0; i < particles.Length; i++)
		{
			particles[i].SetActive(false);
		}
    }

    /// <summary>
    /// Returns from the item list to the category box. The button stays disabled for 1 s. Then the
    /// sort box is refreshed from decoedSort, and the OK button appears once AllDecorated accepts
    /// the flags.
    /// </summary>
    public void OnOk(Button btn)
    {
		AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3"), 1f);
        btn.interactable = false;
        HideBox(itemBox);
        ShowBox(sortBox);

        ScheduleManager.Schedule(delegate
            {
                btn.interactable = true;

                CheckSortBox(sortParent, decoedSort, new Vector2(-48.5f, 42));

                if (AllDecorated(decoedSort))
                {
                    ShowBtnOk();
                }
            }, 1f);
    }

    /// <summary>
    /// Both scroll buttons move the content by offsetY, 20 units: positive for top, negative for
    /// bottom.
    /// </summary>
    public void OnBtnTop(Button btn)
    {
		AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3"), 1f);
        ScrollRectHelper.instance.ScrollOffsetY(
            scrollRect.GetComponent<RectTransform>(),
            itemsParent.GetComponent<RectTransform>(),
            offsetY);
    }
    public void OnBtnBottom(Button btn)
    {
		AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3"), 1f);
        ScrollRectHelper.instance.ScrollOffsetY(
            scrollRect.GetComponent<RectTransform>(),
            itemsParent.GetComponent<RectTransform>(),
            -offsetY);
    }

    /// <summary>
    /// Ends the stage-decoration step by telling the match, then scales this layer to 1 on x and y
    /// over 1 s. The button stays disabled afterwards.
    /// </summary>
    public void OnStageDecorateOk(Button btn)
    {
		AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3"), 1f);
        btn.interactable = false;

        match.OnShowStageEnd();

        float maxScale = 1.0f;
        transform.DOScale(new Vector3(maxScale, maxScale, 1f), 1f)
            .OnComplete(delegate 
                {
                });
    }

    /// <summary>
    /// Rebuilds the list for the category, marks it opened and slides the panel to
    /// leftScrollItemsPosX over 1 s. A name not yet in decoedSort is added as a new key rather than
    /// throwing.
    /// </summary>
    void ShowItemBox(string sortName)
    {
        ShowItems(sortName);
        decoedSort[sortName] = true;

		AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("side bar open"));

        // show items 
        var boxController = itemBox.GetComponent<RectTransform>();
        boxController.DOAnchorPosX(leftScrollItemsPosX, 1f)
            .OnComplete(delegate 
                {
                });
    }
    /// <summary>
    /// Sets up lock state on each category toggle under itemParent, taking the index from decoSort,
    /// and routes their clicks to OnSortToggle.
    /// </summary>
    void initLock(GameObject itemParent, ItemType type)
    {
		foreach (Transform trans in itemParent.transform)
		{
			GameObject item = trans.gameObject;

			int index = decoSort[item.name] - 1;
			lockItem(item, type, index);
		}
    }
    /// <summary>
    /// Adds the click handle only when the object has none, so repeated calls reuse it.
    /// </summary>
    void lockItem(GameObject go, ItemType type, int idx)
    {
		var handle = go.transform.GetComponent<ScrollRectItemClickHandle>();
        if (handle == null)
        {
            handle = go.AddComponent<ScrollRectItemClickHandle>();
        }
		// Needs an active object at Canvas/ShopCanvas; if Find returns null, the .transform access
		// throws.
		Transform canvas = GameObject.Find("Canvas/ShopCanvas").transform;
        handle.popCanvas = canvas.transform;
	    handle.OnClick = OnSortToggle;
        handle.InitLock(type, idx, false);
    }
    /// <summary>
    /// Only "guzhang" sets the item type; any other name leaves GameData.instance.itemType as it
    /// was.
    /// </summary>
    void SetItemType(string pSortName)
    {
        switch (pSortName)
        {
            case "guzhang" : 
                GameData.instance.itemType = ItemType.eMatchPlayerSound;
                break;
            default :
                break;
        }
    }
    /// <summary>
    /// Loads icons for the category until one is missing and builds one cell per icon. Cells are
    /// named 0, 1, 2 and so on, so OnClickItem can parse the index, and each cell's lock index k
    /// equals its name.
    /// </summary>
    void ShowItems(string pSortName)
    {
        SetItemType(pSortName);

        sortName = pSortName.ToLower();
        Debug.Log("sortName: " + sortName);

        UIManager.DestroyChildren(itemsParent);
        int i = 1; // index  of item sprite
        int j = 0; // index of name  / index of list
        int k = 0; // index of reward
        while (true)
        {
            // GetIconSprite adds one to i, so the first path tried is the category name followed
            // by 2, e.g. ui/UIicon/guzhang2.
            var sprite = GetIconSprite(sortName, i);
            if (sprite != null)
            {
                var go = Instantiate (scrollItem.gameObject);
                var tr = go.transform;
                tr.SetParent(itemsParent);
                tr.localScale = Vector3.one; // NOTICE : set parent then scale to one
                go.name = j.ToString();
                go.SetActive(true);
                tr.Find("Icon").GetComponentInChildren<Image>().sprite = sprite;
                tr.Find("Icon").GetComponentInChildren<Image>().SetNativeSize();

                var handle = go.transform.GetComponent<ScrollRectItemClickHandle>();
                if (handle == null)
                {
                    handle = go.AddComponent<ScrollRectItemClickHandle>();
                }
		        Transform canvas = GameObject.Find("Canvas/ShopCanvas").transform;
                handle.popCanvas = canvas.transform;

	            handle.OnClick = OnClickItem;
                // Item cells pass a video lock type, while category toggles in lockItem pass none.
                handle.InitLock(GameData.instance.itemType, k, true, LockType.eVideoLock);
                i++;
                j++;
                k++;
            }
            else
            {
                // Resources.Load returns null for a missing path, which ends the loop, so the icon
                // numbers must run without a gap.
                break;
            }
        }

        // set content size to fit suitable
        var gridLayout   = itemsParent.GetComponent<GridLayoutGroup>();
        var itemsContent = itemsParent.GetComponent<RectTransform>();
        // Height fits j rows plus padding. With 4 items, cell height 100, spacing 10 and padding 5
        // and 5, the content is 4 × 110 + 10 = 450 tall and one cell wide.
        itemsContent.sizeDelta = new Vector2(gridLayout.cellSize.x, 
                                             j * (gridLayout.cellSize.y + gridLayout.spacing.y) + 
                                             gridLayout.padding.top + 
                                             gridLayout.padding.bottom);
        // Pivot and both anchors at the left middle, so the content is placed from that point of
        // its parent.
        Vector2 pivot = new Vector2(0, 0.5f);
        itemsContent.pivot = pivot;
        itemsContent.anchorMin = pivot;
        itemsContent.anchorMax = pivot;
    }


    /// <summary>
    /// True when subRect lies horizontally inside rect with 5 units of slack on each side.
    /// GetWorldCorners puts bottom-left at 0 and top-right at 2, so only the x of those two corners
    /// is compared.
    /// </summary>
    bool FullVisible(Transform subRect, Transform rect)
    {
        bool bResult = false;
        Vector3[] corners = new Vector3[4];
        Vector3[] corners1 = new Vector3[4];

        subRect.GetComponent<RectTransform>().GetWorldCorners(corners);
        rect.GetComponent<RectTransform>().GetWorldCorners(corners1);

        if (corners[0].x > corners1[0].x - 5f  && 
            corners[2].x < corners1[2].x + 5f )
        {
            bResult = true;
        }

        return bResult;
    }
    /// <summary>
    /// Vertical twin of FullVisible. With rect spanning y 0 to 300, a cell from -4 to 96 counts as
    /// visible and one from -6 to 94 does not.
    /// </summary>
    bool FullVisibleV(Transform subRect, Transform rect)
    {
        bool bResult = false;
        Vector3[] corners = new Vector3[4];
        Vector3[] corners1 = new Vector3[4];

        subRect.GetComponent<RectTransform>().GetWorldCorners(corners);
        rect.GetComponent<RectTransform>().GetWorldCorners(corners1);

        if (corners[0].y > corners1[0].y - 5f && 
            corners[2].y < corners1[2].y + 5f )
        {
            bResult = true;
        }

        return bResult;
    }

    /// <summary>
    /// Acts only for a toggle that is now on; a toggle turned off returns early. The toggle's
    /// GameObject name is the category passed to ShowItemBox.
    /// </summary>
    public void OnSortToggle (GameObject toggle)
    {
        var isOn = toggle.GetComponent<Toggle>().isOn;
        if (!isOn)
        {
            return;
        }
		AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3"), 1f);

        HideBox(sortBox);
        ShowItemBox(toggle.gameObject.name);
    }
    /// <summary>
    /// Scrolls the list to the top through ScheduleManager with zero delay instead of calling the
    /// helper directly.
    /// </summary>
    void ScrollItems()
    {
        ScheduleManager.Schedule(delegate 
                {
                    ScrollRectHelper.instance.ScrollToTop(
                       scrollRect.GetComponent<RectTransform>(), 
                       itemsParent.GetComponent<RectTransform>());
                }, 0f);
    }
    /// <summary>
    /// A click plays its effect, a cheer or a trail colour, only when the cell is fully visible
    /// vertically and the item is unlocked. Otherwise the handle is marked clicked so that it can
    /// handle the locked or partly hidden case itself.
    /// </summary>
    protected void OnClickItem(GameObject clickedItem)
    {
        // Cell names are the 0-based indices set in ShowItems; a non-numeric name throws
        // FormatException.
        int index = int.Parse(clickedItem.name);

        if (FullVisibleV(clickedItem.transform, scrollRect) && IapManagerBase.instance.CheckRights(GameData.instance.itemType, index))
        {
            // The effect methods take 1-based numbers, so cell "0" plays CHEERS1 or the first
            // trail colour.
            itemIndex = index + 1;
            // sound
            PlayItemSelectionSound();
            // effect
            PlayEffect(sortName, itemIndex);
        }
        else
        {
            var handle = clickedItem.GetComponent<ScrollRectItemClickHandle>();
            handle.clicked = true;
        }
    }

    /// <summary>
    /// Builds ui/UIicon/ plus the category and index + 1; Resources.Load gives null when no sprite
    /// is at that path.
    /// </summary>
    Sprite GetIconSprite(string sortName, int index)
    {
        string spritePath = "ui/UIicon/";
        spritePath += sortName + (index + 1).ToString("D1");
        if (string.IsNullOrEmpty(spritePath))
        {
            return null;
        }
        var sprite = Resources.Load<Sprite>(spritePath);

        return sprite;
    }

    /// <summary>
    /// Dispatches on the lower-cased category; any other category only logs.
    /// </summary>
    void PlayEffect(string pSortName, int pItemIndex)
    {
        Debug.Log("PlayEffect: " + pSortName + pItemIndex);
        switch(pSortName)
        {
			case "particle":
				PlayParticle(pItemIndex);
				break;
            case "guzhang":
                PlaySound(pItemIndex);
                break;
            default :
                break;
        }
    }
	/// <summary>
	/// Sets both trails to the chosen start colour fading to white, with channels written as 0-255
	/// values divided by 255. An index outside 1 to 4 keeps the current colours but still switches
	/// the trails on.
	/// </summary>
	public void PlayParticle(int index)
	{
		switch (index)
		{
			case 1:
				tr1.startColor = new Color(255f/255, 132f/255, 0f/255);
                tr1.endColor   = new Color(255f/255, 255f/255, 255f/255);
                tr2.startColor = new Color(255f/255, 132f/255, 0f/255);
                tr2.endColor   = new Color(255f/255, 255f/255, 255f/255);
				break;
			case 2:
				tr1.startColor = new Color(255f/255, 0f/255, 216f/255);
                tr1.endColor   = new Color(255f/255, 255f/255, 255f/255);
                tr2.startColor = new Color(255f/255, 0f/255, 216f/255);
                tr2.endColor   = new Color(255f/255, 255f/255, 255f/255);
				break;
			case 3:
				tr1.startColor = new Color(0f/255, 255f/255, 76f/255);
                tr1.endColor   = new Color(255f/255, 255f/255, 255f/255);
                tr2.startColor = new Color(0f/255, 255f/255, 76f/255);
                tr2.endColor   = new Color(255f/255, 255f/255, 255f/255);
				break;
			case 4:
				tr1.startColor = new Color(19f/255, 163f/255, 255f/255);
                tr1.endColor   = new Color(255f/255, 255f/255, 255f/255);
                tr2.startColor = new Color(19f/255, 163f/255, 255f/255);
                tr2.endColor   = new Color(255f/255, 255f/255, 255f/255);
				break;
		}
        tr1.gameObject.SetActive(true);
        tr2.gameObject.SetActive(true);
	}

    /// <summary>
    /// Nothing to stop until PlaySound has stored a path.
    /// </summary>
    public void StopSound()
    {
        if (curSoundPath.Length > 0)
        {
            AudioManager.Instance.StopSoundEffect(curSoundPath);
        }
    }
    /// <summary>
    /// Stops the previous cheer first so only one plays at a time. index must be 1 to 4; other
    /// values throw IndexOutOfRangeException.
    /// </summary>
    void PlaySound(int index)
    {
        StopSound();

        string[] soundArr = {
            "CHEERS1",
            "CHEERS2",
            "CHEERS3",
            "CHEERS4"
        };

        curSoundPath = AudioPathManager.Instance.GetSoundPath(soundArr[index - 1]);
        AudioManager.Instance.PlaySoundEffect(curSoundPath, 1f);
    }
}
