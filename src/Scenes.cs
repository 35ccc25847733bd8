/*
 * Manages the scene canvases: BaseScene subclasses are shown from prefabs loaded by type name,
 * hidden, or destroyed, and GoToScene waits between destroying the others and showing the target.
 * Static helpers lock input through a lock image's raycast flag and play white flash fades on a
 * shared overlay. Both helpers use the static instance set in Awake, so they must not run before
 * it. Nested classes hold color constants, and BaseScene turns SetViewActive into enable and
 * disable hooks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Scenes : MonoBehaviour
{
   

    public static Scenes instance;
    public Image screenLockImg;
    public GameObject screenFlashObj;
    public RectTransform screenFlashRectTransform;
    public Image screenFlashImg;
   
    void Awake()
    {
        instance = this;
        // Counts one app open each time this component wakes.
        TechMgr.Datastore.GameDb.appOpenCount++;
    }

    public static void ScreenLock(bool isLock)
    {
        // With raycastTarget on, the lock image catches pointer events that hit it, so UI beneath
        // it receives none.
        instance.screenLockImg.raycastTarget = isLock;
    }

    public static void ScreenFlash()
    {
        instance.screenFlashObj.SetActive (true);
        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.PhotoShot);
        instance.screenFlashImg.color = Color.white;
        // The flash starts fully white and fades to clear over 0.6 s, then the overlay
        // deactivates.
        LeanTween.alpha (instance.screenFlashRectTransform, 0f, 0.6f).setEase(LeanTweenType.easeInQuad).setOnComplete(()=> 
            instance.screenFlashObj.SetActive (false));
    }

    public static void ScreenFlash(float time, bool enableSfx, bool isFull)
    {
        instance.screenFlashObj.SetActive (true);
        if (enableSfx)
            Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.PhotoShot);
        
        // A full flash rises from clear to 0.75 alpha in half the time and falls back in the other
        // half. For time 1, that is 0.5 s up and 0.5 s down.
        if (isFull)
        {
            instance.screenFlashImg.color = new Color(1f,1f,1f,0f);
            LeanTween.alpha (instance.screenFlashRectTransform, 0.75f, time/2).setEase(LeanTweenType.easeOutQuad).setOnComplete(() => 
                LeanTween.alpha (instance.screenFlashRectTransform, 0f, time/2).setEase(LeanTweenType.easeInQuad).setOnComplete(()=> 
                    instance.screenFlashObj.SetActive (false)));
        }
        else
        {
            // Otherwise the flash starts fully white and fades over the whole time.
            instance.screenFlashImg.color = Color.white;
            LeanTween.alpha (instance.screenFlashRectTransform, 0f, time).setEase(LeanTweenType.easeInQuad).setOnComplete(()=> 
                instance.screenFlashObj.SetActive (false));
        }
    }

    public void Init()
    {
        DisableAllScenesExceptGameScene();
    }

    public void GoToScene<T>() where T : BaseScene
    {
        StartCoroutine(DisableAndGoToScene<T>());
    }

    private IEnumerator DisableAndGoToScene<T>() where T : BaseScene
    {
        DisableAllScenesExceptGameScene();
        // Destroy is deferred, so ShowScene's FindObjectOfType in the same frame could still find
        // a scene just destroyed. Waiting first makes it instantiate a fresh one.
        yield return WaitFor.EndOfFrame;
        ShowScene<T>();
    }

    public void PopupScene<T>() where T : BaseScene
    {
        // Shows on top without removing any other scene.
        ShowScene<T>();
    }

    public void CloseScene<T>() where T : BaseScene
    {
        // Only the first scene of type T that is found is closed; if none is found, nothing
        // happens.
        BaseScene scene = FindObjectOfType<T>();
        if (scene != null)
        {
            scene.SetViewActive(false);
            Destroy(scene.gameObject);
        }
    }

    private void DisableAllScenes()
    {
        // Unlike the method below, this also destroys GameScene and calls no disable hook.
        foreach (BaseScene scene in FindObjectsOfType<BaseScene>())
            Destroy(scene.gameObject);
    }

    /// <summary>
    /// Destroys every BaseScene except the game scene.
    /// </summary>
    private void DisableAllScenesExceptGameScene()
    {
        foreach (BaseScene scene in FindObjectsOfType<BaseScene>())
        {
            if (scene is GameScene) continue;
            // The disable hook runs before the deferred destroy.
            scene.SetViewActive(false);
            Destroy(scene.gameObject);
        }
    }

    private void ShowScene<T>() where T : BaseScene
    {
        BaseScene scene = FindObjectOfType<T>();
        if (scene == null)
        {
            // A prefab named exactly like T must exist under Resources at Prefabs/Scenes. It is
            // parented here, keeping its local layout.
            GameObject sceneObj = Instantiate(Resources.Load("Prefabs/Scenes/" + typeof(T).Name), transform, false) as GameObject;
            // Renamed to the bare type name in place of Unity's clone name.
            sceneObj.name = typeof(T).Name;
            sceneObj.GetComponentInChildren<BaseScene>().SetViewActive(true);
            // The scene canvas is bound to the main camera.
            sceneObj.GetComponentInChildren<Canvas>().worldCamera = Camera.main;
        }
        else
            scene.SetViewActive(true);
    }

    public static class NewColor
    {
        public static Color white = new Color(1f, 1f, 1f);
        public static Color whiteAlpha = new Color(1f, 1f, 1f, 0f);
        public static Color black = new Color(0.11764706f,0.11764706f,0.11764706f);
        public static Color yellow = new Color(1f, 0.9372549f, 0.47058824f);
        public static Color green = new Color(0.2784314f,0.76862746f, 0.54509807f);
        public static Color greenLight = new Color(0.90196078f, 1f, 0.94901961f);
        public static Color shadow = new Color(0.15686275f, 0.16078432f, 0.16862746f, 0.24705882f);
        /// <summary>
        /// Eight background colors; BgColor names the same eight hex values individually.
        /// </summary>
        public static List<Color> Bg = new List<Color>
        {
            OGGameUtil.HexToColor("47C48BFF"),
            OGGameUtil.HexToColor("F96E3EFF"),
            OGGameUtil.HexToColor("955FB7FF"),
            OGGameUtil.HexToColor("2399ADFF"),
            OGGameUtil.HexToColor("F4B400FF"),
            OGGameUtil.HexToColor("FF6B83FF"),
            OGGameUtil.HexToColor("B0C91CFF"),
            OGGameUtil.HexToColor("4273C1FF"),
        };
    }

    public static class BgColor
    {
        public static Color green = OGGameUtil.HexToColor ("47C48BFF");
        public static Color orange = OGGameUtil.HexToColor ("F96E3EFF");
        public static Color yellow = OGGameUtil.HexToColor ("F4B400FF");
        public static Color pink = OGGameUtil.HexToColor ("FF6B83FF");
        public static Color blue = OGGameUtil.HexToColor ("2399ADFF");
        public static Color purple = OGGameUtil.HexToColor ("955FB7FF");
        public static Color greenGrass = OGGameUtil.HexToColor ("B0C91CFF");
        public static Color blueDeep = OGGameUtil.HexToColor ("4273C1FF");
    }
}

public abstract class BaseScene : MonoBehaviour
{
    /// <summary>
    /// No-op by default; subclasses may override it.
    /// </summary>
    public virtual void InitStage() { }

    virtual protected void OnViewDisable() { }
    virtual protected void OnViewEnable() { }

    /// <summary>
    /// true runs OnViewEnable and false runs OnViewDisable; both do nothing unless overridden.
    /// </summary>
    public void SetViewActive(bool active)
    {
        if (active)
            OnViewEnable();
        else
            OnViewDisable();
    }
}
