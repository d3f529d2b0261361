/*
 * Runs the intro scene. Start sets the screen mode and frame rate by platform; on the first visit
 * it starts a coroutine that loads CSV data and storage, starts the TapJoy and world-map managers,
 * waits for Facebook info, and fills the loading bar in 0.2 steps. A static flag marks loading as
 * done, so later visits jump straight to a full bar. Update waits for that flag, then shows the
 * start buttons and greeting and disables itself, and the start button loads the Map scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine;
using VoxelBusters.NativePlugins;
using UnityEngine.SceneManagement;

public class PSceneIntro : MonoBehaviour
{
    [Header("Loading Progress")]
    public UIProgressBar
        _LoadingBar;
    public GameObject
        goButtons;
    public Animator
        animatorProgress;
    public Animator
        animatorButton;
    public UILabel
        uiLabelDesc;
    public UILabel
        uiLabelVer;
    public GameObject
        goWaiting;

    /// <summary>
    /// Static, so it outlives scene reloads; it is set only at the very end of OnInit.
    /// </summary>
    static bool
        g_IsLoaded = false;
    bool
        m_IsLoginCB;
    bool
        m_IsBillingCB;
    /// <summary>
    /// Counts achievement callbacks; 2 means both requests answered, and a failed login sets 2
    /// directly.
    /// </summary>
    int
        m_nLoadedAchievement;
    /// <summary>
    /// Counts Facebook callbacks; OnInit waits until it reaches 2.
    /// </summary>
    int
        m_nLoadedFaceBook;
    Coroutine
        m_coroutine;

    void
    Start()
    {
        this.VersionSet();

        // Phones run fullscreen at 60 fps; other platforms run windowed, where -1 means the
        // platform's default frame rate.
        if ( Application.platform == RuntimePlatform.IPhonePlayer
        || Application.platform == RuntimePlatform.Android )
        {
            Screen.fullScreen = true;
            Application.targetFrameRate = 60;
        }
        else
        {
            Screen.fullScreen = false;
            Application.targetFrameRate = -1;
        }

        GSingletonMono<VELROBEXNotificationManager>.Inst.enableRemote = true;
        GSingletonMono<VELROBEXNotificationManager>.Inst.RegisterNotificationTypes(NotificationType.Alert);

        GSingletonMono<PEscapeManager>.Inst.enabled = true;

        // A return visit skips loading and only fills the bar and plays the finish trigger,
        // because the data is already loaded.
        if ( g_IsLoaded == false )
        {
            this.m_coroutine = this.StartCoroutine(this.OnInit());
        }
        else
        {
            this.m_IsLoginCB = true;
            this.m_IsBillingCB = true;
            this._LoadingBar.value = 1.0f;
            this.animatorProgress.SetTrigger("FN_Loading");
        }
    }

    void
    Update()
    {
        // Reapplied every frame while loading, so a language picked in the change-language popup
        // shows at once.
        Localization.language = GSingletonMono<PUserManager>.Inst.MyLanguage;

        if ( g_IsLoaded )
        {
            this.goButtons.SetActive(true);
            this.uiLabelDesc.text = Localization.Get("Intro_Greeting", true);
            // Disabling stops Update, so the buttons and greeting are set up only once.
            this.enabled = false;
        }
    }


    // Functions Modules

    public void
    OnClickStart()
    {
        // LoadScene switches scenes on the next frame, so the waiting overlay covers the gap.
        this.goWaiting.SetActive(true);

        SceneManager.LoadScene("Map");
    }

    public void
    OnChangeLang()
    {
        GSingletonMono<IntroUIManager>.Inst.uiChangeLanguage.gameObject.SetActive(true);
    }


    // Callback Modules

    IEnumerator
    OnInit()
    {
        yield return new WaitForSeconds(0.1f);

        // The device stays awake from here on; nothing in this class restores the timeout.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        GSingletonMono<GFaceBookManager>.Inst.enabled = true;


        // 로딩 바
        this._LoadingBar.value += 0.2f;
        // Each yield lets a frame render, so the new bar value and message become visible.
        yield return null;

        this.uiLabelDesc.text = Localization.Get("IntroMsg1", true);
        this._LoadingBar.value += 0.2f;
        yield return null;
        // Load is called once per frame for as long as it returns true, so this message appears
        // only if loading takes more than one call.
        while ( GSingletonMono<PCsvManager>.Inst.csv.Load() )
        {
            this.uiLabelDesc.text = Localization.Get("IntroMsg2", true);
            yield return null;
        }

        this._LoadingBar.value += 0.2f;
        GSingletonMono<PStorage>.Inst.Load();
        this.uiLabelDesc.text = Localization.Get("IntroMsg3", true);
        this._LoadingBar.value += 0.2f;
        yield return null;

        // Initialised only when not yet connected; the callback registers the placements.
        if(false == GSingletonMono<GTapJoyManager>.Inst.connected)
        {
            GSingletonMono<GTapJoyManager>.Inst.InitSDK("TAPJOY_SDK_KEY", this.OnTapJoyInitSDKCB);
        }

        yield return null;

        GSingletonMono<PWorldMapManager>.Inst.enabled = true;
        yield return null;

        this.uiLabelDesc.text = Localization.Get("IntroMsg4", true);
        this._LoadingBar.value += 0.2f;
        yield return null;

        // With a connection, two requests each end in OnFaceBookCB, which raises the counter
        // toward 2; without one the counter starts at 2 so the wait ends at once.
        if(GSingletonMono<GFaceBookManager>.Inst.connected)
        {
            this.m_nLoadedFaceBook = 0;
            GSingletonMono<GFaceBookManager>.Inst.GetMyInfo(OnFaceBookCB);
            GSingletonMono<GFaceBookManager>.Inst.LoadFriend(OnFaceBookCB);
        }
        else
        {
            this.m_nLoadedFaceBook = 2;//로그인 인하여 친구 정보 없을 경우 intro 바로 넘어가도록 함.
        }

        // 페이스북 정보 로드될때까지 대기
        while ( this.m_nLoadedFaceBook < 2 )
            yield return null;

        this.VersionSet();

        // 로딩 바
        this._LoadingBar.value += 0.2f;
        yield return null;



        // Clear
        if ( 1 <= this._LoadingBar.value )
        {
            this.animatorProgress.SetTrigger("FN_Loading");
        }

        this.m_coroutine = null;
        // Set last, so Update shows the buttons only after every step, including the Facebook
        // wait, is done.
        g_IsLoaded = true;
    }

    void
    VersionSet()
    {
        this.uiLabelVer.text = string.Format("ver. {0}", Application.version);
    }

    /// <summary>
    /// On success both achievement requests share one callback, each raising the counter to reach
    /// 2; on failure the counter is set to 2 directly.
    /// </summary>
    void
    OnGameServieLoginCB(bool success, string error)
    {
        this.m_IsLoginCB = true;
        if ( success )
        {
            GSingletonMono<VELROBEXGameServicesManager>.Inst.LoadAchievements(this.OnGameServieLoadAchievementsCB);

            // 업적의 description 정보 가져오기
            GSingletonMono<VELROBEXGameServicesManager>.Inst.LoadAchievementDescriptions(this.OnGameServieLoadAchievementsCB);
        }
        else
        {
            this.m_nLoadedAchievement = 2;
        }
    }

    void
    OnGameServieLoadAchievementsCB(bool error)
    {
        this.m_nLoadedAchievement ++;
    }

    void
    OnBillingCB(bool success)
    {
        this.m_IsBillingCB = true;
    }

    void
    OnFaceBookCB(string error, bool IsCancelled)
    {
        this.m_nLoadedFaceBook++;
    }

    /// <summary>
    /// A cancel or any non-empty error counts as failure; either way the world-map Facebook connect
    /// popup opens showing the result.
    /// </summary>
    void
    OnFaceBookLoginCB(string error, bool IsCancelled)
    {
        if(true == IsCancelled || false == string.IsNullOrEmpty(error))
        {
            GSingletonMono<PWorldMapUIManager>.Inst.uiPopupFBConnectCheck.success = false;
        }
        else
        {
            GSingletonMono<PWorldMapUIManager>.Inst.uiPopupFBConnectCheck.success = true;
        }

        GSingletonMono<PWorldMapUIManager>.Inst.uiPopupFBConnectCheck.gameObject.SetActive(true);
    }

    /// <summary>
    /// On error it only logs and registers no placements.
    /// </summary>
    void
    OnTapJoyInitSDKCB(bool error)
    {
        if(error)
        {
            Debug.Log("TapJoy Init SDK Error");
            return;
        }

        GSingletonMono<GTapJoyManager>.Inst.AddPlacement("OfferWall");
        GSingletonMono<GTapJoyManager>.Inst.AddPlacement("CloseBerryShop");

        GSingletonMono<GTapJoyManager>.Inst.AddPlacement("Worldmap");
        GSingletonMono<GTapJoyManager>.Inst.AddPlacement("LevelClear");
        GSingletonMono<GTapJoyManager>.Inst.AddPlacement("Level6");
        GSingletonMono<GTapJoyManager>.Inst.AddPlacement("Level20");
        GSingletonMono<GTapJoyManager>.Inst.AddPlacement("Level35");
        GSingletonMono<GTapJoyManager>.Inst.AddPlacement("AppLaunch");
    }
}
