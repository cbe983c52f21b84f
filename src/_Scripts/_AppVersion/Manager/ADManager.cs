/*
 * Lives across scenes as a static instance and drives banner, rewarded and interstitial ads.
 * Banner calls do nothing under NOADS. A rewarded ad shows the loading panel until its callback,
 * which pays getedCoin only on a finished view. Interstitials come every third finished stage.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class ADManager : MonoBehaviour
{
    public static ADManager Instance;

    //*결과 화면에서 광고 보상으로 받을 코인
    public int getedCoin;

    //*몇 스테이지마다 전면 광고
    private int interstitialStageCount = 3;

    private int finishedStageCount = 0;

    private string bannerPlacementId = "banner";
    private string interstitialPlacementId = "video";
    private string rewardedPlacementId = "rewardedVideo";

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        Instance = this;
    }

    public void SpawnBanner()
    {
        SetShow();
    }

    public void SetShow()
    {
        if (DataManager.Instance.NOADS)
            return;

        Advertisement.Banner.Show(bannerPlacementId);
    }

    public void SetHide()
    {
        if (DataManager.Instance.NOADS)
            return;

        Advertisement.Banner.Hide();
    }

    public void ShowRewardAD()
    {
        UIManager.Instance.loadingPanel.SetADSLoading(true);

        ShowOptions options = new ShowOptions();
        options.resultCallback = OnRewardADFinished;
        Advertisement.Show(rewardedPlacementId, options);
    }

    void OnRewardADFinished(ShowResult result)
    {
        // The loading state is cleared on every result, but coins are paid only on Finished.
        UIManager.Instance.loadingPanel.SetADSLoading(false);

        if (result == ShowResult.Finished)
        {
            DataManager.GOLD += getedCoin;
            DataManager.Instance.SaveMoney();
            UIManager.Instance.RewardCallBack();
        }
    }

    public void CheckAndShowInterstitialAd()
    {
        // The count rises before the NOADS check, so stages still count while ads are off. With
        // the default of 3, ads show after stages 3, 6, 9 and so on.
        finishedStageCount++;

        if (DataManager.Instance.NOADS)
            return;

        if (finishedStageCount % interstitialStageCount == 0)
        {
            Advertisement.Show(interstitialPlacementId, new ShowOptions());
        }
    }
}
