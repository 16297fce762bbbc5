using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Page base: BaseView's preloader, filling caches shared by every page (keys are reused across scenes).
/// </summary>
public class BasePageManager : BaseView
{
    public enum AssetType
    {
        Sprite,
        Texture2D,
        Sprites
    }

    /// <summary>
    /// StreamingAssets first: an Asset made in code (StoryBoardPopup) loads its "x.png" path through WWW.
    /// </summary>
    public enum AssetPath
    {
        StreamingAssets,
        Resources
    }

    public enum WarpMode
    {
        Clamp,
        Repeat
    }

    [Serializable]
    public class Asset
    {
        public AssetPath folder;
        public AssetType type;
        public string path;
        public bool readable;
        public WarpMode warpMode;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public SpriteMeshType meshType;
    }

    public static new Dictionary<string, Sprite> loadedSprite = new Dictionary<string, Sprite>();
    public static new Dictionary<string, Texture2D> loadedTexture2D = new Dictionary<string, Texture2D>();

    public override void StartPreLoad()
    {
        // BaseView's loader, and its OnDestroy cleanup, then work on the static caches.
        base.loadedSprite = loadedSprite;
        base.loadedTexture2D = loadedTexture2D;
        base.StartPreLoad();
    }
}
