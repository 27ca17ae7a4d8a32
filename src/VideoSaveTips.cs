using UnityEngine;

/// <summary>
/// The note that the video was saved; it shows for two seconds.
/// </summary>
public class VideoSaveTips : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
        ScheduleManager.Schedule(() =>
        {
            gameObject.SetActive(false);
        }, 2f);
    }
}
