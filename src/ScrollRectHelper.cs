using DG.Tweening;
using UnityEngine;

/// <summary>
/// Scrolls a list's content inside its view. Content taller than the view always covers it; a
/// shorter one stays at the view's top.
/// </summary>
public class ScrollRectHelper
{
    public static readonly ScrollRectHelper instance = new ScrollRectHelper();

    /// <summary>
    /// Moves the content up by offset (down when negative), over time seconds, as far as it may go.
    /// </summary>
    public void ScrollOffsetY(RectTransform view, RectTransform content, float offset, float time = 1.5f)
    {
        Vector3[] v = Corners(view);
        Vector3[] c = Corners(content);
        float move = v[1].y - c[1].y;
        if (c[1].y - c[0].y > v[1].y - v[0].y)
        {
            move = Mathf.Clamp(offset, v[1].y - c[1].y, v[0].y - c[0].y);
        }
        content.DOAnchorPosY(content.anchoredPosition.y + move, time);
    }

    public void ScrollToTop(RectTransform view, RectTransform content, float time = 1.5f)
    {
        content.DOAnchorPosY(content.anchoredPosition.y + Corners(view)[1].y - Corners(content)[1].y, time);
    }

    public void ScrollToLeft(RectTransform view, RectTransform content, float time)
    {
        content.DOAnchorPosX(content.anchoredPosition.x + Corners(view)[0].x - Corners(content)[0].x, time);
    }

    static Vector3[] Corners(RectTransform rect)
    {
        Vector3[] corners = new Vector3[4];
        rect.GetWorldCorners(corners);
        return corners;
    }
}
