/*
 * Shows a rising, fading damage number on a UI Text; InitThis caches the components and hides
 * them, and must run before SpawnMobDamageText.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MobDamageText : MonoBehaviour
{
    private Text myText;
    private Outline myOutLine;
    private RectTransform myRect;

    private float fadeTime = 0.5f;

    public void InitThis()
    {
        if (myText == null)
        {
            myText = this.GetComponent<Text>();
        }

        if (myRect == null)
        {
            myRect = this.GetComponent<RectTransform>();
        }

        if (myOutLine == null)
        {
            myOutLine = this.GetComponent<Outline>();
        }

        myText.enabled = false;
        myOutLine.enabled = false;
    }

    public void SpawnMobDamageText(float damage, Vector2 spawnPos)
    {
        // Zero damage shows nothing.
        if (damage == 0f) return;

        myOutLine.enabled = true;
        myText.enabled = true;

        // Killing running tweens lets the text be reused mid-animation without an older fade
        // hiding the new number.
        myRect.DOKill();
        myText.DOKill();
        // Resets alpha to full, since the last fade left it at zero.
        myText.DOFade(1f, 0f);
        myText.text = string.Format("-{0}",damage);
        myRect.anchoredPosition = spawnPos;
        // Rises 50 units over the same 0.5 second span as the fade.
        myRect.DOAnchorPosY(myRect.anchoredPosition.y + 50f, fadeTime);
        myText.DOFade(0f, fadeTime).SetEase(Ease.InSine).OnComplete(() => {           
            myOutLine.enabled = false;
            myText.enabled = false;
        });
    }
}
