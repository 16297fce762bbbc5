/*
 * Base behaviour for animated pop-up panels. Start fades in the mask and parks the container
 * off-screen or at zero scale. It then waits for an optional view to finish preloading and loads
 * the listed assets into two dictionaries, after which PreLoadComplete animates the container in
 * and fires the start and show hooks. Close plays the reverse animation behind a block layer,
 * fires the close hook and destroys the object, and OnDestroy frees the stored textures and
 * sprites and removes the unlock listeners. Subclasses override the virtual hooks and use the
 * protected loaders to swap images from streaming assets.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.Events;

public class BasePopUp : MonoBehaviour {

	[Header("预加载的资源")]
	public BaseView checkViewLoaded;
	public BasePageManager.Asset[] preLoadTextures;

	/// <summary>
	/// Keyed by asset path; a sheet loaded as Sprites also adds one entry per sprite under path
	/// plus "/" plus the sprite name.
	/// </summary>
	public Dictionary<string,Sprite> loadedSprite = new Dictionary<string, Sprite>();
    public Dictionary<string,Texture2D> loadedTexture2D = new Dictionary<string, Texture2D>();
	/// <summary>
	/// m_loadIndex counts finished LoadAsset calls and m_loadTotal is set from
	/// preLoadTextures.Length; when they meet, PreLoadComplete starts.
	/// </summary>
	private int m_loadIndex;
	private int m_loadTotal;


	public Graphic mask;
	public RectTransform container;
	/// <summary>
	/// Graphics whose raycast targets are switched off for the opening animation and switched back
	/// on once it ends.
	/// </summary>
	public Graphic[] animDisables;
	
	public Particle2DSystem complete_particle;

	public enum AnimType
	{
		TopToCenter,
		Scale,
		RightToCenter,
	}


	public AnimType animType = AnimType.Scale;

	public UnityEvent onStartEvent;
	public UnityEvent onShowEvent;
	public UnityEvent onCloseEvent;
	[HideInInspector]
	public Transform scaleCenter;

	public BaseTool[] unlock_tools;
	public BaseTool[] unlock_decs;

	/// <summary>
	/// World position captured in Start, used as the target when the scale animation flies in from
	/// scaleCenter.
	/// </summary>
	private Vector3 m_ContainerPos;

	protected void PlayCompleteParticle()
	{
		if(complete_particle)
		{
			complete_particle.Play();
			AudioManager.Instance.PlaySoundEffect("sound/tool_complete",1,0);

			// Stops the particle 0.8 seconds after it starts.
			Helper.DelayCall(0.8f,()=>{
				complete_particle.Stop(false);
			});
		}
	}

	protected virtual IEnumerator Start()
	{
		// Listeners are added before the first yield, so they exist for the pop-up's whole life;
		// OnDestroy removes the same pair.
		Messenger.AddListener("event_unlock_content", OnUnlockContents);
		Messenger.AddListener("event_unlock_level", OnUnlockLevels);
		m_ContainerPos = container.position;
		foreach (Graphic item in animDisables) {
			if (item != null) {
				item.raycastTarget = false;//降低动画的负担
			}
		}

		// The mask starts fully transparent and the container starts off-screen (y 1200 or x 764)
		// or at zero scale, so PreLoadComplete can animate it into place.
		mask.color = new Color(0,0,0,0);
		if(animType == AnimType.TopToCenter){
			container.anchoredPosition = new Vector2 (container.anchoredPosition.x, 1200);
		}else if (animType == AnimType.RightToCenter){
			container.anchoredPosition = new Vector2 (764, container.anchoredPosition.y);
		}else{
			container.localScale = Vector3.zero;
		}

		yield return mask.DOFade(0.5f,0.4f).WaitForCompletion();

		if (animType == AnimType.TopToCenter) {
			yield return new WaitForSeconds (0.1f);
		}else{
			yield return new WaitForSeconds (0.1f);
		}



		// When a view is assigned, loading waits frame by frame until it reports isPreloaded; with
		// none, loading starts right after the mask fade.
		if (checkViewLoaded) {
			while (!checkViewLoaded.isPreloaded) {
				yield return new WaitForEndOfFrame();
			}
		}

		StartPreLoad ();

	}

    protected virtual void OnUnlockContents()
    {
        foreach (BaseTool item in unlock_decs)
        {
            item.Unlock();
        }
    }
	
    protected virtual void OnUnlockLevels()
    {
        foreach (BaseTool item in unlock_tools)
        {
            item.Unlock();
        }
    }
	public void PlaySoundEffect(AudioClip clip)
	{
		AudioManager.Instance.PlaySoundEffect(clip,1,0);
	}

	protected void UnlockToolIcons(Transform icons)
	{
		if (icons) {
			ToolIconButton[] buttons = icons.GetComponentsInChildren<ToolIconButton>(true);

			foreach (ToolIconButton item in buttons) {
				item.Unlock(false);
			}
		}
	}
	
	/// <summary>
	/// Each LoadAsset finishes before the next one starts, so assets load one at a time.
	/// </summary>
	public virtual IEnumerator LoadAllAsset()
	{
		foreach (BasePageManager.Asset item in preLoadTextures) {
			yield return LoadAsset (item);
		}
	}
	
	public virtual void StartPreLoad()
	{

		// With no assets the pop-up opens straight away; otherwise the total is recorded so the
		// last LoadAsset can trigger PreLoadComplete.
		if (preLoadTextures != null && preLoadTextures.Length > 0) {
			m_loadTotal = preLoadTextures.Length;
			StartCoroutine(LoadAllAsset());
		}else{
			StartCoroutine(PreLoadComplete());
		}


	}

	/// <summary>
	/// Skips paths already stored, stores new assets under asset.path, and increments m_loadIndex
	/// even when an asset is skipped or fails, so the count still reaches the total.
	/// </summary>
	IEnumerator LoadAsset(BasePageManager.Asset asset)
	{

        
		if (asset.folder == BasePageManager.AssetPath.Resources) {
			switch(asset.type) {
				case BasePageManager.AssetType.Texture2D:
				if (!loadedTexture2D.ContainsKey(asset.path)) {
					ResourceRequest rr = Resources.LoadAsync<Texture2D>(asset.path);
					yield return rr;
					if (rr.isDone) {
						loadedTexture2D [asset.path] = rr.asset as Texture2D;
					}
				}
					break;
					case BasePageManager.AssetType.Sprite:
						if (!loadedSprite.ContainsKey(asset.path)) {
							ResourceRequest rr = Resources.LoadAsync<Sprite>(asset.path);
							yield return rr;
							if (rr.isDone) {
								loadedSprite [asset.path] = rr.asset as Sprite;
							}
						}
						break;
					// A sheet: each sprite is stored under path/name and the sheet's texture under
					// path itself, so that texture key also marks the sheet as loaded.
					case BasePageManager.AssetType.Sprites:
						if (!loadedTexture2D.ContainsKey(asset.path)) {
							Sprite[] sprs = Resources.LoadAll<Sprite>(asset.path);
							for (int i = 0; i < sprs.Length; i++) {
								loadedSprite [asset.path + "/" + sprs[i].name] = sprs [i];
							}
							loadedTexture2D [asset.path] = sprs[0].texture;
						}
						break;
			}
		
			m_loadIndex++;
			
		}else{
			// check stays true unless the path is already stored; types other than Texture2D and
			// Sprite are always fetched.
			bool check = true;
			if(asset.type == BasePageManager.AssetType.Texture2D){
				if (loadedTexture2D.ContainsKey(asset.path)) {
					check = false;
				}
			}else if(asset.type == BasePageManager.AssetType.Sprite){
				if (loadedSprite.ContainsKey(asset.path)) {
					check = false;
				}
			}
			if(check){
				WWW www = new WWW(FileUtil.streamingAssetPath + asset.path);
				yield return www;
				// A null or empty error counts as success; on failure the error is printed and
				// nothing is stored, but the asset still counts toward m_loadIndex.
				if(www.error == null || www.error.Length == 0){
					switch(asset.type){
						case BasePageManager.AssetType.Texture2D:
						case BasePageManager.AssetType.Sprite:
							Texture2D tx = Helper.GetTexture2DByWWW(www);
							tx.wrapMode = asset.warpMode == BasePageManager.WarpMode.Clamp ? TextureWrapMode.Clamp : TextureWrapMode.Repeat;
							tx.filterMode = FilterMode.Bilinear;
							loadedTexture2D [asset.path] = tx;
							if(asset.type == BasePageManager.AssetType.Sprite){
								// The sprite covers the whole texture at 100 pixels per unit, with
								// the asset's pivot and mesh type.
								Sprite spr = Sprite.Create (tx, new Rect (0, 0, tx.width, tx.height), asset.pivot, 100, 0, asset.meshType);
								loadedSprite[asset.path] = spr;
							}
							break;
					}
				}else{
					print(www.error);
				}
				www.Dispose();
			}
			m_loadIndex++;
		}
		

		// Example: with three assets, the third call raises m_loadIndex to 3, waits 0.1 seconds
		// and starts PreLoadComplete; earlier calls only wait for the end of the frame.
		if (m_loadIndex == m_loadTotal) {
			yield return new WaitForSeconds(0.1f);
			StartCoroutine(PreLoadComplete ());
		} else {
			yield return new WaitForEndOfFrame();
		}
		
	}

	/// <summary>
	/// OnStart runs before the entry animation and OnShow after it, once raycasts are back on, so
	/// subclass hooks can tell setup apart from fully shown.
	/// </summary>
	IEnumerator PreLoadComplete()
	{

		OnStart ();
		yield return new WaitForSeconds (0.05f);

		AudioManager.Instance.PlaySoundEffect("UI/pop_up_open",1,0);

		if (animType == AnimType.TopToCenter) {
			yield return container.DOAnchorPosY (0, 0.6f).SetEase (Ease.OutBack).WaitForCompletion ();
		}else if(animType == AnimType.RightToCenter){
			yield return container.DOAnchorPosX (-36, 0.6f).SetEase (Ease.OutBack).WaitForCompletion ();
		}else {
			// The move back to the saved position runs alongside the scale; only the scale tween
			// is awaited, and both last 0.4 seconds.
			if(scaleCenter){
				container.position = scaleCenter.position;
				container.DOMove(m_ContainerPos,0.4f).SetEase(Ease.OutQuart);
			}
			yield return container.DOScale (1, 0.4f).SetEase (Ease.OutQuart).WaitForCompletion ();
		}

		foreach (Graphic item in animDisables) {
			if (item != null) {
				item.raycastTarget = true;//启用
			}
		}

		OnShow ();
	}
	/// <summary>
	/// Loads an image from streaming assets into a SpriteRenderer. An old unpacked sprite and its
	/// texture are destroyed before the new sprite is set, while a packed one is only detached. The
	/// callback gets the texture, named after url, or null on error.
	/// </summary>
	protected IEnumerator LoadSpriteAndReplace(string url,SpriteRenderer sr,Action<Texture2D> callBack = null)
	{
		WWW www = new WWW(FileUtil.streamingAssetPath + url);
		yield return www;
		if(www.isDone){
			if(sr){
				if(sr.sprite && !sr.sprite.packed && sr.sprite.texture){
					DestroyImmediate(sr.sprite.texture,false);
					DestroyImmediate(sr.sprite,false);
				}else{
					sr.sprite = null;
				}
			}
			if(www.error == null || www.error.Length == 0){
				Texture2D tx = www.textureNonReadable;
				tx.wrapMode = TextureWrapMode.Clamp;
				if(sr){
					sr.sprite = Sprite.Create(tx,new Rect(0,0,tx.width,tx.height),Vector2.one * 0.5f,100,0,SpriteMeshType.FullRect);
				}
				tx.name = url;
				if(callBack != null){
					callBack.Invoke(tx);
				}
			}else{
				if(callBack != null){
					callBack.Invoke(null);
				}
			}
		}
		www.Dispose();
	}
	
	
	/// <summary>
	/// Same steps as the SpriteRenderer overload, and also resizes the Image to the texture's
	/// native size.
	/// </summary>
	protected IEnumerator LoadSpriteAndReplace(string url,Image sr,Action<Texture2D> callBack = null)
	{
		WWW www = new WWW(FileUtil.streamingAssetPath + url);
		yield return www;
		if(www.isDone){
			if(sr){
				if(sr.sprite && !sr.sprite.packed && sr.sprite.texture){
					DestroyImmediate(sr.sprite.texture,false);
					DestroyImmediate(sr.sprite,false);
				}else{
					sr.sprite = null;
				}
			}
			if(www.error == null || www.error.Length == 0){
				Texture2D tx = www.textureNonReadable;
				tx.wrapMode = TextureWrapMode.Clamp;
				if(sr){
					sr.sprite = Sprite.Create(tx,new Rect(0,0,tx.width,tx.height),Vector2.one * 0.5f,100,0,SpriteMeshType.FullRect);
					sr.SetNativeSize();
				}
				tx.name = url;
				if(callBack != null){
					callBack.Invoke(tx);
				}
			}else{
				if(callBack != null){
					callBack.Invoke(null);
				}
			}
		}
		www.Dispose();
	}
	
	/// <summary>
	/// RawImage version: the previous texture is destroyed and the new one is assigned directly,
	/// with no sprite made.
	/// </summary>
	protected IEnumerator LoadSpriteAndReplace(string url,RawImage sr,Action<Texture2D> callBack = null)
	{
		WWW www = new WWW(FileUtil.streamingAssetPath + url);
		yield return www;
		if(www.isDone){
			if(sr && sr.texture){
				DestroyImmediate(sr.texture,false);
			}
			if(www.error == null || www.error.Length == 0){
				Texture2D tx = www.textureNonReadable;
				tx.wrapMode = TextureWrapMode.Clamp;
				sr.texture = tx;
				tx.name = url;
				if(callBack != null){
					callBack.Invoke(tx);
				}
			}else{
				if(callBack != null){
					callBack.Invoke(null);
				}
			}
		}
		www.Dispose();
	}

	/// <summary>
	/// Only loads; the texture goes to the callback and is not stored in the dictionaries, so
	/// OnDestroy does not free it.
	/// </summary>
	protected IEnumerator LoadTexture(string url,Action<Texture2D> callBack = null)
	{
		WWW www = new WWW(FileUtil.streamingAssetPath + url);
		yield return www;
		if(www.isDone){
			if(www.error == null || www.error.Length == 0){
				Texture2D tx = www.textureNonReadable;
				tx.wrapMode = TextureWrapMode.Clamp;
				tx.name = url;
				if(callBack != null){
					callBack.Invoke(tx);
				}
			}else{
				if(callBack != null){
					callBack.Invoke(null);
				}
			}
		}
		www.Dispose();
	}
	
	protected virtual void OnStart()
	{
		onStartEvent.Invoke ();
	}
	
	protected virtual void OnShow()
	{
		onShowEvent.Invoke ();
	}
	
	
	public virtual void Close()
	{
		StartCoroutine (_Close ());
	}
	
	IEnumerator _Close ()
	{
		// The block layer covers the whole closing sequence and is removed just before OnClose;
		// BlockLayer.Remove takes the most recently registered layer.
		BlockLayer.Show ("BlockLayer2");
		yield return new WaitForSeconds (0.2f);

		AudioManager.Instance.PlaySoundEffect("UI/pop_up_close",1,0);

		if (animType == AnimType.TopToCenter) {
			yield return container.DOAnchorPosY(1200,0.6f).SetEase (Ease.InBack).WaitForCompletion ();
		}else if (animType == AnimType.RightToCenter){
			yield return container.DOAnchorPosX(786,0.4f).SetEase (Ease.InBack).WaitForCompletion ();
		}else {
			if(scaleCenter){
				container.DOMove(scaleCenter.position,0.4f).SetEase(Ease.OutQuart);
			}
			yield return container.DOScale (0, 0.4f).SetEase (Ease.OutQuart).WaitForCompletion ();
		}

		// The mask fades out only after the container animation has finished.
		yield return mask.DOFade(0,0.35f).WaitForCompletion();

		BlockLayer.Remove ();
		OnClose ();
		GameObject.Destroy (gameObject);
	}
	
	protected virtual void OnClose()
	{
		onCloseEvent.Invoke ();

	}
	
	/// <summary>
	/// Only sprites whose rect covers their whole texture are destroyed, so sheet sprites that
	/// cover part of a texture are skipped; every stored texture is then destroyed and both
	/// dictionaries emptied.
	/// </summary>
	protected virtual void OnDestroy()
	{
		foreach (Sprite item in loadedSprite.Values) {
			if(item != null){
				if(item.textureRect.width == item.texture.width && item.textureRect.height == item.texture.height){
					DestroyImmediate(item);
				}
			}
		}
		
		foreach (Texture2D item in loadedTexture2D.Values) {
			if(item != null){
				DestroyImmediate(item);
			}
		}
		loadedSprite.Clear ();
		loadedTexture2D.Clear ();

		Messenger.RemoveListener("event_unlock_content", OnUnlockContents);
		Messenger.RemoveListener("event_unlock_level", OnUnlockLevels);
	}

	/// <summary>
	/// Instantiates the Resources prefab under the object tagged Canvas, resets its local scale and
	/// position, hands scaleCenter to its BasePopUp if it has one, and returns component T from the
	/// root; Start then runs the opening sequence.
	/// </summary>
	public static T Show<T>(string name,Transform scaleCenter = null)
	{

		Transform pp = GameObject.Instantiate(Resources.Load<Transform>(name));
		GameObject go = GameObject.FindGameObjectWithTag("Canvas");
		pp.SetParent(go.transform);
		pp.transform.localScale = Vector3.one;
		pp.transform.localPosition = Vector3.zero;
		var basePopUp = pp.GetComponent<BasePopUp>();
		if (basePopUp)
		{
			basePopUp.scaleCenter = scaleCenter;
		}
		return pp.GetComponent<T>(); 
	}
	
}
