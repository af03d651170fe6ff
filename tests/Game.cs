using System.Linq;
using Play;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game through the host as a player would, from a fresh player and fresh statics.</summary>
static class Game
{
    public static string Screen;

    /// <summary>From the start of a new game: the map appears, the opening dialogue types and is clicked through.</summary>
    public static readonly string[] OpeningDialogue = { "wait 4.4", "click Button", "click Button", "wait 1", "click Button", "wait 1" };

    public static void Start(int seed = 1)
    {
        ScoreManager.hqLevel = -1;
        ScoreManager.currency = 1000;
        ScoreManager.products = 0;
        ScoreManager.week = 1;
        ScoreManager.production = 200;
        ScoreManager.tradeCount = 0;
        ScoreManager.gameOver = false;
        ScoreManager.gameWon = false;
        UnityEngine.Random.InitState(seed);
        Host.Start();
        Screen = Host.Screen();
    }

    /// <summary>Types the commands and returns the last screen; fails on any exception the scripts threw.</summary>
    public static string Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Screen = Host.Execute(command);
            Assert.True(PlayerLoop.Exceptions.Count == 0, command + "\n" + Screen);
        }
        return Screen;
    }

    public static GameObject Find(string name) => GameObject.Find(name);
    public static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
}
