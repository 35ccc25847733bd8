using UnityEngine;

/// <summary>
/// On every knife. A stuck knife is on layer 10 with a trigger collider and its CloseColider on
/// layer 8, so whatever a thrown knife meets arrives here as a trigger.
/// </summary>
public class Knife : MonoBehaviour
{
    public int knifePokeOrder;
    public GameObject[] effect = new GameObject[4];
    public GameObject effectGroup;

    /// <summary>
    /// Both knives of a touch hear it; the thrown one judges: the one still flying, or, when it
    /// stuck in the same step (the revive case), the one poked later.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        if (!GameStatus.canJudge || GameStatus.isFail)
            return;
        GameObject obj = other.gameObject;
        if (obj.layer == 8)
        {
            GameScene.model.StartCoroutine("ShowRiskyText");
        }
        else if (obj.tag == "Coin")
        {
            other.enabled = false;
            obj.transform.SetParent(GameScene.view.coinTempGroup);
            LeanTween.move(obj, GameScene.view.coinImgTrans.position, 0.5f).setEase(LeanTweenType.easeOutExpo);
            LeanTween.alpha(obj, 0f, 0.5f).setEase(LeanTweenType.easeInSine).setOnComplete(() => obj.SetActive(false));
            // GetCoin books the coin on the stage being played.
            GameScene.model.getCoinWaitCount++;
            if (!GameScene.model.isGettingCoin)
                GameScene.model.StartCoroutine("GetCoin");
        }
        else if (obj.tag == "Player" && obj.layer == 10 && (gameObject.layer != 10 || obj.GetComponent<Knife>().knifePokeOrder < knifePokeOrder))
        {
            if (gameObject.layer != 10)
            {
                // The knife stays where it hit, on the target, until the stage is rebuilt.
                GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                Destroy(GetComponent<GhostSprites>());
                transform.SetParent(GameScene.view.targetGroup.rotateTransform);
            }
            GameScene.model.touchPlayer[0] = obj;
            GameScene.model.touchPlayer[1] = gameObject;
            GameScene.model.StartCoroutine("Fail");
        }
    }
}
