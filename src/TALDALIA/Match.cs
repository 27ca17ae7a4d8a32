/*
 * Drives the competition scene: rehearsal, stage decoration, a recorded dance, video preview and
 * saving, and a photo. After loading, the rehearse view is shown. OnRehearseEnd swaps it for the
 * stage, StageShowed has one rival girl speak, and OnSpeakEnd freezes both girls and opens the
 * decoration box. OnShowStageEnd runs a countdown and then starts the dance, recording, lights and
 * a progress bar; the third OnDanceEnd stops recording and opens the preview. Panels appear either
 * by moving them to the local origin or by tweening their scale with DOTween.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;
namespace TALDALIA{
public class Match : BaseLayer
{
	public Transform topItems;

	public GameObject dialogDark;
	public GameObject dialogRed;
	public Animator darkGirl;
	public Animator redGirl;

	public Rehearse rehearse;
	public Stage stage;
	public MatchPlayer matchPlayer;

	public GameObject rehearseUI;
	public GameObject stageUI;
	public GameObject matchPlayerUI;

	public VCR vcr;
	//Preview
	public GameObject previewBox;
	public Button btnSave;
	public Button btnDelete;
	public GameObject processBox;
	public Capturer capturer;
	public GameObject photoPreView;

	public GameObject vcrProcessBox;
	public GameObject timerBox;
	public VideoSaveTips videoSaveTips;

	/// <summary>
	/// time feeds the recording bar, and counter counts finished dances.
	/// </summary>
	private float time = 0;
	private int counter = 0;
	float deltaTime = 0.1f;
	/// <summary>
	/// Expected recording length in seconds: at 0.1 s ticks the bar reaches 1 after 220 calls. The
	/// bar is also set to 1 when the third dance ends.
	/// </summary>
	float totleTime = 22;
	protected override void Start()
	{
		ModuleManager.Instance.EnterModule("dailycare1.0_core_competition",false);
		AudioManager.Instance.PlayBgMusic(AudioPathManager.Instance.GetBGMusicPath("1 - home, rehearsal,stage decoration", true), true,true);
		UIManager.instance.preScene = "Match";
		GameData.instance.ResetStar();
		ShowLoading(-1);
	}
	protected override void LoadEnd()
	{
		ShowRehearse();
	}
	protected override void OnSpeakEnd()
	{
		// Speed 0 holds both animators on their current frame while the player decorates.
		redGirl.speed = 0;
		darkGirl.speed = 0;
		stage.ShowDecoSortBox();
	}
	void Update()
	{
	}
	#region 彩排
	public void ShowRehearse(){
		rehearse.transform.localPosition = Vector3.zero;
		rehearseUI.transform.localPosition = Vector3.zero;
	}
	public void OnRehearseEnd(){
		rehearse.gameObject.SetActive(false);
		rehearseUI.SetActive (false);
		stage.transform.localPosition = Vector3.zero;
		stageUI.transform.localPosition = Vector3.zero;

		stage.ShowStage ();
	}
	#endregion 彩排
	#region 舞台
	public void StageShowed(){
		// Integer Random.Range excludes the upper bound, so it returns 1 to 9. Four of those nine
		// values are even, which gives the red girl about a 44% chance.
		if (UnityEngine.Random.Range(1, 10) % 2 == 0)
		{
			SetPositonX(redGirl.transform, -1);
			Say(redGirl, "stage 1", dialogRed, "meangirl_dark_stage");
		}
		else
		{
			Say(darkGirl, "stage 2", dialogDark, "meangirl_dark_stage");
			SetPositonX(darkGirl.transform, -1);
		}
	}

	public void ShowStage()
	{
		stage.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Shows the timerBox child named after number by scaling it up and then down over 0.5 s each,
	/// then recurses with number-1. Starting from 3 it shows 3, 2, 1 and 0, four seconds in all,
	/// before the dance, recording and lights begin.
	/// </summary>
	private void Countdown(int number)
	{
		timerBox.transform.Find(number.ToString()).DOScale(Vector3.one, 0.5f).OnComplete(()=>{
			timerBox.transform.Find(number.ToString()).DOScale(Vector3.zero, 0.5f).OnComplete(()=>{
				if (number>0)
				{
					Countdown(number - 1);
				}
				else
				{
					AudioManager.Instance.PlayBgMusic(AudioPathManager.Instance.GetBGMusicPath("7 - performance", true), true, true);
					matchPlayer.Dancing();
					vcr.Record();
					stage.StartLight();

					InvokeRepeating("OnVCRProgress", 0, deltaTime);
					// The dot fades out and back with no end (loops -1, Yoyo) until OnDanceEnd
					// kills it.
					vcrProcessBox.transform.Find("Dot").GetComponent<Image>().DOFade(0,0.5f).SetLoops(-1, LoopType.Yoyo);
				}
			});
		});
	}
	public void OnShowStageEnd()
	{
		AudioManager.Instance.StopBgMusic();
		stageUI.gameObject.SetActive(false);
		matchPlayerUI.transform.localPosition = Vector3.zero;

		matchPlayer.gameObject.SetActive(true);
		matchPlayer.transform.localPosition = Vector3.zero;

		AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("Countdown_ok", true), 1, 0, true);
		Countdown(3);
	}
	private void OnVCRProgress()
	{
		time += deltaTime;
		vcrProcessBox.transform.Find("Slider").GetComponent<Slider>().value = time / totleTime;
	}
	public void OnDanceEnd()
	{
		counter++;
		// The first two calls only count; recording ends once three dances have finished.
		if (counter >= 3)
		{
			stage.StopLight();

			vcr.Stop();
			PreviewVideo();
			vcrProcessBox.transform.Find("Slider").GetComponent<Slider>().value = 1;

			// CancelInvoke stops the repeating ticks started in Countdown. DOKill stops the
			// looping fade before the dot is hidden.
			CancelInvoke("OnVCRProgress");
			vcrProcessBox.transform.Find("Dot").GetComponent<Image>().DOKill();
			vcrProcessBox.transform.Find("Dot").gameObject.SetActive(false);
		}
	}
	public void PreviewVideo()
	{
		previewBox.transform.localScale = Vector3.zero;
		previewBox.SetActive(true);
		// Playback starts only after the one-second scale-in has finished.
		previewBox.transform.DOScale(Vector3.one, 1).OnComplete(()=>{
			vcr.PreviewVideo();
		});
	}
	#endregion 舞台
	#region 弹框关闭与显示
	private void CloseBox(GameObject box)
	{
        // The box is deactivated after the one-second shrink. Closing the preview box also loads
        // the Map scene.
        box.transform.DOScale(Vector3.zero, 1).OnComplete(()=>
        {
            box.SetActive(false);
            if (box == previewBox)
            {
                SceneManager.LoadScene("Map");
            }
        });
    }
    private void ShowBox(GameObject box)
    {
        box.transform.DOScale(Vector3.one, 1).OnComplete(() =>
        {
            box.SetActive(true);
        });
    }
    #endregion 弹框关闭与显示
    #region Preview
    public void OnBtnSaveVideo(Button btn)
	{
		AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3", true), 1, 0, true);

		// Both buttons are disabled here, so neither can start a second action while the save
		// runs.
		btnSave.interactable = false;
		btnDelete.interactable = false;

		vcr.StopPreviewVideo();
		// The callbacks are set before SaveVideo, so the save's progress and completion are routed
		// to this scene.
		vcr.OnRecord = OnRecord;
		vcr.OnRecordEnd = OnRecordEnd;
		vcr.SaveVideo();

		ShowBox(processBox);
	}
	private void OnRecord(float process)
	{
		processBox.transform.Find("Slider").GetComponent<Slider>().value = process;
	}
	private void OnRecordEnd()
	{
		CloseBox(processBox);

		string key = "VideoIndex";
		// Alternates between two save slots. GetInt returns 0 when the key is absent, so the first
		// save uses slot 0 and stores 1. The next save uses slot 1 and stores 0, and a third
		// overwrites slot 0.
		int index = PlayerPrefs.GetInt(key);
		vcr.SaveOriData(index);
		index++;
		index = index % 2;
		PlayerPrefs.SetInt(key, index);
		videoSaveTips.Show();
	}
	public void OnBtnDeleteVideo(Button btn)
	{
		AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3", true), 1, 0, true);
		btnSave.interactable = false;
		btnDelete.interactable = false;
		vcr.StopPreviewVideo();
	}
	public void OnBtnClosePreviewBox(Button btn)
	{
		AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3", true), 1, 0, true);
		btnSave.interactable = false;
		btnDelete.interactable = false;
		vcr.StopPreviewVideo();
		CloseBox(previewBox);
	}
	#endregion Preview
	#region 地图与拍照
	public void OnBtnMap()
	{
		UIManager.instance.LockScreen (1);
		AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_common.mp3", true), 1, 0, true);
		SceneManager.LoadScene("Map");
	}
	public void OnBtnTakePhoto(){
		UIManager.instance.LockScreen(1);
		AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("button_camera.mp3", true), 1, 0, true);
		Texture2D saveTexture = capturer.TakePhoto ();
		Texture2D targetTexture = photoPreView.transform.Find ("bg/photo").GetComponent<Image> ().sprite.texture;
		// The previous photo's texture is destroyed before it is replaced, so repeated photos do
		// not pile up textures. The placeholder's texture is an asset and is left alone.
		UnityEngine.Object.DestroyImmediate (targetTexture);
		// The captured texture becomes the preview sprite, covering the whole texture with its
		// pivot at the centre.
		Sprite sprite = Sprite.Create(saveTexture, new Rect(Vector2.zero, new Vector2(saveTexture.width, saveTexture.height)), new Vector2(0.5f, 0.5f));
		photoPreView.transform.Find ("bg/photo").GetComponent<Image> ().sprite = sprite;
		string sharePath = GameData.instance.getPhotoSaveToSharePath();
		// The same capture is written to the share path, and that path is handed to ShareUI.
		capturer.Save (sharePath);
		photoPreView.GetComponent<ShareUI>().shareImgPath = sharePath;
		UIManager.instance.ShowDialog (photoPreView);
	}
    #endregion 地图与拍照
}
}
