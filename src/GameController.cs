/*
 * Runs one level of the throwing game from start to finish. Awake loads saved progress from
 * PlayerPrefs. A level starts through startTheGame, Goto_nextLevel or ReplayOldLevel, which build
 * it through LevelManager and then call LevelAddOns to choose the spawn-point mode, obstacle and
 * wind. Knives are spawned one at a time by KnifeSelector from layers that still have ammo, and
 * each is tracked in spawnedKnifes so resetKnifes can destroy them. GD.isPlaying gates Escape
 * handling, the bonus countdown and repeated level completion, while ads, leaderboards and screen
 * changes go through other singletons reached by _instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Two wind effects: SetAir shows index 0 when GD.Air_Dir is 1 and index 1 when it is 2, and
    /// resetKnifes hides both.
    /// </summary>
    public GameObject[] WindAnimation;
    public GameObject LoadingScreen;
    public GameObject Levels_page;
    /// <summary>
    /// Awake sets this to the instance that woke most recently; other scripts and this class's
    /// coroutines reach the controller through it.
    /// </summary>
    public static GameController _instance;
    /// <summary>
    /// SpawnKnifes appends each knife it makes; continueToPlay hides the last entry and resetKnifes
    /// destroys them all and clears the list.
    /// </summary>
    public List<GameObject> spawnedKnifes = new List<GameObject>();
    /// <summary>
    /// Indexed by layer: KnifeSelector spawns KnifePrefab[i] for layer i, so the order must match
    /// Logs and GD.ammo.
    /// </summary>
    public GameObject[] KnifePrefab;
    /// <summary>
    /// One log per layer; a level shows the first GD.Active_Layers entries, and LogManager leaves
    /// only the current layer's collider solid.
    /// </summary>
    public GameObject[] Logs;
    public Transform KnifeParent, SpawnPoint;
    public GameObject Gameover_Obj;
    public GameObject Level_Completed;
    public GameObject StartBtn,Log;

    /// <summary>
    /// Shown by diamondManager at index twice the layer plus a random slot from 0 to 4.
    /// </summary>
    public GameObject[] Diamonds;

    public TextMeshProUGUI scoreText, Ammo1Text, LevelText, GameoverMenu_LevelText, DiamondText;
    /// <summary>
    /// Start subscribes the handlers: onColorRed calls onColorturnRed and logcallback calls
    /// OnLogAnimationComp. Both are null until Start runs.
    /// </summary>
    public TweenCallback onColorRed;
    public TweenCallback logcallback;


    //Pause Menu
    public GameObject PauseMenu_Obj;
    //level Comp menu
    public GameObject Level_comp_Obj;

    //Animations

    public GameObject Daimond_Anim;
    public GameObject Coin_Anim;

    public GameObject[] Pieces1_Anim;
    public Transform Coin_DaimondParent;
    public AudioSource _OpeningSound;
    public AudioClip _OpeingSoundClip, PlayArea_Clip;

    //quitScreen
    public GameObject QuitScreen;

    public TextMeshProUGUI _bonusTimer_text, bonusLevel_Text;
    /// <summary>
    /// Seconds left on the bonus countdown; startTheGame resets it to 30 and Level_setter to ten
    /// per active layer.
    /// </summary>
    public int bonusTimer_Value = 30;
    public TextMeshProUGUI loadingText;
    /// <summary>
    /// Read only by LevelAddOns for the two coin flips above level 20.
    /// </summary>
    System.Random rnd = new System.Random();
    /// <summary>
    /// LoadingTextAnimationStart shows one entry per tick, wrapping back to the first.
    /// </summary>
    string[] loadingArray = { "Loading.", "Loading..", "Loading..." };
    public ScrollRect levelScrollRect;


    /// <summary>
    /// Moving obstacle: SetObstacle shows it, and SetSpinToNormal and SetSpinPendulum hide it.
    /// </summary>
    public Transform objStakale;
    public GameObject iapCanvas;
    /// <summary>
    /// Progress is restored only when the played flag is 1, which Gameover and LevelCompleted
    /// write; before the first save the GD values keep their defaults. The loading text starts
    /// animating at once and ticks every 0.8 seconds until LoadingTextAnimationStop cancels it.
    /// </summary>
    private void Awake()
    {
        _instance = this;
        if (PlayerPrefs.HasKey("played"))
        {
            if (PlayerPrefs.GetInt("played") == 1)
            {
                GD.Current_Level = PlayerPrefs.GetInt("Level");
                GD.Unlocked_Levels = PlayerPrefs.GetInt("U_Level");
                GD.Diamond_Count = PlayerPrefs.GetInt("D_count");
                GD.adFreeVer = PlayerPrefs.GetInt("proVer", 0);
            }
        }

        InvokeRepeating(nameof(LoadingTextAnimationStart), 0, 0.8f);

    }

    //bonus timer


    public void invokeBonusTimer()
    {
        bonusLevel_Text.gameObject.SetActive(true);
        _bonusTimer_text.gameObject.SetActive(true);
        InvokeRepeating(nameof(bonusTimer), 0, 1f);
    }

    /// <summary>
    /// While GD.isPlaying is false a tick only redraws the label, so a pause freezes the countdown
    /// without cancelling it. Each tick shows the value and then decrements it. Starting at 30, the
    /// labels 10 down to 1 pulse, and the tick that shows 0 completes the level and stops the
    /// timer.
    /// </summary>
    public void bonusTimer()
    {
        _bonusTimer_text.text = ($"Time : {bonusTimer_Value.ToString()}");

        if (GD.isPlaying)
        {
            if (bonusTimer_Value > 0)
            {
                if (bonusTimer_Value < 11 && bonusTimer_Value > 0)
                {
                    _bonusTimer_text.transform.DOPunchScale(new Vector3(0.5f, 0.5f, 0.5f), 0.25f, 5);
                }

                bonusTimer_Value--;
            }
            else
            {
                // LevelCompleted waits 0.8 seconds and repeats its GD.isPlaying check, so this
                // call and a knife selector's call cannot both advance the level.
                StartCoroutine(LevelCompleted());
                CancelInvoke(nameof(bonusTimer));
                bonusTimer_Value = 60;
                bonusLevel_Text.gameObject.SetActive(false);
                _bonusTimer_text.gameObject.SetActive(false);
            }
        }
    }

    public void RateUs()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.ninja.shurikenthrow");
    }

    public void ShareThroughMyApp()
    {
        new NativeShare()
            .SetText("https://play.google.com/store/apps/details?id=com.ninja.shurikenthrow")
            .Share();
    }

    private void Update()
    {
        // Escape pauses during play and, while StartBtn is active in the hierarchy, opens the quit
        // screen otherwise.
        if (StartBtn.activeInHierarchy || GD.isPlaying)
        {
            if (GD.isPlaying)
            {
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    OnPause();
                }
            }
            else
            {
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    ScreenFlowManager._instance.HomeToQuit();
                }
            }

        }
    }

   

    /// <summary>
    /// Adds the handlers to the two TweenCallback delegates; each further call to Start would add
    /// them again.
    /// </summary>
    void Start()
    {
        logcallback += OnLogAnimationComp;
        onColorRed += onColorturnRed;

    }

    public void quitApp()
    {
        Application.Quit();
    }
    /// <summary>
    /// Plays a copy of the diamond effect at the coin effect's position under Coin_DaimondParent.
    /// After 1.2 seconds it refreshes the diamond label and destroys the copy, so the count changes
    /// as the effect ends.
    /// </summary>
    public IEnumerator DaimondAnimation()
    {
        GameObject Daimond_pref = Instantiate(Daimond_Anim, Coin_Anim.transform.position, Quaternion.identity);
        Daimond_pref.SetActive(true);
        Daimond_pref.transform.SetParent(Coin_DaimondParent);
        Audio_Manager._instance.PlayDaimondSound();
        Daimond_pref.GetComponent<ParticleSystem>().Play();
        yield return new WaitForSeconds(1.2f);
        _instance.showDiamond();
        Daimond_pref.SetActive(false);
        Destroy(Daimond_pref);
    }
    /// <summary>
    /// Same flow as DaimondAnimation for the coin effect, except that the score label is refreshed
    /// when the 1.2 second wait ends.
    /// </summary>
    public IEnumerator CoinAnimation()
    {
        GameObject coin_pref = Instantiate(Coin_Anim, Coin_Anim.transform.position, Quaternion.identity);
        coin_pref.SetActive(true);
        coin_pref.transform.SetParent(Coin_DaimondParent);
        Audio_Manager._instance.PlayCoinSound();
        coin_pref.GetComponent<ParticleSystem>().Play();
        yield return new WaitForSeconds(1.2f);
        _instance.scoreManager();
        coin_pref.SetActive(false);
        Destroy(coin_pref);
    }

    /// <summary>
    /// Hides the visible logs and shows the break-up effect for the current layer count.
    /// GD.Active_Layers must be at least 1, and Pieces1_Anim needs that many entries. WaitAndReset
    /// hides the effect one second later.
    /// </summary>
    public void PiecesAnim()
    {
        for(int i=0;i<GD.Active_Layers; i++)
        {
            Logs[i].SetActive(false);
        }
        Pieces1_Anim[GD.Active_Layers-1].SetActive(true);
        StartCoroutine(WaitAndReset());

    }

    public IEnumerator WaitAndReset()
    {
        yield return new WaitForSeconds(1f);
        Pieces1_Anim[GD.Active_Layers-1].SetActive(false);
    }

   

    /// <summary>
    /// Clearing GD.isPlaying freezes the bonus countdown and stops LevelCompleted from acting until
    /// OnResume sets the flag again.
    /// </summary>
    public void OnPause()
    {
        GD.isPlaying = false;
        ScreenFlowManager._instance.OpenPauseMenu();
    }

    public void OnResume()
    {
        GD.isPlaying = true;
    }



    /// <summary>
    /// Leaves the level for the home screen: resetKnifes clears the knives and the bonus timer, and
    /// the shared AudioSource switches back to the opening clip.
    /// </summary>
    public void OnExit_Pause()
    {

        GD.isPlaying = false;
        ScreenFlowManager._instance.PlayScreenToHome();
        resetKnifes();
        _OpeningSound.clip = _OpeingSoundClip;
        _OpeningSound.Play();
    }

    /// <summary>
    /// Counts finished sessions. On every fifth one it shows an interstitial and alternates between
    /// the two ad managers through GD.Interstial_AD_type. For example, type 1 calls
    /// Unity_Ad_Manager with argument 0 and sets type 0. The leaderboard gets the highest unlocked
    /// level, not the current one.
    /// </summary>
    public void On_LevelCompleted()
    {
        GD.isPlaying = false;
        ScreenFlowManager._instance.OpenLevelCompletedScreen();
        GD.Ad_session_Count += 1;
        // StoreGameStateBeforeGameOver uses the same counter, so game overs and completions
        // together count toward the five.
        if (GD.Ad_session_Count == 5)
        {
            GD.Ad_session_Count = 0;
            if (GD.Interstial_AD_type == 1)
            {
                StartCoroutine(Unity_Ad_Manager._instance.ShowAdWhenReady(0));
                GD.Interstial_AD_type = 0;
            }
            else if (GD.Interstial_AD_type == 0)
            {
                Ad_Manager._instance.Show_Interstial();
                GD.Interstial_AD_type = 1;
            }
        }
        GPGS_Manager._instance.postScoreToLeaderBoard(GD.Unlocked_Levels);
    }

    /// <summary>
    /// LevelCompleted has already advanced GD.Current_Level, so subtracting one rebuilds the level
    /// just finished. The saved Level key is not rewritten here.
    /// </summary>
    public void ReplayOldLevel()
    {
        Level_comp_Obj.SetActive(false);
        GD.isPlaying = true;
        GD.Current_Level -= 1;
        PhaseGenerator(GD.Current_Level);
        Level_Page_Manager._instance.updateLevels();
        LevelAddOns();
    }

    /// <summary>
    /// GD.isPlaying and the add-ons take effect at once, but GotoNextLev builds the level itself
    /// half a second later.
    /// </summary>
    public void Goto_nextLevel()
    {
        StartCoroutine(GotoNextLev());
        GD.isPlaying = true;
        LevelAddOns();

    }

    public IEnumerator GotoNextLev()
    {
        yield return new WaitForSeconds(0.5f);
        PhaseGenerator(GD.Current_Level);
        Level_Page_Manager._instance.updateLevels();
    }
    /// <summary>
    /// Alternates reward ads between the two managers through GD.rewardAd_type; unlike watchVideo
    /// it leaves GD.is_waitingForReward as it is.
    /// </summary>
    public void watchVideo_WithoutContinue()
    {
        if (GD.rewardAd_type == 0)
        {
            Ad_Manager._instance.ShowRewardVideo();
            GD.rewardAd_type = 1;
        }
        else if (GD.rewardAd_type == 1)
        {
            GD.rewardAd_type = 0;
            StartCoroutine(Unity_Ad_Manager._instance.ShowAdWhenReady(1));
        }
    }

    /// <summary>
    /// Marks a reward as pending before the ad is shown, then flips GD.rewardAd_type so the next
    /// request goes to the other manager.
    /// </summary>
    public void watchVideo()
    {
        GD.is_waitingForReward = true;
        if (GD.rewardAd_type == 0)
        {
            GD.rewardAd_type = 1;
            Ad_Manager._instance.ShowRewardVideo();
        }
        else if (GD.rewardAd_type == 1)
        {
            GD.rewardAd_type = 0;
            StartCoroutine(Unity_Ad_Manager._instance.ShowAdWhenReady(1));
        }

    }



    /// <summary>
    /// Resumes a failed level. The layer of the last spawned knife (GD.current_Layer, set by
    /// SpawnKnifes) gets two extra knives and that knife is hidden. levelSetter(true) then shows
    /// the logs again and spawns the next knife without the intro animation. At least one knife
    /// must have been spawned.
    /// </summary>
    public void continueToPlay()
    {
        GD.isPlaying = true;
        Array.Copy(GD.ammo, GD.ammo, GD.ammo.Length);

        Debug.Log("Current Layer =" + GD.current_Layer.ToString());
        GD.ammo[GD.current_Layer] += 2;
        Array.Copy(GD.ammo, GD.ammo, GD.ammo.Length);
        spawnedKnifes[spawnedKnifes.Count - 1].SetActive(false);
        foreach (int a in GD.ammo)
        {
            Debug.Log("Ammo = " + a.ToString());
        }
        _instance.levelSetter(true);
        _instance.AmmoManager();
        _instance.showDiamond();
        _instance.showLevel();

    }

    /// <summary>
    /// Tweens the Image on Log's first child to opaque red over 0.1 seconds; Log needs a first
    /// child with an Image component.
    /// </summary>
    public void onColorturnRed()
    {
        Log.transform.GetChild(0).GetComponent<Image>().DOColor(new Color(1, 0, 0, 1), 0.1f);
    }

    /// <summary>
    /// Starts a level picked from the level page or a replay. When played is 1 the saved level is
    /// read, but the Level argument overwrites it, so only the saved score takes effect. The ad
    /// system is initialised and ads are requested on every start.
    /// </summary>
    public void startTheGame(int Level)
    {
        bonusTimer_Value = 30;
        Ad_Manager._instance.Initialize_AdSystem();
        Ad_Manager._instance.requestIntertialAndRewardVideo();
        _OpeningSound.clip = PlayArea_Clip;
        _OpeningSound.Play();
        Levels_page.SetActive(false);
        if (PlayerPrefs.GetInt("played") == 1)
        {
            GD.Current_Level = PlayerPrefs.GetInt("Level");
            GD.score = PlayerPrefs.GetInt("Score");
            Debug.Log("Score =" + PlayerPrefs.GetInt("Score").ToString());
        }
        GD.Current_Level = Level;
        LevelManager._instance.GenerateLevels(GD.current_Phase, Level);
        _instance.scoreManager();
        StartBtn.SetActive(false);
        GD.isPlaying = true;
        LevelAddOns();
    }

    /// <summary>
    /// Starts the animated log intro; the bool overload shows the logs and spawns a knife without
    /// the animation.
    /// </summary>
    public void levelSetter()
    {
        StartCoroutine(Level_setter());
    }

    public void levelSetter(bool val)
    {
        // All logs are hidden first, so a level with fewer layers leaves no extra logs showing.
        for (int i = 0; i < Logs.Length; i++)
        {
            Logs[i].SetActive(false);
        }
        for (int i = 0; i < GD.Active_Layers; i++)
        {
            Logs[i].SetActive(true);
        }

        KnifeSelector(GD.Active_Layers);
    }

    /// <summary>
    /// Sets the bonus time to ten seconds per layer, so 3 layers give 30. Each log then grows from
    /// zero scale after a 0.5 second delay, to 4 for the first and 3.5 for the rest, and ends with
    /// a punch. Logs start 0.3 seconds apart, and the first knife spawns only after the loop.
    /// </summary>
    public IEnumerator Level_setter()
    {
        bonusTimer_Value = 10 * GD.Active_Layers;

        for (int i = 0; i < Logs.Length; i++)
        {
            Logs[i].SetActive(false);
        }
        for (int i = 0; i < GD.Active_Layers; i++)
        {
            Sequence _uiSequence = DOTween.Sequence();
            Logs[i].transform.localScale = Vector3.zero;
            Logs[i].SetActive(true);
            if (i == 0)
            {
                _uiSequence.Append(Logs[i].transform.DOScale(new Vector3(4f, 4f, 1), 0.3f).SetDelay(0.5f));
                _uiSequence.Append(Logs[i].transform.DOPunchScale(new Vector3(0.5f, 0.5f, 0), 0.3f, 5));
            }
            else
            {
                _uiSequence.Append(Logs[i].transform.DOScale(new Vector3(3.5f, 3.5f, 1), 0.3f).SetDelay(0.5f));
                _uiSequence.Append(Logs[i].transform.DOPunchScale(new Vector3(0.5f, 0.5f, 0), 0.3f, 5));
            }
            yield return new WaitForSeconds(0.3f);
        }
        KnifeSelector(GD.Active_Layers);
    }

    /// <summary>
    /// Picks a random active layer and spawns its knife if it has ammo; otherwise it takes the
    /// lowest-index layer with ammo. With 3 layers, ammo {0,2,1} and a roll of 0, layer 1 is
    /// spawned. If no active layer has ammo, the level completes.
    /// </summary>
    public void KnifeSelector(int MainLayer)
    {
        int randomLayer = UnityEngine.Random.Range(0, GD.Active_Layers);
        if (GD.ammo[randomLayer] > 0)
        {
            SpawnKnifes(KnifePrefab[randomLayer]);
        }
        else
        {
            for (int i = 0; i < GD.Active_Layers; i++)
            {
                if (GD.ammo[i] > 0)
                {
                    SpawnKnifes(KnifePrefab[i]);
                    return;
                }
            }
            StartCoroutine(LevelCompleted());
        }
    }

    /// <summary>
    /// One diamond per active layer. Layer i uses indices 2i to 2i+4, so with 3 layers the indices
    /// fall in 0-4, 2-6 and 4-8, and Diamonds needs at least 2*Active_Layers+3 entries.
    /// </summary>
    public void diamondManager()
    {
        for (int i = 0; i < GD.Active_Layers; i++)
        {
            int slot = UnityEngine.Random.Range(0, 5);
            int ObjIndex = (i * 2) + slot;
            Diamonds[ObjIndex].SetActive(true);
        }

    }

    /// <summary>
    /// Covers random layers 0 to 3: it spawns the rolled layer's knife if it has ammo, otherwise
    /// tries the listed fallbacks in order, and completes the level if none has ammo. It reads
    /// GD.ammo1, ammo2 and ammo3 as well as GD.ammo.
    /// </summary>
    public void KnifeSelector()
    {
        int randomLayer = UnityEngine.Random.Range(0, GD.Active_Layers);
        if (randomLayer == 0)
        {
            if (GD.ammo[randomLayer] > 0)
            {
                SpawnKnifes(KnifePrefab[randomLayer]);
            }
            else if (GD.ammo2 > 0)
            {
                SpawnKnifes(KnifePrefab[1]);
            }
            else
            {
                StartCoroutine(LevelCompleted());
            }
        }
        else if (randomLayer == 1)
        {
            if (GD.ammo2 > 0)
            {
                SpawnKnifes(KnifePrefab[randomLayer]);
            }
            else if (GD.ammo1 > 0)
            {
                SpawnKnifes(KnifePrefab[0]);
            }
            else
            {
                StartCoroutine(LevelCompleted());
            }
        }
        else if (randomLayer == 2)
        {
            if (GD.ammo3 > 0)
            {
                SpawnKnifes(KnifePrefab[randomLayer]);
            }
            else if (GD.ammo1 > 0)
            {
                SpawnKnifes(KnifePrefab[0]);
            }
            else if (GD.ammo2 > 0)
            {
                SpawnKnifes(KnifePrefab[1]);
            }
            else
            {
                StartCoroutine(LevelCompleted());
            }
        }
        else if (randomLayer == 3)
        {
            if (GD.ammo[randomLayer] > 0)
            {
                SpawnKnifes(KnifePrefab[randomLayer]);
            }
            else if (GD.ammo1 > 0)
            {
                SpawnKnifes(KnifePrefab[0]);
            }
            else if (GD.ammo2 > 0)
            {
                SpawnKnifes(KnifePrefab[1]);
            }
            else if (GD.ammo3 > 0)
            {
                SpawnKnifes(KnifePrefab[2]);
            }
            else
            {
                StartCoroutine(LevelCompleted());
            }
        }
    }

    /// <summary>
    /// Bounces the log up by 2 units for 0.2 seconds; the completion handler has an empty body.
    /// </summary>
    public void AnimateLog()
    {
        Log.transform.DOPunchPosition(new Vector3(0, 2, 0), 0.2f, 5, 0).OnComplete(OnLogAnimationComp);
    }
    /// <summary>
    /// Puts the new knife under SpawnPoint and maps its tag to a layer: Knife is 0, and Knife2 to
    /// Knife5 are 1 to 4. That layer becomes GD.current_Layer and, through LogManager, the only
    /// solid log. Any other tag leaves both unchanged. Local rotation and scale are set after
    /// parenting, so they are relative to SpawnPoint.
    /// </summary>
    public void SpawnKnifes(GameObject knifePref)
    {
        GameObject Knife = Instantiate(knifePref, SpawnPoint.position, Quaternion.identity);
        Knife.transform.SetParent(SpawnPoint.transform);
        if (Knife.tag == "Knife")
        {
            LogManager(0);
            GD.current_Layer = 0;
        }
        else if (Knife.tag == "Knife2")
        {
            LogManager(1);
            GD.current_Layer = 1;
        }
        else if (Knife.tag == "Knife3")
        {
            LogManager(2);
            GD.current_Layer = 2;
        }
        else if (Knife.tag == "Knife4")
        {
            LogManager(3);
            GD.current_Layer = 3;
        }
        else if (Knife.tag == "Knife5")
        {
            LogManager(4);
            GD.current_Layer = 4;
        }


        Knife.transform.localRotation = Quaternion.Euler(0, 0, 0);
        Knife.transform.localScale = new Vector3(0.4f, 0.4f, 0.25f);
        spawnedKnifes.Add(Knife);

    }

    /// <summary>
    /// Only the log at index_val gets a solid collider and all others become triggers; an index
    /// outside Logs leaves every log a trigger. Each entry, hidden ones too, needs a
    /// CircleCollider2D.
    /// </summary>
    public void LogManager(int index_val)
    {
        for (int i = 0; i < Logs.Length; i++)
        {
            if (i == index_val)
            {
                Logs[i].GetComponent<CircleCollider2D>().isTrigger = false;
            }
            else
            {
                Logs[i].GetComponent<CircleCollider2D>().isTrigger = true;
            }
        }
    }

    //Logic
    public IEnumerator Gameover()
    {
        resetKnifes();
        yield return new WaitForSeconds(1.5f);
        PlayerPrefs.SetInt("played", 1);
        PlayerPrefs.SetInt("Level", GD.Current_Level);
        PlayerPrefs.SetInt("U_Level", GD.Unlocked_Levels);
        PlayerPrefs.SetInt("Score", GD.score);
        PlayerPrefs.SetInt("D_count", GD.Diamond_Count);

        Level_Page_Manager._instance.updateLevels();


    }

    /// <summary>
    /// Opens the game-over menu after 0.8 seconds. It shares the five-session ad counter with
    /// On_LevelCompleted and also flips GD.Interstial_AD_type each time an interstitial is shown.
    /// </summary>
    public IEnumerator StoreGameStateBeforeGameOver()
    {
        GD.isPlaying = false;
        yield return new WaitForSeconds(0.8f);
        ScreenFlowManager._instance.OpenGameOverMenu();
        GD.Ad_session_Count += 1;
        if (GD.Ad_session_Count == 5)
        {
            GD.Ad_session_Count = 0;
            if (GD.Interstial_AD_type == 0)
            {
                Ad_Manager._instance.Show_Interstial();
                GD.Interstial_AD_type = 1;
            }
            else if (GD.Interstial_AD_type == 1)
            {
                StartCoroutine(Unity_Ad_Manager._instance.ShowAdWhenReady(0));
                GD.Interstial_AD_type = 0;
            }
        }


    }

    /// <summary>
    /// Several callers can start this in the same moment. After the wait only the first pass still
    /// sees GD.isPlaying true, because On_LevelCompleted clears it. The unlock and achievement step
    /// runs only when the new level passes the highest unlocked one, so replaying an old level
    /// advances the level without it.
    /// </summary>
    public IEnumerator LevelCompleted()
    {
        yield return new WaitForSeconds(0.8f);

        //  This will prevent this code from duplicate callback
        if (GD.isPlaying == true)
        {
            GD.Current_Level += 1;
            if (GD.Unlocked_Levels < GD.Current_Level)
            {
                GD.Unlocked_Levels = GD.Current_Level;
                GPGS_Manager._instance.IncrementAchievment(1, GD.Active_Layers);
                Debug.Log("Level increased! Layer = " + GD.Active_Layers.ToString());
            }

            On_LevelCompleted();
            resetKnifes();
            PlayerPrefs.SetInt("played", 1);
            PlayerPrefs.SetInt("Level", GD.Current_Level);
            PlayerPrefs.SetInt("U_Level", GD.Unlocked_Levels);
            PlayerPrefs.SetInt("D_count", GD.Diamond_Count);
            PlayerPrefs.SetInt("Score", GD.score);
        }

    }

    /// <summary>
    /// Reports achievement progress only when lev equals one of the five listed values; any other
    /// value does nothing.
    /// </summary>
    public void LevelCheecker(int lev)
    {
        switch (lev)
        {
            case 9:
                GPGS_Manager._instance.ReportProgress(8, 1);
                break;
            case 65:
                GPGS_Manager._instance.ReportProgress(16, 2);
                break;
            case 225:
                GPGS_Manager._instance.ReportProgress(24, 3);
                break;
            case 640:
                GPGS_Manager._instance.ReportProgress(32, 4);
                break;
            case 1153:
                GPGS_Manager._instance.ReportProgress(40, 5);
                break;
        }
    }

    /// <summary>
    /// Writes the same level text to the in-game label and the game-over label.
    /// </summary>
    public void showLevel()
    {
        LevelText.text = string.Format("Level:{0}", GD.Current_Level.ToString());
        GameoverMenu_LevelText.text = string.Format("Level:{0}", GD.Current_Level.ToString());
    }

    public void showDiamond()
    {
        DiamondText.text = GD.Diamond_Count.ToString();
    }

    /// <summary>
    /// Advances at most one phase per call, when Lev passes the checkpoint, and sets the next
    /// checkpoint to seven times the new phase. For example, phase 1 with checkpoint 7 and Lev 8
    /// becomes phase 2 with checkpoint 14. The level is then generated for that phase.
    /// </summary>
    public void PhaseGenerator(int Lev)
    {

        if (Lev > GD.CurrentCheckPoint)
        {
            GD.current_Phase += 1;
            GD.CurrentCheckPoint = (GD.current_Phase * 7);
            Debug.Log("Current Check Point increased to = " + GD.CurrentCheckPoint.ToString());
        }

        Debug.Log("Level Increased to = " + GD.Current_Level.ToString());
        LevelManager._instance.GenerateLevels(GD.current_Phase, Lev);
    }

    /// <summary>
    /// Reads spin as decimal digits, one per log from left to right: 2 becomes -1 and other digits
    /// pass as they are. For example, 1202 gives logs 0 to 3 the spins 1, -1, 0, -1. Leading zeros
    /// are lost because the digits come from the number's text. Logs needs one entry per digit,
    /// each with rotate_Cube.
    /// </summary>
    public void distributeSpinToLogs(int spin)
    {
        char[] spinArray = spin.ToString().ToCharArray();
        for (int i = 0; i < spinArray.Length; i++)
        {
            int currentSpin = int.Parse(spinArray[i].ToString());

            if (currentSpin == 2) currentSpin = -1;
            Logs[i].GetComponent<rotate_Cube>().current_spin = currentSpin;

            Logs[i].GetComponent<rotate_Cube>().updateSpin();
        }
    }


    /// <summary>
    /// Stops play at once so no further completion can run, then saves progress through Gameover.
    /// </summary>
    public void gameoverCall()
    {
        GD.isPlaying = false;
        StartCoroutine(Gameover());
    }

    public void StoreStateCall()
    {
        GD.isPlaying = false;
        StartCoroutine(StoreGameStateBeforeGameOver());
    }
    /// <summary>
    /// Besides destroying each tracked knife, it stops the bonus countdown and hides its labels and
    /// both wind effects. The pause exit, game over, completion and replay paths all clear level
    /// state here.
    /// </summary>
    public void resetKnifes()
    {
        foreach (GameObject a in spawnedKnifes)
        {
            a.SetActive(false);
            Destroy(a);
        }
        spawnedKnifes.Clear();


        CancelInvoke(nameof(bonusTimer));

        bonusLevel_Text.gameObject.SetActive(false);
        _bonusTimer_text.gameObject.SetActive(false);
        WindAnimation[0].SetActive(false);
        WindAnimation[1].SetActive(false);
    }

    public void scoreManager()
    {
        scoreText.text = GD.score.ToString();
    }

    /// <summary>
    /// Sums ammo over the active layers only: with ammo {3,2,5} and 2 active layers the label shows
    /// 5.
    /// </summary>
    public void AmmoManager()
    {
        GD.totalAmmo = 0;
        Debug.Log("AMmo length =" + GD.ammo.Length);
        for (int i = 0; i < GD.Active_Layers; i++)
        {
            GD.totalAmmo = GD.ammo[i] + GD.totalAmmo;
        }
        Ammo1Text.text = GD.totalAmmo.ToString();
    }

    /// <summary>
    /// Next entry of loadingArray to show; it goes back to 0 once it reaches the array length.
    /// </summary>
    int loadingIndex = 0;
    public void LoadingTextAnimationStart()
    {
        loadingText.text = loadingArray[loadingIndex];
        loadingIndex++;
        if (loadingIndex == loadingArray.Length)
            loadingIndex = 0;
    }
    public void LoadingTextAnimationStop()
    {
        CancelInvoke(nameof(LoadingTextAnimationStart));
    }

    /// <summary>
    /// Scrolls the level list by one step of 1/128 of the normalized range for every nine unlocked
    /// levels, less one step. For example, 40 unlocked gives 4.44, which rounds to 4, minus 1 is 3,
    /// so the position is 1 - 3/128 ≈ 0.977. A result of zero keeps the list at the top.
    /// </summary>
    public void GetCurrentScrollValue()
    {

        float scrollval = 0;
        float avg = (float)GD.Unlocked_Levels / 9;
        Debug.Log("AVG :" + avg);
        int levelAvg = (int)Math.Round(avg);
        levelAvg -= 1;
        Debug.Log("levelAvg ::" + levelAvg);
        if (levelAvg != 0)
        {
            scrollval = levelAvg * 0.0078125f;
            if (scrollval == 0)
            {
                levelScrollRect.verticalNormalizedPosition = 1f;
            }
            Debug.Log("GetCurrentScrollValue :" + (1f - scrollval));
            levelScrollRect.verticalNormalizedPosition = (1f - scrollval);
        }
        else
        {
            levelScrollRect.verticalNormalizedPosition = 1f;
        }

    }

    /// <summary>
    /// When Current_Level divides by 3 the spawn point swaps its sprite for its Animation;
    /// otherwise the sprite, fixed position and rotation are restored.
    /// </summary>
    private void SetLevelSpin()
    {
        if (GD.Current_Level % 3 == 0)
        {
            SpawnPoint.GetComponent<SpriteRenderer>().enabled = false;
            SpawnPoint.GetComponent<Animation>().enabled = true;
            Debug.LogError("RUN");
        }
        else
        {
            SpawnPoint.GetComponent<SpriteRenderer>().enabled = true;
            SpawnPoint.GetComponent<Animation>().enabled = false;
            SpawnPoint.transform.position = new Vector3(0, -23.8f, 50);
            SpawnPoint.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }
    }

    /// <summary>
    /// Puts the spawn point back to its static pose and hides the obstacle. It also cancels any
    /// scheduled SetAir and clears GD.airOn. LevelAddOns calls this first, so each level starts
    /// from the plain setup.
    /// </summary>
    void SetSpinToNormal()
    {
        objStakale.gameObject.SetActive(false);
        GD.spinOn = false;
        SpawnPoint.GetComponent<SpriteRenderer>().enabled = true;
        SpawnPoint.GetComponent<Animation>().enabled = false;
        SpawnPoint.transform.position = new Vector3(0, -23.8f, 50);
        SpawnPoint.transform.localRotation = Quaternion.Euler(0, 0, 0);
        if (GD.airOn)
        {
            CancelInvoke(nameof(SetAir));
            GD.airOn = false;
        }
    }
    /// <summary>
    /// Turns on the animated spawn point and sets GD.spinOn; the obstacle is hidden.
    /// </summary>
    void SetSpinPendulum()
    {
        GD.spinOn = true;
        objStakale.gameObject.SetActive(false);
        SpawnPoint.GetComponent<SpriteRenderer>().enabled = false;
        SpawnPoint.GetComponent<Animation>().enabled = true;
    }
    /// <summary>
    /// Kills any earlier tween with id "1" so repeated calls do not stack movements. More layers
    /// place the obstacle lower. It then moves along X toward -14.3 and back, in yoyo loops of 1.5
    /// seconds, 2000 times.
    /// </summary>
    void SetObstacle()
    {
        DOTween.Kill("1");
        var pos = objStakale.localPosition;
        switch (GD.Active_Layers)
        {
            case 1:
                objStakale.localPosition = new Vector3(pos.x, -9, pos.z);
                break;
            case 2:
                objStakale.localPosition = new Vector3(pos.x, -9, pos.z);
                break;
            case 3:
                objStakale.localPosition = new Vector3(pos.x, -10, pos.z);
                break;
            case 4:
                objStakale.localPosition = new Vector3(pos.x, -12, pos.z);
                break;
            case 5:
                objStakale.localPosition = new Vector3(pos.x, -14, pos.z);
                break;
            default:
                objStakale.localPosition = new Vector3(pos.x, -9, pos.z);
                break;
        }
        objStakale.gameObject.SetActive(true);
        objStakale.DOMoveX(-14.3f, 1.5f)
                          .SetLoops(2000, LoopType.Yoyo)
                          .SetId("1");

    }
    /// <summary>
    /// Picks one of two wind directions at random, sets GD.Air_Dir to 1 or 2 and shows only the
    /// matching wind effect.
    /// </summary>
    void SetAir()
    {
        GD.airOn = true;
        int r = UnityEngine.Random.Range(0, 2);
        if (r == 0)
        {
            GD.Air_Dir = 1;
            WindAnimation[0].SetActive(true);
            WindAnimation[1].SetActive(false);
        }
        else
        {
            GD.Air_Dir = 2;
            WindAnimation[1].SetActive(true);
            WindAnimation[0].SetActive(false);
        }
    }
    /// <summary>
    /// Chooses the level's extra challenge by level number: none up to 5, the pendulum spawn for
    /// 6-10, the moving obstacle for 11-15 and wind for 16-20. Above 20 there is wind plus an
    /// independent 50% chance each of the obstacle and the pendulum, so level 23 may have both, one
    /// or neither.
    /// </summary>
    void LevelAddOns()
    {
        SetSpinToNormal();
        if (GD.Current_Level > 5)
        {
            if (GD.Current_Level <= 10)
            {
                SetSpinToNormal();
                SetSpinPendulum();
            }
            else if (GD.Current_Level <= 15)
            {
                SetSpinToNormal();
                SetObstacle();
            }

            else if (GD.Current_Level <= 20)
            {
                SetSpinToNormal();
                SetAir();
            }

            else if (GD.Current_Level > 20)
            {
                SetAir();
                int a = rnd.Next(0, 2);

                if (a == 1)
                {
                    SetObstacle();
                    Debug.LogError("OBBBBBBBBBBBBBBBBB");
                }

                int b = rnd.Next(0, 2);

                if (b == 1)
                {
                    SetSpinPendulum();
                    Debug.LogError("Spinnnnnnnnnnnnn");
                }
            }
        }

    }

    /// <summary>
    /// With at least ten diamonds it spends ten, saves the new count at once, continues the failed
    /// level and closes menu 4. With fewer, it opens the purchase canvas and deducts nothing.
    /// </summary>
    public void checkDaimondAndPlay()
    {
        if (GD.Diamond_Count >= 10)
        {
            GD.Diamond_Count -= 10;
            PlayerPrefs.SetInt("D_count", GD.Diamond_Count);
            continueToPlay();
            ScreenFlowManager._instance.closeMenu_Tween(4);
        }
        else
        {
            iapCanvas.SetActive(true);

        }

    }

    /// <summary>
    /// Target of logcallback and of AnimateLog's completion.
    /// </summary>
    public void OnLogAnimationComp()
    {

    }
}
