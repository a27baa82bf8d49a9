// Stand-in for the game's wrapper of the second ad network, whose SDK and service can't be had
// here: each call writes a line, and a rewarded video counts as watched and gives what a finished
// Unity Ads rewarded video gives.
using UnityEngine;

public class Ad_Manager : MonoBehaviour
{
    public static Ad_Manager _instance;

    private void Awake()
    {
        _instance = this;
    }

    public void Initialize_AdSystem()
    {
        Debug.Log("Ad network: initialised");
    }

    public void requestIntertialAndRewardVideo()
    {
        Debug.Log("Ad network: interstitial and rewarded video requested");
    }

    public void Show_Interstial()
    {
        Debug.Log("Ad network: interstitial shown");
    }

    public void ShowRewardVideo()
    {
        Debug.Log("Ad network: rewarded video watched");
        GD.Diamond_Count += 5;
        GameController._instance.showDiamond();
        if (GD.is_waitingForReward)
        {
            GameController._instance.continueToPlay();
            ScreenFlowManager._instance.closeMenu_Tween(4);
            GD.is_waitingForReward = false;
        }
    }
}
