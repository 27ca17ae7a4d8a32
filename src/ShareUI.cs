using UnityEngine;

/// <summary>
/// The photo dialog; it shares the image at shareImgPath.
/// </summary>
public class ShareUI : MonoBehaviour
{
    public string shareImgPath;
}
