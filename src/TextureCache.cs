/*
 * Maps urls to Sprites in one lazily created static instance; being a plain C# object rather than
 * a component, it is not tied to any scene.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Url to Sprite cache for StreamingAssets pictures, kept across scenes.
/// </summary>
public class TextureCache
{
    private static TextureCache m_instance;

    private Dictionary<string, Sprite> m_sprites = new Dictionary<string, Sprite>();

    public static TextureCache GetInstance()
    {
        if (m_instance == null)
        {
            m_instance = new TextureCache();
        }
        return m_instance;
    }

    public bool IsContains(string url)
    {
        return m_sprites.ContainsKey(url);
    }

    public Sprite GetSprite(string url)
    {
        Sprite sprite;
        // A url that was never added leaves sprite null, so callers get null rather than an
        // exception.
        m_sprites.TryGetValue(url, out sprite);
        return sprite;
    }

    public void AddSprite(string url, Sprite sprite)
    {
        // Indexer assignment replaces an existing entry for the same url instead of throwing as
        // Add would.
        m_sprites[url] = sprite;
    }
}
