/*
 * Plays a floating coin icon at a UI position: InitThis caches components and hides it, then each
 * SpawnMobCoinImage kills running tweens, lifts the icon 50 units while fading it over 0.5
 * seconds, and disables the image at the end.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MobCoinimage : MonoBehaviour
{
    private Image myImage;
    private RectTransform myRect;
    private float fadeTime = 0.5f;

    public void InitThis()
    {
        if (myImage == null)
        {
            myImage = GetComponent<Image>();
        }
        if (myRect == null)
        {
            myRect = GetComponent<RectTransform>();
        }
        myImage.enabled = false;
    }

    public void SpawnMobCoinImage(Vector2 spawnPos)
    {
        myImage.enabled = true;
        myRect.DOKill();
        myImage.DOKill();
        myRect.anchoredPosition = spawnPos;
        myImage.DOFade(1, 0);
        myRect.DOAnchorPosY(myRect.anchoredPosition.y + 50, fadeTime);
        myImage.DOFade(0, fadeTime).SetEase(Ease.InSine).OnComplete(() =>
        {
            myImage.enabled = false;
        });
    }
}
