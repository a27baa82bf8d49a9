/*
 * Drives the game-over menu. On enable it shows the current level. The replay path clears knives,
 * waits half a second, shows the loading screen for two seconds, restarts a level through
 * GameController and closes the menu named by the index. CountDownFive shows a five-second
 * countdown.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameOver_Manager : MonoBehaviour
{
    public TextMeshProUGUI LevelText;
    public GameObject LoadingScreen,ContinueBtn,ImageCount;
    public TextMeshProUGUI countText;
    private void OnEnable()
    {
        LevelText.text = string.Format("Level {0}", GD.Current_Level.ToString());
    }

    public void ReplayLevel(int index)
    {
        GameController._instance.resetKnifes();
        StartCoroutine(Replay_Level(index));
    }

    

    /// <summary>
    /// Index 3 restarts GD.Current_Level - 1 and any other index GD.Current_Level; the same index
    /// then picks the menu that closeMenu_Tween closes.
    /// </summary>
    public IEnumerator Replay_Level(int index)
    {
        yield return new WaitForSeconds(0.5f);
        LoadingScreen.SetActive(true);
        yield return new WaitForSeconds(2f);
        LoadingScreen.SetActive(false);
        if (index == 3)
        {
            GameController._instance.startTheGame(GD.Current_Level - 1);
        }
        else
        {
            GameController._instance.startTheGame(GD.Current_Level);
        }
        ScreenFlowManager._instance.closeMenu_Tween(index);
    }

    


    /// <summary>
    /// After a 0.8 second delay it counts from 5 down to 1, one number per second with a punch on
    /// each, then hides the counter.
    /// </summary>
    public IEnumerator CountDownFive()
    {
        yield return new WaitForSeconds(0.8f);
        ImageCount.SetActive(true);
        for (int i=5; i >0; i--)
        {
            countText.text = i.ToString();
            ImageCount.transform.DOPunchScale(new Vector3(0.2f,0.2f,0.2f),0.2f,10,1);
            yield return new WaitForSeconds(1f);
        }
        ImageCount.SetActive(false);
    }

    public void WatchVideo()
    {
    }


    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
