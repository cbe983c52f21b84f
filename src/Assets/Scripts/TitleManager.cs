/*
 * Runs the title screen: unless the no-ads flag is set it shows ads, then it shows the version,
 * tells the loading panel the scene has joined, and plays staggered DOTween intro animations
 * before showing one random speech bubble. The public methods are button handlers; each plays the
 * click sound through SoundManager first, then opens a link, starts a purchase or restore, or asks
 * the loading panel to switch to the Game scene.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TitleManager : MonoBehaviour
{
    public UIStats MonsterImage;
    public UIStats MonsterLeg;

    public RectTransform NoADSButton;
    public RectTransform RestoreButton;
    public RectTransform StartButton;
    public RectTransform TitleImage;
    public LoadingPanel loadingPanel;
    public Text VersionText;

    public RectTransform YoutubeButton;
    public RectTransform FacebookButton;
    public RectTransform MoreGamesButton;

    public RectTransform[] SpeechBubbles;

    void Start()
    {
        if (!DataManager.Instance.NOADS)
            Percent.CrossPromotion.showAds();

        VersionText.text = string.Format("Realease {0}v", Application.version);
        loadingPanel.OnSceneJoined();

        // Zero-duration tweens put both monster parts at their start positions, so the 3-second
        // move toward the target positions always begins from the same place.
        MonsterImage.rectPos.DOAnchorPos(MonsterImage.BeforePos, 0.0f, false);
        MonsterLeg.rectPos.DOAnchorPos(MonsterLeg.BeforePos, 0.0f, false);

        MonsterImage.rectPos.DOAnchorPos(MonsterImage.AfterPos, 3.0f, false).SetEase(Ease.OutSine).OnComplete(() =>
        {
            // Once it arrives, the image bobs forever as a yoyo loop: 4 seconds down by 45 units,
            // then 4 seconds back up.
            MonsterImage.rectPos.DOAnchorPosY(MonsterImage.AfterPos.y - 45f, 4.0f, false).SetEase(Ease.OutSine).SetLoops(-1, LoopType.Yoyo);
        });

        MonsterLeg.rectPos.DOAnchorPos(MonsterLeg.AfterPos, 3.0f, false).SetEase(Ease.OutSine).OnComplete(() =>
        {
            MonsterLeg.rectPos.DOAnchorPosY(MonsterLeg.AfterPos.y - 45f, 4.0f, false).SetEase(Ease.OutSine).SetLoops(-1, LoopType.Yoyo);
        });

        NoADSButton.gameObject.SetActive(!DataManager.Instance.NOADS);

        // Both buttons start at y 200. The delays of 0.7 and 0.9 seconds then drop them in one
        // after the other, with an overshoot.
        NoADSButton.DOAnchorPosY(200.0f, 0.0f, false);
        RestoreButton.DOAnchorPosY(200.0f, 0.0f, false);

        NoADSButton.DOAnchorPosY(-50.0f, 0.7f, false).SetDelay(0.7f).SetEase(Ease.OutBack);
        RestoreButton.DOAnchorPosY(-65, 0.7f, false).SetDelay(0.9f).SetEase(Ease.OutBack);

        TitleImage.DOAnchorPosX(-1500.0f, 0.0f, false);
        TitleImage.DOAnchorPosX(-0.0f, 1.5f, false).SetDelay(0.2f).SetEase(Ease.OutBack);

        // The start button begins at 30 percent width at y -300. After half a second it rises to
        // 125, and only then widens to full width.
        StartButton.DOScaleX(0.3f, 0.0f);
        StartButton.DOAnchorPosY(-300.0f, 0.0f, false);
        StartButton.DOAnchorPosY(125.0f, 0.5f, false).SetDelay(0.5f).SetEase(Ease.Linear).OnComplete(() =>
        {
            StartButton.DOScaleX(1.0f, 1.0f).SetEase(Ease.OutBack);
        });

        MoreGamesButton.anchoredPosition = new Vector2(-150f, -350f);
        FacebookButton.anchoredPosition = new Vector2(-150f, -500f);
        YoutubeButton.anchoredPosition = new Vector2(-150f, -650f);

        // The delays step by 0.2 seconds, so the three links slide in one by one from x -150 to
        // 50.
        MoreGamesButton.DOAnchorPosX(50.0f, 1.0f, false).SetDelay(0.8f).SetEase(Ease.OutBack);
        FacebookButton.DOAnchorPosX(50.0f, 1.0f, false).SetDelay(1.0f).SetEase(Ease.OutBack);
        YoutubeButton.DOAnchorPosX(50.0f, 1.0f, false).SetDelay(1.2f).SetEase(Ease.OutBack);

        // Random.Range with int bounds excludes the upper bound. With three bubbles and a roll of
        // 1, only the second bubble is shown and the rest are hidden. An empty array shows none.
        int RandomNumber = Random.Range(0, SpeechBubbles.Length);
        for (int i = 0; i < SpeechBubbles.Length; ++i)
        {
            if (i == RandomNumber)
                SpeechBubbles[RandomNumber].gameObject.SetActive(true);
            else
                SpeechBubbles[i].gameObject.SetActive(false);
        }
             
    }

    public void SetRestore()
    {
        SoundManager.Instance.OnButtonClicked();
        DataManager.Instance.RestorePurchase();
    }

    public void StartGame()
    {
        SoundManager.Instance.OnButtonClicked();
        loadingPanel.SetChangeScene("Game");
    }

    public void OpenFB()
    {
        SoundManager.Instance.OnButtonClicked();
        Application.OpenURL("https://www.facebook.com/taltatix/");
    }

    public void OpenYoutube()
    {
        SoundManager.Instance.OnButtonClicked();
        Application.OpenURL("https://www.youtube.com/taltatix");
    }

    public void OpenReview()
    {
        SoundManager.Instance.OnButtonClicked();
        // The platform flag picks which store developer page opens.
        Application.OpenURL(GameManager.isAndroid ? "https://play.google.com/store/apps/dev?id=YOUR_DEVELOPER_ID" : "https://itunes.apple.com/developer/idYOUR_DEVELOPER_ID");
    }

    public void PurchaseNOADS()
    {
        SoundManager.Instance.OnButtonClicked();
        DataManager.Instance.PurchaseInapplItems(0);
    }
}
