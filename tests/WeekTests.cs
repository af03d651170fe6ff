/*
 * Drives whole weeks of play: the trade tutorial, the Next Week transport and summary popup, the
 * currency count-up, and the game over and win endings. RunWeek accepts one Europe trade in a
 * late-game start and then overwrites the logged trade's outcome, so a test picks the profit the
 * week pays out. The waits follow the game's timings: the count-up ends within about 1.3 s of
 * accepting the summary, and the minigame scene loads about 1.5 s after that. GetTitle is private
 * and is reached by reflection.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class WeekTests
{
    [Fact]
    public void TheTradeTutorialOffersTwoEuropeTradesAndGuidesEachPage()
    {
        // The tutorial is week 2 at HQ level 1; only Europe has offers, two of 50 products each.
        Game.StartTradeTutorial();
        Assert.Equal(2, ScoreManager.week);
        Assert.Equal(1, ScoreManager.hqLevel);
        Assert.True(ScoreManager.instance.tradeTutorial);
        string[] offers = Game.Offers("Europe");
        Assert.Equal(2, offers.Length);
        Assert.Empty(Game.Offers("N-America"));

        string screen = Game.Run("click Europe", "wait 0.5");
        Assert.Contains($"Europe/{offers[0]}/TradeInfoObject(Clone)/products: 50", screen);
        Assert.Contains($"Europe/{offers[1]}/TradeInfoObject(Clone)/products: 50", screen);
        Assert.Equal("tutorial0 line 1", Game.Dialogue()[0]);

        screen = Game.Run("click " + offers[0]);
        // The tutorial trade shows a fixed 30% risk and has no Close button.
        Assert.Contains("TradeWindow/Risk: 30%", screen);
        Assert.DoesNotContain("TradeWindow/Close", screen);
        // Each page raises its own tutorial dialogue once; paging back and forth afterwards raises
        // none.
        Game.Run("wait 1");
        Assert.Equal("tutorialTrade line 1", Game.Dialogue()[0]);
        Game.Run("click RightArrow");
        Assert.Equal("tutorialForwarder line 1", Game.Dialogue()[0]);
        Game.Run("click Toggle1", "click RightArrow");
        Assert.Equal("tutorialIncoterm line 1", Game.Dialogue()[0]);
        Game.Run("click Toggle1", "click RightArrow");
        Assert.Equal("tutorialPaymentMethod line 1", Game.Dialogue()[0]);
        Game.Run("click Toggle1", "click RightArrow");
        Assert.Equal("tutorialAcceptTrade line 1", Game.Dialogue()[0]);
        Game.Run("click LeftArrow", "click RightArrow", "wait 0.6");
        Assert.Empty(Game.Dialogue());

        int products = ScoreManager.products;
        // Accepting clears the tutorial flag and takes the 50 products.
        Game.Run("click Accept", "wait 1");
        Assert.Equal(new[] { "tutorialPressNextWeek line 1", "tutorialPressNextWeek line 2" }, Game.Dialogue());
        Assert.False(ScoreManager.instance.tradeTutorial);
        Assert.Equal(products - 50, ScoreManager.products);
    }

    [Fact]
    public void NextWeekTransportsEachTradeSummarisesItAndCountsTheCurrency()
    {
        Game.StartTradeTutorial();
        int currency = ScoreManager.currency;
        string country = Game.Offers("Europe")[0];
        Game.Run("click Europe", "wait 0.5");
        Game.Dialogue();
        Game.Run("click " + country, "wait 1");
        Game.Dialogue();
        // Picks Toggle1, Toggle2 and Toggle3 on the forwarder, incoterm and payment pages, reading
        // each page's tutorial dialogue first.
        foreach (string toggle in new[] { "Toggle1", "Toggle2", "Toggle3" })
        {
            Game.Run("click RightArrow");
            Game.Dialogue();
            Game.Run("click " + toggle);
        }
        Game.Run("click RightArrow");
        Game.Dialogue();
        Game.Run("click Accept", "wait 1");
        Game.Dialogue();
        Trade trade = ScoreManager.instance.tradeLog[0];

        // After zooming out, Next Week shows Europe's HQBase and removes its Demand object while
        // the transport runs.
        string screen = Game.Run("click 8 -4.5", "wait 0.6", "click NextWeekButton", "wait 0.6");
        Assert.Contains("InfoText: tutorialTransferProducts", screen);
        Assert.NotNull(Game.Find("Europe/HQBase"));
        Assert.Null(Game.Find("Europe/Demand"));
        Game.Dialogue();
        // The vehicle is found by tag and named after the destination; after 4 s it stands at the
        // trade's countryPos with its StatusIcon shown.
        GameObject vehicle = GameObject.FindGameObjectWithTag("Transport");
        Assert.Contains("Transport(Clone)/Name: " + country, Game.Screen);
        Assert.False(vehicle.transform.Find("StatusIcon").gameObject.activeSelf);
        Game.Run("wait 4");
        Assert.Equal((Vector2)vehicle.transform.position, trade.countryPos);
        Assert.True(vehicle.transform.Find("StatusIcon").gameObject.activeSelf);
        // About 2 s later the summary appears, titled with the week played, with one entry for the
        // trade and the total earned.
        screen = Game.Run("wait 2.1");
        Assert.Contains("HeaderText: Issue of Week  2", screen);
        Assert.Contains("SummaryEntry(Clone)/Trade: Trade with " + country, screen);
        Assert.Contains("SummaryEntry(Clone)/flavourtext: " + trade.flavourText, screen);
        Assert.Contains($"SummaryEntry(Clone)/Profit: Profit: {trade.finalProfit}", screen);
        Assert.Contains($"Conclusion/Total: You Earned: {trade.finalProfit} €", screen);
        Assert.Equal("tutorialAfterFirstWeek line 1", Game.Dialogue()[0]);

        // Midway the currency lies strictly between the old and new totals; a second later it
        // equals old plus profit and the week is 3.
        screen = Game.Run("click SummaryPopup/Accept");
        Assert.DoesNotContain("SummaryPopup", screen);
        Assert.InRange(ScoreManager.currency, currency + 1, currency + (int)trade.finalProfit - 1);
        Game.Run("wait 1");
        Assert.Equal(currency + (int)trade.finalProfit, ScoreManager.currency);
        Assert.Equal(3, ScoreManager.week);
        Assert.Contains("== Minigame ==", Game.Run("wait 1.5"));
    }

    [Fact]
    public void AWeekWithoutTradesShowsNoTradesOnceTheFactoryWorks()
    {
        // With no stock and no accepted trade, each Next Week shows noTrades and still advances
        // the week.
        Game.StartLateGame(products: 0);
        Assert.Contains("InfoText: noTrades", Game.Run("click NextWeekButton", "wait 0.6"));
        Game.Dialogue();
        Assert.Equal(3, ScoreManager.week);
        Assert.Contains("InfoText: noTrades", Game.Run("click NextWeekButton", "wait 0.6"));
    }

    /// <summary>Accepts one Europe trade in a later week, gives it the outcome and runs the week to its summary's Accept.</summary>
    static string RunWeek(int currency, float profit)
    {
        Game.StartLateGame(products: 100000, currency: currency);
        // Toggle1 is taken on every page, and the final wait covers the transport and the summary.
        Game.Run("click Europe", "wait 5", "click " + Game.Offers("Europe")[0], "click RightArrow", "click Toggle1", "click RightArrow",
            "click Toggle1", "click RightArrow", "click Toggle1", "click RightArrow", "click Accept", "wait 0.6");
        Trade trade = ScoreManager.instance.tradeLog[0];
        // tradeLog holds the accepted Trade object itself, so these values are what the transport
        // and summary pay out; didFail follows the sign of the profit.
        trade.finalProfit = profit;
        trade.didFail = profit < 0;
        string summary = Game.Run("click 8 -4.5", "wait 0.6", "click NextWeekButton", "wait 12");
        Game.Run("click SummaryPopup/Accept");
        return summary;
    }

    [Fact]
    public void CountingLandsExactlyOnTheNewTotalEitherWay()
    {
        // 5000 + 1250 ends at 6250, and 0.3 s in it lies strictly between.
        RunWeek(5000, 1250);
        Game.Run("wait 0.3");
        Assert.InRange(ScoreManager.currency, 5001, 6249);
        Game.Run("wait 1");
        Assert.Equal(6250, ScoreManager.currency);
        Assert.Contains("Currency: 6250", Game.Screen);
        Assert.Contains("== Minigame ==", Game.Run("wait 1.6"));

        // A loss counts down: 2000 - 505 ends at 1495, passing through 1496..1999.
        RunWeek(2000, -505);
        Game.Run("wait 0.3");
        Assert.InRange(ScoreManager.currency, 1496, 1999);
        Game.Run("wait 1");
        Assert.Equal(1495, ScoreManager.currency);
        Assert.Equal(4, ScoreManager.week);
        Assert.Contains("== Minigame ==", Game.Run("wait 1.6"));

        // A profit of 0 shows 0 earned, leaves 2000 untouched and still loads the minigame.
        Assert.Contains("Conclusion/Total: You Earned: 0 €", RunWeek(2000, 0));
        Assert.Equal(4, ScoreManager.week);
        Assert.Equal(2000, ScoreManager.currency);
        Assert.Contains("== Minigame ==", Game.Run("wait 1.6"));
    }

    [Fact]
    public void LosingEverythingEndsTheGameWithStatsAndANewGame()
    {
        // Ending at exactly 0 is already game over, and the world map stays loaded.
        RunWeek(105, -105);
        Game.Run("wait 3");
        Assert.Equal((0, true), (ScoreManager.currency, ScoreManager.gameOver));
        Assert.Equal("== _worldmap ==", Game.Screen.Split('\n')[0]);

        // Going below zero, here to -500, also ends the game; the stats show HQ level 6, one
        // failed trade and the matching title.
        RunWeek(100, -600);
        string screen = Game.Run("wait 3");
        Assert.Equal(-500, ScoreManager.currency);
        Assert.True(ScoreManager.gameOver);
        Assert.Equal("== _worldmap ==", screen.Split('\n')[0]);
        Assert.Equal("gameOver line 1", Game.Dialogue()[0]);
        screen = Game.Screen;
        Assert.Contains("Stats/StatHeader: Game Over", screen);
        Assert.Contains("Stats/HQLevel: HQ Level: 6", screen);
        Assert.Contains("Stats/Trades Successful: No trades were successful", screen);
        Assert.Contains("Stats/Trades Failed: 1 trades failed", screen);
        Assert.Contains("Stats/Title: Title: Gambling Commander", screen);
        Assert.Equal(MapManager.mapStates.Pause, MapManager.instance.currentState);

        // Clicking the stats goes to Splash and resets to 1500 currency, week 1, HQ level -1 and
        // an empty log; about 4.2 s later the map is back with the opening dialogue typing.
        Assert.Contains("== Splash ==", Game.Run("click Stats", "wait 0.6"));
        Assert.Equal((1500, 1, -1, 0), (ScoreManager.currency, ScoreManager.week, ScoreManager.hqLevel, ScoreManager.instance.tradeLog.Count));
        screen = Game.Run("wait 4.2");
        Assert.Contains("Currency: 1500", screen);
        Assert.Contains("InfoText: g", screen);
    }

    [Fact]
    public void ReachingOneHundredThousandWinsWithTheMoneyShower()
    {
        // Reaching exactly 100000 wins, and overshooting to 100100 also wins, with the money
        // shower, a dialogue and the level 6 title.
        RunWeek(99950, 50);
        Game.Run("wait 2");
        Assert.Equal((100000, true), (ScoreManager.currency, ScoreManager.gameWon));

        RunWeek(99500, 600);
        Game.Run("wait 2");
        Assert.True(ScoreManager.gameWon);
        Assert.True(UIManager.instance.moneyShower.activeSelf);
        Assert.Equal("gameWon line 1", Game.Dialogue()[0]);
        Assert.Contains("Stats/StatHeader: Congratulations!", Game.Screen);
        Assert.Contains("Stats/Title: Title: Lord of Avoiding Risk", Game.Screen);
    }

    [Fact]
    public void TitlesFollowTheLevelBandAndTheTradeCounts()
    {
        Game.StartLateGame(products: 0);
        // Levels 0 and 2 fall in the first band, 3 to 5 in the second, 6 and 10 in the third.
        // Within a band, no failures gives the first title and more failures than successes the
        // second; any other count gives the third, e.g. (6, 1, 5) is Master of Risk-Handling.
        MethodInfo title = typeof(UIManager).GetMethod("GetTitle", BindingFlags.NonPublic | BindingFlags.Instance);
        string Title(int level, int failed, int passed) => (string)title.Invoke(UIManager.instance, new object[] { level, failed, passed });
        Assert.Equal(new[] { "Prince Playsafe", "Fearless Risk-Taker", "Fledgling Tycoon" }, new[] { Title(2, 0, 3), Title(2, 2, 1), Title(0, 2, 2) });
        Assert.Equal(new[] { "Duke of Fine Print", "Daredevil", "Startup Mogul" }, new[] { Title(3, 0, 0), Title(5, 3, 1), Title(4, 2, 2) });
        Assert.Equal(new[] { "Lord of Avoiding Risk", "Gambling Commander", "Master of Risk-Handling" }, new[] { Title(6, 0, 1), Title(10, 2, 1), Title(6, 1, 5) });
    }
}
