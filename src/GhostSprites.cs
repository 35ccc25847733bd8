using UnityEngine;

/// <summary>
/// Trail of a thrown knife: each frame leaves a copy of its sprite under effectTmp that fades
/// out and is destroyed. Target removes this component when the knife sticks.
/// </summary>
public class GhostSprites : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        GameObject ghost = new GameObject("Ghost");
        ghost.transform.position = transform.position;
        ghost.transform.rotation = transform.rotation;
        ghost.transform.localScale = transform.lossyScale;
        ghost.transform.SetParent(GameScene.view.effectTmp.transform);
        SpriteRenderer ghostRenderer = ghost.AddComponent<SpriteRenderer>();
        ghostRenderer.sprite = spriteRenderer.sprite;
        ghostRenderer.sortingOrder = spriteRenderer.sortingOrder - 1;
        ghostRenderer.color = new Color(1f, 1f, 1f, 0.5f);
        LeanTween.alpha(ghost, 0f, 0.15f).setOnComplete(() => Destroy(ghost));
    }
}
