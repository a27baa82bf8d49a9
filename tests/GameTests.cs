/*
 * Plays the game end to end through the Game helpers. Each test starts a scene from a given
 * PlayerPrefs file, drives it with scripted commands such as "tap", "wait", "swipe", "level" and
 * "back", and then checks GameController fields, GD's static state, the saved file and the console
 * output. Sounds, ads, vibration and shares appear only as lines in Game.Output, so the tests
 * check those effects as text. The tests share static state (GameController._instance, GD and the
 * prefs file), so they run one at a time. Each test begins with Game.Start or Game.Play, which
 * rewrites that file and resets GD.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
    /// <summary>
    /// Read on every use rather than cached, so it gives whatever GameController._instance is at
    /// that moment, including after a second Game.Play in the same test.
    /// </summary>
    static GameController gc => Game.Controller;

    [Fact]
    public void LoadingEndsWithTheLevelBracketsBuilt()
    {
        Game.Start();
        Assert.False(gc.LoadingScreen.activeSelf);
        // Each layer count's bracket list is checked at both ends: one layer gives 8 to 8, and
        // five layers give 672 to 1152.
        Assert.Equal(new[] { 8, 22, 84, 250, 672 }, Enumerable.Range(1, 5).Select(layers => GD.Layer_levelBracket_Dic[layers][0]));
        Assert.Equal(new[] { 8, 64, 224, 640, 1152 }, Enumerable.Range(1, 5).Select(layers => GD.Layer_levelBracket_Dic[layers].Last()));
        Assert.Contains("Sound: opening music", Game.Output);
    }

    [Fact]
    public void TheGridOpensOnlyTheUnlockedLevels()
    {
        Scene scene = Game.Start("played=1\nLevel=3\nU_Level=3\nD_count=0\n");
        scene.Run("tap Start");
        scene.Run("wait 1");
        var buttons = Level_Page_Manager._instance.levelSpawn_Dic;
        // The count is 1152, the last bracket value for five layers checked in the loading test.
        // With U_Level=3, only keys 1 to 3 are interactable.
        Assert.Equal(1152, buttons.Count);
        Assert.Equal(new[] { 1, 2, 3 }, buttons.Where(b => b.Value.GetComponent<Button>().interactable).Select(b => b.Key));
        // Level 4 is locked, so tapping it must leave the grid open and play stopped.
        scene.Run("level 4");
        Assert.False(GD.isPlaying);
        Assert.True(gc.Levels_page.activeSelf);
        scene.Run("level 3");
        Assert.True(GD.isPlaying);
        Assert.Equal(3, GD.Current_Level);
        Assert.False(gc.Levels_page.activeSelf);
        Assert.Contains("Sound: button", Game.Output);
    }

    [Fact]
    public void ALevelIsGeneratedAsItsNumberSays()
    {
        Scene scene = Game.Play(1);
        // Starts a level straight through startTheGame, skipping the grid. After 2 s it checks the
        // knives per layer, that the number of active logs equals the number of layers, and the
        // bonus flag. For example, level 10 gives two layers of 2 knives and is a bonus level.
        void Level(int level, int[] knives, bool bonus)
        {
            gc.startTheGame(level);
            scene.Run("wait 2");
            Assert.Equal(knives, GD.ammo);
            Assert.Equal(knives.Length, gc.Logs.Count(l => l.activeSelf));
            Assert.Equal(bonus, GD.bonusLevel);
        }
        Level(1, new[] { 1 }, false);
        // Level 1 has no spin, no wind and no obstacle.
        Assert.False(GD.spinOn || GD.airOn || gc.objStakale.gameObject.activeSelf);
        Level(10, new[] { 2, 2 }, true);
        Assert.True(gc._bonusTimer_text.gameObject.activeSelf);
        Assert.True(GD.spinOn && gc.SpawnPoint.GetComponent<Animation>().enabled);
        Level(11, new[] { 3, 3 }, false);
        Assert.True(gc.objStakale.gameObject.activeSelf);
        Assert.False(GD.spinOn);
        Level(16, new[] { 8, 8 }, false);
        // Level 16 turns the wind on, with exactly one wind animation shown.
        Assert.True(GD.airOn && gc.WindAnimation.Count(w => w.activeSelf) == 1);
        Level(20, new[] { 8, 12 }, true);
        // Level 23 is in the second bracket of two layers: spin 12, the outer log turning one way
        // and the inner the other.
        Level(23, new[] { 8, 1 }, false);
        Assert.Equal(new[] { 1, -1 }, gc.Logs.Take(2).Select(l => l.GetComponent<rotate_Cube>().current_spin));
        // Level 65 needs three layers, and the third has one knife.
        Level(65, new[] { 8, 14, 1 }, true);
    }

    [Fact]
    public void OnlyAnUpwardSwipeThrowsTheKnife()
    {
        Scene scene = Game.Play(2);
        Assert.Equal("2", gc.Ammo1Text.text);
        // Both swipes are rejected. Screen y grows upward, so 900 to 600 moves down, and 600 to
        // 640 is only a 40-pixel rise. Ammo therefore stays at 2.
        Game.Swipe(scene, 900, 600);
        Game.Swipe(scene, 600, 640);
        Assert.Equal(2, GD.ammo[0]);
        // The host's swipe command is expected to throw, taking both the count and its label from
        // 2 to 1.
        scene.Run("swipe");
        Assert.Equal(1, GD.ammo[0]);
        Assert.Equal("1", gc.Ammo1Text.text);
        Assert.Contains("Sound: throw", Game.Output);
    }

    [Fact]
    public void KnivesStickAndScoreAndTheLastCompletesTheLevel()
    {
        Scene scene = Game.Play(2);
        Game.Freeze(0);
        // Freeze keeps the first knife where it sticks at the log's bottom, so the test can move
        // it aside before the second throw.
        scene.Run("swipe");
        scene.Run("wait 1");
        GameObject first = gc.spawnedKnifes[0];
        Assert.Equal(gc.Logs[0].transform, first.transform.parent);
        // A stuck knife becomes a kinematic child of the log, so it turns with the log.
        Assert.Equal(RigidbodyType2D.Kinematic, first.GetComponent<Rigidbody2D>().bodyType);
        Assert.Equal(1, GD.score);
        Assert.Contains("Sound: knife hit", Game.Output);
        scene.Run("wait 1");
        Assert.Equal("1", gc.scoreText.text);
        // Half a turn carries the first knife to the top, out of the second knife's way. Level 2's
        // two knives then clear the log and break it.
        gc.Logs[0].transform.Rotate(0, 0, 180);
        scene.Run("swipe");
        scene.Run("wait 0.7");
        Assert.Equal(2, GD.score);
        Assert.Equal("2", gc.scoreText.text);
        Assert.False(gc.Logs[0].activeSelf);
        Assert.True(gc.Pieces1_Anim[0].activeSelf);
        Assert.Contains("Sound: logs break", Game.Output);
        scene.Run("wait 1");
        // Winning level 2 makes level 3 current and unlocked, and writes U_Level=3 to the prefs
        // file straight away.
        Assert.True(gc.Level_comp_Obj.activeSelf);
        Assert.Equal(3, GD.Current_Level);
        Assert.Equal(3, GD.Unlocked_Levels);
        Assert.Contains("U_Level=3", File.ReadAllText(PlayerPrefs.path));
        Assert.Contains("Leaderboard: post 3", Game.Output);

        // The selector without arguments spawns a fourth layer's knife while that layer has ammo.
        GD.Active_Layers = 4;
        GD.ammo = new[] { 0, 0, 0, 1 };
        GD.ammo1 = GD.ammo3 = 0;
        Assert.Contains(3, Enumerable.Range(0, 64).Select(_ => { gc.KnifeSelector(); return GD.current_Layer; }).ToList());
    }

    [Fact]
    public void AKnifeOnAStuckKnifeOrTheObstacleEndsTheRound()
    {
        Scene scene = Game.Play(2);
        // Switched on before the loss. The output is later expected to hold a Vibrate line.
        GD.SoundsSetting[2] = true;
        Game.Freeze(0);
        // LoseRound's second knife hits the first, which is still at the bottom of the frozen log.
        Game.LoseRound(scene);
        Assert.False(GD.isPlaying);
        Assert.True(gc.Gameover_Obj.activeSelf);
        Assert.Equal("Level 2", gc.GameoverMenu_LevelText.text);
        GameOver_Manager menu = gc.Gameover_Obj.GetComponent<GameOver_Manager>();
        // The countdown shows 5 half a second after the loss and 1 four seconds later. It is
        // hidden one second after that.
        scene.Run("wait 0.5");
        Assert.True(menu.ImageCount.activeSelf);
        Assert.Equal("5", menu.countText.text);
        scene.Run("wait 4");
        Assert.Equal("1", menu.countText.text);
        scene.Run("wait 1");
        Assert.False(menu.ImageCount.activeSelf);
        Assert.Contains("Sound: knife fail", Game.Output);
        Assert.Contains("Vibrate", Game.Output);

        scene = Game.Play(11);
        // Kills the tweens with id "1", then puts objStakale at y -9, where the single thrown
        // knife is expected to hit it and end the round.
        DG.Tweening.DOTween.Kill("1");
        gc.objStakale.position = new Vector3(0, -9, 0);
        scene.Run("swipe");
        scene.Run("wait 1.5");
        Assert.True(gc.Gameover_Obj.activeSelf);
        Assert.Equal("Level 11", gc.GameoverMenu_LevelText.text);
    }

    [Fact]
    public void ContinuingCostsTenDiamondsAndGivesTwoKnives()
    {
        // Ten diamonds is exactly one continue's cost, so the count drops to 0 and the level
        // resumes with 2 knives.
        Scene scene = Game.Play(2, "played=1\nLevel=2\nU_Level=2\nD_count=10\n");
        Game.Freeze(0);
        Game.LoseRound(scene);
        scene.Run("tap Continue");
        scene.Run("wait 0.5");
        Assert.Equal(0, GD.Diamond_Count);
        Assert.Equal("2", gc.Ammo1Text.text);
        Assert.True(GD.isPlaying);
        Assert.False(gc.Gameover_Obj.activeSelf);

        Game.LoseRound(scene);
        // One diamond short: Continue opens iapCanvas instead, takes nothing, and play stays
        // stopped.
        GD.Diamond_Count = 9;
        scene.Run("tap Continue");
        Assert.True(gc.iapCanvas.activeSelf);
        Assert.Equal(9, GD.Diamond_Count);
        Assert.False(GD.isPlaying);
    }

    [Fact]
    public void RewardedAdsGiveFiveDiamondsAndGoOnWithTheRoundFromEitherNetwork()
    {
        Scene scene = Game.Play(2);
        Game.Freeze(0);
        Game.LoseRound(scene);
        scene.Run("tap Continue");
        // FreeDiamonds after the failed Continue gives 5 diamonds without resuming the round.
        scene.Run("tap FreeDiamonds");
        Assert.Equal(5, GD.Diamond_Count);
        Assert.False(GD.isPlaying);
        Assert.Contains("Ad network: rewarded video watched", Game.Output);

        // WatchVideo adds 5 more and resumes play; its output line names the other ad network. A
        // second loss then checks that 10 becomes 15.
        scene.Run("tap WatchVideo");
        scene.Run("wait 0.5");
        Assert.Contains("Unity Ads: rewardedVideo shown", Game.Output);
        Assert.Equal(10, GD.Diamond_Count);
        Assert.True(GD.isPlaying);
        Assert.False(gc.Gameover_Obj.activeSelf);

        Game.LoseRound(scene);
        scene.Run("tap WatchVideo");
        scene.Run("wait 0.5");
        Assert.Equal(15, GD.Diamond_Count);
        Assert.Equal("15", gc.DiamondText.text);
        Assert.True(GD.isPlaying);
        Assert.False(gc.Gameover_Obj.activeSelf);
    }

    [Fact]
    public void TheBonusLevelUsesNoKnivesAndEndsWhenItsTimeRunsOut()
    {
        // Level 5 is a bonus level. The second knife lands on the first at the frozen log's
        // bottom, yet ammo stays 5 and the round goes on.
        Scene scene = Game.Play(5);
        Game.Freeze(0);
        scene.Run("swipe");
        scene.Run("wait 1");
        scene.Run("swipe");
        scene.Run("wait 1");
        Assert.Equal(5, GD.ammo[0]);
        Assert.True(GD.isPlaying);
        Assert.False(gc.Gameover_Obj.activeSelf);
        // About 2 s into the level the timer reads 7. Six seconds later the level has not ended; 2
        // s after that it is complete and level 6 is current.
        Assert.Equal("Time : 7", gc._bonusTimer_text.text);
        scene.Run("wait 6");
        Assert.False(gc.Level_comp_Obj.activeSelf);
        scene.Run("wait 2");
        Assert.True(gc.Level_comp_Obj.activeSelf);
        Assert.Equal(6, GD.Current_Level);
    }

    [Fact]
    public void ADiamondThatAFlyingKnifePassesIsCounted()
    {
        Scene scene = Game.Play(1);
        Game.Freeze(0);
        // Freeze turned the diamonds away from the bottom. Resetting the rotation brings diamond 0
        // back into the knife's path.
        gc.Logs[0].transform.localRotation = Quaternion.identity;
        gc.Diamonds[0].SetActive(true);
        scene.Run("swipe");
        scene.Run("wait 0.7");
        Assert.False(gc.Diamonds[0].activeSelf);
        Assert.Equal(1, GD.Diamond_Count);
        Assert.Equal("1", gc.DiamondText.text);
    }

    [Fact]
    public void PauseResumeHomeAndQuit()
    {
        Scene scene = Game.Play(1);
        scene.Run("tap Pause");
        Assert.False(GD.isPlaying);
        Assert.True(gc.PauseMenu_Obj.activeSelf);
        // A swipe while paused throws nothing.
        scene.Run("swipe");
        Assert.Equal(1, GD.ammo[0]);
        scene.Run("tap Resume");
        scene.Run("wait 0.5");
        Assert.True(GD.isPlaying);
        Assert.False(gc.PauseMenu_Obj.activeSelf);
        scene.Run("tap Pause");
        scene.Run("tap Home");
        scene.Run("wait 0.5");
        // Home clears the thrown knives and shows the start button again.
        Assert.False(gc.PauseMenu_Obj.activeSelf);
        Assert.True(gc.StartBtn.activeSelf);
        Assert.Empty(gc.spawnedKnifes);
        scene.Run("back");
        Assert.True(gc.QuitScreen.activeSelf);
        scene.Run("tap QuitNo");
        scene.Run("wait 0.5");
        Assert.False(gc.QuitScreen.activeSelf);
        scene.Run("back");
        scene.Run("tap QuitYes");
        Assert.True(Application.hasQuit);
    }

    [Fact]
    public void ReplayAndNextLevel()
    {
        Scene scene = Game.Play(2);
        Game.Freeze(0);
        Game.LoseRound(scene);
        // Retry shows the loading screen after 1 s. By 3 s it has restarted level 2 with its full
        // 2 knives.
        scene.Run("tap Retry");
        scene.Run("wait 1");
        Assert.True(gc.LoadingScreen.activeSelf);
        scene.Run("wait 2");
        Assert.False(gc.Gameover_Obj.activeSelf);
        Assert.True(GD.isPlaying);
        Assert.Equal(2, GD.Current_Level);
        Assert.Equal(new[] { 2 }, GD.ammo);

        scene = Game.Play(1);
        // Level 1's single knife completes the level, so Replay and Next are tapped on the
        // level-complete menu.
        scene.Run("swipe");
        scene.Run("wait 2");
        scene.Run("tap Replay");
        scene.Run("wait 3");
        Assert.False(gc.Level_comp_Obj.activeSelf);
        Assert.Equal(1, GD.Current_Level);
        scene.Run("swipe");
        scene.Run("wait 2");
        scene.Run("tap Next");
        scene.Run("wait 2");
        Assert.False(gc.Level_comp_Obj.activeSelf);
        Assert.Equal(2, GD.Current_Level);
        Assert.Equal(new[] { 2 }, GD.ammo);
    }

    [Fact]
    public void SavedProgressIsLoadedOnTheNextStart()
    {
        // Starts from an empty prefs file rather than Play's default, so level 2 gets unlocked
        // only by winning level 1. Start(null) then keeps that file, as a restart would.
        Scene scene = Game.Play(1, "");
        scene.Run("swipe");
        scene.Run("wait 2");
        scene = Game.Start(null);
        Assert.Equal(2, GD.Unlocked_Levels);
        Assert.Equal(2, GD.Current_Level);
        scene.Run("tap Start");
        scene.Run("wait 1");
        scene.Run("level 2");
        Assert.True(GD.isPlaying);
    }

    [Fact]
    public void EveryFifthEndedRoundShowsAnInterstitialAlternatingTheNetworks()
    {
        Scene scene = Game.Play(1);
        // Output builds up over all ten rounds, because Game.Start runs only once. No interstitial
        // appears by round 4, one network's by round 5, and the other's by round 10.
        for (int round = 1; round <= 10; round++)
        {
            scene.Run("swipe");
            scene.Run("wait 2");
            if (round == 4)
                Assert.DoesNotContain("interstitial shown", Game.Output);
            if (round == 5)
                Assert.Contains("Ad network: interstitial shown", Game.Output);
            scene.Run("tap Replay");
            scene.Run("wait 3");
        }
        Assert.Contains("Unity Ads: video shown", Game.Output);
    }

    [Fact]
    public void RateShareAndTheSettingsToggles()
    {
        Scene scene = Game.Start();
        scene.Run("tap RateUs");
        scene.Run("tap Share");
        Assert.Contains("Open URL: https://play.google.com/store/apps/details?id=com.ninja.shurikenthrow", Game.Output);
        Assert.Contains("Share: https://play.google.com/store/apps/details?id=com.ninja.shurikenthrow", Game.Output);
        // Set before Settings opens, so the toggles must copy it there. The false in the middle
        // checks the order, not just one shared value.
        GD.SoundsSetting = new[] { true, false, true };
        scene.Run("tap Settings");
        Toggle[] toggles = ScreenFlowManager._instance.Menus[1].GetComponent<settingsState>().Settings;
        Assert.Equal(GD.SoundsSetting, toggles.Select(t => t.isOn));
    }

    [Fact]
    public void LogsMenuArtBackgroundAndNewKnife()
    {
        Scene scene = Game.Play(2);
        scene.Run("swipe");
        scene.Run("wait 1");
        Transform log = gc.Logs[0].transform, knife = gc.spawnedKnifes[0].transform;
        rotate_Cube spin = log.GetComponent<rotate_Cube>();
        // The log keeps turning after the hit and carries the knife with it. The knife's x changes
        // while its distance to the log's centre stays the same to three decimals.
        float before = log.localRotation.angle;
        Vector3 stuck = knife.position;
        scene.Run("wait 0.5");
        Assert.NotEqual(before, log.localRotation.angle);
        Assert.NotEqual(stuck.x, knife.position.x);
        Assert.Equal(Distance(stuck, log.position), Distance(knife.position, log.position), 3);
        // A log drawn to slow down eases below speed 1, then turns round at full speed.
        for (int i = 0; i < 50 && !(spin.direction_rot > 1 && spin.direction_rot < 2); i++)
        {
            spin.changeDirection(1);
            spin.direction_rot = 2;
            scene.Run("wait 0.017");
        }
        Assert.InRange(spin.direction_rot, 1, 2);
        scene.Run("wait 1");
        Assert.True(spin.direction_rot < 0);

        // MenuArt stands still while a level plays and turns again once Home is tapped.
        Transform art = GameObject_Named("MenuArt").transform;
        float playing = art.localRotation.angle;
        scene.Run("wait 0.5");
        Assert.Equal(playing, art.localRotation.angle);
        scene.Run("tap Pause");
        scene.Run("tap Home");
        scene.Run("wait 0.5");
        Assert.NotEqual(playing, art.localRotation.angle);

        // 60 / 33.75 equals 1920 / 1080, the stub screen's height over its width.
        Assert.Equal(new Vector3(33.75f, 60, 1), GameObject_Named("Background").transform.localScale);

        // A knife built by hand, dynamic and moving up at 30 units a second from 8 below the log.
        // It covers the gap in about 0.3 s, well within the wait, and must then stick as a
        // kinematic child of the log.
        var thrown = new GameObject("NewKnife");
        thrown.AddComponent<Rigidbody2D>().velocity = new Vector2(0, 30);
        thrown.AddComponent<CircleCollider2D>();
        new GameObject("Particles").transform.SetParent(thrown.transform);
        thrown.AddComponent<new_Knife>()._particleSys = thrown.transform.GetChild(0).gameObject.AddComponent<ParticleSystem>();
        thrown.transform.position = new Vector3(0, log.position.y - 8, 0);
        scene.Run("wait 1");
        Assert.Equal(log, thrown.transform.parent);
        Assert.Equal(RigidbodyType2D.Kinematic, thrown.GetComponent<Rigidbody2D>().bodyType);
    }

    /// <summary>
    /// Distance in the xy plane only; z is ignored.
    /// </summary>
    static float Distance(Vector3 a, Vector3 b) => (float)System.Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));

    /// <summary>
    /// The first object in PlayerLoop.objects with that name; List.Find gives null when none
    /// matches.
    /// </summary>
    static GameObject GameObject_Named(string name) => PlayerLoop.objects.Find(o => o.name == name);
}
