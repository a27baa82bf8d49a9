/*
 * Shows Unity Ads and grants rewards. Callers pass a type: 0 plays the plain video placement, and
 * any other value plays the rewarded placement. When the placement is not ready, the call falls
 * back to Ad_Manager's own interstitial or reward video. Only a finished rewarded ad pays out,
 * through HandleShowResult.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class Unity_Ad_Manager : MonoBehaviour
{
    public static Unity_Ad_Manager _instance;
    private void Awake()
    {
        _instance = this;
    }
    void Start()
    {
        // Test mode is off; ShowAdWhenReady waits on isInitialized rather than assuming
        // initialization finishes here.
        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
    }


  

    /// <summary>
    /// Checks once per frame until the SDK reports it is initialized, then shows the ad.
    /// </summary>
    public IEnumerator ShowAdWhenReady(int type)
    {
        while (!Advertisement.isInitialized)
        {
            yield return null;
        }
        ShowRewardedAd(type);
    }

    public void ShowRewardedAd(int Ad_type)
    {
        Debug.Log("Unity Ad Called!");
        string placement = "video";
        if (Ad_type == 0)
        {
            placement = "video";
            if (Advertisement.IsReady("video"))
            {
                var option = new ShowOptions { resultCallback = HandleShowResult_Video };
                Advertisement.Show(placement, option);
            }
            else
            {
                Ad_Manager._instance.Show_Interstial();
            }
        }
        else
        {
            placement = "rewardedVideo";
            if (Advertisement.IsReady("rewardedVideo"))
            {
                var option = new ShowOptions { resultCallback = HandleShowResult };
                Advertisement.Show(placement, option);
            }
            else
            {
                Ad_Manager._instance.ShowRewardVideo();
            }
        }
    }






    /// <summary>
    /// A finished rewarded ad adds 5 diamonds. If a continue was pending, it also resumes play,
    /// closes menu 4 and clears the flag. Skips and failures give nothing and leave the flag set.
    /// </summary>
    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");

                GD.Diamond_Count += 5;
                GameController._instance.showDiamond();
                if (GD.is_waitingForReward)
                {
                    GameController._instance.continueToPlay();
                    ScreenFlowManager._instance.closeMenu_Tween(4);

                    GD.is_waitingForReward = false;
                }

                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

    /// <summary>
    /// The plain video carries no reward, so a finished result matches no case and does nothing.
    /// </summary>
    private void HandleShowResult_Video(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }
    // Update is called once per frame
    void Update()
    {
    }
}
