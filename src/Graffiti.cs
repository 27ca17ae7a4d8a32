/*
 * Runs one scene of a street-wall minigame: the player cleans an old wall in stages and then
 * decorates it, while a score and star are earned along the way. The clean-up is a chain in which
 * each finished stage slides in the next tool. First the cleaner wets the graffiti through
 * SprayWater. Then the towel wipes it away through TowelWater. Then the brush and the mop scrub
 * masks through the painter and checker arrays in Update, and in between the trash is dropped into
 * the can through OnOpenTrahcan. After the mop stage the sort box opens. Picking a category fills
 * the item list and Decorate changes the wall, the graffiti, its hue, the pattern or the spray
 * paint, which SaveAerosol writes to disk when the scene is left.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class Graffiti : BaseLayer {
    public Canvas cavas;
    public Transform topItems;

    public GameObject dialogRed;
    public Animator redGirl;

    public Transform scrollRect;
    public Transform scrollItem;
    public Transform itemsParent;
    public Transform subScrollRect;
    public Transform subScrollItem;
    public Transform subItemsParent;
    public Transform sortParent;
    public Transform sortBox;
    public Transform itemBox;
    public Transform subItemBox;
    public Button btnSortOk;
    public GameObject oldGraffiti;
    public GameObject cleaner;
    public GameObject towel;
    public GameObject brush;
    public GameObject trashcan;
    public GameObject mop;
    public GameObject[] brokwall;
    public GameObject[] trash;
    public GameObject[] ash;
    public GameObject wall;
    public GameObject graffiti;
    public GameObject pattern;
    public GameObject aerosolPen;

    /// <summary>
    /// Painters and their matching checkers for the current scrub stage, index for index. They are
    /// filled from brokwall when the brush arrives and rebuilt from ash when the mop arrives. A
    /// slot is set to null once its checker reports enough coverage, and OnComplete treats an
    /// all-null painter array as a finished stage.
    /// </summary>
    RenderTexturePainter[] painter;
    PaintCompleteChecker[] checker;
    public RenderTexturePainter aerosolPainter;
    /// <summary>
    /// Set while the brush or mop is being dragged and cleared on drag end or stage completion.
    /// Update paints only while one of them is non-null, and OnComplete uses whichever is set to
    /// decide which stage just ended.
    /// </summary>
    GameObject handleBrush;
    GameObject handleMop;
    /// <summary>
    /// usingAerosol turns on spray mode once a colour pen has slid in. handleAerosol is true only
    /// for a press that began off the UI, so pressing a button never paints.
    /// </summary>
    bool usingAerosol = false;
    bool handleAerosol = false;
    /// <summary>
    /// Where the pen rests after sliding in; the pen snaps back here each time the pointer is
    /// released.
    /// </summary>
    Vector3 aerosolPenPos;

    public Capturer capturer;
    public GameObject photoPreView;
    public GameObject scoreStar;
    public GameObject scoreSlider;
    public GameObject scoreLabel;
    int score = 0;

    /// <summary>
    /// Counts successful item clicks in the current category; every third one scores. It is reset
    /// whenever a category toggle is chosen.
    /// </summary>
    int clickTimes;
    /// <summary>
    /// World position of the dragged tool on the previous drag callback, used to tell left from
    /// right movement.
    /// </summary>
    Vector3 prePos = Vector3.zero;
    /// <summary>
    /// repeatTime is the InvokeRepeating period of SprayWater and TowelWater, and each tick moves
    /// alpha by 1 / (waterOffTime / repeatTime) = 1 / (3 / 0.1) = 1/30. A full fade therefore takes
    /// about 30 ticks, or about 3 seconds of contact.
    /// </summary>
    float waterOnTime = 3f;
    float waterOffTime = 3f;
    float repeatTime = 0.1f;
    float offsetY = 20f;
    /// <summary>
    /// Maps each sort toggle's GameObject name to a 1-based slot. initLock subtracts one to get the
    /// lock index, so "c" is 0 and "aerosol" is 3. A toggle child with any other name throws a key
    /// lookup error.
    /// </summary>
    Dictionary<string, int> decoSort = new Dictionary<string, int>() { 
        { "c", 1 },
        { "graffiti", 2 },
        { "pattern", 3 },
        { "aerosol", 4 }
    };
    /// <summary>
    /// Records which categories have been opened. ShowItemBox sets an entry when a category's list
    /// is shown, and OnOk shows the finish button once AllDecorated finds every entry true.
    /// </summary>
    Dictionary<string, bool> decoedSort = new Dictionary<string, bool>() { 
        { "c", false },
        { "graffiti", false },
        { "pattern", false },
        { "aerosol", false }
    };
    /// <summary>
    /// Lower-cased category of the main list and of the sub list, read by OnClickItem and
    /// OnClickSubItem to route clicks through Decorate.
    /// </summary>
    string sortName;
    string subSortName;
    int itemIndex;
    int subItemClickTimes;
    int subItemIndex;

    /// <summary>
    /// Enters the module before base setup. It wires drag callbacks on every tool and disables each
    /// tool except the brush until its stage arrives. Aerosol painter setup is deferred by 0.1 s,
    /// and the loading screen is shown last.
    /// </summary>
    protected override void Start () {
        ModuleManager.Instance.EnterModule( "dailycare1.0_noncore_graffiti" );

        base.Start ();

        AddDragActions( mop );
        InteractionUtile.instance.DisableDragAndCollider( mop );
        for(int i = 0; i < trash.Length; ++i) {
            AddDragActions( trash[i] );
            InteractionUtile.instance.DisableDragAndCollider( trash[i] );
        }
        AddDragActions( brush );
        AddDragActions( towel );
        InteractionUtile.instance.DisableDragAndCollider( towel );
        AddDragActions( cleaner );
        InteractionUtile.instance.DisableDragAndCollider( cleaner );

        // aerosolPainter.Init runs after a short delay rather than inline in Start.
        ScheduleManager.Schedule( () => {
            aerosolPainter.Init();
        }, 0.1f );

        ShowItems( "shoes" );
        // Video locks on the four sort toggles use ItemType.eNull with indices taken from
        // decoSort.
        initLock( sortParent.gameObject, ItemType.eNull );
        
        AddListener();

        AddStartGameListener();

        ShowLoading( -1f );
    }

    /// <summary>
    /// Returns early unless loading has ended and the game is unlocked, and also once it has
    /// started. This makes repeated calls from LoadEnd or elsewhere harmless, so the intro dialog
    /// starts only once.
    /// </summary>
    public override void StartGame() {
        if(gameStarted || !loadEnd || !gameUnlocked) {
            return;
        }

        base.StartGame();

        SetPositonX(redGirl.transform, -1f);
        Say( redGirl, "street 1", dialogRed, "meangirl_dark_street" );
    }

    protected override void LoadEnd() {
        base.LoadEnd();
        StartGame ();
    }

    /// <summary>
    /// Freezes the girl's animation when her line ends, then after half a second opens the top bar.
    /// The cleaner slides to local x = 2 and becomes draggable only after its tween completes, so
    /// it cannot be grabbed mid-slide.
    /// </summary>
    protected override void OnSpeakEnd() {

        redGirl.speed = 0;

        ScheduleManager.Schedule(() => {
            ShowTopItems(topItems);
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("side bar open", true));
            cleaner.transform.DOLocalMoveX( 2f, 1f ).OnComplete( () =>{
                InteractionUtile.instance.EnableDragAndCollider( cleaner );
                FingerScript.doMoveFinger( finger.transform, cleaner.transform.position);
            });
        }, 0.5f );
    }

    protected override LevelupType GetLevelupType() {
        return LevelupType.eStyle;
    }

    /// <summary>
    /// Each frame either scrubs with the held brush or mop or drives the spray pen. The two are
    /// exclusive because the brush and mop branch is checked first.
    /// </summary>
    void Update () {
        Vector3 uiPos = Vector3.zero;

        if (null != handleBrush || null != handleMop) {

            if (Input.GetMouseButton (0) ) {
                
                if (null != handleBrush) {
                    // The paint point is the tool's "nib" child converted to screen space, not the
                    // pointer, so the mask is erased under the drawn tool tip.
                    uiPos = Camera.main.WorldToScreenPoint( handleBrush.transform.Find( "nib" ).transform.position );
                }
                else if(null != handleMop) {
                    uiPos = Camera.main.WorldToScreenPoint( handleMop.transform.Find( "nib" ).transform.position );
                }

                for(int i = 0; i < painter.Length; i++) {
                    if (null != painter[i] && painter[i].isInited) {
                        painter[i].Drawing(uiPos, null);
                        checker[i].Drawing( uiPos, null );
                        // At 50 % coverage the painter shows its completed look and its slot is
                        // nulled so it is skipped from then on. OnComplete then checks whether
                        // every slot is done.
                        if(checker[i].Progress >= 0.5f) {
                            painter[i].ShowScribbleComplete();
                            painter[i] = null;
                            OnComplete( i );
                        }
                    }
                }

            }
            else {
                // On release each unfinished painter and checker ends its stroke, so the next
                // press starts a new stroke instead of joining the last one.
                if (Input.GetMouseButtonUp (0)) {
                    for(int i = 0; i < painter.Length; ++i) {
                        if(null != painter[i]) {
                            painter[i].EndDraw();
                            checker[i].EndDraw();
                        }
                    }
                }
            }
        } 
        else if (usingAerosol) {
            // isOnUI is cleared around CheckMouseOnUI so the check reflects this press, then
            // restored so other code sees the old flag. A press that starts on UI leaves
            // handleAerosol false for the whole drag.
            if (Input.GetMouseButtonDown(0)) {
                bool wasOnUI = InputUtil.isOnUI;
                InputUtil.isOnUI = false;
                if ( !InputUtil.CheckMouseOnUI() ) {
                    handleAerosol = true;
                }
                InputUtil.isOnUI = wasOnUI;
                if (aerosolPainter && handleAerosol) {
                    SetPenPos();

                    // Paint lands 104 screen pixels above the pointer, not under it, while the pen
                    // sprite follows the pointer through SetPenPos. The spray sound is looped and
                    // is stopped on release.
                    aerosolPainter.Drawing( Input.mousePosition + new Vector3( 0f, 104f, 0f ), null );
                    AudioManager.Instance.PlayMusic(AudioPathManager.Instance.GetSoundPath("tint_use"), 1f, true, false, true);
                }
            }

            if (Input.GetMouseButton(0) && aerosolPainter && handleAerosol) {
                SetPenPos();
                
                aerosolPainter.Drawing( Input.mousePosition + new Vector3( 0f, 104f, 0f ), null );
            }

            // On release the stroke ends and the pen returns to its resting place. handleAerosol
            // is cleared even if this press never painted.
            if ( Input.GetMouseButtonUp( 0 ) ) {
                if (aerosolPainter && handleAerosol) {
                    aerosolPainter.EndDraw();
                    aerosolPen.transform.position = aerosolPenPos;
                    AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("tint_use"));
                }
                handleAerosol = false;
            }
        }
    }

    /// <summary>
    /// Saves the spray drawing before the Map scene loads, because the painter's render texture is
    /// lost with the scene and only the saved file path survives in GameData.
    /// </summary>
    public void OnBtnMap() {

        UIManager.instance.LockScreen( 1f );

        SaveAerosol();

        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3", true));
        SceneManager.LoadScene("Map");
    }

    /// <summary>
    /// Disables the button for a second to block double taps, then runs the base level-up handling
    /// and saves the spray drawing.
    /// </summary>
    public override void OnLevelOK(Button btn) {
        InteractionUtile.instance.DisableButton( btn, 1f );
        base.OnLevelOK (btn);

        SaveAerosol();
    }

    /// <summary>
    /// Captures the scene and shows it in the preview dialog. The same capture is saved to the
    /// share path, and that path is handed to ShareUI for sharing.
    /// </summary>
    public void OnBtnTakePhoto() {
        UIManager.instance.LockScreen( 1f );

        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_camera.mp3", true));
        Texture2D tex = capturer.TakePhoto();

        Texture2D oldTexture = photoPreView.transform.Find("bg/photo").GetComponent<Image>().sprite.texture;
        // The old preview texture is destroyed before it is replaced, so repeated photos do not
        // pile up textures in memory. The placeholder's texture is an asset and is left alone.
        DestroyImmediate(oldTexture);
        // The sprite spans the whole captured texture with a centred pivot.
        Sprite sprite = Sprite.Create(tex, new Rect(Vector2.zero, new Vector2(tex.width, tex.height)), new Vector2(0.5f, 0.5f));  
        photoPreView.transform.Find("bg/photo").GetComponent<Image>().sprite = sprite;
        string path = GameData.instance.getPhotoSaveToSharePath();
        capturer.Save(path);
        photoPreView.GetComponent<ShareUI>().shareImgPath = path;

        UIManager.instance.ShowDialog( photoPreView );
    }

    /// <summary>
    /// Only moves the pen when the pointer is more than 100 screen pixels from the left edge; in
    /// that strip the pen stays where it last was. Setting z to 0 keeps the pen on the sprite
    /// plane.
    /// </summary>
    void SetPenPos() {
        if (Input.mousePosition.x > 100f) {
            Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            pos.z = 0;
            aerosolPen.transform.position = pos;
        }
    }

    /// <summary>
    /// Runs after each painter finishes but acts only when every slot is null. With two walls, the
    /// first completion returns early and the second one ends the stage. The brush stage brings in
    /// the trashcan and enables and marks every trash item. The mop stage ends the cleaning and
    /// opens the sort box.
    /// </summary>
    void OnComplete(int idx) {
        bool completed = true;
        for(int i = 0; i < painter.Length; ++i) {
            if(null != painter[i])
                completed = false;
        }
        if (completed) {
            if (handleBrush) {
                handleBrush.transform.Find ("GriddleSugar").GetComponent<Particle2DSystem> ().Stop (false);
                AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("aftershavecream_use"));
                InteractionUtile.instance.DisableDragAndCollider( brush );
                UIManager.instance.ExitScene(brush, UIManager.Direction.Right);

                handleBrush = null;
                // Trash becomes draggable only once the can has arrived, and the finger hint then
                // shows the path from the first trash item to the can.
                trashcan.transform.DOLocalMoveX( -2.78f, 1f ).OnComplete( () =>{
                    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("trash can in", true));
                    for(int i = 0; i < trash.Length; ++i) {
                        InteractionUtile.instance.EnableDragAndCollider( trash[i] );
                        trash[i].transform.Find("arrow").gameObject.SetActive( true );
                    }
                    FingerScript.doMoveFinger( finger.transform, trash[0].transform.position, trashcan.transform.position );
                });
            }
            else if(handleMop) {
                handleMop.transform.Find ("GriddleSugar").GetComponent<Particle2DSystem> ().Stop (false);
                AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("blusher_use"));

                InteractionUtile.instance.DisableDragAndCollider( mop );
                handleMop = null;
                UIManager.instance.ExitScene(mop, UIManager.Direction.Right);
                ShowSortBox();
            }
        }
    }

    /// <summary>
    /// Subscribes the four drag hooks of the object's SpriteDrag; the object must have one.
    /// Callbacks then branch on the dragged object's name.
    /// </summary>
    protected void AddDragActions( GameObject go ) {
        go.GetComponent<SpriteDrag>().OnBeginDragAction += OnBeginDragAction;
        go.GetComponent<SpriteDrag>().OnDragAction += OnDragAction;
        go.GetComponent<SpriteDrag>().OnEndDragAction += OnEndDragAction;
        go.GetComponent<SpriteDrag>().OnPrevBeginDragAction += OnPrevBeginDragAction;
    }

    protected void OnPrevBeginDragAction(SpriteDrag drag) {
    }

    /// <summary>
    /// Records the start position for direction checks and starts the tool's looping sound and
    /// effects. Setting handleBrush or handleMop here is what lets Update start scrubbing.
    /// </summary>
    protected void OnBeginDragAction(SpriteDrag drag) {
        prePos = drag.gameObject.transform.position;

        switch (drag.gameObject.name) {
            case "cleaner":
                FingerScript.HideFinger( finger );
                drag.gameObject.transform.Find ("water").GetComponent<ParticleSystem> ().Play ();
                AudioManager.Instance.PlayMusic(AudioPathManager.Instance.GetSoundPath( "medical_needle_use"), 1f, true, false, true);
                break;
            case "towel":
                FingerScript.HideFinger( finger );
                AudioManager.Instance.PlayMusic(AudioPathManager.Instance.GetSoundPath( "blusher_use"), 1f, true, false, true);
                break;
            case "brush":
                FingerScript.HideFinger( finger );
                handleBrush = drag.gameObject;
                drag.transform.Find ("GriddleSugar").GetComponent<Particle2DSystem> ().Play ();

                AudioManager.Instance.PlayMusic(AudioPathManager.Instance.GetSoundPath( "aftershavecream_use"), 1f, true, false, true);
                break;
            case "mop":
                FingerScript.HideFinger( finger );
                drag.transform.Find ("GriddleSugar").GetComponent<Particle2DSystem> ().Play ();

                handleMop = drag.gameObject;
                AudioManager.Instance.PlayMusic(AudioPathManager.Instance.GetSoundPath( "blusher_use"), 1f, true, false, true);
                break;
            default:
                // Trash items are matched by a name containing "trash" and only get a pick-up
                // sound.
                if(drag.gameObject.name.Contains( "trash" )) {
                    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath( "comb_pick"));
                }
                break;
        }
    }

    /// <summary>
    /// Compares the new x with the previous callback's x to face the tool. The brush toggles its
    /// "left" and "right" children, and the mop swaps its image url between the two mop sprites.
    /// prePos is then updated so the next call compares against this frame.
    /// </summary>
    protected void OnDragAction(SpriteDrag drag) {
        switch (drag.gameObject.name) {
            case "cleaner":
                break;
            case "towel":
                break;
            case "brush":
                if (drag.transform.position.x < prePos.x) {
                    drag.transform.Find( "left" ).gameObject.SetActive( true );
                    drag.transform.Find( "right" ).gameObject.SetActive( false );
                } else {
                    drag.transform.Find( "left" ).gameObject.SetActive( false );
                    drag.transform.Find( "right" ).gameObject.SetActive( true );
                }
                break;
            case "mop":
                if (drag.transform.position.x < prePos.x) {
                    drag.GetComponent<DynamicAsset>().url = "game/Stage3/mop3.png";
                } else {
                    drag.GetComponent<DynamicAsset>().url = "game/Stage3/mop1.png";
                }
                break;
            default:
                break;
        }
        prePos = drag.gameObject.transform.position;
    }

    /// <summary>
    /// Stops each tool's effects and sound. Clearing handleBrush or handleMop ends scrubbing in
    /// Update until the tool is grabbed again.
    /// </summary>
    protected void OnEndDragAction(SpriteDrag drag) {
        switch (drag.gameObject.name) {
            case "cleaner":
                drag.gameObject.transform.Find ("water").GetComponent<ParticleSystem> ().Stop ();
                AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath( "medical_needle_use"));
                break;
            case "towel":
                AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath( "blusher_use"));
                break;
            case "brush":
                handleBrush = null;
                drag.transform.Find ("GriddleSugar").GetComponent<Particle2DSystem> ().Stop (false);
                AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath( "aftershavecream_use"));
                break;
            case "mop":
                handleMop = null;
                drag.transform.Find ("GriddleSugar").GetComponent<Particle2DSystem> ().Stop (false);
                AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath( "blusher_use"));
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Called every repeatTime while the cleaner overlaps the old graffiti; each call adds 1/30
    /// alpha to the graffiti's water overlay with an instant DOFade. From 0 it reaches 1 after
    /// about 30 calls. Leaving the area cancels the repeat, and coming back resumes from the
    /// current alpha. At full alpha the repeat stops, the cleaner leaves, and the towel slides in
    /// and is enabled after its tween.
    /// </summary>
    void SprayWater() {
        GameObject water = oldGraffiti.transform.Find( "water" ).gameObject;
        Color color = water.GetComponent<SpriteRenderer>().color;
        Debug.Log( "OnTowelIn.color: " + color.a );
        if (color.a >= 1f) {
            CancelInvoke( "SprayWater" );
            cleaner.transform.Find( "water" ).GetComponent<ParticleSystem>().Stop();
            InteractionUtile.instance.DisableDragAndCollider( cleaner );
            UIManager.instance.ExitScene(cleaner, UIManager.Direction.Right);
            AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath( "medical_needle_use"));
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("towel in", true));
            towel.transform.DOLocalMoveX( 2f, 1f ).OnComplete( () =>{
                FingerScript.doMoveFinger( finger.transform, towel.transform.position);
                InteractionUtile.instance.EnableDragAndCollider( towel );
            });
        } else {
            water.GetComponent<SpriteRenderer>().DOFade(  color.a + 1f / ( waterOffTime / repeatTime ), 0f );
        }

    }

    /// <summary>
    /// Called every repeatTime while the towel overlaps the graffiti. Each call removes 1/30 alpha
    /// from both the water overlay and the old graffiti, so they fade together. The 0.01 threshold
    /// ends the stage even if repeated subtraction leaves a small positive remainder. The end hides
    /// the water, clears the graffiti, dismisses the towel and brings in the brush.
    /// </summary>
    void TowelWater() {
        GameObject water = oldGraffiti.transform.Find( "water" ).gameObject;
        Color color = water.GetComponent<SpriteRenderer>().color;
        Debug.Log( "OnTowelIn.color: " + color.a );
        if (color.a <= 0.01) {
            CancelInvoke( "TowelWater" );
            water.SetActive( false );
            InteractionUtile.instance.DisableDragAndCollider( towel );
            UIManager.instance.ExitScene(towel, UIManager.Direction.Right);
            AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath( "blusher_use"));
            oldGraffiti.GetComponent<SpriteRenderer>().DOFade(  0f, 0f );

            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath( "side bar open", true));
            brush.transform.DOLocalMoveX( 2f, 1f ).OnComplete( () =>{
                // The painter and checker arrays are filled from brokwall only after the brush
                // arrives. Update reads them only while a tool is held, and the brush is grabbed
                // after this point.
                painter = new RenderTexturePainter[brokwall.Length];
                checker = new PaintCompleteChecker[brokwall.Length];
                for(int i = 0; i < painter.Length; i++) {
                    painter[i] = brokwall[i].GetComponent<RenderTexturePainter>();
                    checker[i] = brokwall[i].GetComponent<PaintCompleteChecker>();
                }    
                InteractionUtile.instance.EnableDragAndCollider( brush );
                FingerScript.doMoveFinger( finger.transform, brush.transform.position);
            });
        } else {
            water.GetComponent< SpriteRenderer >().color = new Color( color.r, color.g, color.b, color.a - 1f / ( waterOffTime / repeatTime ) );
            color = oldGraffiti.GetComponent<SpriteRenderer>().color;
            oldGraffiti.GetComponent<SpriteRenderer>().DOFade(  color.a - 1f / ( waterOffTime / repeatTime ), 0f );
        }

    }

    /// <summary>
    /// True when no entry of trash is non-null. Entries are never removed from the array, but a
    /// Unity object destroyed with DestroyImmediate compares equal to null, so each dropped item
    /// counts as gone.
    /// </summary>
    bool TrashCleaned() {
        bool cleaned = true;
        for(int i = 0; i < trash.Length; ++i) {
            if (null != trash[i])
                cleaned = false;
        }
        return cleaned;
    }

    /// <summary>
    /// go is the trashcan's collider relay, and colliderTarget is the object that touched it. Only
    /// names containing "trash_" are accepted. The item's drag is disabled at once so it cannot be
    /// picked up again during its animation.
    /// </summary>
    public void OnOpenTrahcan(GameObject go) {
        GameObject trashItem = go.GetComponent<ColliderEvent>().colliderTarget.gameObject;
        if (trashItem.name.Contains( "trash_" )) {
            FingerScript.HideFinger( finger );
            InteractionUtile.instance.DisableDragAndCollider( trashItem );

            trashItem.transform.Find ("arrow").gameObject.SetActive( false );
            trashItem.transform.DOLocalMove( new Vector3(go.transform.position.x, go.transform.position.y + 1f, 0f), 1f ).OnComplete(() => {
                // Sorting order 2 is set before the item shrinks into the can. The item is then
                // destroyed, and the last one sends the can away and brings in the mop.
                trashItem.GetComponent<SpriteRenderer>().sortingOrder = 2;
                trashItem.transform.DOLocalMove( trashcan.transform.localPosition, 0.5f );
                trashItem.transform.DOScale( 0f, 0.5f ).OnComplete(() => {
                    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath( "put dish"));
                    DestroyImmediate(trashItem);
                    if (TrashCleaned()) {
                        UIManager.instance.ExitScene(trashcan, UIManager.Direction.Left);
                        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath( "side bar open", true));
                        mop.transform.DOLocalMoveX( 2f, 1f ).OnComplete( () =>{
                            // The painter and checker arrays are rebuilt for the mop stage from
                            // ash, replacing the finished brush-stage arrays, which now hold only
                            // nulls.
                            painter = new RenderTexturePainter[ash.Length];
                            checker = new PaintCompleteChecker[ash.Length];
                            for(int i = 0; i < painter.Length; i++) {
                                painter[i] = ash[i].GetComponent<RenderTexturePainter>();
                                checker[i] = ash[i].GetComponent<PaintCompleteChecker>();
                            }  
                            InteractionUtile.instance.EnableDragAndCollider( mop );
                            FingerScript.doMoveFinger( finger.transform, mop.transform.position);
                        });
                    }
                });
            });
        }
    }

    /// <summary>
    /// The towel handlers start and stop the TowelWater repeat as the towel enters and leaves the
    /// collider, and the clear handlers do the same with SprayWater for the cleaner. Other objects
    /// touching the collider are ignored by name.
    /// </summary>
    public void OnTowelIn( GameObject go ) {
        if (go.GetComponent<ColliderEvent>().colliderTarget.gameObject.name == "towel") {
            InvokeRepeating ("TowelWater", 0.1f, repeatTime);
        }
    }

    public void OnTowelOut( GameObject go ) {
        if (go.GetComponent<ColliderEvent>().colliderTarget.gameObject.name == "towel") {
            CancelInvoke ("TowelWater");
        }
    }

    public void OnClearIn( GameObject go ) {
        if (go.GetComponent<ColliderEvent>().colliderTarget.gameObject.name == "cleaner") {
            InvokeRepeating ("SprayWater", 0.1f, repeatTime);
        }
    }

    public void OnClearOut( GameObject go ) {
        if (go.GetComponent<ColliderEvent>().colliderTarget.gameObject.name == "cleaner") {
            CancelInvoke ("SprayWater");
        }
    }

    void CleanerAction() {
        cleaner.transform.DOLocalMove( oldGraffiti.transform.localPosition + new Vector3( -1f, 0f, 0f ), 1f ).OnComplete(() => {
            float time = 3f;
            cleaner.transform.DOLocalMoveX( 1f, time / 2 );
            oldGraffiti.transform.Find( "water" ).GetComponent<SpriteRenderer>().DOFade( 1f, time ).OnComplete(() => {
                cleaner.transform.Find( "water" ).GetComponent<ParticleSystem>().Stop();
                UIManager.instance.ExitScene(cleaner, UIManager.Direction.Right);
                AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath( "medical_needle_use"));
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("towel in", true));
                towel.transform.DOLocalMoveX( 2f, 1f ).OnComplete( () =>{
                    FingerScript.doMoveFinger( finger.transform, towel.transform.position);
                    InteractionUtile.instance.EnableDragAndCollider( towel );
                });
            });
        });
    }

    void TowelAction() {
    }

    /// <summary>
    /// Copies the spray painter's render texture into an ARGB32 texture of the canvas size by
    /// making it the active render texture and reading its pixels. The copy is encoded as PNG and
    /// written to GameData's graffiti path, which is also stored as aerosolPath. The active render
    /// texture is reset to null after the read, and the temporary texture is destroyed.
    /// </summary>
    void SaveAerosol() {
        RenderTexture.active = aerosolPainter.renderTexture;
        Texture2D texture = new Texture2D(aerosolPainter.canvasWidth, aerosolPainter.canvasHeight, TextureFormat.ARGB32, false);
        Rect rect = new Rect(0, 0, aerosolPainter.canvasWidth, aerosolPainter.canvasHeight);
        texture.ReadPixels(rect, 0, 0, false);
        texture.Apply();

        //将图片保存至
        byte[] bytes = texture.EncodeToPNG();
        string graffitiSavePath = GameData.instance.getGraffitiSavePath();
        System.IO.File.WriteAllBytes(graffitiSavePath, bytes);
        RenderTexture.active = null;

        GameData.instance.aerosolPath = graffitiSavePath;

        Texture2D.DestroyImmediate(texture);
    }

    /// <summary>
    /// Closes both item lists, reopens the sort box and parks the spray pen off screen. After one
    /// second the button is re-enabled, the sort box state is refreshed, and the finish button
    /// appears once every category has been opened.
    /// </summary>
    public void OnOk(Button btn) {
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3", true));
        InteractionUtile.instance.DisableButton( btn, 0.5f );
        HideItemBox();
        HideSubItemBox();
        ShowSortBox();

        if (usingAerosol) {
            aerosolPen.transform.DOMoveX( 10, 1f );
            AudioManager.Instance.StopMusicByPath(AudioPathManager.Instance.GetSoundPath("tint_use"));
            usingAerosol = false;
        }
        ScheduleManager.Schedule(() => {
            btn.interactable = true;
            CheckSortBox( sortParent, decoedSort, new Vector2( 0f, 42f ) );
            if (AllDecorated( decoedSort )) {
                ShowBtnOk();
            }
        }, 1f );
    }

    /// <summary>
    /// The button's parent name picks the list: "ItemBox" scrolls the main list and "SubItemBox"
    /// scrolls the sub list. Top scrolls by +offsetY (20) and Bottom by −offsetY.
    /// </summary>
    public void OnBtnTop(Button btn) {
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3", true));
        if (btn.transform.parent.gameObject.name == "ItemBox") {
            ScrollRectHelper.instance.ScrollOffsetY( scrollRect.GetComponent<RectTransform>(), itemsParent.GetComponent<RectTransform>(), offsetY, 1.5f );
        } else if (btn.transform.parent.gameObject.name == "SubItemBox") {
            ScrollRectHelper.instance.ScrollOffsetY( subScrollRect.GetComponent<RectTransform>(), subItemsParent.GetComponent<RectTransform>(), offsetY, 1.5f );
        }
    }

    public void OnBtnBottom(Button btn) {
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3", true));
        if (btn.transform.parent.gameObject.name == "ItemBox") {
            ScrollRectHelper.instance.ScrollOffsetY( scrollRect.GetComponent<RectTransform>(), itemsParent.GetComponent<RectTransform>(), -offsetY, 1.5f );
        } else if (btn.transform.parent.gameObject.name == "SubItemBox") {
            ScrollRectHelper.instance.ScrollOffsetY( subScrollRect.GetComponent<RectTransform>(), subItemsParent.GetComponent<RectTransform>(), -offsetY, 1.5f );
        }
    }

    /// <summary>
    /// Returns from the colour list to the item list without a category name, so the list is not
    /// rebuilt and decoedSort is unchanged.
    /// </summary>
    public void OnSubItemOk(Button btn) {
        InteractionUtile.instance.DisableButton( btn, 0.5f );
        HideSubItemBox();
        ShowItemBox();
    }

    /// <summary>
    /// The sort box slides to leftScrollItemsPosX, and HideSortBox parks it at x = −1000.
    /// </summary>
    void ShowSortBox() {
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("side bar open", true));
        sortBox.GetComponent<RectTransform>().DOAnchorPosX( leftScrollItemsPosX, 1f );
    }

    void HideSortBox() {
        sortBox.GetComponent<RectTransform>().DOAnchorPosX( -1000f, 1f );
    }

    /// <summary>
    /// With a category name, rebuilds the list for that category and marks it decorated before
    /// sliding the box in. Merely opening a category is enough to count it. The list scrolls to the
    /// top once the slide completes.
    /// </summary>
    void ShowItemBox(string sortName = null) {
        if (sortName != null) {
            ShowItems( sortName );
            decoedSort[ sortName ] = true;
        }
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("side bar open", true));
        itemBox.GetComponent<RectTransform>().DOAnchorPosX( leftScrollItemsPosX, 1f ).OnComplete( () => {
            ScrollItems();
        } );
    }

    /// <summary>
    /// btnSortOk is made interactable again only after the box has slid away.
    /// </summary>
    void HideItemBox() {
        itemBox.GetComponent<RectTransform>().DOAnchorPosX( -1000f, 1f ).OnComplete( () => {
            btnSortOk.interactable = true;
        } );
        
    }

    /// <summary>
    /// The sub list is filled right away while the box slides up to y = 70, and it scrolls to the
    /// left end once the slide completes.
    /// </summary>
    void ShowSubItemBox(string sortName) {
        subItemBox.GetComponent<RectTransform>().DOAnchorPosY( 70f, 1f ).OnComplete( () => {
            ScrollSubItems();
        } );
        ShowSubItems( sortName );
    }

    void HideSubItemBox() {
        subItemBox.GetComponent<RectTransform>().DOAnchorPosY( -1000f, 1f ).OnComplete( () => {
            btnSortOk.interactable = true;
        } );
    }

    /// <summary>
    /// Every child of itemParent is locked with index decoSort[name] − 1, so the child names must
    /// match decoSort's keys.
    /// </summary>
    void initLock( GameObject itemParent, ItemType type ) {
        foreach (Transform t in itemParent.transform) {
            GameObject go = t.gameObject;
            lockItem( go, type, decoSort[go.name] - 1 );
        }
    }

    /// <summary>
    /// Reuses or adds the click handler and points its pop-ups at "Canvas/ShopCanvas". It routes
    /// clicks to OnSortToggle, and InitLock sets a video lock.
    /// </summary>
    void lockItem( GameObject go, ItemType type, int idx ) {
        ScrollRectItemClickHandle scrollRectItemClickHandle = go.transform.GetComponent<ScrollRectItemClickHandle>();
        if (scrollRectItemClickHandle == null) {
            scrollRectItemClickHandle = go.AddComponent<ScrollRectItemClickHandle>();
        }
        Transform popCanvas = GameObject.Find( "Canvas/ShopCanvas" ).transform;
        scrollRectItemClickHandle.popCanvas = popCanvas.transform;
        scrollRectItemClickHandle.OnClick = OnSortToggle;
        scrollRectItemClickHandle.InitLock( type, idx, false, LockType.eVideoLock );
    }

    /// <summary>
    /// Sets GameData.itemType, which ShowItems passes to each item's lock and OnClickItem passes to
    /// CheckRights. An unknown name leaves the previous type in place.
    /// </summary>
    void SetItemType( string pSortName ) {
        switch (pSortName) {
            case "c":
                GameData.instance.itemType = ItemType.eGraffitiC;
                break;
            case "graffiti":
                GameData.instance.itemType = ItemType.eGraffiti;
                break;
            case "pattern":
                GameData.instance.itemType = ItemType.eGraffitiPattern;
                break;
            case "aerosol":
                GameData.instance.itemType = ItemType.eGraffitiAerosol;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Maps "graffiti_1" to "graffiti_12" to the matching colour item type used by the sub list's
    /// locks and rights checks. Other names leave subItemType unchanged.
    /// </summary>
    void SetSubItemType( string pSortName ) {
        switch (pSortName) {
            case "graffiti_1":
                GameData.instance.subItemType = ItemType.eGraffitiColor1;
                break;
            case "graffiti_2":
                GameData.instance.subItemType = ItemType.eGraffitiColor2;
                break;
            case "graffiti_3":
                GameData.instance.subItemType = ItemType.eGraffitiColor3;
                break;
            case "graffiti_4":
                GameData.instance.subItemType = ItemType.eGraffitiColor4;
                break;
            case "graffiti_5":
                GameData.instance.subItemType = ItemType.eGraffitiColor5;
                break;
            case "graffiti_6":
                GameData.instance.subItemType = ItemType.eGraffitiColor6;
                break;
            case "graffiti_7":
                GameData.instance.subItemType = ItemType.eGraffitiColor7;
                break;
            case "graffiti_8":
                GameData.instance.subItemType = ItemType.eGraffitiColor8;
                break;
            case "graffiti_9":
                GameData.instance.subItemType = ItemType.eGraffitiColor9;
                break;
            case "graffiti_10":
                GameData.instance.subItemType = ItemType.eGraffitiColor10;
                break;
            case "graffiti_11":
                GameData.instance.subItemType = ItemType.eGraffitiColor11;
                break;
            case "graffiti_12":
                GameData.instance.subItemType = ItemType.eGraffitiColor12;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Rebuilds the vertical item list by loading icons 1, 2, 3… until one is missing, so the count
    /// equals the run of consecutive icons and a gap ends the list early. Items are named with
    /// their 0-based position ("0", "1", …), which OnClickItem parses back. Height is count ×
    /// (cellY + spacingY) plus top and bottom padding, for example 4 × (100 + 10) + 20 = 460. Pivot
    /// and anchors go to (0, 0.5).
    /// </summary>
    void ShowItems( string pSortName ) {
        SetItemType( pSortName );
        sortName = pSortName.ToLower();

        Debug.Log( "sortName: " + sortName);

        UIManager.DestroyChildren(itemsParent);

        int index = 1;
        int childCount = 0;
        int indexToLock = 0;

        while(true) {
            Sprite sprite = GetIconSprite( sortName, index );

            if (sprite != null) {
                GameObject item = Object.Instantiate(scrollItem.gameObject);
                Transform itemTransform = item.transform;
                itemTransform.SetParent(itemsParent);
                itemTransform.localScale = Vector3.one;

                item.name = childCount.ToString();
                item.SetActive(true);

                itemTransform.Find("Icon").GetComponentInChildren<Image>().sprite = sprite;
                itemTransform.Find("Icon").GetComponentInChildren<Image>().SetNativeSize();

                ScrollRectItemClickHandle scrollRectItemClickHandle = item.transform.GetComponent<ScrollRectItemClickHandle>();
                if (scrollRectItemClickHandle == null) {
                    scrollRectItemClickHandle = item.AddComponent<ScrollRectItemClickHandle>();
                }
                Transform popCanvas = GameObject.Find( "Canvas/ShopCanvas" ).transform;
                scrollRectItemClickHandle.popCanvas = popCanvas.transform;
                scrollRectItemClickHandle.OnClick = OnClickItem;
                scrollRectItemClickHandle.InitLock( GameData.instance.itemType, indexToLock, true );

                index++;
                childCount++;

                indexToLock++;
            } else {
                break;
            }
        }

        GridLayoutGroup gridLayoutGroup = itemsParent.GetComponent<GridLayoutGroup>();
        RectTransform rect = itemsParent.GetComponent<RectTransform>();
        rect.sizeDelta = new Vector2(gridLayoutGroup.cellSize.x, 
            childCount * (gridLayoutGroup.cellSize.y + gridLayoutGroup.spacing.y) + gridLayoutGroup.padding.top + gridLayoutGroup.padding.bottom);
        
        Vector2 pivot = Vector2.zero;
        pivot.x = 0.0f;
        pivot.y = 0.5f;
        rect.pivot = pivot;
        rect.anchorMin = pivot;
        rect.anchorMax = pivot;
    }

    /// <summary>
    /// Horizontal twin of ShowItems for a graffiti design's colours. Width is count × (cellX +
    /// spacingX) plus left and right padding, and height is one cell. Items are named "0", "1", …
    /// in order.
    /// </summary>
    void ShowSubItems( string pSortName ) {
        SetSubItemType( pSortName );
        subSortName = pSortName.ToLower();

        Debug.Log( "sortName: " + sortName);

        UIManager.DestroyChildren(subItemsParent);

        int index = 1;
        int descIndex = 0;
        int indexToLock = 0;

        while(true) {
            Sprite sprite = GetIconSprite( subSortName, index );

            if (sprite != null) {
                GameObject item = Object.Instantiate(scrollItem.gameObject);
                Transform itemTransform = item.transform;
                itemTransform.SetParent(subItemsParent);
                itemTransform.localScale = Vector3.one;

                item.name = descIndex.ToString();
                item.SetActive(true);

                itemTransform.Find("Icon").GetComponentInChildren<Image>().sprite = sprite;
                itemTransform.Find("Icon").GetComponentInChildren<Image>().SetNativeSize();

                ScrollRectItemClickHandle scrollRectItemClickHandle = item.transform.GetComponent<ScrollRectItemClickHandle>();
                if (scrollRectItemClickHandle == null) {
                    scrollRectItemClickHandle = item.AddComponent<ScrollRectItemClickHandle>();
                }
                Transform popCanvas = GameObject.Find( "Canvas/ShopCanvas" ).transform;
                scrollRectItemClickHandle.popCanvas = popCanvas.transform;
                scrollRectItemClickHandle.OnClick = OnClickSubItem;
                scrollRectItemClickHandle.InitLock( GameData.instance.subItemType, indexToLock, true );

                index++;
                descIndex++;
                indexToLock++;
            } else {
                break;
            }
        }

        GridLayoutGroup gridLayoutGroup = subItemsParent.GetComponent<GridLayoutGroup>();
        RectTransform rect = subItemsParent.GetComponent<RectTransform>();
        rect.sizeDelta = new Vector2( descIndex * (gridLayoutGroup.cellSize.x + gridLayoutGroup.spacing.x) + gridLayoutGroup.padding.left + gridLayoutGroup.padding.right, gridLayoutGroup.cellSize.y);
        
        Vector2 pivot = Vector2.zero;
        pivot.x = 0.0f;
        pivot.y = 0.5f;
        rect.pivot = pivot;
        rect.anchorMin = pivot;
        rect.anchorMax = pivot;
    }

    /// <summary>
    /// Uses world corners, where [0] is bottom-left and [2] is top-right. Returns true only when
    /// the item's bottom is above the viewport's bottom − 5 and its top is below the viewport's top
    /// + 5. A partly scrolled-out item is therefore rejected. Only the vertical extent is checked.
    /// </summary>
    bool FullVisibleV( Transform subRect, Transform rect ) {
        bool isVisible = false;
        Vector3[] subRectCorners = new Vector3[ 4 ];
        Vector3[] rectCorners = new Vector3[ 4 ];
        subRect.GetComponent<RectTransform>().GetWorldCorners( subRectCorners );
        rect.GetComponent<RectTransform>().GetWorldCorners( rectCorners );
        if( subRectCorners[0].y > rectCorners[0].y - 5 && subRectCorners[2].y < rectCorners[2].y + 5) {
            isVisible = true;
        }
        return isVisible;
    }

    /// <summary>
    /// Acts only when the toggle has turned on. It hides the sort box, opens the toggled category's
    /// list, resets the click counter and plays that category's voice prompt.
    /// </summary>
    public void OnSortToggle( GameObject toggle) {
        if (!toggle.GetComponent<Toggle>().isOn) {
            return;
        }
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3", true));
        HideSortBox();
        ShowItemBox( toggle.name );

        clickTimes = 0;

        switch (toggle.name) {
            case "c":
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("select color", true));
                break;
            case "graffiti":
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("add deco", true));
                break;
            case "pattern":
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("select style", true));
                break;
            case "aerosol":
                AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath("signature", true));
                break;
            default:
                break;
        }
    }

    void ScrollItems() {
        ScheduleManager.Schedule(() => {
            ScrollRectHelper.instance.ScrollToTop( scrollRect.GetComponent<RectTransform>(), itemsParent.GetComponent<RectTransform>(), 1.5f );
        }, 0f, false, 1f);
    }

    void ScrollSubItems() {
        ScheduleManager.Schedule(() => {
            ScrollRectHelper.instance.ScrollToLeft( subScrollRect.GetComponent<RectTransform>(), subItemsParent.GetComponent<RectTransform>(), 1.5f );
        }, 0f, false, 1f);
    }

    /// <summary>
    /// The name holds the 0-based position, and Decorate gets position + 1 to match icon numbering:
    /// item "2" decorates with index 3. The click counts only when the item is fully visible and
    /// rights are owned; otherwise the handler's clicked flag is set. Every third counted click
    /// adds 10 points with a flying star. In the aerosol list item 0 is the reset entry and does
    /// not count.
    /// </summary>
    protected void OnClickItem(GameObject clickedItem) {
        int clickedIndex = int.Parse(clickedItem.name);

        if ( FullVisibleV( clickedItem.transform, scrollRect ) && IapManagerBase.instance.CheckRights( GameData.instance.itemType, clickedIndex )) {
            itemIndex = clickedIndex + 1;
            Decorate(sortName, itemIndex);

            if (sortName == "aerosol") {
                if (clickedIndex > 0) {
                    clickTimes++;
                    if (clickTimes % 3 == 0) {
                        AddScore( 10, clickedItem );
                        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath( toolVo, true ));
                    }
                }
            } else {
                clickTimes++;
                if (clickTimes % 3 == 0) {
                    AddScore( 10, clickedItem );
                    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath( toolVo, true ));
                }
            }

            PlayItemSelectionSound();
            subItemClickTimes = 0;
        }
        else {
            ScrollRectItemClickHandle scrollRectItemClickHandle = clickedItem.GetComponent<ScrollRectItemClickHandle>();
            scrollRectItemClickHandle.clicked = true;
        }
    }

    /// <summary>
    /// subItemIndex is stored as the name minus one, and Decorate receives it plus one, so it gets
    /// the 0-based name itself: the first colour passes 0 and ChangeGraffitiColor reads hues[0].
    /// Every third counted click adds 10 points.
    /// </summary>
    protected void OnClickSubItem(GameObject clickedItem) {
        int itemIndex = int.Parse(clickedItem.name);
        if ( FullVisibleV( clickedItem.transform, subScrollRect ) && IapManagerBase.instance.CheckRights( GameData.instance.subItemType, itemIndex )) {
            subItemIndex = itemIndex - 1;
            Decorate(subSortName, subItemIndex + 1);
            AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3", true));

                subItemClickTimes++;
                if (subItemClickTimes % 3 == 0) {
                    AddScore( 10, clickedItem );
                    AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath( toolVo, true ));
                }
        }
        else {
            ScrollRectItemClickHandle scrollRectItemClickHandle = clickedItem.GetComponent<ScrollRectItemClickHandle>();
            scrollRectItemClickHandle.clicked = true;
        }
    }

    /// <summary>
    /// Builds "ui/UIicon/3/&lt;sort&gt;_&lt;index&gt;". Graffiti icons get a "_1" suffix, which is
    /// the first colour of each design. The first aerosol slot is replaced by the reset icon. "D1"
    /// pads to at least one digit, so 12 stays "12". Resources.Load returning null is what ends the
    /// list loops.
    /// </summary>
    Sprite GetIconSprite(string sortName, int index) {
        string iconPath = "ui/UIicon/3/";
        if (sortName == "graffiti") {
            iconPath += sortName + "_" + index.ToString("D1") + "_1"; // 1 - first color of every graffiti subitem
        } else {
            iconPath += sortName + "_" + index.ToString("D1");
        }
        if (sortName == "aerosol" && index == 1) {
            iconPath = "ui/UIBar/RESET_w";
        }
        if (string.IsNullOrEmpty(iconPath)) return null;
        return Resources.Load<Sprite>(iconPath);
    }

    /// <summary>
    /// Routes a selection by category. "c" recolours the wall. "graffiti" swaps the design and
    /// opens its colour list named "graffiti_N". "pattern" swaps the pattern. Each of these also
    /// records the choice in GameData. Names such as "graffiti_3" fall to the default branch and
    /// change the hue. In "aerosol", index 1 clears the canvas and parks the pen, and any higher
    /// index loads a spray colour.
    /// </summary>
    void Decorate(string pSortName, int pItemIndex) {
        Debug.Log( "showDecoration: " + pSortName + pItemIndex );
        switch (pSortName) {
            case "c":
                ChangeWallColor( pItemIndex );
                GameData.instance.SetGraffiti( pSortName, pItemIndex );
                break;
            case "graffiti":
                ChangeGraffiti( pItemIndex );
                ShowSubItemBox( pSortName + "_" + pItemIndex );
                GameData.instance.SetGraffiti( "graffiti", pItemIndex );
                break;
            case "pattern":
                ChangePattern( pItemIndex );
                GameData.instance.SetGraffiti( pSortName, pItemIndex );
                break;
            case "aerosol":
                int idx = pItemIndex - 1;
                if (idx == 0) {
                    aerosolPainter.ResetCanvas();
                    aerosolPen.transform.DOMoveX( 10f, 1f );
                    usingAerosol = false;
                } else {
                    UseAerosol( pItemIndex );
                }
                break;
            default:
                if (pSortName.Contains( "graffiti" )) {
                    ChangeGraffitiColor( pItemIndex );
                    GameData.instance.SetGraffiti( "graffiti_color", pItemIndex );
                }
                break;
        }
    }

    /// <summary>
    /// index is 1-based, so the first item uses colors[0]. Components are written on a 0–255 scale
    /// and divided by 255 into Unity's 0–1 range.
    /// </summary>
    void ChangeWallColor(int index) {
        Color[] colors = new Color[] {
            new Color( 255f, 17f, 0f, 255f ) / 255f,
            new Color( 203f, 255f, 0f, 255f ) / 255f,
            new Color( 255f, 123f, 0f, 255f ) / 255f,
            new Color( 255f, 0f, 177f, 255f ) / 255f,
            new Color( 131f, 0f, 255f, 255f ) / 255f,
            new Color( 255f, 0f, 93f, 255f ) / 255f,
            new Color( 237f, 255f, 0f, 255f ) / 255f,
            new Color( 0f, 216f, 255f, 255f ) / 255f,
            new Color( 55f, 255f, 0f, 255f ) / 255f,
            new Color( 0f, 255f, 144f, 255f ) / 255f,
            new Color( 255f, 161f, 0f, 255f ) / 255f,
            new Color( 85f, 255f, 0f, 255f ) / 255f
        };
        wall.GetComponent<SpriteRenderer>().color = colors[index - 1];
        PlayOKParticles( wall.transform, Vector3.zero );
    }

    /// <summary>
    /// The design and pattern images are swapped by changing the DynamicAsset url to the numbered
    /// file, followed by an OK particle burst.
    /// </summary>
    void ChangeGraffiti(int index) {
        graffiti.GetComponent<DynamicAsset>().url = "game/Stage3/graffiti_" + index + ".png";
        PlayOKParticles( graffiti.transform, Vector3.zero );
    }

    void ChangeGraffitiColor(int index) {
        // hues is indexed directly by the 0-based colour item number passed from OnClickSubItem.
        // The chosen value goes to the material's "_Hue" integer.
        int[] hues = new int[] {
            0, 68, 25, -46, -93, -26, 60, -175, 103, 150, 34, 96, -68
        };
        // A new material instance is made on every change, so setting the hue on one instance
        // never touches the shared asset; the previous instance is destroyed.
        Destroy( graffiti.GetComponent<SpriteRenderer>().material );
        Material mat = Instantiate(Resources.Load<Material>("Matrial/Graffiti/GraffitiColoring") );
        mat.SetInt( "_Hue", hues[index] );
        graffiti.GetComponent<SpriteRenderer>().material = mat;
        PlayOKParticles( graffiti.transform, Vector3.zero );
    }

    void ChangePattern(int index) {
        pattern.GetComponent<DynamicAsset>().url = "game/Stage3/pattern_" + index + ".png";
        PlayOKParticles( pattern.transform, Vector3.zero );
    }

    /// <summary>
    /// Loads the numbered pen image and slides it in. Spray mode and pen colour are set only after
    /// the slide, so no stroke can start mid-slide, and the resting position recorded then is where
    /// the pen returns on release. index − 1 picks the colour: item 2 uses colors[1].
    /// </summary>
    void UseAerosol(int index) {
        Color[] colors = new Color[] {
            new Color( 0f, 255f, 235f, 255f ) / 255f,
            new Color( 87f, 255f, 0f, 255f ) / 255f,
            new Color( 80f, 69f, 255f, 255f ) / 255f,
            new Color( 255f, 165f, 0f, 255f ) / 255f,
            new Color( 255f, 80f, 141f, 255f ) / 255f,
            new Color( 255f, 66f, 66f, 255f ) / 255f,
            new Color( 231f, 198f, 38f, 255f ) / 255f,
            new Color( 255f, 95f, 115f, 255f ) / 255f,
            new Color( 82f, 184f, 255f, 255f ) / 255f,
            new Color( 190f, 83f, 236f, 255f ) / 255f,
            new Color( 255f, 121f, 29f, 255f ) / 255f,
            new Color( 78f, 229f, 129f, 255f ) / 255f
        };
       
        aerosolPen.GetComponent<DynamicAsset>().url = "game/Stage3/aerosol" + index + ".png";
        aerosolPen.transform.DOLocalMoveX( 2f, 1f ).OnComplete( () =>{
            aerosolPenPos = aerosolPen.transform.position;
            aerosolPainter.penColor = colors[index - 1];
            usingAerosol = true;
        });
    }

    /// <summary>
    /// Adds the delta, clamps the total to 0–100, and enables the star whenever the total reaches
    /// 100. Example: 90 + 10 gives 100 and the star, and a further +10 stays at 100 and enables it
    /// again. The label shows "n/100" and the slider shows n / 100.
    /// </summary>
    protected void ShowScore(int score) {
        this.score += score;
        if(this.score >= 100) {
            this.score = 100;
            GameData.instance.EnableStar();
        } else if(this.score < 0) {
            this.score = 0;
        }

        scoreLabel.GetComponent<Text>().text = this.score + "/100";
        scoreSlider.GetComponent<Slider>().value = this.score / 100f;
    }

    /// <summary>
    /// With a source object, a star prefab flies from it to the score icon over one second, and the
    /// score is applied on arrival; without one, the score applies at once. Each call adds its own
    /// star and delta.
    /// </summary>
    protected void AddScore(int score, GameObject go = null) {
        if (null != go) {
            GameObject star = Object.Instantiate( Resources.Load<GameObject>("Prefabs/star"));
            star.transform.position = go.transform.position;
            star.transform.localScale = Vector3.one;
            Vector3 scoreStarPos = scoreStar.transform.position;
            star.transform.DOMove( scoreStarPos, 1f ).OnComplete(() => {
                DestroyImmediate( star );
                ShowScore( score );
            });
        } else {
            ShowScore( score );
        }
    }
}
