/*
 * Opens a panel by activating it and, optionally, growing it from 0.8 to full scale over 0.3
 * seconds with an overshoot. Closing only deactivates it.
 */
using UnityEngine;
using DG.Tweening;

public class UIPanels : MonoBehaviour
{
    private float openTime = 0.3f;
    private float openScale = 0.8f;

    public void DoActive(bool doAnimation = true)
    {
        transform.DOKill();
        gameObject.SetActive(true);

        if (doAnimation)
        {
            transform.localScale = Vector3.one * openScale;
            transform.DOScale(Vector3.one, openTime).SetEase(Ease.OutBack);
        }
        else
        {
            transform.localScale = Vector3.one;
        }
    }

    public void DoDeactive()
    {
        gameObject.SetActive(false);
    }
}
