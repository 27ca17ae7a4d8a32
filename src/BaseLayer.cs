using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Base of every scene script: the loading cover, the start once the scene is loaded and
/// unlocked, the girls' speech, the sort box's ticks and the end of the level.
/// </summary>
public class BaseLayer : MonoBehaviour
{
    /// <summary>
    /// Covers the scene while it loads.
    /// </summary>
    public GameObject loading;
    /// <summary>
    /// Ends the level; ShowBtnOk shows it once every sort has been opened.
    /// </summary>
    public Button btnOk;
    /// <summary>
    /// The hint hand.
    /// </summary>
    public GameObject finger;
    /// <summary>
    /// Where the side boxes stand when they are shown.
    /// </summary>
    public float leftScrollItemsPosX = 80f;
    /// <summary>
    /// The voice-over that praises a scoring pick.
    /// </summary>
    public string toolVo = "so pretty";

    protected bool gameUnlocked;
    protected bool loadEnd;
    protected bool gameStarted;

    const float loadingTime = 1.5f;
    readonly UnityEvent onGameUnlocked = new UnityEvent();

    protected virtual void Start()
    {
    }

    /// <summary>
    /// Shows the loading cover, then hides it and calls LoadEnd. Every scene asks for the cover's
    /// usual length (time -1).
    /// </summary>
    protected void ShowLoading(float time = -1f)
    {
        loading.SetActive(true);
        ScheduleManager.Schedule(() =>
        {
            loading.SetActive(false);
            LoadEnd();
        }, loadingTime);
    }

    protected virtual void LoadEnd()
    {
        loadEnd = true;
    }

    /// <summary>
    /// The scene's lock is open (or there was none); the start listeners hear it.
    /// </summary>
    public void UnlockGame()
    {
        gameUnlocked = true;
        onGameUnlocked.Invoke();
    }

    public virtual void StartGame()
    {
        gameStarted = true;
    }

    /// <summary>
    /// Starts the game when the scene's lock opens.
    /// </summary>
    protected void AddStartGameListener()
    {
        onGameUnlocked.AddListener(StartGame);
    }

    /// <summary>
    /// Joins the level's OK button to OnLevelOK.
    /// </summary>
    protected void AddListener()
    {
        btnOk.onClick.AddListener(() =>
        {
            OnLevelOK(btnOk);
        });
    }

    /// <summary>
    /// The girl plays the clip and says the voice-over with her dialog shown; when the clip ends
    /// the dialog hides and OnSpeakEnd runs.
    /// </summary>
    protected void Say(Animator girl, string voiceOver, GameObject dialog, string clip)
    {
        girl.Play(clip);
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetVoiceOverPath(voiceOver, true));
        dialog.SetActive(true);
        float length = 0;
        foreach (AnimationClip c in girl.runtimeAnimatorController.animationClips)
        {
            if (c.name == clip)
            {
                length = c.length;
            }
        }
        ScheduleManager.Schedule(() =>
        {
            dialog.SetActive(false);
            OnSpeakEnd();
        }, length);
    }

    protected virtual void OnSpeakEnd()
    {
    }

    protected void SetPositonX(Transform t, float x)
    {
        t.localPosition = new Vector3(x, t.localPosition.y, t.localPosition.z);
    }

    /// <summary>
    /// Slides the top bar down into view.
    /// </summary>
    protected void ShowTopItems(Transform topItems)
    {
        topItems.GetComponent<RectTransform>().DOAnchorPosY(0f, 1f);
    }

    protected void ShowBox(GameObject box)
    {
        box.SetActive(true);
        box.GetComponent<RectTransform>().DOAnchorPosX(leftScrollItemsPosX, 1f);
    }

    protected void HideBox(GameObject box)
    {
        box.GetComponent<RectTransform>().DOAnchorPosX(-1000f, 1f);
    }

    /// <summary>
    /// Puts a tick, at position in the toggle, on each sort toggle whose sort has been opened.
    /// </summary>
    protected void CheckSortBox(Transform sortParent, Dictionary<string, bool> decoedSort, Vector2 position)
    {
        foreach (Transform toggle in sortParent)
        {
            if (!decoedSort[toggle.name])
            {
                continue;
            }
            Transform tick = toggle.Find("tick");
            if (tick == null)
            {
                tick = Instantiate(Resources.Load<GameObject>("Prefabs/tick")).transform;
                tick.name = "tick";
                tick.SetParent(toggle, false);
            }
            tick.GetComponent<RectTransform>().anchoredPosition = position;
            tick.gameObject.SetActive(true);
        }
    }

    protected bool AllDecorated(Dictionary<string, bool> decoedSort)
    {
        foreach (bool decorated in decoedSort.Values)
        {
            if (!decorated)
            {
                return false;
            }
        }
        return true;
    }

    protected void ShowBtnOk()
    {
        btnOk.gameObject.SetActive(true);
        btnOk.transform.localScale = Vector3.zero;
        btnOk.transform.DOScale(Vector3.one, 0.5f);
    }

    /// <summary>
    /// Ends the level: GameData keeps what it raised, and the map comes back.
    /// </summary>
    public virtual void OnLevelOK(Button btn)
    {
        GameData.instance.levelupType = GetLevelupType();
        Debug.Log("level up: " + GameData.instance.levelupType);
        SceneManager.LoadScene("Map");
    }

    protected virtual LevelupType GetLevelupType()
    {
        return LevelupType.eBeauty;
    }

    protected void PlayItemSelectionSound()
    {
        AudioManager.Instance.PlaySoundEffect(AudioPathManager.Instance.GetSoundPath("item_select", true));
    }

    /// <summary>
    /// The OK sparkle at position in parent; it goes after two seconds.
    /// </summary>
    protected void PlayOKParticles(Transform parent, Vector3 position)
    {
        GameObject particles = Instantiate(Resources.Load<GameObject>("Prefabs/OKParticles"));
        particles.transform.SetParent(parent, false);
        particles.transform.localPosition = position;
        particles.GetComponent<ParticleSystem>().Play();
        Destroy(particles, 2f);
    }
}
