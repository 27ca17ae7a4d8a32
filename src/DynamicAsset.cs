using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the image at url, loaded through ResManager, on this object's SpriteRenderer or Image. A
/// missing image leaves the object blank.
/// </summary>
public class DynamicAsset : MonoBehaviour
{
    string assetUrl;

    public string url
    {
        get { return assetUrl; }
        set
        {
            assetUrl = value;
            ResManager.Instance.LoadAsset(new ResManager.Asset(value, ResManager.AssetType.Texture2D), (asset) =>
            {
                Sprite sprite = null;
                if (asset != null)
                {
                    sprite = Sprite.Create(asset.texture, new Rect(0, 0, asset.texture.width, asset.texture.height), new Vector2(0.5f, 0.5f));
                }
                SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
                if (spriteRenderer != null)
                {
                    spriteRenderer.sprite = sprite;
                }
                else
                {
                    GetComponent<Image>().sprite = sprite;
                }
            });
        }
    }
}
