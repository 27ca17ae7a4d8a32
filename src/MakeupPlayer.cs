/*
 * Attaches paintable makeup overlays to a skeletal character's armature slots and lets a pen
 * object paint them, then applies the finished look to the character. Start waits 0.1 seconds,
 * creates every overlay under its slot, replays each makeup choice stored in GameData through
 * Makeup, and moves the overlays to the Capture layer. Makeup binds the overlay for one part into
 * the two-entry painter and checker arrays and loads its target texture. Draw, called from outside
 * each frame, feeds the pen nib to the bound painters. Once a checker reaches half coverage,
 * OnComplete reads the sortName, itemIndex, texturePath and curTexture that Makeup stored, so
 * Makeup must run before painting.
 */
using System;
using System.Collections.Generic;
using Bones2D;
using UnityEngine;

public class MakeupPlayer : Player
{
	/// <summary>
	/// Each prefab field pairs with a private instance that the matching Add method creates from it
	/// and parents under an armature slot.
	/// </summary>
	public GameObject browCanvasPrefab;
	GameObject browCanvas;
	public GameObject eyelinePrefab;
	GameObject eyeline;

	public GameObject eyeshadowCanvasPrefab;
	GameObject eyeshadowCanvas;
	public GameObject eyeshadowPrefab;
	GameObject eyeshadow;

	public GameObject eyeshadowClosePrefab;
	GameObject eyeshadowClose;
	public GameObject eyelashPrefab;
	GameObject eyelash;

	public GameObject brusherPrefab;
	GameObject brusher;

	public GameObject mouthTopPrefab;
	GameObject mouthTop;
	public GameObject mouthBottomPrefab;
	GameObject mouthBottom;

	/// <summary>
	/// Two entries so the mouth can bind its top and bottom halves at once; every other part uses
	/// entry 0 and sets entry 1 to null, and each loop over these arrays skips null entries.
	/// checker[i] always pairs with painter[i].
	/// </summary>
	RenderTexturePainter[] painter;
	PaintCompleteChecker[] checker;
	/// <summary>
	/// Decides whether AddEyeshadow creates the eyeshadow canvas, and whether Makeup paints
	/// eyeshadow or only sets sprite urls, and whether it applies hair at all.
	/// </summary>
	public bool canDraw;
	/// <summary>
	/// Draw does nothing while this is null; the object must have a child named "nib", whose
	/// position is used as the brush point.
	/// </summary>
	public GameObject handlePen;
	/// <summary>
	/// Subtracted from the slot's local z so each overlay gets a depth just off the slot's own
	/// value.
	/// </summary>
	const float deltaZ = 0.0001f;

	/// <summary>
	/// True from the first press of a stroke until OnComplete clears it; it gates both OnPaintStart
	/// and completion.
	/// </summary>
	bool started = false;
	string texturePath;
	string blankPath = "game/blank.png";
	string sortName;
	int itemIndex;
	/// <summary>
	/// Set by each texture load in ChangePaintTexture; for the mouth, which loads two textures, it
	/// holds whichever load finished last.
	/// </summary>
	Texture2D curTexture;

	protected override void Start()
	{
		base.Start();

		// Both arrays exist before the delayed setup runs, so Makeup can fill them from the first
		// scheduled call.
		painter = new RenderTexturePainter[2];
		checker = new PaintCompleteChecker[2];

		// Order matters here: the overlays must exist before Makeup fetches painters from them,
		// and SetObjectsLayer touches every overlay it names.
		ScheduleManager.Schedule(() => {
			AddBrow();
			AddEyeline();
			AddEyeshadow();
			AddEyelash();
			AddBrusher();
			AddMouth();
			Makeup();
			SetObjectsLayer();
		}, 0.1f);
	}

	void Update()
	{
	}

