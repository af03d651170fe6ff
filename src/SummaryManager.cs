/*
 * Runs the end of each week on the world map. NextWeek reads the week's trade count from
 * TradeManager, hides continent icons and pauses the map. It then either shows the week-2 tutorial
 * or calls TransportGoods. TransportGoods adds the profits of this week's logged trades to
 * totalProfit and sends one vehicle per trade toward its country, two seconds apart. When the last
 * vehicle arrives, ShowWeekSummary builds a scrollable list of the trades. The accept button then
 * calls InitiateNextWeek, which counts the balance up or down to its new value, checks for a win
 * or game over, advances the week and loads the Minigame scene. The pressed flag is set by
 * NextWeek and cleared by InitiateNextWeek, so each step runs once per week.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MovementEffects;

/// <summary>
/// This script creates the view summary and the next week mechanics
/// </summary>

public class SummaryManager : MonoBehaviour {

    /*
    * Variables
    */

    // UI components
    #region UI
    public RectTransform panel;
    /// <summary>
    /// Template that is cloned once per trade into the scroll content.
    /// </summary>
    public GameObject tradeInfoObj;
    public GameObject SummaryConclusionObj;
    private GameObject currentSummary;
    private List<GameObject> tradeInfoObjects;
    public RectTransform centerObj;
    public Transform ScrollContentParent;
    public Button acceptButton;
    /// <summary>
    /// Vertical gap between summary entries, set to 274 in Awake.
    /// </summary>
    private int tradeDistance;
    private float[] distance;
    #endregion

    // Trading credentials
    #region Trade
    private int minTradeNum;
    /// <summary>
    /// Summed from this week's trades in TransportGoods and added to the balance in
    /// goingToNextWeek.
    /// </summary>
    public int totalProfit;
    public Text headerText;
    public GameObject coin;
    public Sprite truckIcon;
    public Sprite shipIcon;
    public Sprite planeIcon;
    /// <summary>
    /// Index 0 marks a clean trade, 1 a medium failure and 2 a failure, as chosen by
    /// GetTradeStatusIcon.
    /// </summary>
    public Sprite[] tradeStatus;
    /// <summary>
    /// Index 0 is for trades that did not fail, and 1 is for failed trades that still made a
    /// profit.
    /// </summary>
    public Sprite[] tradeSuccess;
    public static SummaryManager instance;
    public Transform HQ;
    /// <summary>
    /// Copied from TradeManager in NextWeek. It must equal the number of logged trades for the
    /// current week, because it sizes the trade array and signals the last arrival.
    /// </summary>
    private int tradeAmount;
    public GameObject summaryPopup;
    public GameObject transport;
    #endregion


    #region Globals
    private float summaryWidth;
    private bool pressed = false;
    private bool scrollRectActive = false;
    /// <summary>
    /// Counts vehicle arrivals and goes back to 0 once all of them have arrived.
    /// </summary>
    private int tradeTransported = 0;
    #endregion

    /*
    * Scripts
    */

    void Awake()
    {
        tradeAmount = 0;
        tradeTransported = 0;
        // Set without persisting across scenes, so the instance from the most recently loaded
        // scene wins.
        instance = this;
        tradeDistance = 274;
        // GameObject.Find only returns active objects, so HQBase must be active when this runs.
        HQ = GameObject.Find("HQBase").transform;
        acceptButton.onClick.AddListener(() => InitiateNextWeek());
    }

    // Closes the summary, stops the MEC to prevent from crashing, and initiates the next week method
    public void InitiateNextWeek()
    {
        // Ignores clicks unless NextWeek has started a week, and clearing the flag first blocks a
        // second click.
        if (pressed) {
            pressed = false;
            // Stops every running MEC coroutine, including any vehicle still moving, before the
            // counting starts.
            Timing.KillCoroutines();
            summaryPopup.SetActive(false);
            Timing.RunCoroutine(goingToNextWeek());
        }
    }

    // This counts the currency towards the players total
    IEnumerator<float> goingToNextWeek()
    {
        // The target is fixed once, so the per-step changes below cannot move it.
        var targetCurrency = ScoreManager.currency + totalProfit;

        if (totalProfit > 0)
        {
            // Adds 100 every 0.05 seconds and snaps once within 100 of the target. A profit of 350
            // from 1000 goes 1100, 1200, 1300, then snaps to 1350 after three coins. A profit of
            // 100 or less snaps at once with no coin.
            while (ScoreManager.currency <= targetCurrency)
            {
                // Hides the transport vehicles after the first week
                if (ScoreManager.week == 2)
                {
                    // Keeps hiding tagged vehicles on every step while the week is still 2.
                    GameObject[] transports = GameObject.FindGameObjectsWithTag("Transport");
                    foreach (GameObject transport in transports)
                    {
                        transport.SetActive(false);
                    }
                }

                if (ScoreManager.currency >= targetCurrency - 100)
                {
                    ScoreManager.currency = targetCurrency;
                    // Checked on the snapped balance, which decides between the win message and
                    // the next minigame.
                    ScoreManager.gameWon = CheckForGameWin();
                    ScoreManager.instance.UpdateCurrencyText();
                    // The week advances only after the win check, on the snapped balance.
                    ScoreManager.week++;
                    yield return Timing.WaitForSeconds(1f);
                    if (ScoreManager.gameWon)
                    {
                        UIManager.instance.ShowInfo(FlavourTexts.instance.gameWon);
                    }
                    else { 
                        // LoadLevel adds its own half-second fade before the scene changes.
                        SceneManager.instance.LoadLevel("Minigame");
                    }
                        yield return Timing.WaitForOneFrame;               
                    yield break;
                }

                if (ScoreManager.currency < targetCurrency)
                {
                    ScoreManager.instance.AddCurrency(100);
                    SpawnCoin();
                }
                // The Delay on adding currency
                yield return Timing.WaitForSeconds(0.05f);
            }
        }
        else if (totalProfit < 0)
        {
            // Subtracts 10 every 0.01 seconds and snaps once within 10 of the target. A loss of 35
            // from 1000 goes 990, 980, 970, then snaps to 965.
            while (ScoreManager.currency >= targetCurrency)
            {
                if (ScoreManager.currency < targetCurrency + 10)
                {
                    ScoreManager.currency = targetCurrency;
                    // A snapped balance of 0 or below ends the game instead of loading the
                    // minigame.
                    ScoreManager.gameOver = CheckForGameOver();
                    ScoreManager.instance.UpdateCurrencyText();
                    ScoreManager.week++;
                    yield return Timing.WaitForSeconds(1f);
                    if (ScoreManager.gameOver)
                    {
                        UIManager.instance.ShowInfo(FlavourTexts.instance.gameOver);
                    }
                    else
                    {
                        SceneManager.instance.LoadLevel("Minigame");
                    }
                    yield return Timing.WaitForOneFrame;
                    yield break;
                }
                if (ScoreManager.currency > targetCurrency)
                {
                    ScoreManager.instance.RemoveCurrency(10);
                }
                // The Delay on subtraction
                yield return Timing.WaitForSeconds(0.01f);
            }
        }
        else if (totalProfit == 0)
        {
            // A week with zero profit skips both the win check and the game-over check.
            ScoreManager.week++;
            yield return Timing.WaitForSeconds(1f);
            SceneManager.instance.LoadLevel("Minigame");
        }
    }

    void SpawnCoin()
    {
        // Each coin is parented to the object named Header.
        Instantiate(coin, GameObject.Find("Header").transform);
    }

    // Renders the tutorial if first encounter, if not, begins the transportation animation
    public void NextWeek()
    {
        // The flag stays set while the trades play out, and the branch with no trades clears it
        // again.
        if(!pressed)
        {
            pressed = true;
            tradeAmount = TradeManager.instance.TradeAmount;
            if (tradeAmount != 0)
            {
                ContinentScript[] conScript = FindObjectsOfType<ContinentScript>();
                foreach (ContinentScript continent in conScript)
                {
                    continent.HideAllIcons();
                    GameObject.Find("Europe").transform.Find("HQBase").gameObject.SetActive(true);
                }
                MapManager.instance.ChangeMapState(MapManager.mapStates.Pause);
                // In week 2 only the tutorial text is shown, and TransportGoods is not called from
                // this branch.
                if (ScoreManager.week == 2)
                {
                    UIManager.instance.ShowInfo(FlavourTexts.instance.tutorialTransferProducts);
                }
                else
                {
                    TransportGoods();
                }
            }
            else
            {
                // With no trades, a player with a factory gets a message. Without a factory the
                // game goes straight to the minigame, and week 1 becomes week 2.
                if (ScoreManager.hqLevel >= 1)
                {
                    UIManager.instance.ShowInfo(FlavourTexts.instance.noTrades);
                }
                else
                {
                    if (ScoreManager.week == 1)
                        ScoreManager.week++;
                    SceneManager.instance.LoadLevel("Minigame");
                }
                pressed = false;
            }
        }
    }
    // Sets the right position for the Summary objects which are hidden under the view
    void CreateSummaryObjects(Trade[] trades)
    {
        // One 294-unit slot per trade plus one more. With 3 trades the height is 1176, the content
        // is placed at -318, the header at 562, the entries at 391, 117 and -157, and the footer
        // at -431.
        float mySize = 294 * (trades.Length + 1);
        ScrollContentParent.GetComponent<RectTransform>().sizeDelta = new Vector2(536,mySize);
        ScrollContentParent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, (-mySize / 2) + 270);

        float headerPos;
        if (mySize < 0)
        {
            headerPos =  (Mathf.Abs(mySize) - 26);
        }
        else
        {
            headerPos =  (mySize / 2 - 26);
        }
        headerText.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(3.3f, headerPos);

        headerText.text = "Issue of Week  " + ScoreManager.week.ToString();
        if (tradeInfoObjects == null)
            tradeInfoObjects = new List<GameObject>();
        // Emptied so the list refers only to the entries made in this call.
        tradeInfoObjects.Clear();

        float entryPos = headerText.transform.parent.GetComponent<RectTransform>().anchoredPosition.y - 171;
        for (int i = 0; i < trades.Length; i++)
        {
            currentSummary = Instantiate(tradeInfoObj, ScrollContentParent);
            currentSummary.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, entryPos);
            currentSummary.transform.Find("Trade").GetComponent<Text>().text = "Trade with " + trades[i].tradeId;
            currentSummary.transform.Find("flavourtext").GetComponent<Text>().text = trades[i].flavourText;
            currentSummary.transform.Find("Profit").GetComponent<Text>().text = "Profit: " + trades[i].finalProfit.ToString();
            // A failed trade with zero or negative profit keeps the template's own status sprite.
            if(!trades[i].didFail)
                currentSummary.transform.Find("Status").GetComponent<Image>().sprite = tradeSuccess[0];
            if (trades[i].didFail && trades[i].finalProfit > 0)
                currentSummary.transform.Find("Status").GetComponent<Image>().sprite = tradeSuccess[1];
            tradeInfoObjects.Add(currentSummary);
            entryPos -= tradeDistance;
        }
        InsertSummaryFooter(entryPos);
    }
    // The text that is shown after all of the weeks trades are executed
    private void InsertSummaryFooter(float pos)
    {
        SummaryConclusionObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, pos);
        SummaryConclusionObj.GetComponentInChildren<Text>().text = "You Earned: " + totalProfit.ToString() + " €";
        // A zero or negative week is shown in a faint red, and a gain is shown in black.
        SummaryConclusionObj.GetComponentInChildren<Text>().color = totalProfit <= 0 ? new Color(1, 0.5f, 0.5f, 0.6f) : Color.black;
    }
    // Helper method to get only the current weeks trades
    private Trade[] GetThisWeekTrades()
    {
        // If more logged trades match the week than tradeAmount, the writes run past the array. If
        // fewer match, the trailing slots stay null.
        Trade[] trades = new Trade[tradeAmount];
        int count = 0;
        // Walks keys 0 to Count-1, which match SaveTrade's consecutive keys.
        for (int i = 0; i < ScoreManager.instance.tradeLog.Count; i++)
        {
            if (ScoreManager.instance.tradeLog.ContainsKey(i) && ScoreManager.instance.tradeLog[i].week == ScoreManager.week)
            {
                trades[count] = ScoreManager.instance.tradeLog[i];
                count++;
            }
        }
        return trades;
    }
    // Creates the actual summary and turns on the panel
    public void ShowWeekSummary()
    {
        Timing.KillCoroutines();
        summaryPopup.SetActive(true);
        CreateSummaryObjects(GetThisWeekTrades());
        GameObject[] infoArray = tradeInfoObjects.ToArray();
        distance = new float[infoArray.Length];
        scrollRectActive = true;
        // Only the first summary, in week 2, is followed by a tutorial half a second later.
        if (ScoreManager.week == 2)
        {
            Invoke("FinishTutorial", 0.5f);
        }
    }
    void FinishTutorial()
    {
        UIManager.instance.ShowInfo(FlavourTexts.instance.tutorialAfterFirstWeek);
    }
    // The actual transportation by instantiating and animating the little transport vehicle
    // icon based on what the trade has been chosen
    public void TransportGoods()
    {
        float departureDelay = 0f;
        Trade[] trades = GetThisWeekTrades();
        for (int i = 0; i < trades.Length; i++)
        {
            // The float profit is truncated toward zero, so 120.9 adds 120 and -40.5 adds -40.
            totalProfit += (int)trades[i].finalProfit;
            // Vehicles leave at 0, 2, 4 … seconds.
            Timing.RunCoroutine(InitializeTransport(departureDelay, trades[i]));
            departureDelay += 2f;
        }
    }
    IEnumerator<float> InitializeTransport(float delay, Trade trade)
    {
        yield return Timing.WaitForSeconds(delay);
        GameObject transportObj = Instantiate(transport, HQ.transform.position, Quaternion.identity);
        transportObj.GetComponentInChildren<Text>().text = trade.tradeId;
        transportObj.transform.Find("Card").transform.Find("Icon").GetComponent<SpriteRenderer>().sprite = GetTransportIcon(trade);
        transportObj.transform.Find("StatusIcon").GetComponent<SpriteRenderer>().sprite = GetTradeStatusIcon(trade);
        // The status icon stays hidden until the vehicle arrives.
        transportObj.transform.Find("StatusIcon").gameObject.SetActive(false);
        float x = transportObj.transform.position.x;
        float y = transportObj.transform.position.y;
        bool moving = true;
        while (moving)
        {
            // Each axis moves on its own at 0.5 units per second, so one axis can arrive first.
            // MoveTowards lands exactly on the target, so the equality check below is reached.
            x = Mathf.MoveTowards(transportObj.transform.position.x, trade.countryPos.x, 0.5f * Time.deltaTime);
            y = Mathf.MoveTowards(transportObj.transform.position.y, trade.countryPos.y, 0.5f * Time.deltaTime);
            Vector2 newpos;
            newpos.x = x;
            newpos.y = y;
            transportObj.transform.position = newpos;
            if ((Vector2)transportObj.transform.position == trade.countryPos)
            {
                moving = false;
                transportObj.transform.Find("StatusIcon").gameObject.SetActive(true);
                transportObj.transform.Find("Blip").transform.Find("Place").gameObject.SetActive(false);
                transportObj.GetComponent<Animator>().SetBool("transported", true);
                tradeTransported++;

                // The last arrival resets the counter and opens the summary two seconds later.
                if(tradeAmount == tradeTransported)
                {
                    tradeTransported = 0;
                    Invoke("ShowWeekSummary", 2f);
                }
            }
            yield return Timing.WaitForOneFrame;
        }
    }
    Sprite GetTransportIcon(Trade trade)
    {
        // The first chosen term is taken as the transport mode and matched by name against the
        // first three modes. Any other name logs an error and leaves the sprite empty.
        if (trade.chosenTradeTerms[0].name == TradeTermCreator.instance.modesOfTransport[0].name)
        {
            return truckIcon;
        }
        else if (trade.chosenTradeTerms[0].name == TradeTermCreator.instance.modesOfTransport[1].name)
        {
            return shipIcon;
        }
        else if (trade.chosenTradeTerms[0].name == TradeTermCreator.instance.modesOfTransport[2].name)
        {
            return planeIcon;
        }
        else
        {
            Debug.LogError("Error at finding a transport icon! Check SummaryManager.");
            return null;
        }
    }
    Sprite GetTradeStatusIcon(Trade trade)
    {
        // A medium failure gets index 1 whether or not the trade failed, a plain failure gets 2,
        // and all other trades get 0.
        if (trade.didFail && !trade.mediumFail)
            return tradeStatus[2];
        else if (trade.mediumFail)
            return tradeStatus[1];
        else
            return tradeStatus[0];
    }
    bool CheckForGameOver()
    {
        // A balance of 0 or below ends the game.
        if (ScoreManager.currency < 1)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    bool CheckForGameWin()
    {
        // A balance of 100000 or more wins the game.
        if (ScoreManager.currency >= 100000)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
