/*
 * Drives the slide-out pause menu: opening pauses play and shows the current stage, while closing
 * saves or posts data and unpauses after the slide. While the menu is open, the stage arrows step
 * the stage once on press and keep stepping while held, restarting the game model's StageChangeIE
 * after every step. Option buttons act through an order index: BGM and SFX toggles, a home button,
 * credits auto-scroll, and a link button that acts on release. A static instance lets other
 * scripts read the menu's images and RectTransform.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Menu : MonoBehaviour {

    /// <summary>
    /// Set in Awake; the last Menu to wake is the one stored.
    /// </summary>
    public static Menu instance;
    public RectTransform menuRect;
    /// <summary>
    /// menuImg[0] active means the menu is closed and menuImg[1] active means it is open. Every
    /// open and close swaps the two.
    /// </summary>
    public GameObject[] menuImg;
    public GameObject cancelPanel;

    public GameObject stageNumberObj;
    public GameObject leftImg1;
    public GameObject rightImg1;

    public GameObject optionPanel;
    public GameObject bgmImg0, bgmImg1;
    public GameObject sfxImg0, sfxImg1;
    public List<GameObject> optionBtnList;

    /// <summary>
    /// Upper bound for forward stepping, set on each forward press and read by JumpStage.
    /// </summary>
    private int maxStage;

    void Awake ()
    {
        instance = this;
	}

    public void OnMenuBtnDown()
    {
        // Locked here. Opening unlocks when the option panel finishes sliding; closing unlocks in
        // OnCancel's callback.
        Scenes.ScreenLock(true);
        TechMgr.Datastore.GameDb.menuShowCount++;
        GameStatus.isPause = true;
        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Button);
        if (menuImg [0].activeSelf)
        {
            GameStatus.isMenuShowing = true;
            // Stage orders are zero-based, so order 4 is shown as 5.
            stageNumberObj.GetComponent<Text> ().text = (TechMgr.Datastore.GameDb.nowStageOrder + 1).ToString ();
            LeanTween.moveX (GetComponent<RectTransform> (), 0f, 0.5f).setEase (LeanTweenType.easeInOutSine);
            // The option panel starts 0.2 s after the menu and slides for 0.4 s, so input unlocks
            // about 0.6 s after the press.
            LeanTween.delayedCall(0.2f, () =>
            {
                LeanTween.moveLocalX(optionPanel, 0f, 0.4f).setEase(LeanTweenType.easeInOutSine).setOnComplete(()=> Scenes.ScreenLock(false));
            });
            cancelPanel.SetActive (true);
            menuImg [0].SetActive (false);
            menuImg [1].SetActive (true);
            // The hint dialog on the menu button fades out only when the stage order is above 1,
            // it has been shown fewer than 4 times, and the previous stage still has coins left.
            if (TechMgr.Datastore.GameDb.nowStageOrder > 1 && TechMgr.Datastore.GameDb.menuBtnDialogShowCount < 4 && TechMgr.Datastore.GameDb.stageDataList[TechMgr.Datastore.GameDb.nowStageOrder-1].coinLeft > 0)
            {
                LeanTween.cancel(GameScene.view.menuBtn);
                GameScene.view.menuBtn.transform.localScale = new Vector3(1f, 1f, 1f);
                LeanTween.alpha(GameScene.view.menuBtnDialog.GetComponent<RectTransform>(), 0f, 0.5f);
                LeanTween.textAlpha(GameScene.view.menuBtnDialogText.GetComponent<RectTransform>(), 0f, 0.5f).setOnComplete(() => GameScene.view.menuBtnDialog.SetActive(false));
            }
        }
        else
            OnCancel();
    }

    public void OnCancel()
    {
        Scenes.ScreenLock(true);
        // canSaveDB cycles: 0 saves to disk and becomes 1, 1 posts to the server and resets to 0,
        // and any other value only increments. Starting from 0, successive closes alternate save,
        // post, save, post.
        if (GameScene.model.canSaveDB == 1)
        {
            GameScene.model.canSaveDB = 0;
            TechMgr.AnalyticsServer.PostDataToServer ();
        }
        else
        {
            if (GameScene.model.canSaveDB == 0)
                TechMgr.Datastore.SaveGameDbToDisk ();
            GameScene.model.canSaveDB++;
        }
        cancelPanel.SetActive (false);
        // Slides the menu off to x 550 and the options to 200. isMenuShowing clears and input
        // unlocks only when the menu slide completes.
        LeanTween.moveX(instance.gameObject.GetComponent<RectTransform>(), 550f, 0.5f).setEase(LeanTweenType.easeInOutSine).setOnComplete(()=>
        {
            Scenes.ScreenLock(false);
            GameStatus.isMenuShowing = false;
        });
        LeanTween.moveLocalX(optionPanel, 200f, 0.4f).setEase(LeanTweenType.easeInSine);
        menuImg [0].SetActive (true);
        menuImg [1].SetActive (false);
        // Pause and revive flags clear after 0.5 s, the length of the menu slide.
        LeanTween.delayedCall(0.5f, () =>
        {
            GameStatus.isRevive = false;
            GameStatus.isPause = false;
        });
    }

    public void OnStageBtnDown(bool isNext)
    {
        if (isNext)
        {
            rightImg1.SetActive(true);
            // In dev mode every configured stage is reachable; otherwise only stages up to
            // highestStageOrderStay.
            maxStage = OGKey.IsDevMode ? OGTuner.stageParam.Count - 1 : TechMgr.Datastore.GameDb.highestStageOrderStay;
            // At maxStage the press plays the fail sound and steps nothing.
            if (GameScene.model.nowStageOrder < maxStage)
            {
                Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Button);
                GameScene.model.nowStageOrder++;
                stageNumberObj.GetComponent<Text>().text = (TechMgr.Datastore.GameDb.nowStageOrder + 1).ToString();
                // Stopped before restarting so only the newest stage change runs.
                GameScene.model.StopCoroutine("StageChangeIE");
                GameScene.model.StartCoroutine("StageChangeIE", false);
                // The held-button repeat starts after this single step; OnStageBtnUp stops it.
                StartCoroutine("JumpStage", isNext);
            }
            else
                Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Fail);
        }
        else
        {
            leftImg1.SetActive(true);
            // Backward stepping is bounded only by stage order 0.
            if (GameScene.model.nowStageOrder > 0)
            {
                Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Button);
                GameScene.model.nowStageOrder--;
                stageNumberObj.GetComponent<Text>().text = (TechMgr.Datastore.GameDb.nowStageOrder + 1).ToString();
                GameScene.model.StopCoroutine("StageChangeIE");
                GameScene.model.StartCoroutine("StageChangeIE", false);
                StartCoroutine("JumpStage", isNext);
            }
            else
                Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Fail);
        }
    }

    /// <summary>
    /// Hold-to-repeat: after 0.5 s it takes up to 50 steps at 0.05 s each (about 2.5 s), then steps
    /// every 0.01 s without limit. Either loop stops at the bound with the fail sound, or when
    /// OnStageBtnUp stops the coroutine by name.
    /// </summary>
    private IEnumerator JumpStage(bool isNext)
    {
        yield return new WaitForSeconds(0.5f);
        int jumpCount = 0;
        // jumpCount rises only on a real step, so the first phase ends after exactly 50 moves
        // unless a bound is reached.
        while (jumpCount < 50)
        {
            if (isNext)
            {
                if (GameScene.model.nowStageOrder < maxStage)
                {
                    GameScene.model.nowStageOrder++;
                    jumpCount++;
                }
                else
                {
                    Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Fail);
                    break;
                }
            }
            else
            {
                if (GameScene.model.nowStageOrder > 0)
                {
                    GameScene.model.nowStageOrder--;
                    jumpCount++;
                }
                else
                {
                    Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Fail);
                    break;
                }
            }
            Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Button);
            stageNumberObj.GetComponent<Text>().text = (TechMgr.Datastore.GameDb.nowStageOrder + 1).ToString();
            GameScene.model.StopCoroutine("StageChangeIE");
            GameScene.model.StartCoroutine("StageChangeIE", false);
            yield return new WaitForSeconds(0.05f);
        }
        // Also entered after a bound break, where it meets the same bound on its first pass and
        // plays the fail sound a second time.
        while (true)
        {
            if (isNext)
            {
                if (GameScene.model.nowStageOrder < maxStage)
                    GameScene.model.nowStageOrder++;
                else
                {
                    Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Fail);
                    break;
                }
            }
            else
            {
                if (GameScene.model.nowStageOrder > 0)
                    GameScene.model.nowStageOrder--;
                else
                {
                    Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Fail);
                    break;
                }
            }
            Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Button);
            stageNumberObj.GetComponent<Text>().text = (TechMgr.Datastore.GameDb.nowStageOrder + 1).ToString();
            GameScene.model.StopCoroutine("StageChangeIE");
            GameScene.model.StartCoroutine("StageChangeIE", false);
            yield return new WaitForSeconds(0.01f);
        }
    }

    public void OnStageBtnUp(bool isNext)
    {
        if (isNext)
            rightImg1.SetActive(false);
        else
            leftImg1.SetActive(false);
        // Works because JumpStage was started by its string name. Release also hides the pressed
        // arrow image.
        StopCoroutine("JumpStage");
    }

    public void OnOptionBtnDown(int order)
    {
        Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Button);
        // Pressed look: every child drops to y -10 and shrinks to 0.9; OnOptionBtnUp restores
        // them.
        foreach (Transform child in optionBtnList[order].transform)
        {
            child.localPosition = new Vector3(child.localPosition.x, -10f, 0f);
            child.localScale = new Vector3(0.9f, 0.9f, 1f);
        }

        // Orders 0, 1, 2, 3 and 5 act on press, order 4 acts on release in OnOptionBtnUp, and any
        // other order does nothing.
        switch (order)
        {
            case 0: OnHomeBtnDown(); break;
            case 1: OnBgmBtnDown(); break;
            case 2: OnSfxBtnDown(); break;
            case 3: OnRateUsBtnDown(); break;
            case 4: break;
            case 5: OnCreditsBtnDown(); break;
        }
    }

    public void OnOptionBtnUp(int order)
    {
        foreach (Transform child in optionBtnList[order].transform)
        {
            child.localPosition = new Vector3(child.localPosition.x, 0f, 0f);
            child.localScale = Vector3.one;
        }

        switch (order)
        {
            case 0: break;
            case 1: break;
            case 2: break;
            case 3: break;
            case 4: OnFbBtnDown(); break;
            case 5: break;
        }
    }

    private void OnHomeBtnDown()
    {
        // The flag is set before the home scene pops up over the game, then the menu closes
        // through the usual OnCancel path.
        GameStatus.isMenuCallHome = true;
        Singleton<GameMgr>.Instance.Scenes.PopupScene<HomeScene>();
        OnCancel();
    }

    private void OnBgmBtnDown()
    {
        // bgmImg0 active means music is on, so the tap sets volume 0, otherwise 0.6. Both images
        // then flip.
        Singleton<GameMgr>.Instance.Audios.SetBGMVolume(bgmImg0.activeSelf ? 0f : 0.6f);
        bgmImg0.SetActive(!bgmImg0.activeSelf);
        bgmImg1.SetActive(!bgmImg1.activeSelf);
    }

    private void OnSfxBtnDown()
    {
        // Same toggle for sound effects, between 0 and 1.
        Singleton<GameMgr>.Instance.Audios.SetSFXVolume(sfxImg0.activeSelf ? 0 : 1);
        sfxImg0.SetActive(!sfxImg0.activeSelf);
        sfxImg1.SetActive(!sfxImg1.activeSelf);
    }

    private void OnRateUsBtnDown()
    {
    }

    private void OnFbBtnDown()
    {
        // Counts taps before opening the external page.
        TechMgr.Datastore.GameDb.fbBtnTapCount++;
        Application.OpenURL("https://www.facebook.com/SampleGamePage/");
    }

    private void OnCreditsBtnDown()
    {
        GameScene.view.creditsPanel.SetActive (true);
        // Turned off while auto-scrolling; OnCreditsPanelDown turns it back on when the panel is
        // touched.
        GameScene.view.creditsPanel.transform.GetChild(0).GetChild(0).GetComponent<Image>().raycastTarget = false;
        // Scrolls the credits from normalized 0.66 down to 0, the bottom, over 20 s.
        LeanTween.value(GameScene.view.creditsPanel, value => { GameScene.view.creditsPanel.GetComponent<ScrollRect>().verticalNormalizedPosition = value; }, 0.66f, 0f, 20f);
    }

    public void OnCreditsBtnClick()
    {
        // Cancels the auto-scroll before hiding so the tween stops driving the panel.
        LeanTween.cancel(GameScene.view.creditsPanel);
        GameScene.view.creditsPanel.SetActive(false);
    }

    public void OnCreditsPanelDown()
    {
        // Touching stops the auto-scroll and hands scrolling back to the user.
        LeanTween.cancel(GameScene.view.creditsPanel);
        GameScene.view.creditsPanel.transform.GetChild(0).GetChild(0).GetComponent<Image>().raycastTarget = true;
    }


}
