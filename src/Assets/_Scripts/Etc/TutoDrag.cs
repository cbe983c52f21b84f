/*
 * Loops a UI element from start to end forever, 1.2 seconds per pass. Init kills any running tween
 * first, so it can be called again.
 */
using UnityEngine;
using DG.Tweening;

public class TutoDrag : MonoBehaviour
{
    private RectTransform myRect;
    private float moveTime = 1.2f;

    public void Init(Vector2 start, Vector2 end)
    {
        if (myRect == null)
        {
            myRect = GetComponent<RectTransform>();
        }

        myRect.DOKill();
        myRect.anchoredPosition = start;
        myRect.DOAnchorPos(end, moveTime).SetEase(Ease.OutSine).SetLoops(-1, LoopType.Restart);
    }
}
