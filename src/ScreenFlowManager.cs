using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Opens and closes the menus. Menus are indexed 0 quit screen, 1 settings panel, 2 pause menu,
/// 3 level-completed menu and 4 game-over menu.
/// </summary>
public class ScreenFlowManager : MonoBehaviour
{
    public static ScreenFlowManager _instance;
    public GameObject[] Menus;

    private void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// Scales the menu down, then hides it and gives back its size for the next opening.
    /// </summary>
    public void closeMenu_Tween(int index)
    {
        GameObject menu = Menus[index];
        menu.transform.DOScale(Vector3.zero, 0.2f).OnComplete(() =>
        {
            menu.SetActive(false);
            menu.transform.localScale = Vector3.one;
        });
    }

    public void OpenPauseMenu()
    {
        GameController._instance.PauseMenu_Obj.SetActive(true);
    }

    public void OpenLevelCompletedScreen()
    {
        GameController._instance.Level_comp_Obj.SetActive(true);
    }

    public void OpenGameOverMenu()
    {
        GameController._instance.Gameover_Obj.SetActive(true);
        GameOver_Manager gameOver = GameController._instance.Gameover_Obj.GetComponent<GameOver_Manager>();
        gameOver.StartCoroutine(gameOver.CountDownFive());
    }

    public void HomeToQuit()
    {
        GameController._instance.QuitScreen.SetActive(true);
    }

    public void PlayScreenToHome()
    {
        closeMenu_Tween(2);
        GameController._instance.StartBtn.SetActive(true);
    }
}