	void SetObjectsLayer()
	{
		int layer = LayerMask.NameToLayer("Capture");
		browCanvas.layer = layer;
		eyeline.layer = layer;
		// The eyeshadow canvas exists only when canDraw was set; eyeshadow and eyeshadowClose are
		// not moved to the Capture layer.
		if (eyeshadowCanvas != null)
		{
			eyeshadowCanvas.layer = layer;
		}
		eyelash.layer = layer;
		brusher.layer = layer;
		mouthTop.layer = layer;
		mouthBottom.layer = layer;
	}

	void Makeup()
	{
		// Each entry maps a part name to an item index. Every Makeup call rebinds the painters, so
		// after the loop only the last entry's overlay stays bound for drawing.
		Dictionary<string, int> dicts = GameData.instance.GetMakeupData();
		foreach(var info in dicts)
		{
			Makeup(info.Key, info.Value);
		}
	}

	void ChangeBrow(string path)
	{
		ChangeClothByMesh(path, armature, "brow", () => { });
	}

	/// <summary>
	/// Uses the texturePath stored by Makeup; the overload below builds the path from an index, for
	/// example 0 gives "game/Stage1/eyelash_00.png".
	/// </summary>
	void ChangeEyelash()
	{
		ChangeClothByFrame(texturePath, armature, "eyelash_front", () => { });
	}

	void ChangeEyelash(int index)
	{
		string resPath = "game/Stage1/eyelash_";
		resPath += index.ToString("D2") + ".png";
		ChangeClothByFrame(resPath, armature, "eyelash_front", () => { });
	}

	/// <summary>
	/// Builds both halves from the stored selection; for example, "mouth" and 3 give
	/// "game/Stage1/mouth_u_03.png" and "game/Stage1/mouth_d_03.png".
	/// </summary>
	void ChangeMouth()
	{
		string imgPath = GetMakeupPath(sortName, itemIndex, "u");
		ChangeClothByMesh(imgPath, armature, "mouth_up", () => { });
		imgPath = GetMakeupPath(sortName, itemIndex, "d");
		ChangeClothByMesh(imgPath, armature, "mouth_down", () => { });
	}

	void ChangeMouth(int index)
	{
		// Only the index comes from the argument; the part name is still the stored sortName.
		string imgPath = GetMakeupPath(sortName, index, "u");
		ChangeClothByMesh(imgPath, armature, "mouth_up", () => { });
		imgPath = GetMakeupPath(sortName, index, "d");
		ChangeClothByMesh(imgPath, armature, "mouth_down", () => { });
	}

	void OnPaintStart()
	{
		// Clears what the finished look will replace. Brow swaps the armature mesh to the blank
		// image, while eyelash and mouth wipe their canvases; any other part needs nothing.
		switch(sortName)
		{
			case "brow":
				ChangeBrow(blankPath);
				break;
			case "eyelash":
				eyelash.GetComponent<RenderTexturePainter>().ResetCanvas();
				break;
			case "eyeshadow":
				break;
			case "mouth":
				mouthTop.GetComponent<RenderTexturePainter>().ResetCanvas();
				mouthBottom.GetComponent<RenderTexturePainter>().ResetCanvas();
				break;
		}
	}

	void OnComplete()
	{
		started = false;
		// Brow, eyelash and mouth put the finished texture onto the armature and then hide the
		// bound canvases. Eyeshadow keeps its canvas and copies the loaded texture onto both
		// sprites. Eyeline and blusher only clear started.
		switch(sortName)
		{
			case "brow":
				ChangeBrow(texturePath);
				DisableMakeup();
				break;
			case "eyelash":
				ChangeEyelash();
				DisableMakeup();
				break;
			case "eyeshadow":
				// curTexture must already hold the loaded eyeshadow texture when painting
				// finishes, because the sprites are built from it.
				if (texturePath != null && texturePath.Length > 0)
				{
					// Each sprite covers the whole texture with a centred pivot; the open-eye and
					// closed-eye overlays each get their own sprite.
					eyeshadow.GetComponent<SpriteRenderer>().sprite = Sprite.Create(curTexture, new Rect(0, 0, curTexture.width, curTexture.height), new Vector2(0.5f, 0.5f));
					eyeshadowClose.GetComponent<SpriteRenderer>().sprite = Sprite.Create(curTexture, new Rect(0, 0, curTexture.width, curTexture.height), new Vector2(0.5f, 0.5f));
				}
				break;
			case "mouth":
				ChangeMouth();
				DisableMakeup();
				break;
		}
	}

