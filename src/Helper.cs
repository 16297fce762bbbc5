/*
 * Gathers static helpers shared across the game: DOTween sequences for looping scale, bob and fade
 * effects, jumps and delayed calls; a phone-or-pad choice by screen aspect ratio that FloatP,
 * Vector3P, Vector2P and PopScale use to pick values; show, hide and hierarchy-search shortcuts;
 * and random voice playback through AudioManager. The IEnumerator methods are coroutines that a
 * MonoBehaviour must start with StartCoroutine. They load images from FileUtil.streamingAssetPath
 * + url with WWW and turn them into sprites or painter textures, mostly through GetTexture2DByWWW.
 * That method reads GameData.encrypt, and some loaders store results in TextureCache under the
 * bare url.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;



/// <summary>
/// 游戏里面公共的函数到这来
/// </summary>
public class Helper
{
   /// <summary>
   /// Builds a sequence that scales up to final_scale and back to 1 and repeats without end. The
   /// caller gets the sequence back so it can kill it later, because otherwise the loop never
   /// stops.
   /// </summary>
   public static Sequence PlayScale(RectTransform rect, float time = 1f, float final_scale = 1.2f )
    {
        Sequence s = DOTween.Sequence();
        // Each half lasts time, so one loop takes twice time.
        s.Append(rect.DOScale(final_scale, time));
        s.Append(rect.DOScale(1f, time));
        // A loop count of -1 makes the sequence repeat forever; each repeat starts again from the
        // scale-up step.
        s.Play().SetLoops(-1);
        return s;
    }
    
    public enum PlatForm
    {
        PHONE,
        PAD
    }

    /// <summary>
    /// Aspect ratio at or below 0.74 counts as phone and anything wider as pad. For example,
    /// 1080x1920 gives 0.5625, which is PHONE, and 1536x2048 gives 0.75, which is PAD. Any
    /// landscape screen has a ratio above 1 and so always reports PAD.
    /// </summary>
    public static PlatForm GetPlatForm()
    {
        PlatForm platform = PlatForm.PAD;
        // Casting width to float first keeps the division from being integer division, which would
        // give 0 for every portrait screen.
        float scale = (float)Screen.width / Screen.height;
        if(scale <= 0.74f)
        {
            platform = PlatForm.PHONE;
        }
        return platform;
    }

    /// <summary>
    /// Returns padNum on pad screens and phoneNum otherwise. It calls GetPlatForm again on every
    /// call, so the result follows the current Screen size.
    /// </summary>
    public static float FloatP(float phoneNum, float padNum)
    {
        PlatForm platform = GetPlatForm();
        if(platform == PlatForm.PAD)
        {
            return padNum;
        }
        return phoneNum;


    }

    public static Vector3 Vector3P(Vector3 phone_vec, Vector3 pad_vec)
    {
        PlatForm platform = GetPlatForm();
        if (platform == PlatForm.PAD)
        {
            return pad_vec;
        }
        return phone_vec;

    }

    public static Vector2 Vector2P(Vector2 phone_vec, Vector2 pad_vec)
    {
        PlatForm platform = GetPlatForm();
        if (platform == PlatForm.PAD)
        {
            return pad_vec;
        }
        return phone_vec;
    }

    /// <summary>
    /// Bounces the anchored Y position twice over 0.4 seconds, the second bounce half as high. For
    /// example, from y=100 with jumpHeight 20 it goes 120, 100, 110, 100. The start height is read
    /// once, so if a jump begins mid-jump it bounces around the shifted position.
    /// </summary>
    public static  Sequence PlayJump(RectTransform tran, float jumpHeight = 20)
    {
        float height = tran.anchoredPosition.y;
        Sequence s = DOTween.Sequence();
        s.Append(tran.DOAnchorPosY(height + jumpHeight, 0.1f));
        s.Append(tran.DOAnchorPosY(height, 0.1f));
        s.Append(tran.DOAnchorPosY(height + jumpHeight /2, 0.1f));
        s.Append(tran.DOAnchorPosY(height , 0.1f));    
        return s;
    }

    /// <summary>
    /// Alpha is forced to 0 first so each cycle runs transparent, then opaque, then transparent
    /// again; RGB is kept. The sequence loops forever and is returned so the caller can stop it.
    /// </summary>
    public static Sequence FadeInOut(Image image, float time = 0.5f)
    {
        image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
        Sequence s = DOTween.Sequence();
        s.Append(image.DOFade(1, time));
        s.Append(image.DOFade(0, time));
        s.SetLoops(-1);
        return s;
    }

    /// <summary>
    /// Runs callback once after time seconds. The sequence is not returned, so the caller cannot
    /// cancel the delay.
    /// </summary>
    public static void DelayCall(float time, TweenCallback callback)
    {
        Sequence s = DOTween.Sequence();
        s.AppendInterval(time);
        s.AppendCallback(callback);
        s.Play();
    }

    public static void HideUI(RectTransform tran)
    {
        tran.gameObject.SetActive(false);
    }

    /// <summary>
    /// DOKill stops any running tween on this transform first, so a show and a hide started close
    /// together do not fight over the Y position. The hide and show methods differ only in their
    /// default target Y.
    /// </summary>
    public static void HideUIAniVertical(RectTransform tran, float y = -650, float time = 0.3f)
    {
        tran.DOKill();
        tran.DOAnchorPosY(y, time).SetEase(Ease.OutBack);
    }

    public static void ShowUIAniVertical(RectTransform tran, float y = -380f, float time = 0.3f)
    {
        tran.DOKill();
        tran.DOAnchorPosY(y, time).SetEase(Ease.OutBack);
    }

    public static void ShowUI(RectTransform tran)
    {
        tran.gameObject.SetActive(true);

    }

    public static void Hide(Transform tran)
    {
        tran.gameObject.SetActive(false);
    }

    public static void Show(Transform tran)
    {
        tran.gameObject.SetActive(true);
    }

    /// <summary>
    /// Disables the Image component of each direct child only. The GameObjects stay active, and
    /// deeper descendants are not touched. Every child needs an Image component.
    /// </summary>
    public static void HideAllUI(RectTransform tran)
    {
        for(int i = 0; i < tran.childCount; i++)
        {
            RectTransform child = tran.GetChild(i) as RectTransform;
            child.GetComponent<Image>().enabled = false;
        }
    }



    public static void UnlockTool(GameObject tool)
    {
        BaseTool[] btool = tool.GetComponentsInChildren<BaseTool>();
        foreach(BaseTool t in btool)
        {
            t.Unlock();
        }
    }



    /// <summary>
    /// Returns true unless some collider carries a BaseTriggerController whose IsFinish() is false.
    /// Colliders without a controller are ignored, and an empty collider list returns true. The
    /// loop stops at the first unfinished controller.
    /// </summary>
    public static bool CheckCollisionToolDone(CollisionTriggerTool tool)
    {
        bool isDone = true;
        foreach (Collider2D collider in tool.colliders)
        {
            BaseTriggerController control = collider.GetComponent<BaseTriggerController>();
            if (control)
            {
                if (control.IsFinish() == false)
                {
                    isDone = false;
                    break;
                }
            }
        }
        return isDone;
    }

    /// <summary>
    /// Maps a value to a 0-100 scale within [min, max], without clamping. For example, with min 10
    /// and max 30 the divisor is 0.2, so 15 gives 25 and 40 gives 150.
    /// </summary>
    public static float GetPercent(float youValue ,float min, float  max)
    {
       
        float percent = 0;
        float total_percent = (max - min) * 0.01f;
        percent =  (youValue - min) / total_percent;
        return percent;
    }

    /// <summary>
    /// name is a Resources path to a Particle2DSystem prefab. The instance is centred on tran,
    /// scaled uniformly, played, then destroyed after 1.5 seconds by DelayCall.
    /// </summary>
    public static void AddParticle2D(Transform tran, string name, float scale = 0.1f)
    {
        Particle2DSystem boom = MonoBehaviour.Instantiate<Particle2DSystem>(Resources.Load<Particle2DSystem>(name));
        boom.transform.SetParent(tran);
        boom.transform.localPosition = new Vector3(0, 0, 0);
        boom.transform.localScale = new Vector3(scale, scale, scale);
        boom.Play();
        DelayCall(1.5f, delegate { 
            // The check skips destroying when Unity's null comparison reports the object already
            // gone, for example when its parent was destroyed earlier.
            if (boom) UnityEngine.Object.Destroy(boom.gameObject);
        });
    }

    /// <summary>
    /// Depth-first search: each child is compared, then its whole subtree is searched before the
    /// next sibling. The first match wins. tran itself is never compared, so a leaf returns null.
    /// </summary>
    public static Transform GetChildByName(Transform tran, string name)
    {
        if (tran.childCount == 0)
        {
            return null;
        }
        else
        {

            for (int i = 0; i < tran.childCount; i++)
            {
                Transform child = tran.GetChild(i);
                if (child.name == name)
                {
                    return child;
                }
                else
                {
                    Transform transform = GetChildByName(child, name);
                    if (transform)
                    {
                        return transform;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns a popup scale of 0.8 on phone screens and 1 on pad screens.
    /// </summary>
    public static float PopScale()
    {
        return FloatP(0.8f, 1f);
    }


    public static void RandomFaceAnimation(Animator animator)
    {
        // The integer Random.Range excludes its upper bound, so index is 1 to 8 inclusive.
        int index = UnityEngine.Random.Range(1, 9);
        FaceAnimation(animator, index);
    }

    public static void FaceAnimation(Animator animator, int index = 1)
    {
        // D2 pads to two digits, so index 3 plays the state named "03".
        string action = string.Format("{0:D2}", index);
        animator.Play(action);
    }

    public static void RandomBabyVo()
    {
        // Only the listed numbers are used in the path. The integer Random.Range can return any
        // index of the array, so every entry can be picked.
        int[] files = { 0, 1, 5, 6,7, 11, 17, 18,25};
        int index = UnityEngine.Random.Range(0, files.Length);
        string file_name = string.Format("vo/baby/chandler{0}",files[index]);
        AudioManager.Instance.PlaySoundEffect(file_name);
    }

    public static void RandomBabyHappy()
    {
        int[] files = {  3, 4, 8,9, 12 };
        int index = UnityEngine.Random.Range(0, files.Length);
        string file_name = string.Format("vo/baby_happy/chandler{0}", files[index]);
        AudioManager.Instance.PlaySoundEffect(file_name);
    }

    public static void RandomBabyUnhappy()
    {
        int[] files = {  2, 14,15,16,19, 20, 21, 22,23 };
        int index = UnityEngine.Random.Range(0, files.Length);
        string file_name = string.Format("vo/baby_unhappy/chandler{0}", files[index]);
        AudioManager.Instance.PlaySoundEffect(file_name);
    }

    public static void RandomPlayRandomFile()
    {
        // The integer range gives 1 to 10 inclusive.
        string file_name = string.Format("vo/random/{0}", UnityEngine.Random.Range(1, 11));
        AudioManager.Instance.PlaySoundEffect(file_name);
    }

    /// <summary>
    /// Moves the local Y up by height and back to where it started, repeating forever. This
    /// overload works in local space, while the RectTransform overloads use anchoredPosition.
    /// </summary>
    public static Sequence PlayDownTop(Transform tran, float time = 1f, float height = 0.5f)
    {
        float start_height = tran.localPosition.y;
        Sequence s = DOTween.Sequence();
        s.Append(tran.DOLocalMoveY(start_height + height, time));
        s.Append(tran.DOLocalMoveY(start_height, time));
        s.Play();
        s.SetLoops(-1);
        return s;
    }

    public static Sequence PlayDownTop(RectTransform tran, float time = 1f, float height = 0.5f)
    {
        float start_height = tran.anchoredPosition.y;
        Sequence s = DOTween.Sequence();
        s.Append(tran.DOAnchorPosY(start_height + height, time));
        s.Append(tran.DOAnchorPosY(start_height, time));
        s.Play();
        s.SetLoops(-1);
        return s;
    }

    /// <summary>
    /// Unlike the other overloads, down and high are absolute anchored Y targets and are not
    /// offsets from the current position. The first cycle moves from wherever the rect starts to
    /// high; later cycles move between down and high.
    /// </summary>
    public static Sequence PlayDownTop(RectTransform tran, float time = 1f, float down = 0f, float high = 0f)
    {

        float start_height = tran.anchoredPosition.y;
        Sequence s = DOTween.Sequence();
        s.Append(tran.DOAnchorPosY(high , time));
        s.Append(tran.DOAnchorPosY(down , time));
        s.Play();
        s.SetLoops(-1);
        return s;
    }



    public static void RandomPlaySound(AudioClip[] clips)
    {

        int index = UnityEngine.Random.Range(0, clips.Length);
        // An empty or destroyed slot in clips is skipped silently, so that pick plays nothing.
        if (clips[index])
        {
            AudioManager.Instance.PlaySoundEffect(clips[index]);
        }
    }

    /// <summary>
    /// file_format must contain a {0} placeholder, which is filled with the chosen entry of
    /// vofiles. The path is logged before playback.
    /// </summary>
    public static void RandomPlaySound(string file_format, int[] vofiles)
    {
        int index = UnityEngine.Random.Range(0, vofiles.Length);
        int file_index = vofiles[index];
        string file_path = string.Format(file_format, file_index);
        Debug.Log(file_path);
        AudioManager.Instance.PlaySoundEffect(file_path);
    }

    // 资源异步加载并缓存
    public static IEnumerator LoadSpriteAsync(string url)
    {
        // The cache key is the bare url, while the request uses the streaming-assets prefix. This
        // loader reads textureNonReadable directly, so GameData.encrypt has no effect here.
        WWW www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;

        // A failed request caches nothing.
        if (www.error == null || www.error.Length == 0)
        {

            Texture2D tex = www.textureNonReadable;
            tex.wrapMode = TextureWrapMode.Clamp;
            // The sprite covers the whole texture and has a centred pivot, the same layout every
            // loader here uses.
            Sprite sprite = Sprite.Create(tex, new Rect(0f, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            TextureCache.GetInstance().AddSprite(url, sprite);
        }
        if (www.error != null && www.error.Length > 0)
        {
            Debug.Log(www.error);
        }
        www.Dispose();
    }

    // 资源异步加载
    public static IEnumerator LoadSpritesAsync(string[] urls)
    {

        foreach (string url in urls)
        {
            // Yielding the nested enumerator makes Unity finish each load before starting the
            // next, so the urls load one at a time in order.
            yield return LoadSpriteAsync(url);
        }
    }



    public static List<RaycastHit2D> SortArrayByOrderInLayer(RaycastHit2D[] hits)
    {
        // The hits are copied into a list because List.Sort can take the comparison delegate. That
        // sort is not stable, so hits with equal sortingOrder may come out in any order.
        List<RaycastHit2D> temp = new List<RaycastHit2D>();
        foreach (RaycastHit2D hit in hits)
        {
            temp.Add(hit);
        }
        // Sorts from the highest sortingOrder to the lowest. Hits without a SpriteRenderer come
        // after all the others.
        temp.Sort(delegate(RaycastHit2D obj_left, RaycastHit2D obj_right)
        {
            if (obj_left.collider.gameObject.GetComponent<SpriteRenderer>() == null)
            {
                return obj_right.collider.gameObject.GetComponent<SpriteRenderer>() == null ? 0 : 1;
            }
            if (obj_right.collider.gameObject.GetComponent<SpriteRenderer>() == null)
            {
                return -1;
            }
            int left_order = obj_left.collider.gameObject.GetComponent<SpriteRenderer>().sortingOrder;
            int right_order = obj_right.collider.gameObject.GetComponent<SpriteRenderer>().sortingOrder;
            if (left_order < right_order)
            {
                return 1;
            }
            if (left_order > right_order)
            {
                return -1;
            }
            return 0;
            
        });
        return temp;
    }

    /// <summary>
    /// If index is not 0 the sprite is built but not assigned, and sp is left with no sprite.
    /// callBack runs either way, and it runs before the sprite is added to the cache. With
    /// need_cache the sprite is stored under the bare url.
    /// </summary>
    public static IEnumerator ChangeSpriteAsync(string url,SpriteRenderer sp ,  int index = 0, Action callBack = null, bool need_cache = false)
    {
        WWW www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;

        if (www.isDone)
        {
            sp.sprite = null;
            Texture2D tex = GetTexture2DByWWW(www);
            tex.wrapMode = TextureWrapMode.Clamp;
            Sprite sprite = Sprite.Create(tex, new Rect(0f, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            if(index == 0)
            {
                sp.sprite = sprite;
            }
            if( callBack != null)
            {
                callBack();
            }
            if (need_cache)
            {
                TextureCache.GetInstance().AddSprite(url, sprite);
            }

        }
        if (www.error != null && www.error.Length > 0)
        {
            Debug.Log(www.error);
        }
        www.Dispose();
    }

    /// <summary>
    /// Same flow as the SpriteRenderer overload, with a UI Image as the target.
    /// </summary>
    public static IEnumerator ChangeSpriteAsync(string url, Image sp, int index = 0, Action callBack = null, bool isCache = false)
    {
        WWW www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;

        if (www.isDone)
        {

            sp.sprite = null;
            Texture2D tex = GetTexture2DByWWW(www);
            tex.wrapMode = TextureWrapMode.Clamp;
            Sprite sprite = Sprite.Create(tex, new Rect(0f, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            if (index == 0)
            {
                sp.sprite = sprite;
            }
            if (callBack != null)
            {
                callBack();
            }
            if (isCache)
            {
                TextureCache.GetInstance().AddSprite(url, sprite);
            }
        }
        if (www.error != null && www.error.Length > 0)
        {
            Debug.Log(www.error);
        }
        www.Dispose();
    }

    /// <summary>
    /// Loads one image per direct child, in child order. The format gets i + 1, so the first
    /// child's url uses 1. Each Image stays transparent until its sprite arrives, and is then set
    /// to white, which also removes any tint. callBack runs once, after every child has been
    /// handled.
    /// </summary>
    public static IEnumerator ChangeSpritesAsync(string formatUrl, RectTransform tran, Action callBack = null)
    {
        for (int i = 0; i < tran.childCount; i++)
        {
            Image sp = tran.GetChild(i).GetComponent<Image>();
            sp.color = new Color(sp.color.r, sp.color.g, sp.color.b, 0);
            string url = string.Format(formatUrl, i + 1);
            WWW www = new WWW(FileUtil.streamingAssetPath + url);
            yield return www;
            if (www.isDone)
            {
                sp.sprite = null;
                Texture2D tex = GetTexture2DByWWW(www);
                tex.wrapMode = TextureWrapMode.Clamp;
                sp.sprite = Sprite.Create(tex, new Rect(0f, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                sp.color = Color.white;
              
               
            }
            if (www.error != null && www.error.Length > 0)
            {
                Debug.Log(www.error);
            }
            www.Dispose();
        }
        if (callBack != null)
        {
            callBack();
        }

    }

    public static Sprite TextureToSprite(Texture2D t)
    {
        return Sprite.Create(t, new Rect(0f, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
    }

    /// <summary>
    /// Pairs name_tbls[i] with images[i], so images must be at least as long as name_tbls.
    /// SetNativeSize resizes each Image to its new sprite's pixel size. callback runs after the
    /// last load.
    /// </summary>
    public static IEnumerator ChangeSpritesAsync(string[] name_tbls, Image[] images , Action callback)
    {
        for (int i = 0; i < name_tbls.Length; i++)
        {
            Image sp =images[i];
            string url = name_tbls[i];
            WWW www = new WWW(FileUtil.streamingAssetPath + url);
            yield return www;
            if (www.isDone)
            {
                sp.sprite = null;
                Texture2D tex = GetTexture2DByWWW(www);
                tex.wrapMode = TextureWrapMode.Clamp;
                sp.sprite = Sprite.Create(tex, new Rect(0f, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                sp.SetNativeSize();
            }
            if (www.error != null && www.error.Length > 0)
            {
                Debug.Log(www.error);
            }
            www.Dispose();
        }
        if (callback != null)
        {
            callback();
        }

    }

    /// <summary>
    /// Reads textureNonReadable directly instead of going through GetTexture2DByWWW, so
    /// GameData.encrypt is not applied. As in the other loaders, index 0 is the only value that
    /// assigns the result.
    /// </summary>
    public static IEnumerator ChangeWaxSourceTex(string url, SpriteRenderer sp, int index = 0, Action callBack = null)
    {
        WWW www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;

        if (www.isDone)
        {
            sp.sprite = null;
            Texture2D tex =  www.textureNonReadable;
            tex.wrapMode = TextureWrapMode.Clamp;
            if (index == 0)
            {
                sp.sprite = Sprite.Create(tex, new Rect(0f, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)); ;
            }
            if (callBack != null)
            {
                callBack();
            }

        }
        if (www.error != null && www.error.Length > 0)
        {
            Debug.Log(www.error);
        }
        www.Dispose();
    }

    /// <summary>
    /// Clears the painter's maskTexture, then assigns the loaded texture only when index is 0.
    /// callBack runs whether or not it was assigned.
    /// </summary>
    public static IEnumerator ChangePainterMaskTex(string url, RenderTexturePainter painter,int index = 0, Action callBack = null)
    {
        WWW www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;

        if (www.isDone)
        {
            painter.maskTexture = null;
            Texture2D tex = GetTexture2DByWWW(www);
            tex.wrapMode = TextureWrapMode.Clamp;
            if (index == 0)
            {
                painter.maskTexture = tex;
            }
            if (callBack != null)
            {
                callBack();
            }

        }
        if (www.error != null && www.error.Length > 0)
        {
            Debug.Log(www.error);
        }
        www.Dispose();
    }

    /// <summary>
    /// One texture object is assigned as both the source and the mask.
    /// </summary>
    public static IEnumerator ChangePainterSourceMaskTex(string url, RenderTexturePainter painter, Action callBack = null)
    {
        WWW www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;

        if (www.isDone)
        {
            painter.sourceTexture = null;
            painter.maskTexture = null;
            Texture2D tex = GetTexture2DByWWW(www);
            tex.wrapMode = TextureWrapMode.Clamp;
            painter.sourceTexture = tex;
            painter.maskTexture = tex;
            if (callBack != null)
            {
                callBack();
            }

        }
        if (www.error != null && www.error.Length > 0)
        {
            Debug.Log(www.error);
        }
        www.Dispose();
    }

    public static IEnumerator ChangePainterSourceTex(string url, RenderTexturePainter painter, int index = 0, Action callBack = null)
    {
        WWW www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;

        if (www.isDone)
        {
            painter.sourceTexture =null;
            Texture2D tex =GetTexture2DByWWW(www);
            tex.wrapMode = TextureWrapMode.Clamp;
            if (index == 0)
            {
                painter.sourceTexture = tex;
            }
            if (callBack != null)
            {
                callBack();
            }

        }
        if (www.error != null && www.error.Length > 0)
        {
            Debug.Log(www.error);
        }
        www.Dispose();
    }

    /// <summary>
    /// Logs the name followed by comma-separated components, for example "debug:1,2,3".
    /// </summary>
    public static void DumpVector3(Vector3 vec, string name = "debug:")
    {
        Debug.Log(name + vec.x + "," + vec.y + "," + vec.z);
    }

    /// <summary>
    /// Returns a copy without the first byte. For example, {9, 1, 2} becomes {1, 2}.
    /// </summary>
    public static byte[] Decode(byte[] bytes)
    {
        int len = bytes.Length;
        byte[] distBytes = new byte[len - 1];
        for (int i = 0 ; i < distBytes.Length ; i++)
        {
            distBytes[i] = bytes[i + 1];
        }
        return distBytes;
    }

    public static Texture2D GetTexture2DByWWW(WWW www)
    {
        Texture2D tex = new Texture2D(100, 100);
        if (GameData.encrypt)
        {
            tex.LoadImage(Decode(www.bytes));
        }
        else
        {
            UnityEngine.Object.Destroy(tex);
            tex = www.texture;
        }
        return tex;
    }
}
