/*
 * Developer-only panel: outside dev mode it destroys itself on Start. Its buttons toggle a console
 * text and a once-per-second polling coroutine, grant coins, and start the game model's
 * stage-change or success coroutines.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class DevCanvas : MonoBehaviour
{
    public Text consoleText;

    /// <summary>
    /// Cached once and reused on every pass of ConsoleUpdate, so the loop allocates no new wait
    /// object each second.
    /// </summary>
    WaitForSeconds waitSecond = new WaitForSeconds(1f);
    private int stageFailCount;
    private int stageTime;
    private int StageTime
    {
        get { return stageTime; }
        set { stageTime = value; }
    }

    private int nowRotateSpeed;
    
    void Start () 
	{
        if (!OGKey.IsDevMode)
            Destroy(gameObject);
	}

    private bool isConsoleActive;

    IEnumerator ConsoleUpdate()
    {
        while (true)
        {
            if (stageFailCount != TechMgr.Datastore.GameDb.stageDataList[TechMgr.Datastore.GameDb.nowStageOrder].failCount)
                stageFailCount = TechMgr.Datastore.GameDb.stageDataList[TechMgr.Datastore.GameDb.nowStageOrder].failCount;

            if (nowRotateSpeed != (int)MainGame.nowRotateSpeed)
                nowRotateSpeed = (int)MainGame.nowRotateSpeed;

            yield return waitSecond;
        }
    }

    public void OnTestBtnDown()
    {
        GameScene.model.StartCoroutine ("StageChangeIE",true);
        GameScene.model.coinHoldCount = 0;
    }
        
    public void OnBtnDown()
    {
        // The flag keeps start and stop paired. Both calls use the string name, which
        // StopCoroutine needs in order to find a coroutine that was started by name.
        isConsoleActive = !isConsoleActive;
        if (isConsoleActive)
            StartCoroutine ("ConsoleUpdate");
        else
            StopCoroutine ("ConsoleUpdate");
        
        consoleText.gameObject.SetActive (!consoleText.gameObject.activeSelf);
        // Runs on both opening and closing, so each press adds 150 coins.
        GameScene.model.coinHoldCount += 150;
    }

    public void OnClearBtnDown()
    {
        GameScene.model.StartCoroutine ("Success");
    }

}
