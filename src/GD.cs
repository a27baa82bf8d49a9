/*
 * Holds the game's global state as static fields that the gameplay, level, ad and menu scripts
 * read and write. It covers the playing flag, level and unlock counters, score and diamonds,
 * per-layer ammo, spin and wind settings, and the lookup tables LevelManager fills at startup.
 */
using System.Collections.Generic;
using UnityEngine;


public static class GD
{
   public static bool isPlaying = false;
    public static int LevelPosted = 1;
    public static bool isHomeScreen;

    public static int ammo1 = 5;
    public static int ammo2 = 5;
    public static int ammo3 = 5;
    public static int totalAmmo = 0;
    public static bool CanContinue;
    public static int score = 0;
    public static int Ad_session_Count = 0;
    public static int rewardAd_type = 0;
    public static int Interstial_AD_type = 0;
    public static int Diamond_Count = 0;
    public static int Current_Level = 1;
    public static int Unlocked_Levels = 1;
    public static int current_Phase = 1;
    public static int CurrentCheckPoint = 7;

    public static int Active_Layers = 1;
    public static int Total_Layers = 5;
    /// <summary>
    /// Knives allowed per layer; LevelManager also spaces each layer's level brackets by these
    /// values.
    /// </summary>
    public static int[] LayerLimits = { 8,14,20,26,32 };
    public static int[] ammo;
    public static Dictionary<int,int[]> Layer_levelBracket_Dic= new Dictionary<int,int[]>();
    public static int current_Layer=1;
    public static bool spinOn;

    public static bool dualSpin=false;
    public static int posSpin = 1;
    public static int NegSpin = 2;

    public static bool airOn;
    public static int Air_Dir;
    public static bool bonusLevel=false;

    public static int adFreeVer = 0;

    public static Dictionary<int, int[]> Bracket_level_spins = new Dictionary<int, int[]>();
    public static int[] spins = new int[Total_Layers];
    public static bool is_waitingForReward;
    public static Dictionary<int,int[]> Spin_Dic = new Dictionary<int,int[]>();
    /// <summary>
    /// Three flags that settingsState mirrors into its toggles; KnifeScript vibrates only when
    /// index 2 is true.
    /// </summary>
    public static bool[] SoundsSetting = new bool[3];
}
