/*
 * Runs the home screen: it themes the wallpaper, fruit and titles from saved indexes, animates
 * them in, and then hands off to gameplay. Start sets up the visuals and launches StartAnime.
 * StartAnime either runs StartGame at once or enables tapping and loops HandAnimation. While
 * tapping is enabled, OnPointerDrag turns the fruit toward the pointer and stores that angle in
 * rotateValue, and OnPointerUp starts StartGame. StartGame reads rotateValue to pick the spin and
 * rotation direction, plays the transition into the stage, resets the GameStatus flags and closes
 * this scene.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class HomeScene : BaseScene
{
    public GameObject tapPanel;
    public GameObject title1;
    public GameObject title2;
    public GameObject melon;
    public Transform melonChildTransform;
    public GameObject tapHint;
    public GameObject handShadow;
    public GameObject hand;
    
    /// <summary>
    /// Becomes true only on StartAnime's tap branch, so on the auto-start branch the pointer
    /// handlers do nothing.
    /// </summary>
    bool canTap = false;

    /// <summary>
    /// One cached instance that StartAnime yields on, instead of allocating a new one.
    /// </summary>
    WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();
    Vector3 firstPos;
    Vector3 newPos;
    /// <summary>
    /// Used as-is if the player taps without dragging: 50 gives a positive spin target of 1000 +
    /// 50*5 = 1250 degrees in StartGame.
    /// </summary>
    float rotateValue = 50f;
    /// <summary>
    /// Resting heights of the stage label and number, saved by StartGame before it pushes them up
    /// so it can tween them back.
    /// </summary>
    float tmpY;
    float tmpY2;

    private void Start()
    {
        #region - WallPaper -
        // Index 0 means no wallpaper: the sprite is cleared and the plain green colour is used.
        // Any other index shows its sprite with a white tint so it keeps its own colours.
        if (TechMgr.Datastore.GameDb.nowWallOrder > 0)
        {
            tapPanel.GetComponent<Image>().sprite = GameScene.view.wallSetList[TechMgr.Datastore.GameDb.nowWallOrder];
            tapPanel.GetComponent<Image>().color = Color.white;
        }
        else
        {
            tapPanel.GetComponent<Image>().sprite = null;
            tapPanel.GetComponent<Image>().color = Scenes.BgColor.green;
        }

        // If the current fruit has no shadow sprite, entry 0's shadow is used instead, while the
        // main sprite below still comes from the current fruit.
        if (GameScene.view.targetSetList[TechMgr.Datastore.GameDb.nowFruitOrder].shadowSprite != null)
        {
            melon.GetComponent<Image>().sprite = GameScene.view.targetSetList[TechMgr.Datastore.GameDb.nowFruitOrder].shadowSprite;
        }
        else
        {
            melon.GetComponent<Image>().sprite = GameScene.view.targetSetList[0].shadowSprite;
        }
        
        melonChildTransform.GetComponent<Image>().sprite = GameScene.view.targetSetList[TechMgr.Datastore.GameDb.nowFruitOrder].mainSprite;

        // This list is indexed one past nowWallOrder. A light wallpaper gets near-black titles and
        // hint for contrast, and any other wallpaper gets white.
        if (OGTuner.globalParam.wallItemList[TechMgr.Datastore.GameDb.nowWallOrder + 1].isLight)
        {
            title1.GetComponent<Image>().color = new Color(0.1f, 0.1f, 0.1f, 1f);
            title2.GetComponent<Image>().color = new Color(0.1f, 0.1f, 0.1f, 1f);
            tapHint.GetComponent<Text>().color = new Color(0.1f, 0.1f, 0.1f, 1f);
        }
        else
        {
            title1.GetComponent<Image>().color = Color.white;
            title2.GetComponent<Image>().color = Color.white;
            tapHint.GetComponent<Text>().color = Color.white;
        }
        #endregion

        tapHint.SetActive(false);
        handShadow.SetActive(false);
        // The outer fruit image starts fully transparent so StartAnime can fade it in.
        melon.GetComponent<Image>().color = new Color(0.12156862765550613f, 0.12156862765550613f, 0.12156862765550613f, 0f);
        
        StartCoroutine("StartAnime");
    }

    IEnumerator StartAnime()
    {
        // Gameplay rotation and timing stay off while home shows. StartGame turns rotation back
        // on.
        GameStatus.isHomeShowing = true;
        GameStatus.canRotate = false;
        GameStatus.canTiming = false;

        // After the end of the first frame, title1 appears at 0.25 s, title2 0.1 s later and the
        // fruit 0.25 s after that. Each title scales to 1.2 and then settles back to 1 for a pop
        // effect.
        yield return waitForEndOfFrame;
        yield return new WaitForSeconds(0.25f);
        LeanTween.alpha(title1.GetComponent<RectTransform>(), 1, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.scale(title1, new Vector3(1.2f, 1.2f, 1f), 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
        {
            LeanTween.scale(title1, Vector3.one, 0.2f).setEase(LeanTweenType.easeInOutSine).setEase(LeanTweenType.easeInOutSine);
        });
            
        yield return new WaitForSeconds(0.1f);
        LeanTween.alpha(title2.GetComponent<RectTransform>(), 1, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.scale(title2, new Vector3(1.2f, 1.2f, 1f), 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
        {
            LeanTween.scale(title2, Vector3.one, 0.2f).setEase(LeanTweenType.easeInOutSine).setEase(LeanTweenType.easeInOutSine);
        });
            
        yield return new WaitForSeconds(0.25f);
        // The shadow fades only to partial opacity while the fruit grows to 1.6. When the inner
        // fruit's fade completes, it settles at 1.3.
        LeanTween.alpha(melon.GetComponent<RectTransform>(), 0.247058826684952f, 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.scale(melon, new Vector3(1.6f, 1.6f, 1f), 0.5f).setEase(LeanTweenType.easeOutSine);
        LeanTween.alpha(melon.transform.GetChild(0).GetComponent<RectTransform>(), 1, 0.5f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
        {
            LeanTween.scale(melon, new Vector3(1.3f, 1.3f, 1f), 0.2f).setEase(LeanTweenType.easeInOutSine).setEase(LeanTweenType.easeInOutSine);
        });

        // Ping-pongs the hint's text alpha for as long as the tween runs, whether or not the hint
        // is visible yet.
        LeanTween.textAlpha(tapHint.GetComponent<RectTransform>(), 0.5f, 0.5f).setEase(LeanTweenType.easeInOutSine).setLoopPingPong();

        yield return new WaitForSeconds(0.7f);

        // After more than three app opens, home skips the tap prompt, unless it was reached from
        // the menu.
        if (TechMgr.Datastore.GameDb.appOpenCount > 3 && !GameStatus.isMenuCallHome)
        {
            StartCoroutine("StartGame");
        }
        else
        {
            // Clears the menu flag so a later home visit can auto-start again.
            GameStatus.isMenuCallHome = false;
            canTap = true;
            tapHint.SetActive(true);
            // Started by name because StopCoroutine("HandAnimation") in StartGame can only stop
            // coroutines started with a string.
            StartCoroutine("HandAnimation");
        }
        
        
    }

    /// <summary>
    /// Loops until StartGame stops it. The start positions are captured once, so every 1.5 s cycle
    /// restarts from the same spots.
    /// </summary>
    IEnumerator HandAnimation()
    {
        handShadow.SetActive(true);
        
        Vector3 handShadowV3 = handShadow.transform.position;
        Vector3 handV3 = hand.transform.position;

        while (true)
        {
            handShadow.transform.position = handShadowV3;
            // The hand starts up and to the left of its rest point and drops onto it in 0.5 s,
            // like a tap.
            hand.transform.position =
                new Vector3(handV3.x - 0.4f, handV3.y + 0.6f, 0f);
            LeanTween.move(hand, handV3, 0.5f).setEase(LeanTweenType.easeInSine);

            yield return new WaitForSeconds(0.5f);
            // Different easings on x and y make the shadow slide 5 units left and down along a
            // curved path.
            LeanTween.moveX(handShadow, handShadowV3.x - 5f, 0.5f).setEase(LeanTweenType.easeInQuad);
            LeanTween.moveY(handShadow, handShadowV3.y - 5f, 0.5f).setEase(LeanTweenType.easeOutQuad);
            yield return new WaitForSeconds(1f);
        }
    }
    
    public void OnPointDown()
    {
        // Makes the outer fruit image fully transparent again.
        melon.GetComponent<Image>().color = new Color(0.12156862765550613f, 0.12156862765550613f, 0.12156862765550613f, 0f);
    }
    
    public void OnPointerUp()
    {
        // Starts the game on release only once StartAnime has enabled tapping.
        if (canTap)
        {
            StartCoroutine("StartGame");
        }
    }

    public void OnPointerDrag()
    {
        if (canTap)
        {
            newPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Rad2Deg converts radians to degrees. The angle is taken around the world origin, so
            // the fruit faces the pointer only while the fruit sits at the origin.
            rotateValue = Mathf.Atan2(newPos.y, newPos.x) * Mathf.Rad2Deg;
            melonChildTransform.rotation = Quaternion.Euler(0f, 0f, rotateValue);
        }
    }
    
    IEnumerator StartGame()
    {
        // Hides the tutorial elements and stops the hand loop before the transition begins.
        tapHint.SetActive(false);
        handShadow.SetActive(false);
        melon.GetComponent<Image>().color = new Color(0.12156862765550613f, 0.12156862765550613f, 0.12156862765550613f, 0f);
        StopCoroutine("HandAnimation");

        // Input stays locked until the transition finishes near the end of this coroutine.
        Scenes.ScreenLock(true);
        // The sign of rotateValue picks the spin direction, and the angle adds five turns' worth
        // of weight. For example, -30 gives -1000 - 150 = -1150 degrees over 1.6 s.
        LeanTween.rotateZ(melonChildTransform.gameObject, (rotateValue > 0 ? 1000 : -1000) + rotateValue * 5, 1.6f).setEase(LeanTweenType.easeOutSine);
        
        // If the game's rotation sign disagrees with the drag angle's sign, the speed is negated
        // and the three clock fills are mirrored to match. An angle of exactly 0 changes nothing.
        if ((MainGame.nowRotateSpeed < 0 && rotateValue > 0) || (MainGame.nowRotateSpeed > 0 && rotateValue < 0))
        {
            MainGame.nowRotateSpeed *= -1;
            GameScene.view.clockGroup.rotateImg.fillClockwise = !GameScene.view.clockGroup.rotateImg.fillClockwise;
            GameScene.view.clockGroup.speedImg.fillClockwise = !GameScene.view.clockGroup.speedImg.fillClockwise;
            GameScene.view.clockGroup.speedImg2.fillClockwise = !GameScene.view.clockGroup.speedImg2.fillClockwise;
        }
        
        yield return new WaitForSeconds(0.4f);
        // Gameplay rotation turns back on 0.4 s into the transition.
        GameStatus.canRotate = true;
        
        // The home fruit shrinks and moves onto the stage target, at the stage's target size, so
        // it visually becomes the target.
        LeanTween.scale(melon, new Vector3(OGTuner.stageParam[TechMgr.Datastore.GameDb.nowStageOrder].targetSize, OGTuner.stageParam[TechMgr.Datastore.GameDb.nowStageOrder].targetSize, 1f), 0.4f);
        LeanTween.move(melon, GameScene.view.targetGroup.target.transform.position, 0.4f);

        // The titles dip slightly, then fly 800 units up off screen.
        LeanTween.moveLocalY(title1, title1.transform.localPosition.y - 20f, 0.2f).setEase(LeanTweenType.easeOutSine);
        LeanTween.moveLocalY(title2, title2.transform.localPosition.y - 30f, 0.2f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
        {
            LeanTween.moveLocalY(title1, title1.transform.localPosition.y + 800f, 0.35f).setEase(LeanTweenType.easeInSine);
            LeanTween.moveLocalY(title2, title1.transform.localPosition.y + 800f, 0.4f).setEase(LeanTweenType.easeInSine);
        });

        // Each new knife and shadow is pushed five times farther from its parent. The later loop
        // divides by 5 to bring them back, so these two loops must stay paired.
        for (int c = 0; c < GameScene.model.newKnife.Count; c++)
        {
            GameScene.model.newKnife[c].transform.localPosition = new Vector3(GameScene.model.newKnife[c].transform.localPosition.x * 5, GameScene.model.newKnife[c].transform.localPosition.y * 5, 1);
            GameScene.model.newShadow[c].transform.localPosition = new Vector3(GameScene.model.newShadow[c].transform.localPosition.x * 5, GameScene.model.newShadow[c].transform.localPosition.y * 5, 1);
        }

        // The hand shadow is lined up with the player knife's height before the player group
        // moves.
        GameScene.view.playerGroup_HandShadow.transform.position = new Vector3(GameScene.view.playerGroup_HandShadow.transform.position.x, GameScene.view.playerKnife.transform.position.y, GameScene.view.playerKnife.transform.position.z);
        // Places the player group below view by Screen.height/200 world units, for example -9.6 at
        // 1920 px. It slides back to y 0 further down.
        GameScene.view.playerGroup.transform.position = new Vector3(0f, -Screen.height/200f, 0f);

        yield return new WaitForSeconds(0.4f);
        LeanTween.delayedCall(0.1f, () =>
        {
            Scenes.ScreenFlash(0.5f, false, true);
        });
        // The home background fades out as the screen flashes.
        LeanTween.alpha(tapPanel.GetComponent<RectTransform>(), 0, 0.5f);

        tmpY = GameScene.view.stageTextObj.transform.localPosition.y;
        tmpY2 = GameScene.view.stageNumber.transform.localPosition.y;
        // The stage label and number start 500 units above their resting heights and slide down to
        // them 0.5 s later.
        GameScene.view.stageTextObj.transform.localPosition = new Vector3(0f, tmpY + 500f, 0f);
        GameScene.view.stageNumber.transform.localPosition = new Vector3(0f, tmpY2 + 500f, 0);

        LeanTween.alpha(melon.GetComponent<RectTransform>(), 0, 0.5f);
        LeanTween.alpha(melon.transform.GetChild(0).GetComponent<RectTransform>(), 0, 0.5f);

        yield return new WaitForSeconds(0.5f);
        LeanTween.moveLocalY(GameScene.view.stageTextObj, tmpY, 0.4f).setEase(LeanTweenType.easeOutSine);
        LeanTween.moveLocalY(GameScene.view.stageNumber, tmpY2, 0.4f).setEase(LeanTweenType.easeOutSine);

        // ShakeOnce moves the target image group, so its position is saved here and restored after
        // the knives land.
        Vector3 targetTmpV3 = GameScene.view.targetGroup.imgGroup.transform.position;
        for (int i = 0; i < GameScene.model.newKnife.Count; i++)
        {
            // Knives fly in 0.075 s apart. As each shadow lands, a poke sound plays and the target
            // shakes.
            yield return new WaitForSeconds(0.075f);
            LeanTween.moveLocal(GameScene.model.newKnife[i].gameObject, new Vector3(GameScene.model.newKnife[i].transform.localPosition.x / 5, GameScene.model.newKnife[i].transform.localPosition.y / 5, 0), 0.25f).setEase(LeanTweenType.easeInSine);
            LeanTween.moveLocal(GameScene.model.newShadow[i].gameObject, new Vector3(GameScene.model.newShadow[i].transform.localPosition.x / 5, GameScene.model.newShadow[i].transform.localPosition.y / 5, 0), 0.25f).setEase(LeanTweenType.easeInSine).setOnComplete(() =>
            {                
                Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Poke);
                GameScene.model.ShakeOnce(GameScene.view.targetGroup.imgGroup, 2, 0.02f);
            });
        }
        
        GameScene.view.playerGroup_HandShadow.SetActive(true);

        Vector3 handTmpV3 = GameScene.view.playerGroup_HandShadow.transform.position;
        // The player group rises first, then the hand shadow drops to its saved height.
        LeanTween.moveY(GameScene.view.playerGroup, 0, 0.4f).setEase(LeanTweenType.easeOutSine).setOnComplete(() =>
        {
            LeanTween.moveY(GameScene.view.playerGroup_HandShadow, handTmpV3.y, 0.6f).setEase(LeanTweenType.easeInSine);
        });
        
        
        
        
        yield return new WaitForSeconds(0.5f);
        GameScene.view.targetGroup.imgGroup.transform.position = targetTmpV3;

        yield return new WaitForSeconds(0.6f);
        // Cleanup: hide the hand shadow, unlock input, clear the home and pause flags, and restore
        // the shadow's position for later use before closing this scene.
        GameScene.view.playerGroup_HandShadow.SetActive(false);
        
        Scenes.ScreenLock(false);
        GameStatus.isHomeShowing = false;
        GameStatus.isPause = false;
        GameScene.view.playerGroup_HandShadow.transform.position = handTmpV3;
        
        Scenes.instance.CloseScene<HomeScene>();
    }
}
