// Stand-in for the game's wrapper of the game-services leaderboard and achievements, whose service
// can't be had here: each call writes what it would post.
using UnityEngine;

public class GPGS_Manager : MonoBehaviour
{
    public static GPGS_Manager _instance;

    private void Awake()
    {
        _instance = this;
    }

    public void postScoreToLeaderBoard(int score)
    {
        Debug.Log("Leaderboard: post " + score);
    }

    public void IncrementAchievment(int steps, int layer)
    {
        Debug.Log("Achievement: layer " + layer + " incremented by " + steps);
    }

    public void ReportProgress(int progress, int layer)
    {
        Debug.Log("Achievement: layer " + layer + " progress " + progress);
    }
}
