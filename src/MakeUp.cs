/*
 * Runs the makeup stage. After loading, one of two rival characters speaks and is kept while the
 * other is destroyed, and then a category sidebar slides in. Picking a category hides that
 * sidebar, fills an item sidebar with icons loaded by name until one is missing, and marks the
 * category as visited. Clicking an item records the choice in GameData and either resets that
 * category or slides in a draggable tool whose drag events drive MakeupPlayer, which draws every
 * frame. Every third chosen item adds score, and once every category has been visited the Ok
 * button is shown.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class MakeUp : Performance
{

	public Transform topItems;

	public GameObject dialogDark;
	public GameObject dialogRed;

	public Animator darkGirl;
	public Animator redGirl;

	public Animator leadGirl;

	public MakeupPlayer player;


	public Transform scrollRect;
	public Transform scrollItem;

	public Transform itemsParent;


	public Transform sortScrollRect;
	public Transform sortItemsParent;

	public Transform sortParent;

	public Transform sortBox;
	public Transform itemBox;


	public Button btnSortOk;

	public Transform tool;

	private Transform curTool;

	private const float deltaZ = 0.0001f;

	public Capturer capturer;
	public GameObject photoPreView;

	/// <summary>
	/// The score is shown as n/100, and ShowScore clamps it to the range 0 to 100.
	/// </summary>
	private int score;

	public GameObject scoreLabel;
	public GameObject scoreSlider;
	public GameObject scoreStar;

	/// <summary>
	/// Counts non-reset item picks since the current category was opened, and OnSortToggle sets it
	/// back to zero.
	/// </summary>
	private int clickTimes;

	/// <summary>
	/// The distance one press of the top or bottom scroll button moves the list.
	/// </summary>
	private float offsetY = 20f;

	/// <summary>
	/// Holds the lower-cased category currently listed in the item box, which OnClickItem passes to
	/// PrepareMakeup along with the picked index.
	/// </summary>
	private string sortName;
	private int itemIndex;

	protected override void Start()
	{
		ModuleManager.Instance.EnterModule("dailycare1.0_core_makeup");
		base.Start();
		Breath(leadGirl.gameObject);

		AudioManager.Instance.PlayBgMusic(AudioPathManager.Instance.GetBGMusicPath("4 - makeup"), true);

		// Fills the item box once at startup. SetItemType has no case for this name, so GameData's
		// item type is left unchanged.
		ShowItems("shoes");
		// Each child of sortParent must be named after a key of decoSort.
		initLock(sortParent.gameObject, ItemType.eNull);

		AddToolDragActions();
		AddListener();
		ShowLoading();
	}

	protected override void LoadEnd()
	{
		// Random.Range with int arguments excludes the upper bound, so it returns 1 to 9. The four
		// even values (2, 4, 6, 8) pick the red character and the five odd values pick the dark
		// one.
		if (UnityEngine.Random.Range(1, 10) % 2 == 0)
		{
			SetPositonX(redGirl.transform, -1f);
			Say(redGirl, "makeup 1", dialogRed, "meangirl_dark_makeup");
			GameObject.DestroyImmediate(darkGirl.gameObject);
		}
		else
		{
			Say(darkGirl, "makeup 2", dialogDark, "meangirl_dark_makeup");

			SetPositonX(darkGirl.transform, -1f);
			GameObject.DestroyImmediate(redGirl.gameObject);
		}

	}

	protected override void OnSpeakEnd()
	{
		ShowSortBox();


		ShowTopItems(topItems);
		leadGirl.transform.DOLocalMoveX(1.06f, 1f);
	}

	protected override LevelupType GetLevelupType()
	{
		return LevelupType.eBeauty;
	}



	void Update()
	{
		player.Draw();
	}

	/// <summary>
	/// Holds the 1-based category order. initLock subtracts 1 to get the lock index, so brow locks
	/// as slot 0 and hair as slot 7.
	/// </summary>
	Dictionary<string, int> decoSort = new Dictionary<string, int>
	{
		{ "brow", 1 },
		{ "eyeline", 2 },
		{ "eyeshadow", 3 },
		{ "eyelash", 4 },
		{ "blusher", 5 },
		{ "mouth", 6 },
		{ "pupil", 7 },
		{ "hair", 8 },
	};

	/// <summary>
	/// Records which categories have been opened at least once. ShowItemBox sets an entry to true,
	/// and OnOk shows the Ok button once AllDecorated finds every entry set.
	/// </summary>
	Dictionary<string, bool> decoedSort = new Dictionary<string, bool>
	{
		{ "brow", false },
		{ "eyeline", false },
		{ "eyeshadow", false },
		{ "eyelash", false },
		{ "blusher", false },
		{ "mouth", false },
		{ "pupil", false },
		{ "hair", false },
	};

	public void OnBtnMap()
	{
		UIManager.instance.LockScreen();
		AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3"));
		SceneManager.LoadScene("Map");
	}

	public void OnBtnTakePhoto()
	{
		capturer.gameObject.SetActive(true);
		UIManager.instance.LockScreen();
		AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_camera.mp3"));
		Texture2D texture = capturer.TakePhoto();

		// The old preview texture is destroyed before its sprite is replaced, so each new photo
		// does not leave the previous texture in memory.
		Texture2D old = photoPreView.transform.Find("bg/photo").GetComponent<Image>().sprite.texture;
		DestroyImmediate(old);
		Sprite sprite = Sprite.Create(texture, new Rect(Vector2.zero, new Vector2(texture.width, texture.height)), new Vector2(0.5f, 0.5f));
		photoPreView.transform.Find("bg/photo").GetComponent<Image>().sprite = sprite;
		var path = GameData.instance.getPhotoSaveToSharePath();
		capturer.Save(path);
		photoPreView.GetComponent<ShareUI>().shareImgPath = path;
		UIManager.instance.ShowDialog(photoPreView);
		// The capturer is active only while the photo is taken and saved.
		capturer.gameObject.SetActive(false);
	}

	public void OnOk(Button btn)
	{
		AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3"));
		// Stays disabled until the scheduled callback below re-enables it, so repeated taps cannot
		// start overlapping close animations.
		btn.interactable = false;

		HideItemBox();
		ShowSortBox();

		if (curTool != null)
		{
			// Moves the active tool off to the right, then hides it and clears the reference
			// unless another tool has taken it meanwhile.
			Transform movingTool = curTool;
			curTool.DOMove(new Vector3(7.68f, 0, 0), 1f).OnComplete(() =>
				{
					movingTool.gameObject.SetActive(false);
					if (curTool == movingTool) curTool = null;
				});
		}

		ScheduleManager.Schedule(() =>
			{
				btn.interactable = true;
				CheckSortBox(sortParent, decoedSort, new Vector2(0f, 42f));

				if (AllDecorated(decoedSort))
				{
					ShowBtnOk();
				}
			}, 1f, false, 1f);
	}

	public void OnBtnTop(Button btn)
	{
		AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3"));

		// The button's parent name decides which list moves: ItemBox scrolls the item list,
		// SortBox scrolls the category list, and any other parent does nothing.
		if (btn.transform.parent.gameObject.name == "ItemBox")
		{
			ScrollRectHelper.instance.ScrollOffsetY(scrollRect.GetComponent<RectTransform>(), itemsParent.GetComponent<RectTransform>(), offsetY, 1.5f);
		}
		else if (btn.transform.parent.gameObject.name == "SortBox")
		{
			ScrollRectHelper.instance.ScrollOffsetY(sortScrollRect.GetComponent<RectTransform>(), sortItemsParent.GetComponent<RectTransform>(), offsetY, 1.5f);
		}
	}

	public void OnBtnBottom(Button btn)
	{
		AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3"));

		if (btn.transform.parent.gameObject.name == "ItemBox")
		{
			ScrollRectHelper.instance.ScrollOffsetY(scrollRect.GetComponent<RectTransform>(), itemsParent.GetComponent<RectTransform>(), -offsetY, 1.5f);
		}
		else if (btn.transform.parent.gameObject.name == "SortBox")
		{
			ScrollRectHelper.instance.ScrollOffsetY(sortScrollRect.GetComponent<RectTransform>(), sortItemsParent.GetComponent<RectTransform>(), -offsetY, 1.5f);
		}
	}


	void ShowSortBox()
	{
		AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("side bar open"));
		sortBox.GetComponent<RectTransform>().DOAnchorPosX(leftScrollItemsPosX, 1f);
		sortBox.gameObject.SetActive(true);
	}

	void HideSortBox()
	{
		// Moving to -1000 places the box off-screen to the left. It is deactivated only after the
		// slide ends, so it stays visible while moving.
		sortBox.GetComponent<RectTransform>().DOAnchorPosX(-1000f, 1f).OnComplete(() =>
			{
				sortBox.gameObject.SetActive(false);
			});
	}

	void ShowItemBox(string sortName)
	{
		ShowItems(sortName);
		// The category counts as visited as soon as it is opened, whether or not an item is
		// chosen.
		decoedSort[sortName] = true;

		AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("side bar open"));
		itemBox.gameObject.SetActive(true);
		itemBox.GetComponent<RectTransform>().DOAnchorPosX(leftScrollItemsPosX, 1f).OnComplete(() =>
			{
				ScrollItems();
			});
	}

	void HideItemBox()
	{
		itemBox.GetComponent<RectTransform>().DOAnchorPosX(-1000f, 1f).OnComplete(() =>
			{
				// The sort Ok button is re-enabled only once the item box has fully left the
				// screen.
				btnSortOk.interactable = true;
				itemBox.gameObject.SetActive(false);
			});
	}


	void initLock(GameObject itemParent, ItemType type)
	{
		foreach (Transform t in itemParent.transform)
		{
			GameObject item = t.gameObject;
			// A child whose name is not a key of decoSort throws KeyNotFoundException here.
			lockItem(item, type, decoSort[item.name] - 1);
		}
	}

	void lockItem(GameObject go, ItemType type, int idx)
	{
		var handle = go.transform.GetComponent<ScrollRectItemClickHandle>();
		if (handle == null)
		{
			handle = go.AddComponent<ScrollRectItemClickHandle>();
		}
		var popCanvas = GameObject.Find("Canvas/ShopCanvas").transform;
		handle.popCanvas = popCanvas;
		handle.OnClick = OnSortToggle;
		handle.InitLock(type, idx, false, LockType.eVideoLock);
	}


	void SetItemType(string pSortName)
	{
		switch (pSortName)
		{
			case "blusher":
				GameData.instance.itemType = ItemType.eMakeupBlusher;
				break;
			case "brow":
				GameData.instance.itemType = ItemType.eMakeupBrow;
				break;
			case "eyelash":
				GameData.instance.itemType = ItemType.eMakeupEyelash;
				break;
			case "eyeline":
				GameData.instance.itemType = ItemType.eMakeupEyeline;
				break;
			case "eyeshadow":
				GameData.instance.itemType = ItemType.eMakeupEyeshadow;
				break;
			case "mouth":
				GameData.instance.itemType = ItemType.eMakeupMouth;
				break;
			case "pupil":
				GameData.instance.itemType = ItemType.eMakeupPupil;
				break;
			case "hair":
				GameData.instance.itemType = ItemType.eMakeupHair;
				break;

			default:
				break;
		}
	}

	void ShowItems(string pSortName)
	{
		SetItemType(pSortName);
		sortName = pSortName.ToLower();
		Debug.Log("sortName: " + sortName);
		UIManager.DestroyChildren(itemsParent);
		// i, count and idx advance together, so each item's name, lock index and icon index are
		// the same number.
		int i = 0, count = 0, idx = 0;
		while (true)
		{
			// Index 0 loads the reset icon. The loop stops at the first index whose sprite is
			// missing, so icon files must be numbered without gaps.
			Sprite sprite = GetIconSprite(sortName, i);

			if (sprite != null)
			{
				GameObject go = UnityEngine.Object.Instantiate(scrollItem.gameObject);
				Transform itemTransform = go.transform;
				itemTransform.SetParent(itemsParent);
				itemTransform.localScale = Vector3.one;
				// OnClickItem parses this name back into the item index.
				go.name = count.ToString();
				go.SetActive(true);

				itemTransform.Find("Icon").GetComponentInChildren<Image>().sprite = sprite;
				itemTransform.Find("Icon").GetComponentInChildren<Image>().SetNativeSize();

				// Pupil icons are moved to world x = 0 while keeping their height and depth.
				if (sortName == "pupil")
				{
					Vector3 pos = itemTransform.Find("Icon").transform.position;
					itemTransform.Find("Icon").transform.position = new Vector3(0f, pos.y, pos.z);
				}

				var handle = go.transform.GetComponent<ScrollRectItemClickHandle>();
				if (handle == null)
				{
					handle = go.AddComponent<ScrollRectItemClickHandle>();
				}
				var popCanvas = GameObject.Find("Canvas/ShopCanvas").transform;
				handle.popCanvas = popCanvas;
				handle.OnClick = OnClickItem;
				handle.InitLock(GameData.instance.itemType, idx, true, LockType.eVideoLock);

				i++;
				count++;
				idx++;
			}
			else
			{
				break;
			}
		}

		var grid = itemsParent.GetComponent<GridLayoutGroup>();

		var rts = itemsParent.GetComponent<RectTransform>();
		// The height fits every row. For example, 5 items with cell height 100, spacing 10 and
		// padding of 20 top and bottom give 5 × 110 + 40 = 590.
		rts.sizeDelta = new Vector2(grid.cellSize.x, count * (grid.cellSize.y + grid.spacing.y) + grid.padding.top + grid.padding.bottom);
		var pivot = new Vector2(0, 0.5f);
		rts.pivot = pivot;
		rts.anchorMin = pivot;
		rts.anchorMax = pivot;
	}

	private bool FullVisible(Transform subRect, Transform rect)
	{
		bool isVisible = false;
		var subRectangleCorners = new Vector3[4];
		var rectangleCorners = new Vector3[4];
		subRect.GetComponent<RectTransform>().GetWorldCorners(subRectangleCorners);
		rect.GetComponent<RectTransform>().GetWorldCorners(rectangleCorners);

		// Corner 0 is bottom-left and corner 2 is top-right, so this tests that the child lies
		// inside the rect horizontally, allowing 5 units of overhang on each side.
		if (subRectangleCorners[0].x > rectangleCorners[0].x - 5f && subRectangleCorners[2].x < rectangleCorners[2].x + 5f)
		{
			isVisible = true;
		}

		return isVisible;
	}

	private bool FullVisibleV(Transform subRect, Transform rect)
	{
		bool isVisible = false;
		var subRectangleCorners = new Vector3[4];
		var rectangleCorners = new Vector3[4];
		subRect.GetComponent<RectTransform>().GetWorldCorners(subRectangleCorners);
		rect.GetComponent<RectTransform>().GetWorldCorners(rectangleCorners);

		// Applies the same test along y. An item scrolled more than 5 units past the area's edge
		// counts as not visible, and a click on it is not applied.
		if (subRectangleCorners[0].y > rectangleCorners[0].y - 5f && subRectangleCorners[2].y < rectangleCorners[2].y + 5f)
		{
			isVisible = true;
		}

		return isVisible;
	}


	public void OnSortToggle(GameObject toggle)
	{
		// Toggles report both switching on and switching off, and only switching on opens a
		// category.
		if (!toggle.GetComponent<Toggle>().isOn)
		{
			return;
		}
		AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3"));

		HideSortBox();
		ShowItemBox(toggle.gameObject.name);
		// Restarts the three-pick score count for each category that is opened.
		clickTimes = 0;
		switch (toggle.gameObject.name)
		{
			case "brow":
				AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("New eyebrow shape"));
				break;
			case "eyeline":
				AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Cool eyeliners"));
				break;
			case "eyeshadow":
				AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Which eye shadow should I pick"));
				break;
			case "eyelash":
				AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("This one looks good"));
				break;
			case "blusher":
				AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Some blush will light up your face"));
				break;
			case "mouth":
				AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Is this a new lipstick"));
				break;
			case "pupil":
				AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("I like this one"));
				break;
			case "hair":
				AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("Change my makeup style"));
				break;
			default:
				break;
		}
	}


	void ScrollItems()
	{
		ScheduleManager.Schedule(() =>
			{
				ScrollRectHelper.instance.ScrollToTop(scrollRect.GetComponent<RectTransform>(), itemsParent.GetComponent<RectTransform>(), 1.5f);
			}, 0f, false, 1f);
	}

	protected void OnClickItem(GameObject clickedItem)
	{
		var idx = int.Parse(clickedItem.name);
		// The item must lie within the scroll area vertically and its rights must pass
		// CheckRights. Otherwise the click handle is flagged as clicked and no makeup is applied.
		if (FullVisibleV(clickedItem.transform, this.scrollRect) && IapManagerBase.instance.CheckRights(GameData.instance.itemType, idx))
		{
			this.itemIndex = idx;
			PrepareMakeup(this.sortName, this.itemIndex);
			// Index 0 is the reset item and never counts toward the score.
			if (idx > 0)
			{
				clickTimes++;

				// Every third pick (the 3rd, 6th, and so on) sends a star worth 10 points from the
				// item to the score bar.
				if (clickTimes % 3 == 0)
				{
					AddScore(10, clickedItem);
					AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath(toolVo));
					Feedback(leadGirl);

				}
			}
			PlayItemSelectionSound();
		}
		else
		{
			var handle = clickedItem.GetComponent<ScrollRectItemClickHandle>();
			handle.clicked = true;
		}
	}

	Sprite GetIconSprite(string sortName, int index)
	{
		var spriteName = "ui/UIicon/1/";
		if (sortName == "hair")
		{
			// Hair icons have no underscore and no zero padding, so index 3 gives .../hair3, while
			// other categories give names such as .../brow_03.
			spriteName = spriteName + sortName + index.ToString("D1");
		}
		else
		{
			spriteName = spriteName + sortName + "_" + index.ToString("D2");
		}
		if (index == 0)
		{
			// Index 0 maps to the shared reset icon regardless of category.
			spriteName = "ui/UIBar/RESET";
		}

		if (string.IsNullOrEmpty(spriteName))
		{
			return null;
		}
		return Resources.Load<Sprite>(spriteName);
	}

	void AddToolDragActions()
	{
		foreach (Transform t in tool.transform)
		{
			AddDragActions(t.gameObject);
		}
	}

	protected void AddDragActions(GameObject go)
	{
		// Handlers are added with +=, so calling this twice on the same tool would run each
		// handler twice per drag.
		go.GetComponent<SpriteDrag>().OnBeginDragAction += OnBeginDragAction;
		go.GetComponent<SpriteDrag>().OnDragAction += OnDragAction;
		go.GetComponent<SpriteDrag>().OnEndDragAction += OnEndDragAction;
		go.GetComponent<SpriteDrag>().OnPrevBeginDragAction += OnPrevBeginDragAction;
	}

	protected void OnPrevBeginDragAction(SpriteDrag drag)
	{
	}

	protected void OnBeginDragAction(SpriteDrag drag)
	{
		Use(drag.gameObject);
		// handlePen marks the tool being dragged for MakeupPlayer, and OnEndDragAction clears it.
		player.handlePen = drag.gameObject;
		player.Reset(drag.gameObject.name);
		switch (drag.gameObject.name)
		{
			// Eyeshadow closes the character's eyes and shows a separate canvas for the length of
			// the drag, and OnEndDragAction reverses both.
			case "eyeshadow":
				BreathAndCloseEye(leadGirl.gameObject);
				player.ShowEyeshadowCanvas();
				break;

			default:
				break;
		}
	}

	protected void OnDragAction(SpriteDrag drag)
	{
	}

	protected void OnEndDragAction(SpriteDrag drag)
	{
		Wait(drag.gameObject);
		player.handlePen = null;
		switch (drag.gameObject.name)
		{
			case "eyeshadow":
				Breath(leadGirl.gameObject);
				player.HideEyeshadowCanvas();
				break;

			default:
				break;
		}
	}

	void PrepareMakeup(string sortName, int itemIndex)
	{
		GameData.instance.SetMakeup(sortName, itemIndex);

		// Index 0 resets the category. Brow, mouth and eyelash each get an extra reset call, and
		// the active tool slides out to x = 7.68 and is hidden.
		if (itemIndex == 0)
		{
			player.Reset(sortName);

			if (sortName == "brow")
			{
				player.ResetBrow();
			}
			else if (sortName == "mouth")
			{
				player.ResetMouth();
			}
			else if (sortName == "eyelash")
			{
				player.ResetEyelash();
			}

			if (curTool != null)
			{
				Transform movingTool = curTool;
				curTool.DOMove(new Vector3(7.68f, 0, 0), 1f).OnComplete(() =>
					{
						movingTool.gameObject.SetActive(false);
						// The reference is cleared only if no other tool has become current while
						// this one was moving.
						if (curTool == movingTool) curTool = null;
					});
			}
		}
		else if (itemIndex > 0)
		{
			player.Makeup(sortName, itemIndex);
			var t = tool.Find(sortName);
			if (t != null)
			{
				t.gameObject.SetActive(true);
				if (sortName == "mouth")
				{
					// Mouth tools change image with each item, using a two-digit index, so item 3
					// loads mouth_03.png.
					t.GetComponent<DynamicAsset>().url = string.Format("game/Stage1/tools/mouth_{0}.png", itemIndex.ToString("D2"));
				}

				// The tool becomes draggable and current only after its slide-in finishes.
				t.DOLocalMoveX(2f, .5f).OnComplete(() =>
					{
						InteractionUtile.instance.EnableDragAndCollider(t.gameObject);
						curTool = t;
						Wait(t.gameObject);
					});
			}
		}


	}

	void Use(GameObject t)
	{
		t.transform.Find("light").gameObject.SetActive(false);
	}

	void Wait(GameObject t)
	{
		// Killing running tweens first keeps a new pulse from stacking on an old one. The scale is
		// reset to 1 so the loop always runs between 1 and 1.3.
		t.transform.DOKill();
		var bigFactor = 1.3f;
		t.transform.localScale = Vector3.one;
		t.transform.DOScale(new Vector3(bigFactor, bigFactor, bigFactor), 1f).SetDelay(0f).SetLoops(-1, LoopType.Yoyo);
		// Use turns the light off when dragging starts, and this turns it back on.
		t.transform.Find("light").gameObject.SetActive(true);
	}


	protected void ShowScore(int score)
	{
		this.score += score;

		// Every call that ends at the cap enables the star in GameData, including calls made after
		// it was first reached.
		if (this.score >= 100)
		{
			this.score = 100;
			GameData.instance.EnableStar();
		}
		else if (this.score < 0)
		{
			this.score = 0;
		}
		this.scoreLabel.GetComponent<Text>().text = this.score + "/100";
		this.scoreSlider.GetComponent<Slider>().value = this.score / 100f;
	}

	protected void AddScore(int score, GameObject go = null)
	{
		if (go != null)
		{
			GameObject star = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/star"));
			star.transform.position = go.transform.position;
			star.transform.localScale = Vector3.one;

			var scoreStarPos = scoreStar.transform.position;
			// The points are applied only when the star reaches the score bar, one second later.
			star.transform.DOMove(scoreStarPos, 1f).OnComplete(() =>
				{
					UnityEngine.Object.DestroyImmediate(star);
					ShowScore(score);
				});
		}
		else
		{
			ShowScore(score);
		}
	}

}
