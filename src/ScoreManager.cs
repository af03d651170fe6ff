/*
 * Holds the game's stats (money, products, week, HQ level and production) in static fields, so the
 * values outlive scene loads and stay readable by other scripts. One persistent instance also owns
 * the HUD texts and a log of accepted trades. Each time the world map scene loads, the instance
 * finds the HUD texts by object name and fills them in. It then checks continent locks and the
 * first-game tutorial 0.15 seconds later. The Add and Remove methods change the statics and
 * refresh the matching text. AddLevel charges for HQ upgrades, SaveTrade records accepted trades
 * for the weekly summary, and ResetProgress restores the starting values for a new game.
 */
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
/// <summary>
/// This script keeps track of the main game stats (e.g. currency,products)
/// It also logs all trades made throughout the game for the Summary section
/// </summary>

public class ScoreManager : MonoBehaviour {

    public static ScoreManager instance;
    private Text productText;
    private Text currencyText;
    private Text weekText;
    public int HQlevelcost = 1000;
    private bool tradeAwayVirginityLost = false;
    /// <summary>
    /// Static running counter that serves as the next key into tradeLog, so keys run 0, 1, 2 … with
    /// no gaps until ResetProgress.
    /// </summary>
    public static int tradeCount;
    public bool tutorial = true;
    public bool tradeTutorial = false;
    /// <summary>
    /// Keyed by tradeCount at the time of saving. SummaryManager scans keys 0 to Count-1 and so
    /// depends on these keys being consecutive.
    /// </summary>
    public Dictionary<int, Trade> tradeLog;

    #region PlayerStats
    /// <summary>
    /// -1 means no factory has been bought yet, and 10 is the highest level AddLevel allows.
    /// </summary>
    public static int hqLevel = -1;
    /// <summary>
    /// Starts at 1000 here, while ResetProgress sets 1500 for a new game.
    /// </summary>
    public static int currency = 1000;
    public static int products = 0;
    public static int week = 1;
    public static int production = 200;
    public static bool gameOver;
    public static bool gameWon;
    #endregion
    // Use this for initialization
    void Awake () {
        MakeSingleton();
	}
    // Check which continents should be locked depending the level of the HQ
    void CheckLocks()
    {
        // Only unlocks. A continent that is already unlocked is set and refreshed again, and no
        // continent is locked again here.
        ContinentScript[] conScript = FindObjectsOfType<ContinentScript>();
        foreach (ContinentScript continent in conScript)
        {
            if (hqLevel >= continent.unlockLevel)
            {
                continent.isUnlocked = true;
                continent.hasDemand = true;
                continent.CheckDemandAndLocks();
            }
        }
    }

