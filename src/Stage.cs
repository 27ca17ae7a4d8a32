using DG.Tweening;
using UnityEngine;

/// <summary>
/// The competition's stage: it grows into view and then tells the match, opens the decoration
/// box, and runs its lights during the dance.
/// </summary>
public class Stage : MonoBehaviour
{
    public TALDALIA.Match match;
    public GameObject decoSortBox;
    public GameObject[] lights;

    public void ShowStage()
    {
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, 1f).OnComplete(match.StageShowed);
    }

    public void ShowDecoSortBox()
    {
        decoSortBox.SetActive(true);
        decoSortBox.GetComponent<RectTransform>().DOAnchorPosX(0f, 1f);
    }

    public void StartLight()
    {
        SetLights(true);
    }

    public void StopLight()
    {
        SetLights(false);
    }

    void SetLights(bool on)
    {
        foreach (GameObject light in lights)
        {
            light.SetActive(on);
        }
    }
}
