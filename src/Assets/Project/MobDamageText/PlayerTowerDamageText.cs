using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PlayerTowerDamageText : MonoBehaviour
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

    public void SpawnDamageText(Vector2 spawnPos)
    {
        myImage.enabled = true;

        myRect.DOKill();
        myImage.DOKill();
        myImage.DOFade(1f, 0f);
        myRect.anchoredPosition = spawnPos;
        myRect.DOAnchorPosY(myRect.anchoredPosition.y + 50f, fadeTime);
        myImage.DOFade(0f, fadeTime).SetEase(Ease.InSine).OnComplete(() =>
        {
            myImage.enabled = false;
        });
    }
}