    // Ran after the loading of a scene
    void OnLevelWasLoaded()
    {
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "_worldmap"){
            InitializeWorldMap();
        }
    }

    public void InitializeWorldMap()
    {
        // A level of 0 is raised to 1 each time the world map is entered.
        if (hqLevel == 0)
            hqLevel++;
        // Both calls run 0.15 seconds later, after the newly loaded scene's objects have had their
        // Start. Both rely on MapManager and the continents being present in that scene.
        Invoke("CheckLocks", 0.15f);
        Invoke("IsTheGameStartedForTheFirstTime", 0.15f);
        // These objects must exist by these exact names in the world map, or the lookups fail
        // before the texts are filled.
        productText = GameObject.Find("Products").GetComponentInChildren<Text>();
        currencyText = GameObject.Find("Currency").GetComponentInChildren<Text>();
        weekText = GameObject.Find("Week").GetComponentInChildren<Text>();
        productText.text = products.ToString();
        currencyText.text = currency.ToString();
        weekText.text = week.ToString();
    }

    // The tutorial that is shown at the beginning of a new game
    void IsTheGameStartedForTheFirstTime()
    {
        // The tutorial runs once. The flag is set on the first check made without a factory, and
        // later world map loads skip it.
        if (tradeAwayVirginityLost || hqLevel > 0)
        {
            tutorial = false;
        }
        else
        {
            tradeAwayVirginityLost = true;
            Invoke("StartTutorial", 1f);
            // The map is paused at once, and the tutorial text appears one second later.
            MapManager.instance.ChangeMapState(MapManager.mapStates.Pause);
        }
    }

    void StartTutorial()
    {
        UIManager.instance.ShowInfo(FlavourTexts.instance.gameStart);
    }

    void MakeSingleton()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
    public void AddProducts(int amount)
    {
        products += amount;
        // Only this update tolerates a missing text. The other Add and Remove methods need
        // InitializeWorldMap to have set their text first.
        if (productText != null)
            productText.text = products.ToString();
    }
    public void RemoveProducts(int amount)
    {
        products -= amount;
        productText.text = products.ToString();
    }
    public void AddCurrency(int amount)
    {
        currency += amount;
        currencyText.text = currency.ToString();
    }
    public void UpdateCurrencyText()
    {
        currencyText.text = currency.ToString();
    }
    public void RemoveCurrency(int amount)
    {
        currency -= amount;
        currencyText.text = currency.ToString();
    }
    public void AddWeek()
    {
        week++;
        weekText.text = week.ToString();
    }
    // This is used to increment the HQ level physically
    public void AddLevel()
    {
        // Fails with a message when the money is short or the level is already 10.
        if (currency >= HQlevelcost && hqLevel < 10)
        {
            hqLevel++;
            //Production of HQ
            production = hqLevel <= 0 ? 200 : hqLevel * 200;
            UpdateHQPanel();
            GameObject[] continents = GameObject.FindGameObjectsWithTag("Continent");
            foreach (GameObject continent in continents)
            {
                continent.GetComponent<ContinentScript>().CheckDemandAndLocks();
            }
            // The current cost is charged after the level rises, and then the cost grows by the
            // new level times 1000. Buying at -1 costs 1000 and leaves the cost at 1000. Level 1
            // costs 1000 and raises the cost to 2000, and level 2 costs 2000 and raises it to
            // 4000.
            RemoveCurrency(HQlevelcost);
            HQlevelcost += hqLevel * 1000;
            // Called a second time so the panel shows the raised cost instead of the one just
            // paid.
            UpdateHQPanel();
            // A level of 0 here can only mean the factory was just bought from -1, which ends the
            // HQ part of the tutorial.
            if (hqLevel == 0)
            {
                UIManager.instance.CloseHQ();
                UIManager.instance.ShowInfo(FlavourTexts.instance.tutorial2);
                tutorial = false;
            }
        }
        else
        {
            UIManager.instance.ShowInfo(FlavourTexts.instance.cantAffordHQ);
        }
    }
    // Updates the panel information based on the level and cost of it
    public void UpdateHQPanel()
    {
        // At the cap the cost line shows a maximum message, and the upgrade button is hidden.
        if (hqLevel >= 10)
        {
            GameObject.Find("HQLevel").GetComponent<Text>().text = "Level: " + hqLevel.ToString();
            GameObject.Find("HQProduction").GetComponent<Text>().text = "Production: " + production.ToString() + "/week";
            GameObject.Find("HQCost").GetComponent<Text>().text = "Maximum level";
            GameObject.Find("Update")?.SetActive(false);
        }
        else
        {
            // Levels 0 to 9 show stats and the next cost, and -1 shows the purchase offer instead.
            if (hqLevel >= 0)
            { 
                GameObject.Find("HQLevel").GetComponent<Text>().text = "Level: " + hqLevel.ToString();
                GameObject.Find("HQProduction").GetComponent<Text>().text = "Production: " + production.ToString() + "/week";
                GameObject.Find("HQCost").GetComponent<Text>().text = "Next Level Cost: " + HQlevelcost.ToString();
                GameObject.Find("Update").GetComponentInChildren<Text>().text = "Upgrade Level";
            }
            if (hqLevel == -1)
            {
                GameObject.Find("HQLevel").GetComponent<Text>().text = "Purchase Factory \nfor: $" + HQlevelcost.ToString();
                GameObject.Find("HQProduction").GetComponent<Text>().text = "";
                GameObject.Find("HQCost").GetComponent<Text>().text = "";
                GameObject.Find("Update").GetComponentInChildren<Text>().text = "Purchase";
            }
            UIManager.instance.WhichHQIcon(hqLevel);
        }
    }
    // Logs the trade the player has accepted
    public void SaveTrade(Trade selectedTrade){
        // The log is created on first use, since nothing else creates it.
        if (tradeLog == null)
            tradeLog = new Dictionary<int, Trade>();
        selectedTrade.tradeAccepted = true;
        // Dictionary.Add throws on a key that already exists, so tradeCount must only advance
        // through this method or be reset together with a cleared log.
        tradeLog.Add(tradeCount, selectedTrade);
        tradeCount++;
    }

    // Resets the stats when loading a new game
    public void ResetProgress()
    {
        // The stats are static, so they must be reset by hand. The persistent instance's tutorial
        // flag and cost field are reset here too.
        currency = 1500;
        products = 0;
        week = 1;
        hqLevel = -1;
        production = 200;
        tradeCount = 0;
        if (tradeLog != null)
            tradeLog.Clear();
        HQlevelcost = 1000;
        tradeAwayVirginityLost = false;
        gameWon = false;
        gameOver = false;
    }
}
