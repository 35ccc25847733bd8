using System.Collections;
using UnityEngine;

/// <summary>
/// Turns the fruit, throws the player's knives and runs the stage clocks. Its coroutines are
/// started and stopped by name, here and by GameModel and GameController.
/// </summary>
public class MainGame : MonoBehaviour
{
    /// <summary>
    /// Degrees a second; a negative value turns clockwise.
    /// </summary>
    public static float nowRotateSpeed;
    private const float shotSpeed = 40f;
    private int timeLeft;
    private bool isFast;
    private GameView view { get { return GameScene.view; } }
    private GameView.ClockGroup clockGroup { get { return GameScene.view.clockGroup; } }
    private StageParameters stage { get { return OGTuner.stageParam[TechMgr.Datastore.GameDb.nowStageOrder]; } }

    /// <summary>
    /// Called at the end of each stage build. The clocks start the way VideoRewarded_Revive
    /// restarts them: the speed clocks only show when the stage has no reverse clock.
    /// </summary>
    public void Init()
    {
        StopCoroutine("Timer");
        StopCoroutine("RotateReverse");
        StopCoroutine("RotateSpeedSwitch");
        nowRotateSpeed = stage.startInCW ? -stage.rotateSpeedMin : stage.rotateSpeedMin;
        isFast = false;
        timeLeft = stage.timer;
        GameStatus.canRotate = true;
        GameStatus.isTimeUp = false;
        view.leftCountText.text = GameStatus.nowKnifeLeft.ToString();
        if (stage.reverseTime != 0)
        {
            clockGroup.rotateObj.SetActive(true);
            clockGroup.rotateImg.fillClockwise = !stage.startInCW;
            StartCoroutine("RotateReverse");
        }
        if (stage.speedSwitchTime != 0)
        {
            if (stage.reverseTime == 0)
            {
                clockGroup.speedObj.SetActive(true);
                clockGroup.speedObj2.SetActive(true);
                clockGroup.speedImg.fillClockwise = !stage.startInCW;
                clockGroup.speedImg2.fillClockwise = !stage.startInCW;
            }
            StartCoroutine("RotateSpeedSwitch");
        }
        view.timerText.gameObject.SetActive(stage.timer != 0);
        if (stage.timer != 0)
        {
            view.timerText.text = "Time : " + timeLeft;
            StartCoroutine("Timer");
        }
    }

    void Update()
    {
        if (GameStatus.canRotate && !GameStatus.isPause)
        {
            view.targetGroup.target.transform.Rotate(0, 0, nowRotateSpeed * Time.deltaTime);
            view.targetGroup.shadowImgGroup.transform.rotation = view.targetGroup.target.transform.rotation;
        }
    }

    /// <summary>
    /// The thrown knife is a copy of the player's knife flying straight up under tempGroup (a fail's
    /// ClearTmp removes one still flying); Target sticks it, Knife judges what it touches. The next
    /// knife comes to hand after nowShotTime; after the last one canShot is free at once, so a
    /// revive's knife can be thrown.
    /// </summary>
    private IEnumerator Shot()
    {
        GameObject knife = Instantiate(view.playerKnife, view.playerKnife.transform.parent);
        knife.transform.SetParent(view.tempGroup);
        knife.AddComponent<GhostSprites>();
        knife.GetComponent<Rigidbody2D>().velocity = new Vector2(0f, shotSpeed);
        GameStatus.nowKnifeLeft--;
        view.leftCountText.text = GameStatus.nowKnifeLeft.ToString();
        view.playerKnife.SetActive(false);
        view.playerKnifeStaticShadow.SetActive(false);
        if (GameStatus.nowKnifeLeft > 0)
        {
            yield return new WaitForSeconds(GameStatus.nowShotTime);
            view.playerKnife.SetActive(true);
            view.playerKnifeStaticShadow.SetActive(true);
        }
        GameStatus.canShot = true;
    }

    /// <summary>
    /// Counts whole seconds while the stage runs; timeLeft is kept, so a revive goes on from it.
    /// </summary>
    private IEnumerator Timer()
    {
        while (timeLeft > 0)
        {
            yield return WaitFor.s1;
            if (GameStatus.canTiming && GameStatus.canRotate && !GameStatus.isPause)
            {
                timeLeft--;
                view.timerText.text = "Time : " + timeLeft;
            }
        }
        GameStatus.isTimeUp = true;
        GameScene.model.StartCoroutine("Fail");
    }

    private IEnumerator RotateReverse()
    {
        float time = 0f;
        while (true)
        {
            yield return null;
            if (GameStatus.canRotate && !GameStatus.isPause)
                time += Time.deltaTime;
            if (time >= stage.reverseTime)
            {
                time = 0f;
                nowRotateSpeed *= -1f;
                clockGroup.rotateImg.fillClockwise = !clockGroup.rotateImg.fillClockwise;
            }
            clockGroup.rotateImg.fillAmount = time / stage.reverseTime;
            clockGroup.leftTextObj.SetActive(nowRotateSpeed > 0);
            clockGroup.rightTextObj.SetActive(nowRotateSpeed < 0);
        }
    }

    /// <summary>
    /// The first clock fills through the slow turn, the second through the fast one.
    /// </summary>
    private IEnumerator RotateSpeedSwitch()
    {
        float time = 0f;
        while (true)
        {
            yield return null;
            if (GameStatus.canRotate && !GameStatus.isPause)
                time += Time.deltaTime;
            if (time >= stage.speedSwitchTime)
            {
                time = 0f;
                isFast = !isFast;
                nowRotateSpeed = (nowRotateSpeed < 0 ? -1f : 1f) * (isFast ? stage.rotateSpeedMax : stage.rotateSpeedMin);
            }
            clockGroup.speedImg.fillAmount = isFast ? 1f : time / stage.speedSwitchTime;
            clockGroup.speedImg2.fillAmount = isFast ? time / stage.speedSwitchTime : 0f;
            clockGroup.fastTextObj.SetActive(isFast && clockGroup.speedObj.activeSelf);
        }
    }
}
