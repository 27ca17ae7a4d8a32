using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Loads the game's images from Application.streamingAssetsPath, keeps each loaded one until it
/// is disposed, and answers null for an image that is not there.
/// </summary>
public class ResManager
{
    public enum AssetType
    {
        ASSETBUNDLE,
        Texture2D
    }

    public class Asset
    {
        public string url;
        public AssetType type;
        public Texture2D texture;

        public Asset(string url, AssetType type)
        {
            this.url = url;
            this.type = type;
        }
    }

    public static readonly ResManager Instance = new ResManager();

    readonly Dictionary<string, Texture2D> loaded = new Dictionary<string, Texture2D>();

    /// <summary>
    /// Calls back at once with the asset and its texture, or with null when the file is missing.
    /// </summary>
    public void LoadAsset(Asset asset, Action<Asset> callback)
    {
        Texture2D texture;
        if (!loaded.TryGetValue(asset.url, out texture) || texture == null)
        {
            string path = Path.Combine(Application.streamingAssetsPath, asset.url);
            if (!File.Exists(path))
            {
                Debug.LogWarning("ResManager: no asset " + asset.url);
                callback(null);
                return;
            }
            texture = new Texture2D(2, 2);
            texture.LoadImage(File.ReadAllBytes(path));
            texture.name = asset.url;
            loaded[asset.url] = texture;
        }
        asset.texture = texture;
        callback(asset);
    }

    public void DisposeAsset(string url)
    {
        Texture2D texture;
        if (loaded.TryGetValue(url, out texture))
        {
            loaded.Remove(url);
            UnityEngine.Object.DestroyImmediate(texture, true);
        }
    }
}
