/*
 * Drives a full-screen loading overlay built from DOTween fades, a LOADING text typed out over
 * time and one randomly chosen mob sprite. Each public entry point runs Init to reset text,
 * background and callback state, activates the panel through UIPanels, then starts one sequence:
 * stage loading with a finish callback, a join fade-out, an async scene change gated on the text
 * animation, or open-ended waits for ads, purchase and restore. TurnOnRandomMobs records its pick
 * in static savedIndex, which TurnOffRandomMobs later fades out.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using DG.Tweening;
using UnityEngine.Events;

public class LoadingPanel:MonoBehaviour {

    private Color DisableColor = new Color(0, 0, 0, 0);
    public Image WarningImage;
    private UIPanels myUIPanels;
    private Image BackGroundImage;
    private Text myText;

    //이전 인덱스 저장
    public static int savedIndex;
    //로딩 씬에서 출몰할 적들
    public LoadingSimuMob[] SimulateMobs;
    //로딩 끝나면 실행시켜줄 함수를 받아와서 저장해주는 델리게이트
    private UnityAction receiveAction;

    /// <summary>
    /// Set when the text finishes in ChangeSceneInit; ChangeScene waits on it before activating the
    /// new scene.
    /// </summary>
    private bool animationComplete;

    /// <summary>
    /// Message typed by JustLoadingInit; each wait mode sets it just before calling.
    /// </summary>
    private string SAVEDSTRING = string.Empty;

    /// <summary>
    /// Fired when the stage-loading text completes; receiveAction is the only handler this class
    /// adds.
    /// </summary>
    public event UnityAction OnLoadingFinished;

    /// <summary>
    /// Resets the panel for reuse; the text and UIPanels lookups are cached, but the background
    /// Image is fetched on every call.
    /// </summary>
    private void Init()
    {
        //이 관계는 딱 한번만
        if (myText == null)
        {
            //찾아서 연결해주고
            myText = transform.FindChild("Text").GetComponent<Text>();
        }
        if (myUIPanels == null)
        {
            myUIPanels = GetComponent<UIPanels>();
        }
        // Stops any running text tween so an older OnComplete cannot fire into the new sequence.
        myText.DOKill();
        myText.text = string.Empty;
        animationComplete = false;
        BackGroundImage = GetComponent<Image>();
        BackGroundImage.color = DisableColor;
        // Unsubscribes the previous callback before dropping the reference, so a reused panel
        // never calls an old stage's action.
        OnLoadingFinished -= receiveAction;
        receiveAction = null;


    }

    private void OnDisable()
    {
        // Restoring scale here means a panel hidden mid-animation starts from a neutral state next
        // time.
        myText.DOKill();
        myText.rectTransform.localScale = Vector3.one;
    }

    /// <summary>
    /// 스테이지 시작할 때,
    /// </summary>
    public void SetLoading(UnityAction action)
    {
        Init();

        myUIPanels.DoActive(false);

        // Stored as well as subscribed so Init and the completion handler can remove exactly this
        // handler.
        receiveAction = action;

        OnLoadingFinished += receiveAction;
        LoadingSceneInit();
    }

    private void LoadingSceneInit()
    {
        TurnOnRandomMobs();
        // A zero-duration fade snaps alpha to 0, then the next tween raises it to 1 over one
        // second.
        BackGroundImage.DOFade(0, 0f);
        BackGroundImage.DOFade(1, 1f);
        WarningImage.DOFade(0, 0f);
        WarningImage.DOFade(1, 1f);
        myText.color = Color.white;
        myText.text = string.Empty;
        // Types LOADING over two seconds; on completion the background, mob, warning and text fade
        // out while the callback runs.
        myText.DOText("LOADING", 2.0f).SetEase(Ease.OutSine).OnComplete(() =>
        {
            BackGroundImage.DOFade(0, 1f);
            TurnOffRandomMobs(1);
            if (OnLoadingFinished != null)
            {
                OnLoadingFinished();
                // Removed right after invoking, so each SetLoading call triggers its action once.
                OnLoadingFinished -= receiveAction;
            }
            // The panel is deactivated only after the text has fully faded, one second later.
            myText.DOFade(0, 1f).OnComplete(() => { myUIPanels.DoDeactive(); });
            WarningImage.DOFade(0, 0.7f);
        });
    }

    /// <summary>
    ///조인하거나, 조인 실패할 때,
    /// </summary>
    public void OnSceneJoined()
    {

        Init();
        myUIPanels.DoActive(false);
        JoinSceneInit();
    }

    /// <summary>
    /// Starts fully opaque with the text already shown and fades everything out; no new mob is
    /// picked, so the one at savedIndex is reused.
    /// </summary>
    public void JoinSceneInit()
    {
        BackGroundImage.DOFade(1, 0);
        BackGroundImage.DOFade(0, 1.5f);
        WarningImage.DOFade(1, 0f);
        WarningImage.DOFade(0, 1.2f);

        myText.color = Color.white;
        myText.text = "LOADING";

        //로딩 애니메이션 페이드 아웃
        TurnOffRandomMobs(1.5f);
        myText.DOFade(0, 1.5f).OnComplete(() => { myUIPanels.DoDeactive(); });
    }


    /// <summary>
    /// 메인 시작과 재, 마지막 씬 회귀에서 씬로딩
    /// </summary>
    /// <param name="name"></param>
    public void SetChangeScene(string name)
    {
        Init();
        myUIPanels.DoActive(false);
        ChangeSceneInit();
        //그리고 바로 비동기 씬로드
        StartCoroutine(ChangeScene(name));
    }

    /// <summary>
    /// Same fade-in as stage loading, but completion only sets animationComplete, letting the scene
    /// switch happen.
    /// </summary>
    public void ChangeSceneInit()
    {
        TurnOnRandomMobs();
        BackGroundImage.DOFade(0, 0f);
        BackGroundImage.DOFade(1, 1f);
        WarningImage.DOFade(0, 0f);
        WarningImage.DOFade(1, 1f);
        myText.color = Color.white;
        myText.text = string.Empty;
        myText.DOText("LOADING", 2.0f).SetEase(Ease.OutSine).OnComplete(() =>
        {
            animationComplete = true;
        });
    }

    private IEnumerator ChangeScene(string name)
    {
        AsyncOperation asyn = SceneManager.LoadSceneAsync(name);

        // Holds back activation so the new scene cannot appear before the LOADING text finishes.
        asyn.allowSceneActivation = false;

        // While activation is held back Unity keeps isDone false, so in practice this waits, frame
        // by frame, for animationComplete.
        while ((!asyn.isDone)&&(!animationComplete))
        {
            yield return null;
        }

        asyn.allowSceneActivation = true;

    }

    public void TurnOnRandomMobs()
    {
        // Integer Random.Range excludes the upper bound, e.g. 4 mobs gives an index from 0 to 3.
        int randomIndex = Random.Range(0, SimulateMobs.Length);

        for (int i = 0; i < SimulateMobs.Length; i++)
        {
            if (i == randomIndex)
            {
                // Static, so the pick is shared by every LoadingPanel and kept until the next
                // TurnOnRandomMobs.
                savedIndex = i;
                SimulateMobs[randomIndex].gameObject.SetActive(true);
                resetColor(ref SimulateMobs[randomIndex]);
                // Pops in from zero to the mob's configured scale over one second with overshoot.
                SimulateMobs[randomIndex].transform.localScale = Vector3.zero;
                SimulateMobs[randomIndex].transform.DOScale(SimulateMobs[i].myScale, 1f).SetEase(Ease.OutBack);
            }
            else
                SimulateMobs[i].gameObject.SetActive(false);
        }
    }

    public void TurnOffRandomMobs(float durationTime)
    {
        // Reactivates the saved mob if hidden so the fade-out works even when this sequence never
        // showed a mob.
        if (SimulateMobs[savedIndex].gameObject.activeInHierarchy == false)
        {
            SimulateMobs[savedIndex].gameObject.SetActive(true);
        }
        resetColor(ref SimulateMobs[savedIndex]);
        // Fades end 0.2 seconds before durationTime, e.g. 1.5 gives a 1.3-second fade of body and
        // shadow.
        SimulateMobs[savedIndex].myRender.DOFade(0, durationTime - 0.2f).SetEase(Ease.Linear);
        SimulateMobs[savedIndex].myShadowRender.DOFade(0, durationTime - 0.2f).SetEase(Ease.Linear);
    }

    /// <summary>
    /// Undoes earlier fades: white body and a shadow at 0.23 alpha.
    /// </summary>
    private void resetColor(ref LoadingSimuMob mob)
    {
        mob.myRender.color = Color.white;
        mob.myShadowRender.color = new Color(0, 0, 0, 0.23f);
    }

    //광고 보여줄 때,
    public void SetADSLoading(bool tru)
    {
        // true shows the overlay with a reward-video message; false hides it and fades the mob.
        if (tru)
        {
            Init();
            SAVEDSTRING = "LOADING REWARD VIDEO :D";
            myUIPanels.DoActive(false);
            JustLoadingInit();
        }
        else
        {
            myUIPanels.DoDeactive();
            TurnOffRandomMobs(0);
        }
    }
    //결재 모듈 불려지기전    
    private void JustLoadingInit()
    {
        TurnOnRandomMobs();
        BackGroundImage.DOFade(0, 0f);
        BackGroundImage.DOFade(1, 1f);
        // The warning image is cleared here and not faded back in.
        WarningImage.DOFade(0, 0f);
        myText.color = Color.white;
        myText.text = string.Empty;
        myText.DOText(SAVEDSTRING, 2.0f).SetEase(Ease.OutSine);
    }

    /// <summary>
    /// 광고 결제 대기할 때,
    /// </summary>
    public void SetPurchaseLoading(bool tru)
    {
        if (tru)
        {
            Init();
            SAVEDSTRING = "READY PURCHASE YO XD";
            myUIPanels.DoActive(false);
            JustLoadingInit();
        }
        else
        {
            myUIPanels.DoDeactive();
            TurnOffRandomMobs(0);
        }
    }

    /// <summary>
    /// 결제 복구 기다릴 때,
    /// </summary>
    /// <param name="tru"></param>
    public void SetRestoreLoading(bool tru)
    {
        if (tru)
        {
            Init();
            SAVEDSTRING = "WATING RESTORE";
            myUIPanels.DoActive(false);
            JustLoadingInit();
        }
        else
        {
            myUIPanels.DoDeactive();
            TurnOffRandomMobs(0);
        }
    }
}