	/// <summary>
	/// Update is empty, so something outside this class must call Draw every frame for painting to
	/// happen.
	/// </summary>
	public void Draw()
	{
		if (handlePen != null)
		{
			if (Input.GetMouseButton(0))
			{
				// A new stroke on a part that is not being painted starts its painting.
				if (!started && Input.GetMouseButtonDown(0))
				{
					started = true;
					OnPaintStart();
				}
				for (int i = 0; i < painter.Length; i++)
				{
					if (painter[i] != null && painter[i].isInited) {
						// The nib's world position is turned into screen coordinates with the main
						// camera, and the same point goes to every bound painter, so both mouth
						// halves paint together.
						Vector3 penPos = Camera.main.WorldToScreenPoint(handlePen.transform.Find("nib").transform.position);
						painter[i].Drawing(penPos, null);
						checker[i].Drawing(penPos, null);
			
						Debug.Log("checker[" + i + "].Progress: " + checker[i].Progress);
						// Checker progress is compared as a fraction: at 0.5 or more this part
						// counts as finished. OnComplete clears started, so it runs once a stroke
						// and not again on every frame the button stays down.
						if (started && checker[i].Progress >= 0.5f) {
							painter[i].ShowScribbleComplete();
							OnComplete();
						}
					}
				}
			}
			// Releasing the button ends the stroke on every bound pair, so the next press starts a
			// fresh stroke.
			if (Input.GetMouseButtonUp(0))
			{
				for (int i = 0; i < painter.Length; i++)
				{
					if (painter[i] != null)
					{
						painter[i].EndDraw();
						checker[i].EndDraw();
					}
				}
			}
		}
	}


