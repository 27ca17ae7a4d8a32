using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Screen-wide UI work: locking touches, showing dialogs, sending things off screen.
/// </summary>
public class UIManager
{
    public enum Direction
    {
        Left,
        Right
    }

    public static readonly UIManager instance = new UIManager();

    /// <summary>
    /// The scene that came before the one that is showing.
    /// </summary>
    public string preScene;

    GameObject screenLock;

    /// <summary>
    /// Covers the whole screen with a transparent UI layer that takes every touch: for time seconds,
    /// or with -1 until UnlockScreen.
    /// </summary>
    public void LockScreen(float time = 1f)
    {
        if (screenLock == null)
        {
            screenLock = new GameObject("ScreenLock", typeof(RectTransform), typeof(Canvas), typeof(Image));
            screenLock.GetComponent<Canvas>().sortingOrder = 1000;
            screenLock.GetComponent<Image>().color = Color.clear;
            RectTransform rect = screenLock.GetComponent<RectTransform>();
            rect.sizeDelta = new Vector2(Screen.width, Screen.height);
            rect.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        }
        screenLock.SetActive(true);
        if (time >= 0)
        {
            ScheduleManager.Schedule(UnlockScreen, time);
        }
    }

    public void UnlockScreen()
    {
        if (screenLock != null)
        {
            screenLock.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the dialog, growing it from nothing.
    /// </summary>
    public void ShowDialog(GameObject dialog)
    {
        dialog.SetActive(true);
        dialog.transform.localScale = Vector3.zero;
        dialog.transform.DOScale(Vector3.one, 0.3f);
    }

    /// <summary>
    /// Slides the object out past that side of the screen, then hides it.
    /// </summary>
    public void ExitScene(GameObject go, Direction direction)
    {
        float x = direction == Direction.Left ? -12f : 12f;
        go.transform.DOMoveX(x, 1f).OnComplete(() =>
        {
            go.SetActive(false);
        });
    }

    public static void DestroyChildren(Transform parent)
    {
        foreach (Transform child in parent)
        {
            Object.DestroyImmediate(child.gameObject);
        }
    }
}
