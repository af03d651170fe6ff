/*
 * Covers the world map from a fresh start: the typed opening dialogue, buying and upgrading the
 * factory, unlocking and zooming into continents, and the options panel. StartOnTheMap writes HQ
 * level and currency straight after Game.Start, before the 3.3 s wait, so the later clicks see
 * those values. Upgrade costs, production and the HQ sprite are read from the panel texts and
 * UIManager after each click.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WorldMapTests
{
    static void StartOnTheMap(int hqLevel, int currency)
    {
        Game.Start();
        ScoreManager.hqLevel = hqLevel;
        ScoreManager.currency = currency;
        Game.Run("wait 3.3");
    }

    [Fact]
    public void OpeningDialogueTypesCompletesOnClickAndLeavesOnlyTheHQButton()
    {
        Game.Start();
        // Nothing is shown for just over 4 s and the map is paused; by 4.25 s the dialogue is
        // typing but has not shown its whole first line.
        string screen = Game.Run("wait 4.1");
        Assert.DoesNotContain("InfoText", screen);
        Assert.Equal(MapManager.mapStates.Pause, MapManager.instance.currentState);
        screen = Game.Run("wait 0.15");
        Assert.Contains("TutorialCharacter/InfoText: g", screen);
        Assert.DoesNotContain("gameStart line 1", screen);
        // A click while typing completes the line at once; the next click moves to the following
        // line.
        Assert.Contains("InfoText: gameStart line 1", Game.Run("click Button"));
        Assert.Contains("InfoText: gameStart line 2", Game.Run("click Button", "wait 1"));
        // After the last line the box is still there at 0.4 s and gone by 0.6 s, leaving only the
        // hand on HQButton, no NextWeekButton and the world state.
        screen = Game.Run("click Button", "wait 0.4");
        Assert.Contains("InfoText", screen);
        screen = Game.Run("wait 0.2");
        Assert.DoesNotContain("InfoText", screen);
        Assert.Contains("HQButton/TutorialHand/Marker: (hand)", screen);
        Assert.DoesNotContain("NextWeekButton", screen);
        Assert.Equal(MapManager.mapStates.World, MapManager.instance.currentState);
    }

    [Fact]
    public void FactoryPurchaseThenUpgradesRaiseLevelProductionAndCost()
    {
        Game.Start();
        string screen = Game.Run(Game.OpeningDialogue);
        screen = Game.Run("click HQButton");
        // At level -1 the panel offers a factory purchase for 1000; buying leaves currency at 0,
        // sets level 0 and starts the next tutorial dialogue.
        Assert.Contains("HQPanel/HQLevel: Purchase Factory  | for: $1000", screen);
        Assert.Contains("HQPanel/Update/Label: Purchase", screen);
        screen = Game.Run("click Update", "wait 1");
        Assert.Equal(0, ScoreManager.hqLevel);
        Assert.Contains("Currency: 0", screen);
        Assert.DoesNotContain("HQPanel", screen);
        Assert.Contains("InfoText: tutorial2 line 1", screen);
        screen = Game.Run("click Button", "wait 1", "click Button", "wait 1");
        Assert.Contains("NextWeekButton/TutorialHand", screen);
        Assert.DoesNotContain("HQButton", screen);

        StartOnTheMap(1, 20000);
        // With money for the next level the HQ button glows and shows the tutorial hand; with 500
        // it does not glow.
        Assert.True(Game.Get<Animator>("HQButton").GetBool("glow"));
        Assert.Contains("HQButton/TutorialHand", Game.Screen);
        screen = Game.Run("click HQButton");
        Assert.Contains("HQPanel/HQLevel: Level: 1", screen);
        Assert.Contains("HQPanel/HQCost: Next Level Cost: 1000", screen);
        // Each click raises the level: 1000 for level 2, then 3000, then 6000; level 2 produces
        // 400 a week, and the sprite name counts down as the level rises.
        screen = Game.Run("click Update");
        Assert.Contains("HQPanel/HQLevel: Level: 2", screen);
        Assert.Contains("HQPanel/HQProduction: Production: 400/week", screen);
        Assert.Contains("HQPanel/HQCost: Next Level Cost: 3000", screen);
        Assert.Contains("Currency: 19000", screen);
        Assert.Equal("HQ6", UIManager.instance.hqImage.sprite.name);
        screen = Game.Run("click Update");
        Assert.Contains("Next Level Cost: 6000", screen);
        Assert.Equal("HQ5", UIManager.instance.hqImage.sprite.name);
        Game.Run("click HQPanel/Close");
        Assert.Equal(MapManager.mapStates.World, MapManager.instance.currentState);
    }

    [Fact]
    public void WithoutTheMoneyTheUpgradeShowsCantAffordAndChangesNothing()
    {
        StartOnTheMap(1, 500);
        Assert.False(Game.Get<Animator>("HQButton").GetBool("glow"));
        string screen = Game.Run("click HQButton", "click Update", "wait 0.5");
        Assert.Contains("InfoText: cantAffordHQ line 1", screen);
        Assert.Equal(1, ScoreManager.hqLevel);
        Assert.Equal(500, ScoreManager.currency);
    }

    [Fact]
    public void UpgradesStopAtLevelTen()
    {
        // At level 10 the panel shows Maximum level and hides Update; calling AddLevel directly
        // also stays at 10, with production 2000.
        StartOnTheMap(9, 1000000);
        string screen = Game.Run("click HQButton", "click Update");
        Assert.Contains("HQPanel/HQLevel: Level: 10", screen);
        Assert.Contains("HQPanel/HQCost: Maximum level", screen);
        Assert.DoesNotContain("HQPanel/Update", screen);
        ScoreManager.instance.AddLevel();
        Assert.Equal(10, ScoreManager.hqLevel);
        Assert.Equal(2000, ScoreManager.production);
    }

    [Fact]
    public void AContinentReachedUnlocksOnATapAndTheNextTapZoomsInOnItsOffers()
    {
        StartOnTheMap(1, 20000);
        // N-America needs HQ level 2 and S-America level 3; tapping a locked continent triggers
        // its lock's shake.
        Assert.Contains("N-America/LevelText: HQ level 2", Game.Screen);
        string screen = Game.Run("click S-America", "wait 0.6");
        Assert.Contains("shake", Game.Find("S-America/Lock").GetComponent<Animator>().triggers);
        Assert.Contains("S-America/LevelText: HQ level 3", screen);
        // Reaching level 2 makes N-America glow and drop its level text; the first tap unlocks it
        // with a camera shake and an intro dialogue, with the camera at (0, 0, -10).
        screen = Game.Run("click HQButton", "click Update", "click HQPanel/Close", "wait 1.2");
        Assert.Contains("N-America/Glow", screen);
        Assert.DoesNotContain("N-America/LevelText", screen);
        Assert.Contains("shake", Game.Find("N-America/Lock").GetComponent<Animator>().triggers);

        screen = Game.Run("click N-America", "wait 0.1");
        Assert.True(Camera.main.GetComponent<CameraShake>().shakeDuration > 0);
        Assert.True(Game.Find("N-America").GetComponent<ContinentScript>().isUnlocked);
        screen = Game.Run("wait 1");
        Assert.Contains("InfoText: North", screen);
        Assert.Equal(new Vector3(0, 0, -10), Camera.main.transform.position);
        Game.Run("click Button", "wait 0.5", "click Button", "wait 1", "click Button", "wait 1");
        Assert.Equal(MapManager.mapStates.World, MapManager.instance.currentState);

        // Once unlocked, a tap zooms to orthographic size 3 and shows the offers; clicking 8 -4.5
        // returns to size 5 and the world, where the Demand object replaces the markers.
        screen = Game.Run("click N-America", "wait 5");
        Assert.Equal(MapManager.mapStates.Continent, MapManager.instance.currentState);
        Assert.Equal(3f, Camera.main.orthographicSize, 2);
        Assert.Contains("ZoomOut", screen);
        Assert.Matches("N-America/[^/]+/TradeInfoObject\\(Clone\\)/products", screen);
        screen = Game.Run("click 8 -4.5", "wait 5");
        Assert.Equal(MapManager.mapStates.World, MapManager.instance.currentState);
        Assert.Equal(5f, Camera.main.orthographicSize, 2);
        Assert.Contains("N-America/Demand", screen);
        Assert.DoesNotContain("TradeInfoObject", screen);
    }

    [Fact]
    public void OptionsPauseSwitchTheMusicResetAndQuit()
    {
        // The settings button pauses the map, Music & Sounds toggles the music's AudioSource, and
        // closing the panel returns to World.
        StartOnTheMap(1, 2000);
        AudioSource music = MusicManager.instance.GetComponent<AudioSource>();
        Game.Run("click SettingsButton");
        Assert.Equal(MapManager.mapStates.Pause, MapManager.instance.currentState);
        Game.Run("click Music & Sounds");
        Assert.False(music.isPlaying);
        Game.Run("click Music & Sounds");
        Assert.True(music.isPlaying);
        string screen = Game.Run("click OptionsPanel/Close");
        Assert.DoesNotContain("OptionsPanel", screen);
        Assert.Equal(MapManager.mapStates.World, MapManager.instance.currentState);

        // Reset Game goes through Splash to a fresh map with 1500 currency and HQ level -1.
        Assert.Contains("== Splash ==", Game.Run("click SettingsButton", "click Reset Game", "wait 0.6"));
        screen = Game.Run("wait 4.2");
        Assert.Contains("Currency: 1500", screen);
        Assert.Equal(-1, ScoreManager.hqLevel);
        Assert.Contains("InfoText: g", screen);

        // Clears the opening dialogue, then Quit Game asks the player loop to quit.
        Game.Run("wait 0.2", "click Button", "click Button", "wait 1", "click Button", "wait 1", "click SettingsButton", "click Quit Game");
        Assert.True(PlayerLoop.QuitRequested);
    }
}
