using DG.Tweening;
using UnityEngine;

/// <summary>
/// The hint hand: it taps on a point, or slides from one point to another, over and over until it
/// is hidden.
/// </summary>
public static class FingerScript
{
    public static void doMoveFinger(Transform finger, Vector3 at)
    {
        Show(finger, at);
        finger.DOScale(Vector3.one * 0.8f, 0.5f).SetLoops(-1, LoopType.Yoyo);
    }

    public static void doMoveFinger(Transform finger, Vector3 from, Vector3 to)
    {
        Show(finger, from);
        finger.DOMove(new Vector3(to.x, to.y, finger.position.z), 1.5f).SetLoops(-1, LoopType.Restart);
    }

    public static void HideFinger(GameObject finger)
    {
        finger.transform.DOKill();
        finger.SetActive(false);
    }

    static void Show(Transform finger, Vector3 at)
    {
        finger.DOKill();
        finger.localScale = Vector3.one;
        finger.position = new Vector3(at.x, at.y, finger.position.z);
        finger.gameObject.SetActive(true);
    }
}
