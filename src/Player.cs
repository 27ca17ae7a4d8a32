/*
 * Swaps parts of a Bones2D armature for textures loaded from asset bundles, either as a sprite
 * frame or as a sprite mesh. It records, per slot, which bundle path each part came from. Each
 * load is asynchronous, and its callback applies the change, records it and calls cb only if the
 * asset loaded.
 */
using Bones2D;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Player : BaseLayer
{
    public Armature armature;
    private Dictionary<string, string> cacheAssets;

    protected override void Start()
    {
        base.Start();
        cacheAssets = new Dictionary<string, string>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Records urlPath per changeName. When a slot gets a different path, the previous asset is
    /// disposed through ResManager before the entry is overwritten, so loading the same path again
    /// leaves everything as it is.
    /// </summary>
    private void cache(string key , string value)
    {
        if(cacheAssets.ContainsKey(key))
        {
            if(cacheAssets[key] != value)
            {
                ResManager.Instance.DisposeAsset(cacheAssets[key]);
                cacheAssets[key] = value;
            }
        } else
        {
            cacheAssets.Add(key, value);
        }
    }
    public void ChangeClothByFrame(string urlPath, Armature armature, string changeName, System.Action cb = null)
    {
        ResManager.Instance.LoadAsset(new ResManager.Asset(urlPath, ResManager.AssetType.ASSETBUNDLE), (t) =>
        {
            if (t != null)
            {
                armature.ChangeSpriteFrame(changeName, t.texture, null, true);
                cache(changeName, urlPath);
                if (cb != null)
                {
                    cb();
                }
            }
        });
    }
        
    public void ChangeClothByMesh(string urlPath, Armature armature, string changeName, System.Action cb = null)
    {
        ResManager.Instance.LoadAsset(new ResManager.Asset(urlPath, ResManager.AssetType.ASSETBUNDLE), (t) =>
        {
            if (t != null)
            {
                armature.ChangeSpriteMesh(changeName, t.texture, null, true);
                cache(changeName, urlPath);
                if (cb != null)
                {
                    cb();
                }
            }
        });
    }
}
