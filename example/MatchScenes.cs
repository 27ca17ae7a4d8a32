using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The competition: the rehearsal, the stage with its decoration box, the two talking girls,
    /// the three dancers (MatchPlayer) with their cheer and trail boxes, the recorder (vcr) and the
    /// video's preview box. No scene lock: ModuleUI has no Match sort.
    /// </summary>
    static void Match()
    {
        CommonAssets();
        Icons("ui/UIicon/guzhang{0}", 2, 5);
        Icons("ui/UIicon/particle{0}", 2, 5);
        // Cheers of 3 s, so that a cheer plays until it ends or the next one stops it.
        for (int i = 1; i <= 4; i++)
        {
            string path = "Audio/dailycare1.0_core_competition/sound/CHEERS" + i;
            Resources.Register(path, AudioClip.Create(path, 3 * 44100, 1, 44100, false));
        }
        MainCamera();

        // The world hangs under Match, which MatchPlayer scales to zoom; each part waits below the
        // screen until the match moves it to 0.
        TALDALIA.Match match = new GameObject("Match").AddComponent<TALDALIA.Match>();
        match.rehearse = Obj("Rehearse", match.transform, 0, -20, typeof(SpriteRenderer), typeof(Rehearse)).GetComponent<Rehearse>();
        Stage stage = Obj("Stage", match.transform, 0, -40, typeof(SpriteRenderer), typeof(Stage)).GetComponent<Stage>();
        stage.match = match;
        stage.lights = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            stage.lights[i] = Obj("light" + (i + 1), stage.transform, 3 * i - 3, 4, typeof(SpriteRenderer));
            stage.lights[i].SetActive(false);
        }
        match.stage = stage;
        match.darkGirl = TalkingGirl("meangirl_dark", -12, out match.dialogDark);
        match.redGirl = TalkingGirl("meangirl_red", -12, out match.dialogRed);

        // Inactive until the stage is decorated: its Start then opens the cheers.
        MatchPlayer player = Obj("MatchPlayer", match.transform, 0, -60, typeof(MatchPlayer)).GetComponent<MatchPlayer>();
        player.gameObject.SetActive(false);
        player.match = match;
        match.matchPlayer = player;
        player.leader = Character("meangirl_lead", player.transform, 0, -3, LeadClips());
        player.darkGirl = Character("meangirl_lead_dark", player.transform, -3, -3, GirlClips());
        player.redGirl = Character("meangirl_lead_red", player.transform, 3, -3, GirlClips());
        foreach (GameObject dancer in new[] { player.leader, player.darkGirl, player.redGirl })
        {
            dancer.AddComponent<DanceEvent>().onEnd.AddListener(() => player.OnDanceEnd(dancer));
        }
        // The lead's trails are the show's particles: PlayParticle shows them, the dance's end hides them.
        player.tr1 = Obj("trail1", player.leader.transform, -1, 2, typeof(TrailRenderer)).GetComponent<TrailRenderer>();
        player.tr2 = Obj("trail2", player.leader.transform, 1, 2, typeof(TrailRenderer)).GetComponent<TrailRenderer>();
        player.particles = new[] { player.tr1.gameObject, player.tr2.gameObject };
        foreach (GameObject trail in player.particles) trail.SetActive(false);

        GameObject vcr = Obj("vcr", null, 0, 0, typeof(Camera), typeof(VCR));
        vcr.transform.position = new Vector3(0, 0, -10);
        match.vcr = vcr.GetComponent<VCR>();
        match.vcr.vcrCamera = vcr.GetComponent<Camera>();
        match.capturer = Capturer();
        match.capturer.gameObject.SetActive(false);

        Transform canvas = Canvas("Canvas", 0);
        match.topItems = TopItems(canvas, match.OnBtnMap, match.OnBtnTakePhoto);

        // The UI panels also wait below the screen.
        RectTransform rehearseUI = Ui("RehearseUI", canvas, 0, -1000, Screen.width, Screen.height);
        Btn("btnRehearseEnd", rehearseUI, 0, -200, 160, 60, b => match.OnRehearseEnd());
        match.rehearseUI = rehearseUI.gameObject;

        RectTransform stageUI = Ui("StageUI", canvas, 0, -1000, Screen.width, Screen.height);
        RectTransform deco = SideBox("DecoSortBox", stageUI);
        for (int i = 1; i <= 4; i++)
        {
            int colour = i;
            Btn("particle" + i, deco, 0, 270 - 90 * i, 100, 70, b => player.PlayParticle(colour));
        }
        Btn("btnOk", deco, 0, -190, 100, 50, player.OnStageDecorateOk);
        deco.gameObject.SetActive(false);
        stage.decoSortBox = deco.gameObject;
        match.stageUI = stageUI.gameObject;

        RectTransform playerUI = Ui("MatchPlayerUI", canvas, 0, -1000, Screen.width, Screen.height);
        match.matchPlayerUI = playerUI.gameObject;
        RectTransform sortBox = SideBox("SortBox", playerUI);
        player.sortBox = sortBox.gameObject;
        player.sortParent = List("SortScrollRect", "Sort", sortBox, 120, 400, new Vector2(100, 60));
        SortToggles(player.sortParent, player.OnSortToggle, "particle", "guzhang");
        RectTransform itemBox = SideBox("ItemBox", playerUI);
        player.itemBox = itemBox.gameObject;
        // Cells of 80 so that all four cheers lie fully in the 400-high view, as OnClickItem asks.
        player.itemsParent = List("ScrollRect", "Items", itemBox, 120, 400, new Vector2(80, 80));
        player.scrollRect = player.itemsParent.parent;
        player.scrollItem = ScrollItem(playerUI);
        Btn("btnTop", itemBox, 0, 230, 60, 30, player.OnBtnTop);
        Btn("btnBottom", itemBox, 0, -230, 60, 30, player.OnBtnBottom);
        Btn("btnOk", itemBox, 170, -200, 60, 40, player.OnOk);
        // ShowBtnOk shows it once both sorts are opened; no script joins its click.
        player.btnOk = Btn("BtnLevelOk", playerUI, 380, -220, 120, 60, b => { });
        player.btnOk.gameObject.SetActive(false);

        RectTransform timer = Ui("TimerBox", playerUI, 0, 0, 200, 200);
        foreach (string digit in new[] { "3", "2", "1", "0" })
        {
            Image image = Picture(digit, timer, 0, 0, 200, 200);
            image.raycastTarget = false;
            image.transform.localScale = Vector3.zero;
        }
        match.timerBox = timer.gameObject;
        RectTransform vcrBox = Ui("VcrProcessBox", playerUI, 0, 240, 400, 30);
        Part<Slider>("Slider", vcrBox, 10, 0, 360, 20);
        Picture("Dot", vcrBox, -185, 0, 16, 16).raycastTarget = false;
        match.vcrProcessBox = vcrBox.gameObject;

        RectTransform preview = Ui("PreviewBox", canvas, 0, 0, 720, 480, typeof(Image));
        Picture("previewer", preview, 0, 30, 640, 360).raycastTarget = false;
        match.btnSave = Btn("btnSave", preview, -120, -200, 140, 50, match.OnBtnSaveVideo);
        match.btnDelete = Btn("btnDelete", preview, 120, -200, 140, 50, match.OnBtnDeleteVideo);
        Btn("btnClose", preview, 330, 210, 50, 50, match.OnBtnClosePreviewBox);
        preview.gameObject.SetActive(false);
        match.previewBox = preview.gameObject;

        RectTransform process = Ui("ProcessBox", canvas, 0, 0, 400, 100, typeof(Image));
        Part<Slider>("Slider", process, 0, 0, 360, 20);
        process.localScale = Vector3.zero;
        process.gameObject.SetActive(false);
        match.processBox = process.gameObject;

        Text tips = Part<Text>("VideoSaveTips", canvas, 0, -120, 300, 60);
        tips.text = "Video saved";
        tips.raycastTarget = false;
        match.videoSaveTips = tips.gameObject.AddComponent<VideoSaveTips>();
        tips.gameObject.SetActive(false);

        match.photoPreView = PhotoPreview(canvas);
        match.loading = AddTop(canvas);
    }

    /// <summary>
    /// A ball to tap before its ring shrinks away. Nothing in the game plays it, so the example
    /// does, for ballTime seconds, and logs how it ends.
    /// </summary>
    static void Ball()
    {
        MainCamera();
        Transform canvas = Canvas("Canvas", 0);
        RectTransform balls = Ui("Balls", canvas, 0, 0, Screen.width, Screen.height);
        Picture("line", balls, -150, 0, 300, 4).raycastTarget = false;
        Ball ball = Ui("Ball", balls, 0, 0, 200, 200, typeof(Ball)).GetComponent<Ball>();
        Btn("ball", ball.transform, 0, 0, 100, 100, b => ball.OnSingleClick(b.gameObject));
        Picture("circle", ball.transform, 0, 0, 200, 200).raycastTarget = false;
        Part<Particle2DSystem>("Dec", ball.transform, 0, 0, 200, 200);
        ball.onSuccess = go => Debug.Log("ball succeeded");
        ball.onFailed = go => Debug.Log("ball failed");
        ball.Play(ballTime);
    }
}
