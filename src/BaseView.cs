/*
 * Preloads a list of textures and sprites for a view and frees them when the view is destroyed.
 * StartPreLoad starts one LoadAsset coroutine per entry. Each entry is read from Resources or from
 * a path under FileUtil.streamingAssetPath, stored in loadedSprite or loadedTexture2D keyed by its
 * path, and then counted in m_loadIndex. The coroutine that brings m_loadIndex up to m_loadTotal
 * waits 0.1 seconds and calls PreLoadComplete, which sets isPreloaded and raises OnPreloaded.
 * LoadSpriteAndReplace and LoadTexture fetch single textures on demand and hand them to a
 * callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class BaseView : MonoBehaviour
{
	[Header("预加载的资源")]

	public BasePageManager.Asset[] preLoadTextures;

	/// <summary>
	/// Keys are asset paths; the sliced sprites of a Sprites entry use path/name instead.
	/// </summary>
	public Dictionary<string, Sprite> loadedSprite = new Dictionary<string, Sprite> ();
	public Dictionary<string, Texture2D> loadedTexture2D = new Dictionary<string, Texture2D> ();
	private int m_loadIndex;
	private int m_loadTotal;
	public event System.Action OnPreloaded;
	private bool m_IsPreLoaded;

	public bool isPreloaded
	{
		get {
			return m_IsPreLoaded;
		}
	}

	public virtual void StartPreLoad ()
	{
		if (preLoadTextures != null && preLoadTextures.Length > 0) {
			m_loadTotal = preLoadTextures.Length;
			foreach (var item in preLoadTextures) {
				StartCoroutine (LoadAsset (item));
			}
		} else {
			// With nothing to load, completion is raised at once, inside the StartPreLoad call.
			PreLoadComplete();
		}
	}

	IEnumerator LoadAsset (BasePageManager.Asset asset )
	{
		if (asset.folder == BasePageManager.AssetPath.Resources) {
			switch (asset.type)/// resources
			{
				case BasePageManager.AssetType.Sprite:
					// A path that is already loaded is skipped but still counted, so the total is
					// still reached.
					if (!loadedSprite.ContainsKey(asset.path))
					{
						ResourceRequest rr = Resources.LoadAsync<Sprite>(asset.path);
						yield return rr;
						if (rr.isDone)
						{

							loadedSprite[asset.path] = rr.asset as Sprite;
						}
					}
					break;
				case BasePageManager.AssetType.Texture2D:
					if (!loadedTexture2D.ContainsKey(asset.path))
					{
						ResourceRequest rr = Resources.LoadAsync<Texture2D>(asset.path);
						yield return rr;
						if (rr.isDone)
						{
		
							loadedTexture2D[asset.path] = rr.asset as Texture2D;
						}
					}
					break;
				case BasePageManager.AssetType.Sprites:
					// This checks loadedTexture2D because a Sprites entry stores its sheet texture
					// there under the same path.
					if (!loadedTexture2D.ContainsKey(asset.path))
					{
						Sprite[] sprites = Resources.LoadAll<Sprite>(asset.path);
						for (int i = 0; i < sprites.Length; i++)
						{
							// For example, path ui/icons holding sprites a and b gives the keys
							// ui/icons/a and ui/icons/b.
							loadedSprite[asset.path+"/"+sprites[i].name] = sprites[i];
						}
						loadedTexture2D[asset.path] = sprites[0].texture;
					}
					break;
			}
			// Counted whether or not the request produced an asset.
			m_loadIndex++;
		} else {
			var check = true;
			if (asset.type == BasePageManager.AssetType.Texture2D) {
				if (loadedTexture2D.ContainsKey (asset.path)) {
					check = false;;
				}
			} else if (asset.type == BasePageManager.AssetType.Sprite) {
				if (loadedSprite.ContainsKey (asset.path)) {
					check = false;
				}
			}
			if (check) {
				WWW www = new WWW (FileUtil.streamingAssetPath + asset.path);
	
				yield return www;
				if (www.error == null || www.error.Length == 0) {
					switch (asset.type) {
					case BasePageManager.AssetType.Texture2D:
					case BasePageManager.AssetType.Sprite:
						Texture2D t2d = null;
						// texture gives a copy scripts can read, while textureNonReadable keeps no
						// CPU-side copy.
						if (asset.readable) {
							t2d = www.texture;
						} else {
							t2d = www.textureNonReadable;
						}
						t2d.wrapMode = asset.warpMode == BasePageManager.WarpMode.Clamp ? TextureWrapMode.Clamp : TextureWrapMode.Repeat;
						t2d.filterMode = FilterMode.Bilinear;
						loadedTexture2D [asset.path] = t2d;
						if (asset.type == BasePageManager.AssetType.Sprite) {
	
							// The sprite covers the whole texture at 100 pixels per unit with no
							// extrusion, using the asset's pivot and mesh type.
							Sprite sp = Sprite.Create (t2d, new Rect (0, 0, t2d.width, t2d.height), asset.pivot, 100, 0, asset.meshType);
							loadedSprite [asset.path] = sp;
	
						}
						break;
					}
				} else {
					print (www.error.ToString ());
				}
				www.Dispose ();
			}
			// Counted even when the download fails, so one bad file does not hold back
			// OnPreloaded.
			m_loadIndex++;
		}
		// Each coroutine checks the shared counter right after its own increment, so only the one
		// that makes it equal the total calls PreLoadComplete.
		if (m_loadIndex == m_loadTotal) {
			yield return new WaitForSeconds(0.1f);
			PreLoadComplete();
		} else {
			yield return new WaitForEndOfFrame ();
		}

	}
	protected virtual void PreLoadComplete(){
		m_IsPreLoaded = true;
		if (OnPreloaded != null) {
			OnPreloaded ();
		}
	}


	protected virtual void OnDestroy ()
	{

		foreach (var item in loadedSprite.Values) {
			if (item!=null) {
				// Only sprites that cover their whole texture are destroyed here; sliced sprites
				// are left alone, and the textures are destroyed in the next loop.
				if (item.textureRect.width == item.texture.width){
					if(item.textureRect.height == item.texture.height)
						DestroyImmediate (item);
				}
			}
			
		}
		       
		foreach (var item in loadedTexture2D.Values) {
			if (item!=null) {
				DestroyImmediate (item);
				
			}
		}
		loadedSprite.Clear ();
		loadedTexture2D.Clear ();
	}

	protected IEnumerator LoadSpriteAndReplace(string url, SpriteRenderer sr,System.Action<Texture2D> callBack = null)
	{
		WWW www = new WWW(FileUtil.streamingAssetPath + url);

		yield return www;
		if (www.isDone)
		{

			if (sr)
			{
				// An unpacked sprite is destroyed along with its texture before the new one is
				// made; otherwise the sprite reference is only cleared.
				if (sr.sprite && !sr.sprite.packed && sr.sprite.texture)
				{
					DestroyImmediate(sr.sprite.texture,false);
					DestroyImmediate(sr.sprite,false);
				}
				else
				{
					sr.sprite = null;
				}
                
			}
			if (www.error == null || www.error.Length == 0)
			{
				Texture2D tex = www.textureNonReadable;
				tex.wrapMode = TextureWrapMode.Clamp;

				if (sr)
				{
					// The new sprite spans the whole texture with its pivot at the centre.
					sr.sprite = Sprite.Create(tex,new Rect(0,0,tex.width,tex.height),Vector2.one*.5f);
				}
				// The url becomes the texture's name, so the callback can tell which file it came
				// from.
				tex.name = url;

				if (callBack != null)
				{
					callBack(tex);
				}
			}
			else
			{
				// On an error, the callback receives null.
				if (callBack != null)
				{
					callBack(null);
				}
			}



		}

		www.Dispose();
	}

	protected IEnumerator LoadTexture(string url,System.Action<Texture2D> callBack = null)
	{
		WWW www = new WWW(FileUtil.streamingAssetPath + url);

		yield return www;
		if (www.isDone)
		{
			if (www.error == null || www.error.Length == 0)
			{
				Texture2D tex = www.textureNonReadable;
				tex.wrapMode = TextureWrapMode.Clamp;

				tex.name = url;

				if (callBack != null)
				{
					callBack(tex);
				}
			}
			else
			{
				if (callBack != null)
				{
					callBack(null);
				}
			}
		}

		www.Dispose();
	}
}
