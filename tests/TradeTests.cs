/*
 * Exercises the trading flow through the Game test driver: each test starts a late-game state,
 * reads the offers a continent shows, clicks through the trade window's pages and checks the risk
 * and profit texts in the screen dump. Some tests reach private TradeManager state by reflection,
 * through Field and SetField or by invoking private methods, so those string names must match the
 * private members. Roll seeds Unity's random generator right before the outcome method runs, so a
 * test can replay the same draws to predict the branch taken. Static game state such as
 * ScoreManager.week is shared, which is why every test starts the game first.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TradeTests
{
    /// <summary>
    /// Reads a private instance field by name; GetField returns null for a wrong name, so a renamed
    /// field shows up here as a NullReferenceException rather than as a failed assertion.
    /// </summary>
    static T Field<T>(object target, string name) =>
        (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);

    /// <summary>
    /// Writes a private instance field by name, letting Roll plant a trade and its numbers without
    /// going through the window.
    /// </summary>
    static void SetField(object target, string name, object value) =>
        target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);

    [Fact]
    public void EachUnlockedContinentOffersTradesOnDistinctCountriesWithinItsDemand()
    {
        // A stock of 100000 keeps offers below the stock;
        // AnOfferAboveTheStockOnlyShowsNotEnoughProducts shows that a small stock blocks the
        // window instead.
        Game.StartLateGame(products: 100000);
        foreach (ContinentScript continent in Object.FindObjectsOfType<ContinentScript>())
        {
            string[] offers = Game.Offers(continent.name);
            // At least one offer per continent, but never one on every one of its countries.
            Assert.InRange(offers.Length, 1, continent.Countries.Length - 1);
            foreach (GameObject country in continent.Countries.Where(c => offers.Contains(c.name)))
            {
                Transform icon = country.transform.Find("TradeInfoObject(Clone)");
                Text[] texts = icon.GetComponentsInChildren<Text>(true);
                Assert.Equal(country.name, texts.Single(t => t.name == "name").text);
                int demand = int.Parse(texts.Single(t => t.name == "products").text);
                int risk = country.GetComponent<Country>().countryRisk;
                // The demand range shrinks by the country's risk at both ends: with minMaxDemand
                // (50, 200) and risk 10, the products text must lie in 60..190.
                Assert.InRange(demand, continent.minMaxDemand.x + risk, continent.minMaxDemand.y - risk);
                // Exactly one marker per country, so markers must not stack on a country.
                Assert.Single(country.GetComponentsInChildren<Transform>(true), t => t.name == "TradeInfoObject(Clone)");
            }
        }
        // Five seconds covers the zoom into the continent; the dump then lists each marker as
        // Continent/Country/TradeInfoObject(Clone)/products with its number.
        string screen = Game.Run("click Asia", "wait 5");
        Assert.Matches("Asia/[^/]+/TradeInfoObject\\(Clone\\)/products: \\d+", screen);
    }

    [Fact]
    public void TheTradeWindowWalksThePagesAndEachToggleMovesRiskAndProfit()
    {
        Game.StartLateGame(products: 100000, seed: 2);
        string country = Game.Offers("Asia")[0];
        string screen = Game.Run("click Asia", "wait 5", "click " + country);
        Trade trade = TradeCreator.instance.selectedTrade;
        Assert.Contains($"BuyerInfoText: Company from {country} wants to buy {trade.productAmount} products!", screen);
        // The first page shows country risk plus the full variable risk, e.g. 5 + 30 gives Risk:
        // 35%, and 10€ per product, so 50 products give 500€.
        float risk = trade.countryRisk + trade.variableRisk;
        Assert.Contains($"TradeWindow/Risk: {Mathf.Round(risk)}%", screen);
        Assert.Contains($"TradeWindow/Profit: {trade.productAmount * 10}€", screen);

        screen = Game.Run("click RightArrow");
        Assert.Contains("Term: Choose a Forwarder", screen);
        Assert.Contains("Toggle1/Label: Truck", screen);
        Assert.Contains("Toggle3/Label: Plane", screen);
        // Asia offers three forwarders; ForwarderChoicesDependOnTheContinent covers the other
        // continents.
        Assert.DoesNotContain("Toggle4", screen);
        screen = Game.Run("click Toggle2");
        // The ship scales only the variable part: 5 + 30 * 0.8 = 29%, and profit drops to 90%.
        float shipRisk = trade.countryRisk + trade.variableRisk * 0.8f;
        Assert.Contains($"TradeWindow/Risk: {Mathf.Round(shipRisk)}%", screen);
        Assert.Contains($"TradeWindow/Profit: {Mathf.Round(trade.productAmount * 10 * 0.9f)}€", screen);
        // Clicking the chosen toggle again deselects it and restores base risk and profit, and the
        // private varRisk is back at the trade's variableRisk to 3 decimals.
        screen = Game.Run("click Toggle2");
        Assert.Contains($"TradeWindow/Risk: {Mathf.Round(risk)}%", screen);
        Assert.Contains($"TradeWindow/Profit: {trade.productAmount * 10}€", screen);
        Assert.Equal(trade.variableRisk, Field<float>(TradeManager.instance, "varRisk"), 3);

        // InfoButton2 opens the ship's info dialogue, which is read before the arrow is clicked.
        screen = Game.Run("click Toggle2", "click InfoButton2", "wait 0.6");
        Assert.Contains("InfoText: ship line 1", screen);
        Game.Dialogue();
        screen = Game.Run("click RightArrow");
        Assert.Contains("Term: Choose an Incoterm", screen);
        Assert.Contains("Toggle1/Label: FOB", screen);
        Assert.Contains("Toggle2/Label: CFR", screen);
        Assert.Contains("Toggle3/Label: DAT", screen);
        Assert.Contains("Toggle4/Label: DDP", screen);
        // Toggle4 then Toggle2 leaves only Toggle2 on, so each page holds a single choice; risk
        // multipliers compound: 5 + 30 * 0.8 * 0.85 = 25.4, shown as 25%.
        screen = Game.Run("click Toggle4", "click Toggle2");
        Assert.Contains($"TradeWindow/Risk: {Mathf.Round(trade.countryRisk + trade.variableRisk * 0.8f * 0.85f)}%", screen);
        Assert.Contains($"TradeWindow/Profit: {Mathf.Round(trade.productAmount * 10 * 0.8f)}€", screen);
        // Concatenates the digits of the toggles that are on, so "2" means Toggle2 and no other.
        Assert.Equal("2", string.Concat("1234".Where(i => Game.Get<Toggle>("Toggle" + i).isOn)));
        // Going back restores the forwarder page's earlier choice with its risk and profit, so
        // each page keeps its own selection.
        screen = Game.Run("click LeftArrow");
        Assert.Contains("Term: Choose a Forwarder", screen);
        Assert.Contains($"TradeWindow/Risk: {Mathf.Round(shipRisk)}%", screen);
        Assert.Contains($"TradeWindow/Profit: {Mathf.Round(trade.productAmount * 10 * 0.9f)}€", screen);
        Assert.True(Game.Get<Toggle>("Toggle2").isOn);

        screen = Game.Run("click RightArrow", "click Toggle1", "click RightArrow");
        Assert.Contains("Term: Choose a Payment Method", screen);
        Assert.Contains("Toggle4/Label: Confirmed Documentary Credit", screen);
        // No payment method is chosen, so the summary asks for the choices, no Accept button
        // appears and the trade stays unaccepted.
        screen = Game.Run("click RightArrow");
        Assert.Contains("SummaryText: Please choose a forwarder, incoterm and payment method", screen);
        Assert.Contains("Term: Close the Deal?", screen);
        Assert.DoesNotContain("TradeWindow/Accept", screen);
        Assert.False(trade.tradeAccepted);

        // Closing returns to the continent view, where a different offer opens back on its first
        // page, Buyer Terms.
        screen = Game.Run("click TradeWindow/Close", "wait 0.6");
        Assert.DoesNotContain("TradeWindow", screen);
        Assert.Equal(MapManager.mapStates.Continent, MapManager.instance.currentState);
        string other = Game.Offers("Asia").Last();
        Assert.NotEqual(country, other);
        screen = Game.Run("click " + other);
        Assert.Contains($"BuyerInfoText: Company from {other} wants", screen);
        Assert.Contains("Term: Buyer Terms", screen);
    }

    [Fact]
    public void ForwarderChoicesDependOnTheContinent()
    {
        Game.StartLateGame(products: 100000);
        // Each pair maps a continent to the digits of the forwarder toggles it shows, e.g. Africa
        // shows only Toggle2 and Toggle3.
        foreach (var (continent, shown) in new[] { ("Europe", "1"), ("N-America", "2"), ("Africa", "23"), ("Russia", "123") })
        {
            string screen = Game.Run("click " + continent, "wait 5", "click " + Game.Offers(continent)[0], "click RightArrow");
            string toggles = string.Concat("1234".Where(i => screen.Contains($"TradeWindow/Toggle{i}/Label")));
            Assert.Equal(shown, toggles);
            // Clicking the point 8 -4.5 zooms back to the world view, as WorldMapTests checks, so
            // the next continent can be opened.
            Game.Run("click TradeWindow/Close", "wait 0.6", "click 8 -4.5", "wait 5");
        }
        Game.Run("click Europe", "wait 5", "click " + Game.Offers("Europe")[0], "click RightArrow", "click Toggle1", "click RightArrow");
        // On the incoterm page all four toggles are shown, stacked 80 units apart from 120 down to
        // -120.
        Assert.Equal(new[] { 120f, 40f, -40f, -120f }, TradeManager.instance.tradeToggles.Select(t => ((RectTransform)t.transform).anchoredPosition.y));
    }

    [Fact]
    public void AnOfferAboveTheStockOnlyShowsNotEnoughProducts()
    {
        // Ten products are fewer than the offer asks, so clicking a country shows only the
        // notEnoughProducts dialogue and the map stays in continent state.
        Game.StartLateGame(products: 10);
        string screen = Game.Run("click Europe", "wait 5", "click " + Game.Offers("Europe")[0], "wait 0.6");
        Assert.Contains("InfoText: notEnoughProducts line 1", screen);
        Assert.DoesNotContain("TradeWindow", screen);
        Game.Dialogue();
        Assert.Equal(MapManager.mapStates.Continent, MapManager.instance.currentState);
    }

    /// <summary>Opens an Asia offer whose buyer asks for this term.</summary>
    static Trade OpenWithCondition(string country, TradeTerms condition)
    {
        // Selects the trade directly so a buyer condition can be planted before the click opens
        // the window for it.
        TradeCreator.instance.SelectTrade(Game.Find(country));
        Trade trade = TradeCreator.instance.selectedTrade;
        trade.hasBuyerConditions = true;
        trade.buyerCondition = condition;
        Game.Run("click " + country);
        return trade;
    }

    [Fact]
    public void AConditionOfTheBuyerPreselectsAndLocksThatVehicleOrMethod()
    {
        Game.StartLateGame(products: 100000);
        string[] offers = Game.Offers("Asia");
        Game.Run("click Asia", "wait 5");
        // modesOfTransport[1] is the ship, which the window shows as Toggle2 with the 0.8 risk
        // factor.
        Trade shipped = OpenWithCondition(offers[1], TradeTermCreator.instance.modesOfTransport[1]);
        string screen = Game.Run("click RightArrow");
        // The condition turns Toggle2 on and locks Toggle1, so clicking Toggle1 changes nothing
        // and the incoterm page still opens normally.
        Assert.Equal(new[] { false, true, false, false }, TradeManager.instance.tradeToggles.Select(t => t.GetComponent<Toggle>().isOn));
        Assert.False(Game.Get<Toggle>("Toggle1").interactable);
        Assert.Contains($"TradeWindow/Risk: {Mathf.Round(shipped.countryRisk + shipped.variableRisk * 0.8f)}%", screen);
        Assert.Contains("Toggle1/Label: FOB", Game.Run("click Toggle1", "click RightArrow"));
        Game.Run("click TradeWindow/Close", "wait 0.6");

        string country = offers[0];
        // paymentMethods[1] is Collection, as the BuyerCondition text shows.
        Trade trade = OpenWithCondition(country, TradeTermCreator.instance.paymentMethods[1]);
        screen = Game.Screen;
        Assert.Contains("BuyerCondition: Collection", screen);
        // Forwarder Toggle1 and incoterm Toggle4 are chosen; on the payment page the condition has
        // already turned Toggle2 on.
        Game.Run("click RightArrow", "click Toggle1", "click RightArrow", "click Toggle4");
        screen = Game.Run("click RightArrow");
        Assert.Equal("2", string.Concat("1234".Where(i => Game.Get<Toggle>("Toggle" + i).isOn)));
        // The three chosen factors compound on the variable risk, and profit falls to 65% of
        // estimatedProfit.
        Assert.Contains($"TradeWindow/Risk: {Mathf.Round(trade.countryRisk + trade.variableRisk * 0.9f * 0.7f * 0.9f)}%", screen);
        Assert.Contains($"TradeWindow/Profit: {Mathf.Round(trade.estimatedProfit * 0.65f)}€", screen);
        Assert.All(new[] { "Toggle1", "Toggle2", "Toggle3", "Toggle4" }, t => Assert.False(Game.Get<Toggle>(t).interactable));
        // pages[2].toggle holds the payment choice zero-based: 1 for Toggle2.
        Assert.Equal(1, TradeManager.instance.pages[2].toggle);
        // Clicking the locked Toggle3 leaves Collection in the summary.
        screen = Game.Run("click Toggle3", "click RightArrow");
        Assert.Contains("Payment Method: Collection", screen);
    }

    [Fact]
    public void AcceptingLogsTheTradeRemovesItsProductsAndGreysItsMarker()
    {
        Game.StartLateGame(products: 100000);
        string country = Game.Offers("Europe")[0];
        // Toggle1, Toggle2 and Toggle3 on the three pages pick Truck, CPT and Documentary Credit.
        Game.Run("click Europe", "wait 5", "click " + country, "click RightArrow", "click Toggle1", "click RightArrow", "click Toggle2",
            "click RightArrow", "click Toggle3");
        Trade trade = TradeCreator.instance.selectedTrade;
        string screen = Game.Run("click RightArrow", "click Accept");
        Assert.DoesNotContain("TradeWindow", screen);
        Trade logged = ScoreManager.instance.tradeLog[0];
        // The log holds the selected Trade object itself, so later edits to selectedTrade show in
        // the log.
        Assert.Same(trade, logged);
        Assert.True(logged.tradeAccepted);
        Assert.Equal(1, ScoreManager.tradeCount);
        Assert.Equal(new[] { "Truck", "CPT", "Documentary Credit" }, logged.chosenTradeTerms.Select(t => t.name));
        Assert.Equal((Vector2)Game.Find(country).transform.position, logged.countryPos);
        Assert.False(string.IsNullOrEmpty(logged.flavourText));
        // The offer's products leave the stock on accept, before any week is run.
        Assert.Equal(100000 - trade.productAmount, ScoreManager.products);
        Assert.Contains($"Products: {100000 - trade.productAmount}", screen);
        Assert.Equal(1, TradeManager.instance.TradeAmount);
        Transform marker = Game.Find(country).transform.Find("TradeInfoObject(Clone)");
        Assert.True(marker.GetComponent<SpriteRenderer>().enabled);
        // The marker stays visible, and its TradeSprite is tinted to a red channel of 0.7.
        Assert.Equal(0.7f, marker.Find("TradeSprite").GetComponent<SpriteRenderer>().color.r);

        // Reopening an accepted trade shows the Trade Pending page with the chosen terms and the
        // final risk.
        screen = Game.Run("wait 0.6", "click " + country);
        Assert.Contains("Term: Trade Pending", screen);
        Assert.Contains("SummaryText: Forwarder: Truck |   | Incoterm: CPT |   | Payment Method: Documentary Credit", screen);
        Assert.Contains($"TradeWindow/Risk: {Mathf.Round(logged.finalRisk)}%", screen);
    }

    /// <summary>Rolls WasTradeSuccessful on a trade of the window, with the random numbers it will draw known beforehand.</summary>
    static Trade Roll(int seed, float finalRisk, float varRisk, int week = 3)
    {
        // The window's own varRisk and estimatedProfit are set apart from the trade's, to 800 for
        // profit, so the tests can tell which value the outcome writes back.
        var trade = new Trade { tradeId = "Kenya", variableRisk = 30, countryRisk = 5, estimatedProfit = 1000, finalRisk = finalRisk };
        SetField(TradeManager.instance, "currentTrade", trade);
        SetField(TradeManager.instance, "varRisk", varRisk);
        SetField(TradeManager.instance, "estimatedProfit", 800f);
        // Week defaults to 3; week 2 is the tutorial week, where the outcome is forced to succeed.
        ScoreManager.week = week;
        Random.InitState(seed);
        typeof(TradeManager).GetMethod("WasTradeSuccessful", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(TradeManager.instance, null);
        return trade;
    }

    [Fact]
    public void TradeOutcomesFollowTheRollAndUncutRiskAddsTwentyFive()
    {
        Game.StartLateGame(products: 100000);
        // With the trade's variableRisk at 30, a window varRisk of 15 leaves finalRisk at 30,
        // while 15.5 adds 25 to reach 55; the two values sit on either side of the cut-off.
        Assert.Equal(30, Roll(1, 30, 15).finalRisk);
        Assert.Equal(55, Roll(1, 30, 15.5f).finalRisk);

        // In week 2 even a finalRisk of 500 succeeds, with the full 1000 profit and the first
        // success text.
        Trade tutorialWeek = Roll(1, 500, 30, week: 2);
        Assert.False(tutorialWeek.didFail);
        Assert.Equal(1000, tutorialWeek.finalProfit);
        Assert.EndsWith("success 1", tutorialWeek.flavourText);

        // The seed's first draws are replayed to predict the branch: a 0..99 roll against
        // finalRisk, then a 0..9 sub-roll; finalRisk 200 beats any roll and -1 none.
        for (int seed = 0; seed < 40; seed++)
        {
            Random.InitState(seed);
            Random.Range(0, 100);
            int sub = Random.Range(0, 10);
            Random.Range(0, 10);
            Trade failed = Roll(seed, 200, 10);
            Assert.True(failed.didFail);
            Assert.StartsWith("kenya_fail", failed.flavourText);
            // Sub-roll 0-4 loses the estimate (-1000) and keeps 800; 5-8 earns 0 and sets
            // estimatedProfit to -500; 9 is a medium fail that earns 0.
            if (sub <= 4) Assert.Equal((-1000f, 800f, false), (failed.finalProfit, failed.estimatedProfit, failed.mediumFail));
            else if (sub <= 8) Assert.Equal((0f, -500f, false), (failed.finalProfit, failed.estimatedProfit, failed.mediumFail));
            else Assert.Equal((0f, 800f, true), (failed.finalProfit, failed.estimatedProfit, failed.mediumFail));

            Random.InitState(seed);
            Random.Range(0, 100);
            int happy = Random.Range(0, 10);
            // A passing roll earns the full 1000; its second draw picks an evade text for 0-4 and
            // a success text otherwise.
            Trade passed = Roll(seed, -1, 10);
            Assert.False(passed.didFail);
            Assert.Equal(1000, passed.finalProfit);
            Assert.Equal(800, passed.estimatedProfit);
            Assert.StartsWith(happy <= 4 ? "kenya_evade" : "kenya_success", passed.flavourText);
        }
    }

    [Fact]
    public void FlavourTextsMatchTheCountryByName()
    {
        // Texts are keyed by place name, and several cities map to a country's key, London to uk;
        // outcome 0 is success, 1 fail, 2 evade, and an unknown name or outcome 3 gives null.
        Game.StartLateGame(products: 0);
        TradeManager manager = TradeManager.instance;
        Assert.StartsWith("safrica_success", manager.GetFlavourText(new Trade { tradeId = "South Africa" }, 0));
        Assert.StartsWith("losangeles_fail", manager.GetFlavourText(new Trade { tradeId = "Los Angeles" }, 1));
        Assert.StartsWith("petersburg_evade", manager.GetFlavourText(new Trade { tradeId = "St. Petersburg" }, 2));
        Assert.StartsWith("uk_success", manager.GetFlavourText(new Trade { tradeId = "London" }, 0));
        Assert.Null(manager.GetFlavourText(new Trade { tradeId = "Atlantis" }, 0));
        Assert.Null(manager.GetFlavourText(new Trade { tradeId = "Kenya" }, 3));
    }
}