	/// <summary>
	/// Wipes and reactivates each bound painter and checker, undoing DisableMakeup; Reset and
	/// Makeup call it after binding.
	/// </summary>
	void ResetMakeup()
	{
		for(int i = 0; i < painter.Length; i++)
		{
			if (painter[i] != null)
			{
				painter[i].ResetCanvas();
				painter[i].gameObject.SetActive(true);
			}
			if (checker[i] != null)
			{
				checker[i].Reset();
				checker[i].gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Hides the bound overlays once their look has been applied to the armature.
	/// </summary>
	void DisableMakeup()
	{
		for (int i = 0; i < painter.Length; i++)
		{
			if (painter[i] != null)
			{
				painter[i].gameObject.SetActive(false);
			}
			if (checker[i] != null)
			{
				checker[i].gameObject.SetActive(false);
			}
		}
	}

	public void AddBrow()
	{
		int order = 3;
		// Each Add method follows this pattern: instantiate the prefab, parent it under a slot
		// found by path, set unit scale and zero rotation, and set sort order 3.
		Transform slot = armature.transform.Find("slots/brow/brow");
		browCanvas = GameObject.Instantiate<GameObject>(browCanvasPrefab);
		browCanvas.SetActive(true);
		browCanvas.transform.parent = slot;
		browCanvas.transform.localPosition = new Vector3(0, 0, slot.localPosition.z - deltaZ);
		browCanvas.transform.localScale = Vector3.one;
		browCanvas.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
		SetSortOrder(browCanvas.transform, order);

		ScheduleManager.Schedule(()=> {
		}, 0.1f);
	}

	public void AddEyeline()
	{
		int order = 3;
		//eyeline
		Transform slot = armature.transform.Find("slots/eyelash_front/eyelash_front");
		eyeline = GameObject.Instantiate<GameObject>(eyelinePrefab);
		eyeline.SetActive(true);
		eyeline.transform.parent = slot;
		eyeline.transform.localPosition = new Vector3(-0.011f, -0.031f, slot.localPosition.z - deltaZ);
		eyeline.transform.localScale = Vector3.one;
		eyeline.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
		SetSortOrder(eyeline.transform, order);
	}

	/// <summary>
	/// Needs eyeshadowCanvas, which exists only when canDraw was set at AddEyeshadow.
	/// </summary>
	public void ShowEyeshadowCanvas()
	{
		eyeshadowCanvas.SetActive(true);
		eyeshadow.SetActive(false);
	}

	public void HideEyeshadowCanvas()
	{
		// Only brings the sprite back; the canvas stays in whatever state it was left.
		eyeshadow.SetActive(true);
	}

	public void AddEyeshadow()
	{
		int order = 3;
		//eyeshadowSprite
		Transform slot = armature.transform.Find("slots/eyelid/eyelid");//eyelid
		// The canvas is created and configured and then hidden straight away; ShowEyeshadowCanvas
		// or binding in Makeup brings it into use.
		if (canDraw)
		{
			eyeshadowCanvas = GameObject.Instantiate<GameObject>(eyeshadowCanvasPrefab);
			eyeshadowCanvas.SetActive(true);
			eyeshadowCanvas.transform.parent = slot;
			eyeshadowCanvas.transform.localPosition = new Vector3(0, 0, 0);
			eyeshadowCanvas.transform.localScale = Vector3.one;
			eyeshadowCanvas.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
			SetSortOrder(eyeshadowCanvas.transform, order);
			eyeshadowCanvas.SetActive(false);
		}

		eyeshadow = GameObject.Instantiate<GameObject>(eyeshadowPrefab);
		eyeshadow.SetActive(true);
		//eyeshadow sprite
		slot = armature.transform.Find("slots/eyelash_front/eyelash_front");
		eyeshadow.transform.parent = slot;
		eyeshadow.transform.localPosition = new Vector3(0, 0.04f, -(slot.localPosition.z - deltaZ));
		eyeshadow.transform.localScale = Vector3.one;
		eyeshadow.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
		SetSortOrder(eyeshadow.transform, order);


		eyeshadowClose = GameObject.Instantiate<GameObject>(eyeshadowClosePrefab);
		eyeshadowClose.SetActive(true);
		//closeeyeshadow sprite
		slot = armature.transform.Find("slots/eyelid/eyelid");//眼皮
		eyeshadowClose.transform.parent = slot;
		eyeshadowClose.transform.localPosition = new Vector3(0, 0.04f, slot.localPosition.z - deltaZ);
		eyeshadowClose.transform.localScale = Vector3.one;
		eyeshadowClose.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
		SetSortOrder(eyeshadowClose.transform, order);
	}

	public void AddEyelash()
	{
		int order = 3;
		Transform slot = armature.transform.Find("slots/eyelash_front/eyelash_front");
		eyelash = GameObject.Instantiate<GameObject>(eyelashPrefab);
		eyelash.SetActive(true);
		eyelash.transform.parent = slot;
		// Offsets by 0.0002, twice deltaZ, so the eyelash sits one step further than the eyeline
		// on the same slot.
		eyelash.transform.localPosition = new Vector3(0, 0.011f, slot.localPosition.z - 0.0002f);
		eyelash.transform.localScale = Vector3.one;
		eyelash.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
		SetSortOrder(eyelash.transform, order);
	}

	public void AddBrusher()
	{
		int order = 3;
		//brusher
		Transform slot = armature.transform.Find("slots/face_front/face_front");
		brusher = GameObject.Instantiate<GameObject>(brusherPrefab);
		brusher.SetActive(true);
		brusher.transform.parent = slot;
		brusher.transform.localPosition = new Vector3(0, -0.81f, slot.localPosition.z - deltaZ);
		brusher.transform.localScale = Vector3.one;
		brusher.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
		SetSortOrder(brusher.transform, order);
	}

	public void AddMouth()
	{
		int order = 3;
		//mouthup
		Transform slot = armature.transform.Find("slots/mouth_up/mouth_up");
		mouthTop = GameObject.Instantiate<GameObject>(mouthTopPrefab);
		mouthTop.SetActive(true);
		mouthTop.transform.parent = slot;
		mouthTop.transform.localPosition = new Vector3(0, 0, slot.localPosition.z - deltaZ);
		mouthTop.transform.localScale = Vector3.one;
		mouthTop.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
		SetSortOrder(mouthTop.transform, order);

		slot = armature.transform.Find("slots/mouth_down/mouth_down");
		mouthBottom = GameObject.Instantiate<GameObject>(mouthBottomPrefab);
		mouthBottom.SetActive(true);
		mouthBottom.transform.parent = slot;
		mouthBottom.transform.localPosition = new Vector3(0, 0, slot.localPosition.z - deltaZ);
		mouthBottom.transform.localScale = Vector3.one;
		mouthBottom.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
		SetSortOrder(mouthBottom.transform, order);
	}



	/// <summary>
	/// The three Reset methods restore item 0 of their part directly on the armature.
	/// </summary>
	public void ResetBrow()
	{
		ChangeBrow(0);
	}

	public void ResetMouth()
	{
		ChangeMouth(0);
	}

	public void ResetEyelash()
	{
		ChangeEyelash(0);
	}

	/// <summary>
	/// Rebinds and clears the part's canvas without loading a target texture or changing sortName,
	/// so a completion after this still uses the last Makeup selection. Pupil goes back to item 0
	/// and hair to style 1.
	/// </summary>
	public void Reset(string pSortName)
	{
		switch (pSortName)
		{
			case "brow":
				painter[0] = browCanvas.GetComponent<RenderTexturePainter>();
				painter[1] = null;
				checker[0] = browCanvas.GetComponent<PaintCompleteChecker>();
				checker[1] = null;
				ResetMakeup();
				break;
			case "eyeline":
				painter[0] = eyeline.GetComponent<RenderTexturePainter>();
				painter[1] = null;
				checker[0] = eyeline.GetComponent<PaintCompleteChecker>();
				checker[1] = null;
				ResetMakeup();
				break;
			case "eyeshadow":
				eyeshadow.GetComponent<SpriteRenderer>().sprite = null;
				eyeshadowClose.GetComponent<SpriteRenderer>().sprite = null;
				// The eyeshadow canvas exists only when canDraw was set.
				if (canDraw) {
					painter[0] = eyeshadowCanvas.GetComponent<RenderTexturePainter>();
					painter[1] = null;
					checker[0] = eyeshadowCanvas.GetComponent<PaintCompleteChecker>();
					checker[1] = null;
					ResetMakeup();
				}
				break;
			case "eyelash":
				painter[0] = eyelash.GetComponent<RenderTexturePainter>();
				painter[1] = null;
				checker[0] = eyelash.GetComponent<PaintCompleteChecker>();
				checker[1] = null;
				ResetMakeup();
				break;
			case "blusher":
				painter[0] = brusher.GetComponent<RenderTexturePainter>();
				painter[1] = null;
				checker[0] = brusher.GetComponent<PaintCompleteChecker>();
				checker[1] = null;
				ResetMakeup();
				break;
			case "mouth":
				painter[0] = mouthTop.GetComponent<RenderTexturePainter>();
				painter[1] = mouthBottom.GetComponent<RenderTexturePainter>();
				checker[0] = mouthTop.GetComponent<PaintCompleteChecker>();
				checker[1] = mouthBottom.GetComponent<PaintCompleteChecker>();
				ResetMakeup();
				break;
			case "pupil":
				ChangePupil(0);
				break;
			case "hair":
				ChangeHair(1);
				break;
		}
	}

	/// <summary>
	/// 化妆
	/// </summary>
	public void Makeup(string pSortName, int pItemIndex)
	{
		// Stored for OnComplete and ChangeMouth, which run later without arguments.
		sortName = pSortName;
		itemIndex = pItemIndex;

		// For example, "brow" and 2 give "game/Stage1/brow_02.png".
		texturePath = GetMakeupPath(pSortName, pItemIndex);
		Debug.Log("showDecoration: " + pSortName + pItemIndex);
		switch (pSortName)
		{
			case "brow":
				painter[0] = browCanvas.GetComponent<RenderTexturePainter>();
				painter[1] = null;
				checker[0] = browCanvas.GetComponent<PaintCompleteChecker>();
				checker[1] = null;
				ResetMakeup();
				ChangePaintTexture(painter[0], GetMakeupPath(pSortName, pItemIndex), () =>
				{
				});
				break;
			case "eyeline":
				painter[0] = eyeline.GetComponent<RenderTexturePainter>();
				painter[1] = null;
				checker[0] = eyeline.GetComponent<PaintCompleteChecker>();
				checker[1] = null;
				ResetMakeup();
				ChangePaintTexture(painter[0], GetMakeupPath(pSortName, pItemIndex), () =>
				{
				});
				break;
			case "eyeshadow":
				if (canDraw) {
					painter[0] = eyeshadowCanvas.GetComponent<RenderTexturePainter>();
					painter[1] = null;
					checker[0] = eyeshadowCanvas.GetComponent<PaintCompleteChecker>();
					checker[1] = null;
					ResetMakeup();
					ChangePaintTexture(painter[0], texturePath, () => {
					});
				}
				else {
					// Without a canvas the eyeshadow is not painted; both sprites just receive the
					// image url through DynamicAsset.
					eyeshadow.GetComponent<DynamicAsset>().url = texturePath;
					eyeshadowClose.GetComponent<DynamicAsset>().url = texturePath;
				}
				break;
			case "eyelash":
				painter[0] = eyelash.GetComponent<RenderTexturePainter>();
				painter[1] = null;
				checker[0] = eyelash.GetComponent<PaintCompleteChecker>();
				checker[1] = null;
				ResetMakeup();
				ChangePaintTexture(painter[0], GetMakeupPath(pSortName, pItemIndex), () =>
				{
				});
				break;
			case "blusher":
				painter[0] = brusher.GetComponent<RenderTexturePainter>();
				painter[1] = null;
				checker[0] = brusher.GetComponent<PaintCompleteChecker>();
				checker[1] = null;
				ResetMakeup();
				ChangePaintTexture(painter[0], GetMakeupPath(pSortName, pItemIndex), () =>
				{
				});
				break;
			case "mouth":
				painter[0] = mouthTop.GetComponent<RenderTexturePainter>();
				painter[1] = mouthBottom.GetComponent<RenderTexturePainter>();
				checker[0] = mouthTop.GetComponent<PaintCompleteChecker>();
				checker[1] = mouthBottom.GetComponent<PaintCompleteChecker>();
				ResetMakeup();
				// The top painter gets the "u" image and the bottom painter the "d" image.
				ChangePaintTexture(painter[0], GetMakeupPath(pSortName, pItemIndex, "u"), () =>
				{
				});
				ChangePaintTexture(painter[1], GetMakeupPath(pSortName, pItemIndex, "d"), () =>
				{
				});
				break;
			case "pupil":
				ChangePupil(pItemIndex);
				break;
			case "hair":
				if (canDraw)
				{
					ChangeHair(pItemIndex);
				}
				break;
		}
	}

	void ChangePaintTexture(RenderTexturePainter painter, string urlPath, Action cb = null)
	{
		// The load is asynchronous. The painter parameter hides the field of the same name, and a
		// null asset leaves both the painter's source and curTexture unchanged.
		ResManager.Instance.LoadAsset(new ResManager.Asset(urlPath, ResManager.AssetType.Texture2D), (ResManager.Asset asset) =>
		{
			if (asset != null)
			{
				painter.sourceTexture = asset.texture;
				curTexture = asset.texture;
			}
		});
	}

	string GetMakeupPath(string pSortName, int pItemIndex)
	{
		// "D2" pads to at least two digits: 7 gives "07" and 123 stays "123".
		return "game/Stage1/" + pSortName + "_" + pItemIndex.ToString("D2") + ".png";
	}

	string GetMakeupPath(string pSortName, int pItemIndex, string part)
	{
		return "game/Stage1/" + pSortName + "_" + part + "_" + pItemIndex.ToString("D2") + ".png";
	}

	void OnChangeEnd(Transform parentNode)
	{
		// Feedback after a visible change: particles at the changed node plus a sound effect.
		PlayOKParticles(parentNode, Vector3.zero);
		AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("shiny.mp3"));
	}

	void ChangeBrow(int index)
	{
		string resPath = "game/Stage1/brow_";
		resPath += index.ToString("D2") + ".png";
		ChangeClothByMesh(resPath, armature, "brow", () => { });
	}

	void ChangePupil(int index)
	{
		string resPath = "game/Stage1/pupil_";
		resPath += index.ToString("D2") + ".png";
		ChangeClothByMesh(resPath, armature, "pupils", () => {
			Transform pupils = armature.transform.Find("slots/pupils");
			OnChangeEnd(pupils);
		});
	}

	void HideAllHair()
	{
		// Covers styles 1 to 6 with three lookups each, and slots that are not found are skipped.
		// The middle lookup searches under the hair1_front slot for a child named after style i+1.
		for (int i = 0; i < 6; i++)
		{
			int hairIndex = i + 1;
			Transform hair_f = armature.transform.Find("slots/hair"+ hairIndex + "_front/hair" + hairIndex + "_front");
			if (hair_f != null)
			{
				hair_f.gameObject.SetActive(false);
			}
			hair_f = armature.transform.Find("slots/hair" + 1 + "_front/hair" + hairIndex + "_front");
			if (hair_f != null)
			{
				hair_f.gameObject.SetActive(false);
			}
			Transform hair_fb = armature.transform.Find("slots/hair" + hairIndex + "_front_back/hair" + hairIndex + "_front_back");
			if (hair_fb != null)
			{
				hair_fb.gameObject.SetActive(false);
			}
		}
	}

	void SetSortOrder(Transform transform, int order)
	{
		// The first component found, checked in this order, gets the order; a transform with none
		// of them is left unchanged.
		if (transform.GetComponent<SpriteRenderer>() != null)
		{
			transform.GetComponent<SpriteRenderer>().sortingOrder = order;
		}
		else if (transform.GetComponent<SpriteFrame>() != null)
		{
			transform.GetComponent<SpriteFrame>().sortingOrder = order;
		}
		else if (transform.GetComponent<SpriteMesh>() != null)
		{
			transform.GetComponent<SpriteMesh>().sortingOrder = order;
		}
		else if (transform.GetComponent<RenderTexturePainter>() != null)
		{
			transform.GetComponent<RenderTexturePainter>().sortingOrder = order;
		}
	}

	void ChangeHair(int index)
	{
		// Records the style, hides every style, then shows the pieces for this index. Front pieces
		// also get feedback, and the idle animation is named after the id; for example, 3 plays
		// "meangirl_lead_breath_hairstyle3".
		GameData.instance.hairStyle = index.ToString();
		HideAllHair();

		int order = 3;

		Transform hair_f = armature.transform.Find("slots/hair" + index + "_front/hair" + index + "_front");
		if (hair_f != null)
		{
			hair_f.gameObject.SetActive(true);
			SetSortOrder(hair_f, order);
			OnChangeEnd(hair_f.transform);
		}

		hair_f = armature.transform.Find("slots/hair" + 1 + "_front/hair" + index + "_front");
		if (hair_f != null)
		{
			hair_f.gameObject.SetActive(true);
			SetSortOrder(hair_f, order);
			OnChangeEnd(hair_f.transform);
		}

		Transform hair_fb = armature.transform.Find("slots/hair" + index + "_front_back/hair" + index + "_front_back");
		if (hair_fb != null)
		{
			hair_fb.gameObject.SetActive(true);
			SetSortOrder(hair_fb, order);
		}

		string id = GameData.instance.hairStyle;
		if (id.Length == 0)
		{
			id = "1";
		}
		string idleName = "meangirl_lead_breath_hairstyle" + id;
		armature.GetComponent<Animator>().Play(idleName);
	}
}
