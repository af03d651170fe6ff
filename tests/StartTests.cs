/*
 * Checks that a fresh game stays on the splash screen at 2.9 seconds and shows the world map by
 * 3.1 seconds, with the starting header values and looping world-map music.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void SplashLeadsToTheWorldMapWithItsStartingValuesAndMusic()
    {
        Game.Start();
        Assert.Contains("== Splash ==", Game.Screen);
        string screen = Game.Run("wait 2.9");
        Assert.Contains("== Splash ==", screen);
        screen = Game.Run("wait 0.2");
        Assert.Contains("== _worldmap ==", screen);
        Assert.Contains("Header/Products: 0", screen);
        Assert.Contains("Header/Currency: 1000", screen);
        Assert.Contains("Header/Week: 1", screen);
        AudioSource music = MusicManager.instance.GetComponent<AudioSource>();
        Assert.True(music.isPlaying && music.loop);
        Assert.Equal("worldMapMusic", music.clip.name);
    }
}
