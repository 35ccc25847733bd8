/*
 * Handles a thrown knife hitting the target. Unless the round has failed, the knife is stuck into
 * the target, counted, and given sound, a bounce and a short hit effect. The stage's success
 * coroutine starts when the count reaches the stage's knife total.
 */
using UnityEngine;
using System.Collections;

public class Target : MonoBehaviour
{
    private Vector3 knifeEffectLocalEulerAngles = new Vector3(0, 0, 180);

    void OnCollisionEnter2D(Collision2D knife)
    {
        // Any 2D collision marks the shot as judgeable before the poke is handled.
        GameStatus.canJudge = true;
        OnKnifePoke(knife.gameObject);
    }

    private static System.Action kf;
    private void OnKnifePoke(GameObject knife)
    {
        if (!GameStatus.isFail) // IF IS SUCCESS, PASS THIS CLAUSE
        {
            // On stages with shotReverse 2, every stuck knife flips the rotation direction.
            if (OGTuner.stageParam[TechMgr.Datastore.GameDb.nowStageOrder].shotReverse == 2)
                MainGame.nowRotateSpeed *= -1f;

            knife.layer = 10;
            knife.transform.Find("CloseColider").gameObject.layer = 8;

            Destroy(knife.GetComponent<GhostSprites>());

            Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Poke_First);
            LeanTween.delayedCall(Singleton<GameMgr>.Instance.Audios.Poke_First_Delay,()=> { Singleton<GameMgr>.Instance.Audios.PlaySfx(Singleton<GameMgr>.Instance.Audios.Poke); });



            GameStatus.nowKnifePoked++;
            knife.GetComponent<Knife>().knifePokeOrder = GameStatus.nowKnifePoked;

            // Parenting to the target's first child makes the knife follow it. Zero velocity and a
            // trigger collider stop the knife moving on or pushing the target.
            knife.transform.SetParent(this.transform.GetChild(0));
            knife.gameObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            knife.gameObject.GetComponent<PolygonCollider2D>().isTrigger = true;

            knife.gameObject.name = "Player Static";
            knife.gameObject.tag = "Player";

            // Ping-pongs once: the group rises 20 units over 0.05 s and returns.
            LeanTween.moveLocalY(GameScene.view.targetGroup.self, GameScene.view.targetGroup.self.transform.localPosition.y + 20f, 0.05f).
                setEase(LeanTweenType.easeOutSine).setLoopPingPong(1);

            GameScene.model.SetKnifeShadow(knife);

            // An equality test, so the Success coroutine starts only on the poke whose count
            // equals knifeLeft.
            if (GameStatus.nowKnifePoked == OGTuner.stageParam[TechMgr.Datastore.GameDb.nowStageOrder].knifeLeft)
            {
                GameScene.model.StartCoroutine("Success");
            }

            StartCoroutine(PlayEffect(knife.gameObject.GetComponent<Knife>()));
        }
    }

    private IEnumerator PlayEffect(Knife knife)
    {
        LeanTween.scaleY(knife.effect[0], 1, .1f).setEase(LeanTweenType.easeInSine);
        LeanTween.scaleY(knife.effect[1], 1, .1f).setEase(LeanTweenType.easeInSine);

        yield return WaitFor.s0_1;

        // The knife may be destroyed during the wait, and Unity's null check skips the rest then.
        if (knife != null)
        {
            knife.effect[2].transform.localEulerAngles = knifeEffectLocalEulerAngles;
            knife.effect[3].transform.localEulerAngles = knifeEffectLocalEulerAngles;

            LeanTween.scaleY(knife.effect[0], 0, .1f).setEase(LeanTweenType.easeOutSine);
            LeanTween.scaleY(knife.effect[1], 0, .1f).setEase(LeanTweenType.easeInSine).setOnComplete(() => knife.effectGroup.SetActive(false));        
        }
    }
}
