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

    /// <summary>Clicks the guide's button until its dialogue has closed; returns each line it showed in full.</summary>
    public static System.Collections.Generic.List<string> Dialogue()
    {
        var lines = new System.Collections.Generic.List<string>();
        for (int i = 0; i < 20 && Find("TutorialCharacter") != null; i++)
        {
            Run("wait 0.6");
            string line = Screen.Split('\n').FirstOrDefault(l => l.Contains("TutorialCharacter/InfoText: "));
            if (line != null) lines.Add(line.Substring(line.IndexOf(": ") + 2));
            Run("click TutorialCharacter/Button", "wait 0.6");
        }
        return lines;
    }

    /// <summary>
    /// A new game played to week 2: the factory bought, the tutorial minigame run (one jump, then an
    /// obstacle ends it) and its products brought back to the map, the transfer dialogue closed.
    /// </summary>
    public static void StartTradeTutorial(int seed = 1)
    {
        Start(seed);
        Run(OpeningDialogue);
        Run("click HQButton", "click Update");
        Dialogue();
        Run("click NextWeekButton", "wait 1.5");
        Dialogue();
        Run("wait 0.5", "press JumpButton", "wait 0.3", "release JumpButton", "wait 12", "click Continue", "wait 2");
        Dialogue();
    }

    /// <summary>A later week with every continent unlocked (HQ level 6), set before the world map loads.</summary>
    public static void StartLateGame(int products, int currency = 5000, int seed = 1)
    {
        Start(seed);
        ScoreManager.hqLevel = 6;
        ScoreManager.production = 1200;
        ScoreManager.currency = currency;
        ScoreManager.products = products;
        ScoreManager.week = 3;
        Run("wait 3.5");
    }

    /// <summary>The minigame of a later week at this HQ level, loaded the way the week's summary loads it.</summary>
    public static void StartMinigame(int hqLevel)
    {
        StartLateGame(products: 0);
        ScoreManager.hqLevel = hqLevel;
        ScoreManager.production = hqLevel * 200;
        SceneManager.instance.LoadLevel("Minigame");
        Run("wait 0.6");
    }

    /// <summary>The countries of a continent that hold a trade offer.</summary>
    public static string[] Offers(string continent) =>
        Find(continent).GetComponent<ContinentScript>().Countries
            .Where(c => c.transform.Find("TradeInfoObject(Clone)") != null).Select(c => c.name).ToArray();

    public static GameObject Find(string name) => GameObject.Find(name);
    public static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
}
