/*
 * Runs the trade window. A player opens a trade and moves through five pages: buyer info,
 * forwarder, incoterm, payment method and summary. On each of the three middle pages the player
 * picks one term, and then accepts the deal, which is saved and rolled for success. ShowTrade is
 * the entry point: it either resets all state through InitializeTrade or shows the stored summary
 * of an accepted trade. NextPage and PreviousPage move currentPage and pass it to
 * ChangePageContent, which fills the four shared toggles from availableTerms and may lock one
 * through CheckBuyerCondition. Each pick changes the running risk and estimatedProfit through
 * ActivateTradeTerm and CancelPreviousTerm, and AcceptTrade copies them into the Trade before
 * WasTradeSuccessful decides the outcome.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TradeManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it can be used only after this component has awoken; a second
    /// TradeManager would replace it.
    /// </summary>
    public static TradeManager instance;
    /// <summary>
    /// Counts trades accepted through AcceptTrade; nothing in this class reads or resets it.
    /// </summary>
    public int TradeAmount;
    /// <summary>
    /// Map marker of the trade being edited, set by AssignTradeImageObject. AcceptTrade enables its
    /// SpriteRenderer and greys its TradeSprite child, so it must be assigned before a deal is
    /// accepted.
    /// </summary>
    GameObject tradeImageObject;

    public GameObject tradeWindow;
    /// <summary>
    /// Rotated about z by NeedleMoves toward needlePos.
    /// </summary>
    public GameObject riskNeedle;
    /// <summary>
    /// Vertical page marker: ChangePageContent puts it at 241 for page 0, and each NextPage or
    /// PreviousPage moves it 80 units down or up.
    /// </summary>
    public GameObject tradePageIndicator;
    public GameObject buyerInfo;
    public GameObject summary;

    public Text riskText;
    public Text profitText;
    public Text termText;
    public Text buyerConditionText;
    public Text buyerInfoText;

    /// <summary>
    /// The four choice toggles shared by all three choice pages. Toggle index i shows
    /// availableTerms[i], its info button is infoButtons[i] and its effect labels are
    /// effectsOnRisk[i] and effectsOnProfit[i].
    /// </summary>
    public GameObject[] tradeToggles;
    public Text[] effectsOnRisk;
    public Text[] effectsOnProfit;
    public GameObject[] effectsOnRiskAndProfit;
    [SerializeField]
    public GameObject[] infoButtons;
    /// <summary>
    /// Terms behind the toggles on the current page, refilled by GetForwarders, GetIncoterms and
    /// GetPaymentMethods. Toggle1 to Toggle4 read it by position.
    /// </summary>
    [SerializeField] public List<TradeTerms> availableTerms;
    /// <summary>
    /// Info texts for the current page, in the same order as the info buttons, so InfoButtonN shows
    /// availableInfo[N-1]. It is cleared and refilled together with each page's terms.
    /// </summary>
    public List<CharacterTexts[]> availableInfo = new List<CharacterTexts[]>();
    public GameObject lArrow;
    public GameObject rArrow;
    public GameObject accept;
    /// <summary>
    /// Total risk shown in riskText and by the needle: the trade's countryRisk plus the running
    /// varRisk.
    /// </summary>
    private float risk;
    /// <summary>
    /// Running profit after the chosen terms. It starts at the trade's estimatedProfit and drops by
    /// each applied term's share of that base value.
    /// </summary>
    private float estimatedProfit;
    /// <summary>
    /// One entry per choice page: pages[0] is the forwarder page (currentPage 1), pages[1] the
    /// incoterm page and pages[2] the payment page. Each entry holds whether its term counts as
    /// chosen, which term was picked, and the index of its toggle, with -1 meaning none.
    /// </summary>
    [SerializeField] public Page[] pages = new Page[3];
    /// <summary>
    /// 0 is buyer info, 1 to 3 are the choice pages, 4 is the summary.
    /// </summary>
    private int currentPage = 0;

    /// <summary>
    /// Name of the selected continent, read in InitializeTrade. ForwardersByContinent and
    /// GetBuyerCondition compare it with the literal names "Europe", "N-America" and "Africa".
    /// </summary>
    private string continent;
    private Trade currentTrade;
    /// <summary>
    /// Z angle in degrees that the needle turns toward. Risk 0 gives 90, risk 50 gives 0 and risk
    /// 100 gives -90, so the needle sweeps a half circle across the risk range.
    /// </summary>
    private float needlePos {
        get {
            return -(risk / 100 * 180 - 90);
        }
    }

    /// <summary>
    /// These start true, so the page tutorials stay silent. InitializeTrade clears them only while
    /// ScoreManager's tradeTutorial is on, and each page sets its flag again after showing its text
    /// once.
    /// </summary>
    private bool hasToldForwarders = true;
    private bool hasToldIncoterms = true;
    private bool hasToldPaymentMethods = true;
    private bool hasToldAccept = true;

    /// <summary>
    /// Anchored positions of the four toggles before any were moved, used as layout slots by
    /// CenterAvailableToggles.
    /// </summary>
    private Vector2[] togglePositions;

    private void Awake()
    {
        instance = this;        
    }

    //The players does not know how many Words like Forwarder, Incoterms and PaymentTerms mean.
    //Therefore, a Tutorial have to show up
    void TradeTutorial()
    {
        // Called one second after InitializeTrade through Invoke, which finds it by name, so the
        // method must keep this name.
        UIManager.instance.TutorialCharacterPositionMiddle();
        UIManager.instance.ShowInfo(FlavourTexts.instance.tutorialTrade);
    }

    //Is set up before a Trade (in the Beginning 3 Trades) have been opened
    void InitializeTrade(Trade trade)
    {
        // currentTrade is set here from the selected trade and again below from the argument;
        // ShowTrade passes that same selected trade, so on that path both values agree.
        currentTrade = TradeCreator.instance.selectedTrade;

        TurnTogglesOff();
        ChangeToggleAlpha(1);

        if(ScoreManager.instance.tradeTutorial)
        {
            // Hidden while the tutorial trade is open; ShowSummary turns the Close button on
            // again.
            tradeWindow.transform.Find("Close").gameObject.SetActive(false);

            Invoke("TradeTutorial", 1f);

            // Clearing these makes each choice page and the summary show their tutorial text once
            // during this trade.
            hasToldAccept = false;
            hasToldForwarders = false;
            hasToldIncoterms = false;
            hasToldPaymentMethods = false;
        }

        currentTrade = trade;
        // Must be set before GetBuyerCondition below, which reads continent to decide whether a
        // buyer condition can apply.
        continent = MapManager.instance.selectedContinent.name;

        foreach (GameObject toggle in tradeToggles)
        {
            // Re-enables toggles that CheckBuyerCondition may have locked during an earlier trade.
            toggle.GetComponent<Toggle>().interactable = true;
        }

        // The layout positions of all four toggles are recorded on the first trade, before
        // CenterAvailableToggles has moved any. It uses these slots when it rearranges the
        // toggles that are showing.
        if (togglePositions == null)
        {
            togglePositions = new Vector2[4];
            for (int i = 0; i < tradeToggles.Length; i++)
            {
                togglePositions[i] = tradeToggles[i].GetComponent<RectTransform>().anchoredPosition;
            }
        }

        // Only a trade without a buyerCondition rolls for one, so a trade that already holds one
        // keeps it when it is reopened.
        if(trade.buyerCondition == null)
            GetBuyerCondition(trade);

        //Risk depends on country and risk (random trade [...])
        risk = trade.countryRisk + trade.variableRisk;
        // varRisk is the working copy of the trade's variableRisk that term picks scale. Resetting
        // it here, together with estimatedProfit, drops the effects of terms picked before the
        // window was last closed.
        varRisk = currentTrade.variableRisk;
        estimatedProfit = currentTrade.estimatedProfit;

        UpdateRisk();
        UpdateProfit();

        currentPage = 0;

        // Every page is reset, so reopening a trade that was not accepted starts with no chosen
        // terms and no recorded toggles.
        foreach (Page page in pages)
        {
            page.isTermChosen = false;
            page.selectedTerm = null;
            page.toggle = -1;
        }

        ChangePageContent(currentPage);
    }
    #region Toggle and INFO Management
    /// <summary>
    /// Turns on the 4 Image next to each Toggles
    /// </summary>
    void ShowInfoButtons()
    {
        // The loop bound is tradeToggles.Length, so infoButtons needs at least as many entries.
        for (int i = 0; i < tradeToggles.Length; i++)
        {
            infoButtons[i].SetActive(true);
        }
    }

    /// <summary>
    /// Turns off the 4 Image next to each Toggles
    /// </summary>
    void HideInfoButtons()
    {
        for (int i = 0; i < tradeToggles.Length; i++)
        {
            infoButtons[i].SetActive(false);
        }
    }

    /// <summary>
    /// Opens up an Info with infos about a Forwarders (which vehicle to use)
    /// </summary>
    public void InfoButton1()
    {
        // Reads whatever the current page put into availableInfo. On the forwarder page only three
        // entries exist, and infoButtons[3] is hidden there.
        UIManager.instance.ShowInfo(availableInfo[0]);
    }

    /// <summary>
    /// Opens up an Info with infos about Incoterms
    /// </summary>
    public void InfoButton2()
    {
        UIManager.instance.ShowInfo(availableInfo[1]);
    }

    /// <summary>
    /// Opens up an Info with infos about Incoterms
    /// </summary>
    public void InfoButton3()
    {
        UIManager.instance.ShowInfo(availableInfo[2]);
    }

    /// <summary>
    /// Opens up an Info with infos about Payment Methods
    /// </summary>
    public void InfoButton4()
    {
        UIManager.instance.ShowInfo(availableInfo[3]);
    }

    /// <summary>
    /// Switches all Toggles Off
    /// </summary>
    void TurnTogglesOff()
    {
        // Changes isOn directly. NextPage sets changePage around its own call so that Toggle1 to
        // Toggle4 ignore these changes.
        for (int i = 0; i < tradeToggles.Length; i++)
        {
            tradeToggles[i].GetComponent<Toggle>().isOn = false;
        }
    }
    #endregion
    #region Buyer Stuff
    /// <summary>
    /// Shows Infos about the Buyer at the first Page
    /// </summary>
    void GetBuyerInfo()
    {
        // Builds the buyer text from tradeId and productAmount; hasBuyerConditions decides whether
        // the condition's name or a no-requirements line is shown.
        termText.text = "Buyer Terms";
        buyerInfoText.text = ("Company from " + currentTrade.tradeId + " wants to buy " + currentTrade.productAmount + " products! \n \n \n " + "Buyer also requests:");

        if (currentTrade.hasBuyerConditions)
        {
            // Name of the transport mode or payment method that GetBuyerCondition took from
            // TradeTermCreator.
            buyerConditionText.text = (currentTrade.buyerCondition.name);
        }

        else
        {
            buyerConditionText.text = ("No further requirements from the buyer");
        }
    }

    /// <summary>
    /// Czecks if the Trade has some additional requirements from the buyer
    /// </summary>
    /// <param name="trade"></param>
    void GetBuyerCondition(Trade trade)
    {
        //20% to get a Buyeremand
        int buyerConditionChance = Random.Range(0, 100);

        // Random.Range with int arguments excludes its upper bound, so the roll is 0 to 99, and
        // values below 80 (80 of 100 outcomes) give no condition. The placeholder TradeTerms
        // stored there is not null, so InitializeTrade does not roll for this trade again.
        if (buyerConditionChance < 80)
        {
            trade.hasBuyerConditions = false;
            trade.buyerCondition = new TradeTerms();
        }

        else
        {
            //where the trade is located in Asia, South-America or Australia
            if (continent != "Europe" && continent != "N-America" && continent != "Africa")
            {
                // Reached only in the other 20 of 100 outcomes, and only for continents other than
                // the three named. For those three, the same roll sets nothing, buyerCondition
                // stays null, and InitializeTrade rolls again the next time the trade opens.
                trade.hasBuyerConditions = true;

                // With int arguments this gives 0 or 1, choosing a transport condition or a
                // payment condition with equal odds.
                switch (Random.Range(0, 2))
                {
                    //Buyer asks for a transportation vehichle
                    case 0:
                        {
                            //There are only 3 (+1) Modes of transportation right now, therefore we need a
                            //buyer condition index between 0 and 2
                            int buyerCondIndex = Random.Range(0, TradeTermCreator.instance.modesOfTransport.Count - 1);
                            // Stores the term object from TradeTermCreator itself;
                            // CheckBuyerCondition later matches it against page terms by name.
                            trade.buyerCondition = TradeTermCreator.instance.modesOfTransport[buyerCondIndex];

                            break;
                        }

                    //Buyer asks for a certain Payment Method
                    case 1:
                        {
                            int buyerCondIndex = Random.Range(0, TradeTermCreator.instance.paymentMethods.Count - 1);
                            trade.buyerCondition = TradeTermCreator.instance.paymentMethods[buyerCondIndex];

                            break;
                        }
                }
            }
        }
    }
    #endregion

    #region Getting which Trade Terms will be seen in UI     
    /// <summary>
    /// Must run with currentPage at 1, because CheckBuyerCondition writes pages[currentPage - 1].
    /// </summary>
    void GetForwarders()
    {
        if (availableTerms == null)
        {
            availableTerms = new List<TradeTerms>();
        }

        availableTerms.Clear();

        // ForwardersByContinent fills availableTerms with the transport modes and sets which
        // toggles show. After that, a buyer condition may select and lock its matching toggle.
        ForwardersByContinent();

        if (currentTrade.hasBuyerConditions)
            CheckBuyerCondition(availableTerms.ToArray());
    }

    /// <summary>
    /// Moves the visible toggles onto the recorded slots so that they sit together. Visible toggles
    /// keep their index order: one toggle fills slot 1, two fill slots 1 and 2, three fill slots 1
    /// to 3, and only four use slots 0 to 3. For example, in Africa toggles 1 and 2 are visible, so
    /// toggle 1 goes to slot 1 and toggle 2 to slot 2. With no toggle visible nothing moves.
    /// togglePositions must already have been filled by InitializeTrade.
    /// </summary>
    void CenterAvailableToggles()
    {
        List<int> activeIndex = new List<int>();
        activeIndex.Clear();

        for (int i = 0; i < tradeToggles.Length; i++)
        {
            // activeInHierarchy is also false when a parent is inactive, so the count matches what
            // is shown only while the trade window is open.
            if (tradeToggles[i].activeInHierarchy)
            {
                activeIndex.Add(i);
            }
        }

        switch (activeIndex.Count)
        {
            case 1:
                // A single visible toggle takes slot 1, not slot 0.
                tradeToggles[activeIndex[0]].GetComponent<RectTransform>().anchoredPosition = togglePositions[1];
                activeIndex.Clear();
                break;

            case 2:
                tradeToggles[activeIndex[0]].GetComponent<RectTransform>().anchoredPosition = togglePositions[1];
                tradeToggles[activeIndex[1]].GetComponent<RectTransform>().anchoredPosition = togglePositions[2];
                activeIndex.Clear();
                break;

            case 3:
                tradeToggles[activeIndex[0]].GetComponent<RectTransform>().anchoredPosition = togglePositions[1];
                tradeToggles[activeIndex[1]].GetComponent<RectTransform>().anchoredPosition = togglePositions[2];
                tradeToggles[activeIndex[2]].GetComponent<RectTransform>().anchoredPosition = togglePositions[3];
                activeIndex.Clear();
                break;

            case 4:
                tradeToggles[activeIndex[0]].GetComponent<RectTransform>().anchoredPosition = togglePositions[0];
                tradeToggles[activeIndex[1]].GetComponent<RectTransform>().anchoredPosition = togglePositions[1];
                tradeToggles[activeIndex[2]].GetComponent<RectTransform>().anchoredPosition = togglePositions[2];
                tradeToggles[activeIndex[3]].GetComponent<RectTransform>().anchoredPosition = togglePositions[3];
                activeIndex.Clear();
                break;
        }
    }

    /// <summary>
    /// Depending on which continent the Trade is, different amount of Traffic Permissions are available
    /// </summary>
    void ForwardersByContinent()
    {
        // Lists every transport mode, then chooses which toggles show for the continent. Europe
        // shows only toggle 0; N-America shows toggle 1, which ShowToggles in ChangePageContent
        // made active before this runs; Africa shows toggles 1 and 2; any other continent shows
        // toggles 0 to 2. Toggle 3 is hidden for every continent. Labels, effects and info texts
        // are written for positions 0 to 2 whether or not those toggles are visible.
        foreach (TradeTerms term in TradeTermCreator.instance.modesOfTransport)
        {
            availableTerms.Add(term);
        }

        if (continent == "Europe")
        {
            tradeToggles[3].SetActive(false);
            infoButtons[3].SetActive(false);
            tradeToggles[2].SetActive(false);
            infoButtons[2].SetActive(false);
            tradeToggles[1].SetActive(false);
            infoButtons[1].SetActive(false);
            tradeToggles[0].SetActive(true);
            infoButtons[0].SetActive(true);
            // Centering runs after the visibility changes, so the slots follow the toggles that
            // are actually shown.
            CenterAvailableToggles();
            // The bound Length - 1 writes positions 0 to 2, so TradeTermCreator needs at least
            // three transport modes.
            for (int i = 0; i < tradeToggles.Length - 1; i++)
            {
                tradeToggles[i].GetComponentInChildren<Text>(true).text = availableTerms[i].name;
            }
            for (int i = 0; i < effectsOnRisk.Length - 1; i++)
            {
                // The label shows the term's percentage of the trade's base variableRisk or
                // estimatedProfit, rounded. An effectOnRisk of 25 with a variableRisk of 40 reads
                // "-10%", and an effectOnProfit of 10 with an estimatedProfit of 1000 reads
                // "-100". These labels do not change as other terms are picked.
                float riskEffect = Mathf.Round(((availableTerms[i].effectOnRisk / 100) * currentTrade.variableRisk));
                effectsOnRisk[i].text = "-" + riskEffect + "%";

                float profitEffect = Mathf.Round(((availableTerms[i].effectOnProfit / 100) * currentTrade.estimatedProfit));
                effectsOnProfit[i].text = "-" + profitEffect;
            }
            availableInfo.Clear();
            // The info order matches the toggle order: truck, ship and plane for positions 0 to 2.
            availableInfo.Add(FlavourTexts.instance.truck);
            availableInfo.Add(FlavourTexts.instance.ship);
            availableInfo.Add(FlavourTexts.instance.plane);
        }

        else if (continent == "N-America")
        {
            tradeToggles[0].SetActive(false);
            infoButtons[0].SetActive(false);
            tradeToggles[3].SetActive(false);
            infoButtons[3].SetActive(false);
            tradeToggles[2].SetActive(false);
            infoButtons[2].SetActive(false);
            CenterAvailableToggles();
            for (int i = 0; i < tradeToggles.Length - 1; i++)
            {
                tradeToggles[i].GetComponentInChildren<Text>(true).text = availableTerms[i].name;
            }
            for (int i = 0; i < effectsOnRisk.Length - 1; i++)
            {
                float riskEffect = Mathf.Round(((availableTerms[i].effectOnRisk / 100) * currentTrade.variableRisk));
                effectsOnRisk[i].text = "-" + riskEffect + "%";

                float profitEffect = Mathf.Round(((availableTerms[i].effectOnProfit / 100) * currentTrade.estimatedProfit));
                effectsOnProfit[i].text = "-" + profitEffect;
            }
            availableInfo.Clear();
            availableInfo.Add(FlavourTexts.instance.truck);
            availableInfo.Add(FlavourTexts.instance.ship);
            availableInfo.Add(FlavourTexts.instance.plane);
        }

        else if (continent == "Africa")
        {
            tradeToggles[0].SetActive(false);
            infoButtons[0].SetActive(false);
            tradeToggles[3].SetActive(false);
            infoButtons[3].SetActive(false);
            CenterAvailableToggles();
            for (int i = 0; i < tradeToggles.Length - 1; i++)
            {
                tradeToggles[i].GetComponentInChildren<Text>(true).text = availableTerms[i].name;
            }
            for (int i = 0; i < effectsOnRisk.Length - 1; i++)
            {
                float riskEffect = Mathf.Round(((availableTerms[i].effectOnRisk / 100) * currentTrade.variableRisk));
                effectsOnRisk[i].text = "-" + riskEffect + "%";

                float profitEffect = Mathf.Round(((availableTerms[i].effectOnProfit / 100) * currentTrade.estimatedProfit));
                effectsOnProfit[i].text = "-" + profitEffect;
            }
            availableInfo.Clear();
            availableInfo.Add(FlavourTexts.instance.truck);
            availableInfo.Add(FlavourTexts.instance.ship);
            availableInfo.Add(FlavourTexts.instance.plane);
        }

        else
        {
            tradeToggles[0].SetActive(true);
            infoButtons[0].SetActive(true);
            tradeToggles[1].SetActive(true);
            infoButtons[1].SetActive(true);
            tradeToggles[2].SetActive(true);
            infoButtons[2].SetActive(true);
            tradeToggles[3].SetActive(false);
            infoButtons[3].SetActive(false);
            CenterAvailableToggles();
            for (int i = 0; i < tradeToggles.Length - 1; i++)
            {
                tradeToggles[i].GetComponentInChildren<Text>().text = availableTerms[i].name;
            }
            for (int i = 0; i < effectsOnRisk.Length - 1; i++)
            {
                float riskEffect = Mathf.Round(((availableTerms[i].effectOnRisk / 100) * currentTrade.variableRisk));
                effectsOnRisk[i].text = "-" + riskEffect + "%";

                float profitEffect = Mathf.Round(((availableTerms[i].effectOnProfit / 100) * currentTrade.estimatedProfit));
                effectsOnProfit[i].text = "-" + profitEffect;
            }
            availableInfo.Clear();
            availableInfo.Add(FlavourTexts.instance.truck);
            availableInfo.Add(FlavourTexts.instance.ship);
            availableInfo.Add(FlavourTexts.instance.plane);
        }
    }

    /// <summary>
    /// Looks for the trade's buyer condition among this page's terms, by name. On a match it first
    /// marks the page chosen and only then turns the toggle on, so Toggle1 to Toggle4 skip their
    /// own ActivateTradeTerm. It then applies the term once itself, unless that term is already the
    /// page's selection. Finally it dims and locks every toggle and sets buyerCond, so NextPage
    /// leaves that toggle on. Without a match it restores full alpha and interactivity, undoing a
    /// lock left by the previous page.
    /// </summary>
    void CheckBuyerCondition(TradeTerms[] current)
    {
        for (int i = 0; i < current.Length - 1; i++)
        {
            if (currentTrade.buyerCondition.name == current[i].name)
            {
                pages[currentPage - 1].isTermChosen = true;
                // tradeToggles[i] and current[i] share an index because current is a copy of this
                // page's availableTerms.
                tradeToggles[i].GetComponent<Toggle>().isOn = true;
                if (pages[currentPage - 1].selectedTerm != current[i])
                    ActivateTradeTerm(current[i]);

                // currentPage is at least 1 here, because this method runs only from the
                // forwarder, incoterm and payment pages.
                pages[currentPage - 1].toggle = i;

                ChangeToggleAlpha(.6f);

                foreach (GameObject toggle in tradeToggles)
                {
                    toggle.GetComponent<Toggle>().interactable = false;
                }

                // selectedTerm ends up as the buyerCondition object itself, which GetSummary and
                // AcceptTrade read later.
                pages[currentPage - 1].selectedTerm = currentTrade.buyerCondition;

                buyerCond = true;

                return;
            }
        }

        ChangeToggleAlpha(1);

        foreach (GameObject toggle in tradeToggles)
        {
            toggle.GetComponent<Toggle>().interactable = true;
        }
    }

    /// <summary>
    /// Tints each toggle's images white and its label black at the given alpha. Images whose parent
    /// is named "Info" keep their color, so the info buttons stay fully visible. It is called with
    /// 0.6 for a locked buyer condition and with 1 otherwise.
    /// </summary>
    void ChangeToggleAlpha(float alpha)
    {
        for (int i = 0; i < tradeToggles.Length; i++)
        {
            Image[] images = tradeToggles[i].GetComponentsInChildren<Image>();

            foreach (Image image in images)
            {
                if (image.gameObject.transform.parent.name != "Info")
                    image.color = new Color(1f, 1f, 1f, alpha);
            }

            tradeToggles[i].GetComponentInChildren<Text>(true).color = new Color(0f, 0f, 0f, alpha);
        }
    }
    /// <summary>
    /// Depending on which Forwarder/Mode of Transport is selected, different Incoterms are possible
    /// </summary>
    /// <param name="modeOfTransport"></param>
    void GetIncoterms(TradeTerms modeOfTransport)
    {
        // All four toggles are shown, because every branch below lists four incoterms.
        tradeToggles[0].SetActive(true);
        infoButtons[0].SetActive(true);
        tradeToggles[1].SetActive(true);
        infoButtons[1].SetActive(true);
        tradeToggles[2].SetActive(true);
        infoButtons[2].SetActive(true);
        tradeToggles[3].SetActive(true);
        infoButtons[3].SetActive(true);
        CenterAvailableToggles();

        if (availableTerms == null)
        {
            availableTerms = new List<TradeTerms>();
        }

        availableTerms.Clear();

        availableInfo.Clear();
        // Chooses four Incoterms entries by index, matching the transport mode by name against the
        // first three modes; availableInfo gets the matching texts in the same order. A name that
        // matches no branch leaves availableTerms empty, and the loops below then index past its
        // end, so modeOfTransport must match one of these branches.
        if (modeOfTransport.name == TradeTermCreator.instance.modesOfTransport[0].name)
        {
            //truck - PAY ALL
            availableTerms.Add(TradeTermCreator.instance.Incoterms[3]);
            availableTerms.Add(TradeTermCreator.instance.Incoterms[10]);
            availableTerms.Add(TradeTermCreator.instance.Incoterms[4]);
            availableTerms.Add(TradeTermCreator.instance.Incoterms[9]);
            availableInfo.Add(FlavourTexts.instance.FCA);
            availableInfo.Add(FlavourTexts.instance.CPT);
            availableInfo.Add(FlavourTexts.instance.DAP);
            availableInfo.Add(FlavourTexts.instance.DDP);
        }

        if (modeOfTransport.name == TradeTermCreator.instance.modesOfTransport[1].name)
        {
            //ship - FOB, CFR, DAT, DDP
            availableTerms.Add(TradeTermCreator.instance.Incoterms[0]);
            availableTerms.Add(TradeTermCreator.instance.Incoterms[6]);
            availableTerms.Add(TradeTermCreator.instance.Incoterms[5]);
            availableTerms.Add(TradeTermCreator.instance.Incoterms[9]);
            availableInfo.Add(FlavourTexts.instance.FOB);
            availableInfo.Add(FlavourTexts.instance.CFR);
            availableInfo.Add(FlavourTexts.instance.DAT);
            availableInfo.Add(FlavourTexts.instance.DDP);
        }

        if (modeOfTransport.name == TradeTermCreator.instance.modesOfTransport[2].name)
        {
            //air - FCA, CPT, DAT, DDP
            availableTerms.Add(TradeTermCreator.instance.Incoterms[3]);
            availableTerms.Add(TradeTermCreator.instance.Incoterms[10]);
            availableTerms.Add(TradeTermCreator.instance.Incoterms[5]);
            availableTerms.Add(TradeTermCreator.instance.Incoterms[9]);
            availableInfo.Add(FlavourTexts.instance.FCA);
            availableInfo.Add(FlavourTexts.instance.CPT);
            availableInfo.Add(FlavourTexts.instance.DAT);
            availableInfo.Add(FlavourTexts.instance.DDP);
        }

        if(modeOfTransport.name == "")
        {
            //air - FCA, CPT, DAP, DDP
            availableTerms.Add(TradeTermCreator.instance.Incoterms[3]);
            availableTerms.Add(TradeTermCreator.instance.Incoterms[10]);
            availableTerms.Add(TradeTermCreator.instance.Incoterms[4]);
            availableTerms.Add(TradeTermCreator.instance.Incoterms[9]);
            availableInfo.Add(FlavourTexts.instance.FCA);
            availableInfo.Add(FlavourTexts.instance.CPT);
            availableInfo.Add(FlavourTexts.instance.DAP);
            availableInfo.Add(FlavourTexts.instance.DDP);
        }

        // Runs over all four toggles, so this page needs at least four terms in availableTerms.
        for (int i = 0; i < tradeToggles.Length; i++)
        {
            // GetComponentInChildren without true finds only active Text components; the four
            // toggles were made active above.
            tradeToggles[i].GetComponentInChildren<Text>().text = availableTerms[i].name;
        }

        for (int i = 0; i < effectsOnRisk.Length; i++)
        {
            float riskEffect = Mathf.Round(((availableTerms[i].effectOnRisk / 100) * currentTrade.variableRisk));
            effectsOnRisk[i].text = "-" + riskEffect + "%";

            float profitEffect = Mathf.Round(((availableTerms[i].effectOnProfit / 100) * currentTrade.estimatedProfit));
            effectsOnProfit[i].text = "-" + profitEffect;
        }

        // Locks the page if one of its terms has the buyer condition's name; otherwise it undoes a
        // lock left from the forwarder page.
        if (currentTrade.hasBuyerConditions)
            CheckBuyerCondition(availableTerms.ToArray());
    }

    /// <summary>
    /// Creates no list of its own, so availableTerms must already exist from GetForwarders or
    /// GetIncoterms. CenterAvailableToggles runs before the list is built because it depends only
    /// on which toggles are active, and ChangePageContent has already called ShowToggles.
    /// </summary>
    void GetPaymentMethods()
    {
        availableTerms.Clear();

        CenterAvailableToggles();

        foreach (TradeTerms method in TradeTermCreator.instance.paymentMethods)
        {
            availableTerms.Add(method);
        }

        // The first four payment methods fill the four toggles, so paymentMethods needs at least
        // four entries.
        for (int i = 0; i < tradeToggles.Length; i++)
        {
            tradeToggles[i].GetComponentInChildren<Text>().text = availableTerms[i].name;
        }

        for (int i = 0; i < effectsOnRisk.Length; i++)
        {
            float riskEffect = Mathf.Round(((availableTerms[i].effectOnRisk / 100) * currentTrade.variableRisk));
            effectsOnRisk[i].text = "-" + riskEffect + "%";

            float profitEffect = Mathf.Round(((availableTerms[i].effectOnProfit / 100) * currentTrade.estimatedProfit));
            effectsOnProfit[i].text = "-" + profitEffect;
        }

        availableInfo.Clear();
        availableInfo.Add(FlavourTexts.instance.paymentOrder);
        availableInfo.Add(FlavourTexts.instance.collection);
        availableInfo.Add(FlavourTexts.instance.documentaryCredit);
        availableInfo.Add(FlavourTexts.instance.confirmedDocumentaryCredit);

        if (currentTrade.hasBuyerConditions)
            CheckBuyerCondition(availableTerms.ToArray());
    }

    /// <summary>
    /// When all three pages are chosen it lists the picks and shows Accept; otherwise it asks for
    /// the missing choices and hides Accept. AcceptTrade checks the same three flags again.
    /// </summary>
    void GetSummary()
    {
        termText.text = "Close the Deal?";

        if (pages[0].isTermChosen && pages[1].isTermChosen && pages[2].isTermChosen)
        {
            summary.GetComponentInChildren<Text>().text = ("Forwarder: " + pages[0].selectedTerm.name + "\n \n" + "Incoterm: " + pages[1].selectedTerm.name + "\n \n" + "Payment Method: " + pages[2].selectedTerm.name);
            accept.SetActive(true);
        }

        else
        {
            summary.GetComponentInChildren<Text>().text = ("Please choose a forwarder, incoterm and payment method to close the deal.");
            accept.SetActive(false);
        }

    }
    #endregion

    #region Arrows to go to previous and next Page
    void HideArrow(bool isRight)
    {
        if (isRight)
            rArrow.SetActive(false);

        if (!isRight)
            lArrow.SetActive(false);
    }

    void ShowArrow(bool isRight)
    {
        if (isRight)
            rArrow.SetActive(true);

        if (!isRight)
            lArrow.SetActive(true);
    }
    #endregion

    #region Buttons for the Last Page (Summary) - accept and decline
    void ShowAcceptButton()
    {
        accept.SetActive(true);
    }

    void HideAcceptButton()
    {
        accept.SetActive(false);
    }
    #endregion

    /// <summary>
    /// StopAllCoroutines ends any earlier NeedleMoves, so two loops never turn the needle at once;
    /// it also stops every other coroutine started on this component.
    /// </summary>
    void MoveNeedle()
    {
        StopAllCoroutines();
        StartCoroutine(NeedleMoves());
    }

    /// <summary>
    /// For five seconds, turns the needle toward needlePos at 40 degrees per second, along the
    /// shorter way round. A full 180 degree swing takes 4.5 seconds, so the needle arrives before
    /// the loop ends. needlePos is read every frame, so a risk change during the swing redirects
    /// the needle.
    /// </summary>
    IEnumerator NeedleMoves()
    {
        //seconds the needle moves
        float endTime = Time.time + 5f;
        while (Time.time < endTime)
        {
            float rotation = riskNeedle.transform.localEulerAngles.z;
            float newRotation = Mathf.MoveTowardsAngle(rotation, needlePos, 40 * Time.deltaTime);

            riskNeedle.transform.localRotation = Quaternion.Euler(0, 0, newRotation);
            // Resumes once per frame, so each step scales with Time.deltaTime.
            yield return new WaitForEndOfFrame();
        }
    }

    void UpdateRisk()
    {
        // Shown as a rounded whole percent, and every update also restarts the needle animation.
        riskText.text = Mathf.Round(risk) + "%";
        MoveNeedle();
    }

    void UpdateProfit()
    {
        profitText.text = Mathf.Round(estimatedProfit) + "€";
    }

    /// <summary>
    /// Hides the Trade UI
    /// </summary>
    public void HideTrade()
    {
        // Closes the window and returns the map to continent view with its trades shown;
        // AcceptTrade calls this before storing the result.
        tradeWindow.SetActive(false);

        MapManager.instance.ChangeMapState(MapManager.mapStates.Continent);
        MapManager.instance.selectedContinent.ShowTrades();
    }

    /// <summary>
    /// The last Page
    /// </summary>
    void ShowSummary()
    {
        // Read-only view of an accepted trade, built from the values AcceptTrade stored.
        tradeWindow.transform.Find("Close").gameObject.SetActive(true);

        // Jumps straight to page 4. ChangePageContent fills the summary through GetSummary, and
        // the lines below then overwrite that text from chosenTradeTerms.
        currentPage = 4;

        ChangePageContent(currentPage);

        // -79 is where the indicator lands after four steps of 80 down from 241: 241, 161, 81, 1,
        // -79.
        tradePageIndicator.transform.localPosition = new Vector2(tradePageIndicator.transform.localPosition.x, -79);

        termText.text = "Trade Pending";
        
        // GetSummary may have shown Accept if the pages still mark all three terms chosen, so it
        // is hidden again here.
        HideAcceptButton();
        
        // finalRisk includes any 25 point penalty added by WasTradeSuccessful.
        risk = currentTrade.finalRisk;
        UpdateRisk();

        // This is the value WasTradeSuccessful left on the trade; after one kind of failure it
        // holds minus half of the profit.
        estimatedProfit = currentTrade.estimatedProfit;
        UpdateProfit();

        summary.SetActive(true);
        summary.GetComponentInChildren<Text>().text = ("Forwarder: " + currentTrade.chosenTradeTerms[0].name + "\n \n" + "Incoterm: " + currentTrade.chosenTradeTerms[1].name + "\n \n" + "Payment Method: " + currentTrade.chosenTradeTerms[2].name + "\n \n \n TRADE IS TRANSPORTED NEXT WEEK!");

        // With the left arrow hidden, the player stays on this page, and PreviousPage also does
        // nothing for an accepted trade.
        HideArrow(false);
    }

    /// <summary>
    /// Shows the Trade
    /// </summary>
    public void ShowTrade()
    {
        // The window opens first, so its toggles are active in the hierarchy when the page code
        // counts them. TradeCreator's selectedTrade must be set before this call, and its
        // tradeAccepted flag chooses between editing the trade and showing its stored summary.
        tradeWindow.SetActive(true);
        //for the Countries where two or more trades have been added (for example egypt and egypt2)
        currentTrade = TradeCreator.instance.selectedTrade;

        //If the end user has not closed a trade, it is about prepairing gathering data and changing Ui
        if (!currentTrade.tradeAccepted)
        {
            InitializeTrade(currentTrade);
        }

        //If the end user has closed the trade, then the summery of it will be shown
        else
        {
            ShowSummary();
        }
    }
    #region Page Management
    /// <summary>
    /// Set by CheckBuyerCondition when it locks a toggle. NextPage clears it before building the
    /// page and, if it is still false afterwards, turns every toggle off.
    /// </summary>
    bool buyerCond = false;
    /// <summary>
    /// Loads all next Pages and therefore visulaizing a new UI
    /// </summary>
    public void NextPage()
    {
        /*the Ui will be consisting of 4 Pages (and therefore 3 Pages to choose)
        Page 1: Show Buyer Conditions
        Page 2: Incoterms and Payment Terms
        Page 3: Payment Terms and Trade
        Page 4: Incoterms + Payment Terms and close Deal (button)*/

        if (currentPage < 4)
        {
            // Each step moves the page indicator 80 units down.
            buyerCond = false;
            tradePageIndicator.transform.localPosition = new Vector2(tradePageIndicator.transform.localPosition.x, tradePageIndicator.transform.localPosition.y - 80);

            // Leaving a choice page with a recorded toggle marks its term as chosen; GetSummary
            // and AcceptTrade need all three flags set.
            if (currentPage > 0 && currentPage <= 3)
            {
                if (pages[currentPage - 1].toggle != -1)
                {
                    pages[currentPage - 1].isTermChosen = true;
                }
            }

            currentPage++;

            ChangePageContent(currentPage);

            // changePage makes Toggle1 to Toggle4 ignore the toggles switched off here, so
            // clearing the new page neither applies nor cancels terms. Toggles locked by a buyer
            // condition are left on.
            changePage = true;

            if (!buyerCond)
                TurnTogglesOff();

            changePage = false;
        }

    }

    /// <summary>
    /// Go back to the Page before
    /// </summary>
    public void PreviousPage()
    {
        // A null currentTrade is filled from the selection, so this works even before any trade
        // has been initialized.
        if (currentTrade == null)
            currentTrade = TradeCreator.instance.selectedTrade;
        
        if (!currentTrade.tradeAccepted)
        {
            if (currentPage > 0)
            {
                buyerCond = false;

                // Mirror of NextPage: the indicator moves 80 units up.
                tradePageIndicator.transform.localPosition = new Vector2(tradePageIndicator.transform.localPosition.x, tradePageIndicator.transform.localPosition.y + 80);

                //only the last page might have no toggles (which is index 4) the Toggles of the next Page will no be turned off
                if (currentPage < 4)
                {
                    TurnTogglesOff();
                    pages[currentPage - 1].toggle = -1;
                }

                currentPage--;

                if (currentPage > 0 && currentPage <= 3)
                {
                    // ActivatePageToggle turns the saved toggle back on while isTermChosen is
                    // still true, so Toggle1 to Toggle4 do not apply its term a second time. The
                    // flag is cleared only afterwards, so the player can change the choice.
                    ActivatePageToggle();
                    pages[currentPage - 1].isTermChosen = false;
                }

                ChangePageContent(currentPage);
            }
        }
    }

    void HideToggles()
    {
        foreach (GameObject toggle in tradeToggles)
        {
            toggle.SetActive(false);
        }
    }

    void ShowToggles()
    {
        foreach (GameObject toggle in tradeToggles)
        {
            toggle.SetActive(true);
        }
    }
    /// <summary>
    /// Change the UI, depending on which currentPage is selected
    /// </summary>
    /// <param name="currentPage"></param>
    void ChangePageContent(int currentPage)
    {
        // Builds one page. Each case sets which toggles, arrows, info buttons and panels show,
        // then fills in the terms, and the tutorial flags let each page's tutorial appear once.
        // The parameter hides the field of the same name; every caller here passes that field.
        switch (currentPage)
        {
            //check the Buyer Conditions
            case 0:
                currentTrade = TradeCreator.instance.selectedTrade;
                buyerInfo.SetActive(true);
                summary.SetActive(false);
                GetBuyerInfo();

                // 241 is the indicator's top position, for page 0.
                tradePageIndicator.transform.localPosition = new Vector2(tradePageIndicator.transform.localPosition.x, 241);

                HideAcceptButton();

                ShowArrow(true);
                HideArrow(false);
                lArrow.SetActive(false);

                HideToggles();
                HideInfoButtons();

                break;

            //Page in the Trade UI to choose a forwarder
            case 1:
                buyerInfo.SetActive(false);

                ShowInfoButtons();
                ShowArrow(false);

                ShowToggles();
                // Runs before GetForwarders changes visibility; ForwardersByContinent centers the
                // toggles again after hiding some.
                CenterAvailableToggles();
                termText.text = "Choose a Forwarder";
                GetForwarders();

                //Tutorial 
                if (!hasToldForwarders)
                {
                    UIManager.instance.ShowInfo(FlavourTexts.instance.tutorialForwarder);
                    hasToldForwarders = true;
                }

                break;

            //Page to choose an Incoterm
            case 2:
                termText.text = "Choose an Incoterm";

                ShowInfoButtons();

                // The incoterm list depends on the chosen forwarder; with none chosen, the first
                // transport mode's list is used.
                if (pages[0].isTermChosen)
                {
                    GetIncoterms(pages[0].selectedTerm);
                }

                else
                {
                    TradeTerms truck = TradeTermCreator.instance.modesOfTransport[0];
                    GetIncoterms(truck);
                }

                //Tutorial 
                if (!hasToldIncoterms)
                {
                    UIManager.instance.ShowInfo(FlavourTexts.instance.tutorialIncoterm);
                    hasToldIncoterms = true;
                }

                CenterAvailableToggles();
                break;

            //Page to choose payment method
            case 3:
                ShowInfoButtons();
                termText.text = "Choose a Payment Method";
                ShowToggles();
                GetPaymentMethods();
                ShowArrow(true);
                HideAcceptButton();
                summary.SetActive(false);

                //Tutorial
                if (!hasToldPaymentMethods)
                {
                    UIManager.instance.ShowInfo(FlavourTexts.instance.tutorialPaymentMethod);
                    hasToldPaymentMethods = true;
                }

                CenterAvailableToggles();
                break;

            //Summary 
            case 4:
                // The summary has no toggles; with all of them hidden, CenterAvailableToggles
                // below finds none and moves nothing.
                HideToggles();

                summary.SetActive(true);
                GetSummary();

                HideArrow(true);

                HideInfoButtons();

                //Tutorial
                if (!hasToldAccept)
                {
                    UIManager.instance.ShowInfo(FlavourTexts.instance.tutorialAcceptTrade);
                    hasToldAccept = true;
                }

                CenterAvailableToggles();
                break;

            default:
                break;
        }
    }
    #endregion

    #region Accepting a Trade
    /// <summary>
    /// Will be accepted if the current page is the last page
    /// </summary>
    public void AcceptTrade()
    {
        // Accepts only when all three pages are marked chosen. The steps below run in a required
        // order: finalRisk and estimatedProfit are stored before WasTradeSuccessful reads them,
        // and the trade is saved after its outcome is set. For an already accepted trade this only
        // closes the window.
        if (pages[0].isTermChosen && pages[1].isTermChosen && pages[2].isTermChosen)
        {
            HideTrade();

            if (!currentTrade.tradeAccepted)
            {
                //saves final Risk and Profit
                currentTrade.finalRisk = risk;
                // From here the Trade holds the profit after terms instead of its base value, and
                // WasTradeSuccessful uses that value.
                currentTrade.estimatedProfit = estimatedProfit;

                //saving IncoTerms into the chosenTradeTerms array
                currentTrade.chosenTradeTerms = new TradeTerms[3];

                // Copies page i's term, so index 0 is the forwarder, 1 the incoterm and 2 the
                // payment method, the order ShowSummary prints.
                for (int i = 0; i < currentTrade.chosenTradeTerms.Length; i++)
                {
                    currentTrade.chosenTradeTerms[i] = pages[i].selectedTerm;
                }

                //storing country position into the scriptable object for later
                currentTrade.countryPos = GameObject.Find(currentTrade.tradeId).transform.position;

                // Must follow the assignments above, because it reads currentTrade.finalRisk and
                // currentTrade.estimatedProfit.
                WasTradeSuccessful();

                TradeAmount++;

                // Saved after the outcome and the chosen terms have been written to the trade.
                TradeCreator.instance.SaveTrade();

                //The Logistic Company gives the Icons that are needed to make trades to the Trade Partner
                ScoreManager.instance.RemoveProducts(currentTrade.productAmount);

                //Shows a badge next to the country flag when a Trade has been made succesfully
                tradeImageObject.GetComponent<SpriteRenderer>().enabled = true;
                // tradeImageObject must have been set through AssignTradeImageObject and must have
                // a child named "TradeSprite".
                tradeImageObject.transform.Find("TradeSprite").GetComponent<SpriteRenderer>().color = new Color(.7f, .7f, .7f, 1);

                if (ScoreManager.instance.tradeTutorial)
                    Invoke("TutorialToNextWeek", 1);
            }
        }
    }

    /// <summary>
    /// Invoked by name one second after the tutorial trade is accepted. It shows the next-week hint
    /// and turns trade tutorial mode off, so later trades skip the tutorial setup in
    /// InitializeTrade.
    /// </summary>
    void TutorialToNextWeek()
    {
        UIManager.instance.ShowInfo(FlavourTexts.instance.tutorialPressNextWeek);
        ScoreManager.instance.tradeTutorial = false;
    }
    #endregion

    #region Toggles Management

    //updates page with toggle function
    //the tooltip style name which toggle is in index 0, 1 , 2, or 3 is not consistent because of terms. Therefore, this functions are needed
    public void Toggle1()
    {
        // Toggle1 to Toggle4 differ only in the availableTerms index they pass. They do nothing
        // while changePage is set or while the page's term is marked chosen, as with a locked
        // buyer condition or a page being restored. They index pages[currentPage - 1], so
        // currentPage must be 1 to 3 when they run.
        if (!changePage)
        {
            if (!pages[currentPage - 1].isTermChosen)
                ActivateTradeTerm(availableTerms[0]);
        }
    }

    public void Toggle2()
    {
        if (!changePage)
        {
            if (!pages[currentPage - 1].isTermChosen)
                ActivateTradeTerm(availableTerms[1]);
        }
    }
    public void Toggle3()
    {
        if (!changePage)
        {
            if (!pages[currentPage - 1].isTermChosen)
                ActivateTradeTerm(availableTerms[2]);
        }
    }

    public void Toggle4()
    {
        if (!changePage)
        {
            if (!pages[currentPage - 1].isTermChosen)
                ActivateTradeTerm(availableTerms[3]);
        }
    }

    /// <summary>
    /// True only during NextPage's TurnTogglesOff call.
    /// </summary>
    bool changePage = false;

    /// <summary>
    /// Picking a term that differs from the page's current one stores it and applies it: profit
    /// drops by the term's share of the trade's base estimatedProfit, and varRisk is scaled by the
    /// part of itself the term leaves. Picking the same term again undoes it through
    /// CancelPreviousTerm. Pages outside 1 to 3 are ignored.
    /// </summary>
    void ActivateTradeTerm(TradeTerms selectedTerm)
    {
        if (currentPage > 0 && currentPage <= 3)
        {

            if (pages[currentPage - 1].selectedTerm != selectedTerm)
            {
                pages[currentPage - 1].selectedTerm = selectedTerm;

                // Example: a base estimatedProfit of 1000 and an effectOnProfit of 10 lower the
                // running profit by 100. Because the base value is used, several terms add up
                // linearly.
                estimatedProfit -= currentTrade.estimatedProfit * (selectedTerm.effectOnProfit / 100);

                //causes float problems with every trade (appr. ~0.6% less potential profit than estimated)
                varRisk *= (100 - selectedTerm.effectOnRisk) / 100;
                // The risk effect is multiplicative. With varRisk 40 and effectOnRisk 25, varRisk
                // becomes 40 * 75 / 100 = 30, and a second term of 20 then gives 24. The total
                // risk is countryRisk plus this value.
                risk = currentTrade.countryRisk + varRisk;

                UpdateRisk();
                UpdateProfit();

                // Records which toggle is on after the change, or -1 when none is.
                pages[currentPage - 1].toggle = GetToggle();
            }

            else
            {
                CancelPreviousTerm(pages[currentPage - 1].selectedTerm);
            }
        }

    }

    /// <summary>
    /// Variable part of the risk after all applied terms. InitializeTrade resets it from the
    /// trade's variableRisk, and WasTradeSuccessful compares it with half of that value.
    /// </summary>
    float varRisk;

    /// <summary>
    /// Reverses ActivateTradeTerm for the page's term. Profit gets the same share back, and
    /// dividing by the same factor undoes the risk scaling: 30 / 0.75 = 40 in the earlier example.
    /// Afterwards the page has no term and no toggle.
    /// </summary>
    void CancelPreviousTerm(TradeTerms previousTerm)
    {
        estimatedProfit += currentTrade.estimatedProfit * (previousTerm.effectOnProfit / 100);

        varRisk /= (100 - previousTerm.effectOnRisk) / 100;

        risk = currentTrade.countryRisk + varRisk;

        UpdateRisk();
        UpdateProfit();

        pages[currentPage - 1].selectedTerm = null;
        pages[currentPage - 1].toggle = -1;
    }

    //activates the toggle depending on current page the end user is
    void ActivatePageToggle()
    {
        // Restores the toggle saved for the current choice page after switching all toggles off; a
        // page saved as -1 ends with none on.
        if (currentPage > 0 && currentPage <= 3)
        {
            TurnTogglesOff();

            if (pages[currentPage - 1].toggle != -1)
            {
                tradeToggles[pages[currentPage - 1].toggle].GetComponent<Toggle>().isOn = true;
            }
        }
    }

    //to identify which terms have been selected
    int GetToggle()
    {
        // Returns the index of the first toggle that is on, or -1 if none is.
        for (int i = 0; i < tradeToggles.Length; i++)
        {
            if (tradeToggles[i].GetComponent<Toggle>().isOn)
            {
                return i;
            }
        }

        return -1;
    }
    #endregion
    #region Trade Marker Image and Success Calculations
    /// <summary>
    /// When the trade on the map is clicked (which has been opened), it's its image will be saved in tradeImageObject
    /// </summary>
    /// <param name="tradeImage">Children of the Trade (SpriteRenderer of country icon)</param>
    public void AssignTradeImageObject(GameObject tradeImage)
    {
        tradeImageObject = tradeImage;
    }

    /// <summary>
    /// After a trade has been accepted, it will checked if the trade has been successful
    /// </summary>
    void WasTradeSuccessful()
    {
        // With int arguments, chance is a whole number from 0 to 99. The trade fails when chance
        // is at most finalRisk, so a finalRisk of 30 fails on 31 of 100 rolls.
        float chance = Random.Range(0, 100);
        // Terms that left more than half of the trade's variable risk add a 25 point penalty. With
        // variableRisk 40 the threshold is 20, so a varRisk of 24 raises finalRisk by 25.
        float thresholdForHigherRisk = currentTrade.variableRisk * 0.5f;

        if (varRisk > thresholdForHigherRisk)
        {
            currentTrade.finalRisk += 25;
            Debug.Log("Trade has a higher risk");
        }

        // When ScoreManager.week is 2, the trade succeeds whatever its risk. The text is a random
        // success entry after index 0, followed by success[0].
        if (ScoreManager.week == 2)
        {
            currentTrade.finalProfit = Mathf.Round(currentTrade.estimatedProfit);
            currentTrade.flavourText = FlavourTexts.instance.success[Random.Range(1, FlavourTexts.instance.success.Length)] + FlavourTexts.instance.success[0];
            currentTrade.estimatedProfit = estimatedProfit;
        }

        else
        {
            if (chance <= currentTrade.finalRisk)
            {
                // With int arguments, subChance is 0 to 9. Values 0 to 4 give a full failure that
                // loses the profit, 5 to 8 a failure with no profit and a halved negative
                // estimatedProfit, and 9 a failure flagged mediumFail with no profit.
                float subChance = Random.Range(0, 10);

                if (subChance <= 4)
                {
                    currentTrade.flavourText = GetFlavourText(currentTrade, 1);
                    currentTrade.didFail = true;
                    // Example: an estimatedProfit of 1000 gives a finalProfit of -1000.
                    currentTrade.finalProfit = Mathf.Round(-currentTrade.estimatedProfit);
                    currentTrade.estimatedProfit = estimatedProfit;
                    //the trader loses the whole estimated profit
                }

                //medium failure
                else if (subChance <= 8)
                {
                    currentTrade.flavourText = GetFlavourText(currentTrade, 1);
                    currentTrade.finalProfit = 0;
                    currentTrade.didFail = true;
                    // With 1000 this stores -500 as estimatedProfit while finalProfit stays 0.
                    currentTrade.estimatedProfit = Mathf.Round(-currentTrade.estimatedProfit / 2f);
                }

                else if (subChance <= 10)
                {
                    currentTrade.flavourText = GetFlavourText(currentTrade, 1);
                    currentTrade.didFail = true;
                    currentTrade.mediumFail = true;
                    currentTrade.finalProfit = 0;
                    currentTrade.estimatedProfit = estimatedProfit;
                }

                else
                    return;
            }

            else
            {
                currentTrade.finalProfit = Mathf.Round(currentTrade.estimatedProfit);

                // Values 0 to 4 out of 0 to 9 pick an evade text (severity 2) and 5 to 9 a plain
                // success text (severity 0), so each is equally likely.
                int chancetoGetHappy = Random.Range(0, 10);

                if (chancetoGetHappy <= 4)
                    currentTrade.flavourText = GetFlavourText(currentTrade, 2);

                else
                    currentTrade.flavourText = GetFlavourText(currentTrade, 0);

                currentTrade.estimatedProfit = estimatedProfit;
            }
        }
    }

    /// <summary>
    /// flavour texts depending on trade id
    /// </summary>
    /// <param name="trade">current trade</param>
    /// <param name="riskSeverity">how risky the trade possibly can be</param>
    /// <returns>random text out of the list</returns>
    public string GetFlavourText(Trade trade, int riskSeverity)
    {
        // Picks a random text for the trade's place by finding a lowercase substring in tradeId.
        // Places are tested in this order and the first hit wins, so an id such as "egypt2" uses
        // the egypt arrays, and an id containing two place names uses the one listed first.
        // riskSeverity 0 gives success texts, 1 failure texts and 2 evaded-failure texts. An id
        // that matches no place breaks out of the switch and returns null, and so does any other
        // severity value.
        switch (riskSeverity)
        {
            //Success depending on which trade id has been set
            case 0:
                {
                    if (trade.tradeId.ToLower().Contains("egypt"))
                        return FlavourTexts.instance.egypt_success[Random.Range(0, FlavourTexts.instance.egypt_success.Length)];

                    else if (trade.tradeId.ToLower().Contains("algeria"))
                        return FlavourTexts.instance.algeria_success[Random.Range(0, FlavourTexts.instance.algeria_success.Length)];

                    else if (trade.tradeId.ToLower().Contains("kenya"))
                        return FlavourTexts.instance.kenya_success[Random.Range(0, FlavourTexts.instance.kenya_success.Length)];

                    else if (trade.tradeId.ToLower().Contains("ghana"))
                        return FlavourTexts.instance.ghana_success[Random.Range(0, FlavourTexts.instance.ghana_success.Length)];

                    else if (trade.tradeId.ToLower().Contains("africa"))//beware "safRica"
                        return FlavourTexts.instance.safrica_success[Random.Range(0, FlavourTexts.instance.safrica_success.Length)];

                    else if (trade.tradeId.ToLower().Contains("sweden"))
                        return FlavourTexts.instance.sweden_success[Random.Range(0, FlavourTexts.instance.sweden_success.Length)];

                    else if (trade.tradeId.ToLower().Contains("ukraine"))
                        return FlavourTexts.instance.ukraine_success[Random.Range(0, FlavourTexts.instance.ukraine_success.Length)];

                    else if (trade.tradeId.ToLower().Contains("germany"))
                        return FlavourTexts.instance.germany_success[Random.Range(0, FlavourTexts.instance.germany_success.Length)];

                    else if (trade.tradeId.ToLower().Contains("london")) //UK
                        return FlavourTexts.instance.uk_success[Random.Range(0, FlavourTexts.instance.uk_success.Length)];

                    else if (trade.tradeId.ToLower().Contains("spain"))
                        return FlavourTexts.instance.spain_success[Random.Range(0, FlavourTexts.instance.spain_success.Length)];

                    else if (trade.tradeId.ToLower().Contains("canada"))
                        return FlavourTexts.instance.canada_success[Random.Range(0, FlavourTexts.instance.canada_success.Length)];

                    else if (trade.tradeId.ToLower().Contains("angeles")) //Los Angeles
                        return FlavourTexts.instance.losangeles_success[Random.Range(0, FlavourTexts.instance.losangeles_success.Length)];

                    else if (trade.tradeId.ToLower().Contains("york")) //New York
                        return FlavourTexts.instance.newyork_success[Random.Range(0, FlavourTexts.instance.newyork_success.Length)];

                    else if (trade.tradeId.ToLower().Contains("mexico"))
                        return FlavourTexts.instance.mexico_success[Random.Range(0, FlavourTexts.instance.mexico_success.Length)];

                    else if (trade.tradeId.ToLower().Contains("brazil"))
                        return FlavourTexts.instance.brazil_success[Random.Range(0, FlavourTexts.instance.brazil_success.Length)];

                    else if (trade.tradeId.ToLower().Contains("argentina"))
                        return FlavourTexts.instance.argentina_success[Random.Range(0, FlavourTexts.instance.argentina_success.Length)];

                    else if (trade.tradeId.ToLower().Contains("chile"))
                        return FlavourTexts.instance.chile_success[Random.Range(0, FlavourTexts.instance.chile_success.Length)];

                    else if (trade.tradeId.ToLower().Contains("colombia"))
                        return FlavourTexts.instance.colombia_success[Random.Range(0, FlavourTexts.instance.colombia_success.Length)];

                    else if (trade.tradeId.ToLower().Contains("japan"))
                        return FlavourTexts.instance.japan_success[Random.Range(0, FlavourTexts.instance.japan_success.Length)];

                    else if (trade.tradeId.ToLower().Contains("india"))
                        return FlavourTexts.instance.india_success[Random.Range(0, FlavourTexts.instance.india_success.Length)];

                    else if (trade.tradeId.ToLower().Contains("china"))
                        return FlavourTexts.instance.china_success[Random.Range(0, FlavourTexts.instance.china_success.Length)];

                    else if (trade.tradeId.ToLower().Contains("korea")) //South Korea
                        return FlavourTexts.instance.southkorea_success[Random.Range(0, FlavourTexts.instance.southkorea_success.Length)];

                    else if (trade.tradeId.ToLower().Contains("moscow"))
                        return FlavourTexts.instance.moscow_success[Random.Range(0, FlavourTexts.instance.moscow_success.Length)];

                    else if (trade.tradeId.ToLower().Contains("peters")) //Saint Petersburg
                        return FlavourTexts.instance.petersburg_success[Random.Range(0, FlavourTexts.instance.petersburg_success.Length)];

                    else if (trade.tradeId.ToLower().Contains("novosi")) //Novo Siberski
                        return FlavourTexts.instance.novosibirsk_success[Random.Range(0, FlavourTexts.instance.novosibirsk_success.Length)];

                    else if (trade.tradeId.ToLower().Contains("yekaterinburg"))
                        return FlavourTexts.instance.yekaterinburg_success[Random.Range(0, FlavourTexts.instance.yekaterinburg_success.Length)];

                    else
                        break;
                }

            //Failure Texts depending on trade id
            case 1:
                {
                    if (trade.tradeId.ToLower().Contains("egypt"))
                        return FlavourTexts.instance.egypt_fail[Random.Range(0, FlavourTexts.instance.egypt_fail.Length)];

                    else if (trade.tradeId.ToLower().Contains("algeria"))
                        return FlavourTexts.instance.algeria_fail[Random.Range(0, FlavourTexts.instance.algeria_fail.Length)];

                    else if (trade.tradeId.ToLower().Contains("kenya"))
                        return FlavourTexts.instance.kenya_fail[Random.Range(0, FlavourTexts.instance.kenya_fail.Length)];

                    else if (trade.tradeId.ToLower().Contains("ghana"))
                        return FlavourTexts.instance.ghana_fail[Random.Range(0, FlavourTexts.instance.ghana_fail.Length)];

                    else if (trade.tradeId.ToLower().Contains("africa"))//beware "safRica"
                        return FlavourTexts.instance.safrica_fail[Random.Range(0, FlavourTexts.instance.safrica_fail.Length)];

                    else if (trade.tradeId.ToLower().Contains("sweden"))
                        return FlavourTexts.instance.sweden_fail[Random.Range(0, FlavourTexts.instance.sweden_fail.Length)];

                    else if (trade.tradeId.ToLower().Contains("ukraine"))
                        return FlavourTexts.instance.ukraine_fail[Random.Range(0, FlavourTexts.instance.ukraine_fail.Length)];

                    else if (trade.tradeId.ToLower().Contains("germany"))
                        return FlavourTexts.instance.germany_fail[Random.Range(0, FlavourTexts.instance.germany_fail.Length)];

                    else if (trade.tradeId.ToLower().Contains("london")) //UK
                        return FlavourTexts.instance.uk_fail[Random.Range(0, FlavourTexts.instance.uk_fail.Length)];

                    else if (trade.tradeId.ToLower().Contains("spain"))
                        return FlavourTexts.instance.spain_fail[Random.Range(0, FlavourTexts.instance.spain_fail.Length)];

                    else if (trade.tradeId.ToLower().Contains("canada"))
                        return FlavourTexts.instance.canada_fail[Random.Range(0, FlavourTexts.instance.canada_fail.Length)];

                    else if (trade.tradeId.ToLower().Contains("angeles")) //Los Angeles
                        return FlavourTexts.instance.losangeles_fail[Random.Range(0, FlavourTexts.instance.losangeles_fail.Length)];

                    else if (trade.tradeId.ToLower().Contains("york")) //New York
                        return FlavourTexts.instance.newyork_fail[Random.Range(0, FlavourTexts.instance.newyork_fail.Length)];

                    else if (trade.tradeId.ToLower().Contains("mexico"))
                        return FlavourTexts.instance.mexico_fail[Random.Range(0, FlavourTexts.instance.mexico_fail.Length)];

                    else if (trade.tradeId.ToLower().Contains("brazil"))
                        return FlavourTexts.instance.brazil_fail[Random.Range(0, FlavourTexts.instance.brazil_fail.Length)];

                    else if (trade.tradeId.ToLower().Contains("argentina"))
                        return FlavourTexts.instance.argentina_fail[Random.Range(0, FlavourTexts.instance.argentina_fail.Length)];

                    else if (trade.tradeId.ToLower().Contains("chile"))
                        return FlavourTexts.instance.chile_fail[Random.Range(0, FlavourTexts.instance.chile_fail.Length)];

                    else if (trade.tradeId.ToLower().Contains("colombia"))
                        return FlavourTexts.instance.colombia_fail[Random.Range(0, FlavourTexts.instance.colombia_fail.Length)];

                    else if (trade.tradeId.ToLower().Contains("japan"))
                        return FlavourTexts.instance.japan_fail[Random.Range(0, FlavourTexts.instance.japan_fail.Length)];

                    else if (trade.tradeId.ToLower().Contains("india"))
                        return FlavourTexts.instance.india_fail[Random.Range(0, FlavourTexts.instance.india_fail.Length)];

                    else if (trade.tradeId.ToLower().Contains("china"))
                        return FlavourTexts.instance.china_fail[Random.Range(0, FlavourTexts.instance.china_fail.Length)];

                    else if (trade.tradeId.ToLower().Contains("korea")) //South Korea
                        return FlavourTexts.instance.southkorea_fail[Random.Range(0, FlavourTexts.instance.southkorea_fail.Length)];

                    else if (trade.tradeId.ToLower().Contains("moscow"))
                        return FlavourTexts.instance.moscow_fail[Random.Range(0, FlavourTexts.instance.moscow_fail.Length)];

                    else if (trade.tradeId.ToLower().Contains("peters")) //Saint Petersburg
                        return FlavourTexts.instance.petersburg_fail[Random.Range(0, FlavourTexts.instance.petersburg_fail.Length)];

                    else if (trade.tradeId.ToLower().Contains("novosi")) //Novo Siberski
                        return FlavourTexts.instance.novosibirsk_fail[Random.Range(0, FlavourTexts.instance.novosibirsk_fail.Length)];

                    else if (trade.tradeId.ToLower().Contains("yekaterinburg"))
                        return FlavourTexts.instance.yekaterinburg_fail[Random.Range(0, FlavourTexts.instance.yekaterinburg_fail.Length)];

                    else
                        break;
                }
            //Evaded Failure Texts for trades depending on trade id
            case 2:
                {
                    if (trade.tradeId.ToLower().Contains("egypt"))
                        return FlavourTexts.instance.egypt_evade[Random.Range(0, FlavourTexts.instance.egypt_evade.Length)];

                    else if (trade.tradeId.ToLower().Contains("algeria"))
                        return FlavourTexts.instance.algeria_evade[Random.Range(0, FlavourTexts.instance.algeria_evade.Length)];

                    else if (trade.tradeId.ToLower().Contains("kenya"))
                        return FlavourTexts.instance.kenya_evade[Random.Range(0, FlavourTexts.instance.kenya_evade.Length)];

                    else if (trade.tradeId.ToLower().Contains("ghana"))
                        return FlavourTexts.instance.ghana_evade[Random.Range(0, FlavourTexts.instance.ghana_evade.Length)];

                    else if (trade.tradeId.ToLower().Contains("africa"))//beware "safRica"
                        return FlavourTexts.instance.safrica_evade[Random.Range(0, FlavourTexts.instance.safrica_evade.Length)];

                    else if (trade.tradeId.ToLower().Contains("sweden"))
                        return FlavourTexts.instance.sweden_evade[Random.Range(0, FlavourTexts.instance.sweden_evade.Length)];

                    else if (trade.tradeId.ToLower().Contains("ukraine"))
                        return FlavourTexts.instance.ukraine_evade[Random.Range(0, FlavourTexts.instance.ukraine_evade.Length)];

                    else if (trade.tradeId.ToLower().Contains("germany"))
                        return FlavourTexts.instance.germany_evade[Random.Range(0, FlavourTexts.instance.germany_evade.Length)];

                    else if (trade.tradeId.ToLower().Contains("london")) //UK
                        return FlavourTexts.instance.uk_evade[Random.Range(0, FlavourTexts.instance.uk_evade.Length)];

                    else if (trade.tradeId.ToLower().Contains("spain"))
                        return FlavourTexts.instance.spain_evade[Random.Range(0, FlavourTexts.instance.spain_evade.Length)];

                    else if (trade.tradeId.ToLower().Contains("canada"))
                        return FlavourTexts.instance.canada_evade[Random.Range(0, FlavourTexts.instance.canada_evade.Length)];

                    else if (trade.tradeId.ToLower().Contains("angeles")) //Los Angeles
                        return FlavourTexts.instance.losangeles_evade[Random.Range(0, FlavourTexts.instance.losangeles_evade.Length)];

                    else if (trade.tradeId.ToLower().Contains("york")) //New York
                        return FlavourTexts.instance.newyork_evade[Random.Range(0, FlavourTexts.instance.newyork_evade.Length)];

                    else if (trade.tradeId.ToLower().Contains("mexico"))
                        return FlavourTexts.instance.mexico_evade[Random.Range(0, FlavourTexts.instance.mexico_evade.Length)];

                    else if (trade.tradeId.ToLower().Contains("brazil"))
                        return FlavourTexts.instance.brazil_evade[Random.Range(0, FlavourTexts.instance.brazil_evade.Length)];

                    else if (trade.tradeId.ToLower().Contains("argentina"))
                        return FlavourTexts.instance.argentina_evade[Random.Range(0, FlavourTexts.instance.argentina_evade.Length)];

                    else if (trade.tradeId.ToLower().Contains("chile"))
                        return FlavourTexts.instance.chile_evade[Random.Range(0, FlavourTexts.instance.chile_evade.Length)];

                    else if (trade.tradeId.ToLower().Contains("colombia"))
                        return FlavourTexts.instance.colombia_evade[Random.Range(0, FlavourTexts.instance.colombia_evade.Length)];

                    else if (trade.tradeId.ToLower().Contains("japan"))
                        return FlavourTexts.instance.japan_evade[Random.Range(0, FlavourTexts.instance.japan_evade.Length)];

                    else if (trade.tradeId.ToLower().Contains("india"))
                        return FlavourTexts.instance.india_evade[Random.Range(0, FlavourTexts.instance.india_evade.Length)];

                    else if (trade.tradeId.ToLower().Contains("china"))
                        return FlavourTexts.instance.china_evade[Random.Range(0, FlavourTexts.instance.china_evade.Length)];

                    else if (trade.tradeId.ToLower().Contains("korea")) //South Korea
                        return FlavourTexts.instance.southkorea_evade[Random.Range(0, FlavourTexts.instance.southkorea_evade.Length)];

                    else if (trade.tradeId.ToLower().Contains("moscow"))
                        return FlavourTexts.instance.moscow_evade[Random.Range(0, FlavourTexts.instance.moscow_evade.Length)];

                    else if (trade.tradeId.ToLower().Contains("peters")) //Saint Petersburg
                        return FlavourTexts.instance.petersburg_evade[Random.Range(0, FlavourTexts.instance.petersburg_evade.Length)];

                    else if (trade.tradeId.ToLower().Contains("novosi")) //Novo Siberski
                        return FlavourTexts.instance.novosibirsk_evade[Random.Range(0, FlavourTexts.instance.novosibirsk_evade.Length)];

                    else if (trade.tradeId.ToLower().Contains("yekaterinburg"))
                        return FlavourTexts.instance.yekaterinburg_evade[Random.Range(0, FlavourTexts.instance.yekaterinburg_evade.Length)];

                    else
                        break;
                }

            default:
                return null;
        }

        return null;
    }
    #endregion
}
