using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using MovementEffects;

/// <summary>
/// Screen controller for the map. It runs the guide character's typed dialogue, the pause state,
/// the HQ, options and stats panels, and the button wiring. Other scripts reach it through the
/// static instance.
/// </summary>
public class UIManager : MonoBehaviour {
    public static UIManager instance;

    // Pretty much all gameobjects that are needed by the UIMaanger
    // to accomplish player feedback and distribute player choices
    public GameObject OptionsPanel;
    public GameObject HQPanel;
    public GameObject Stats;
    public GameObject CharacterObject;
    public GameObject moneyShower;
    public GameObject productsHand;
    public GameObject riskHand;
    public GameObject profitHand;

    GameObject fadePanel;
    Animator characterAnim;
    public GameObject hqButton;
    public GameObject nextWeekButton;
    public GameObject settingsButton;
    public GameObject InfoButton;
    public GameObject zoomOut;

    // Default pause after each letter is typed
    float typeTextPause = 0.017f;
    Text InfoPanelText;
    Text statHeader;
    Text statHQ;
    Text statTradesPass;
    Text statTradesFail;
    Text statTitle;
    public Sprite[] hqs;
    public Image hqImage;

    bool isTyping = false;
    bool isClickable;
    bool transportTutorial = false;
    bool finishTutorial;
    CharacterTexts[] chosenTexts;
    string chosenCharacterTextName;
    int currentInfo,
        infoTextNum = 0;

	private void Awake()
	{
        // Instance establishment and loading the FadePanel prefab + Instantiating it
        instance = this;

        // The reset is guarded because this scene can load before a ScoreManager exists. At HQ
        // level 0 the tutorial flag is forced back on, so a player who left without finishing a
        // trade sees the tutorial again.
        if (ScoreManager.instance != null)
        {
            if (ScoreManager.hqLevel == 0)
            {
                // This is safeguard for if the player decides to not complete a trade,
                // fixes the tutorial boolean so that they will get the tutorial again
                ScoreManager.instance.tradeTutorial = true;
            }
        }

        // Loaded from Resources by path, so the prefab must stay at Resources/Prefabs/FadePanel. A
        // fresh copy is instantiated every time this controller wakes.
        fadePanel = Resources.Load("Prefabs/FadePanel") as GameObject;
        Instantiate(fadePanel);
	}

	/* Following are methods of 4 different positions
     * Methods will be called after showing text
     * Depending on positions of Character and background, it gives player feedback to which way
     * the Character is pointing, to help them understand better what they should do next.
     */  
  
    public void TutorialCharacterPositionMiddle()
    {
        // The three position methods share the same y value of -238 and differ only in x. TypeInfo
        // always calls Middle first and then Right or Left, so the last call decides the final
        // pose and which hand is shown.
        CharacterObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(-318f, -238f);

        // The dark background and the hands only change during the trade tutorial. Outside it,
        // only the position moves.
        if (ScoreManager.instance.tradeTutorial == true && MapManager.instance.currentState == MapManager.mapStates.Trade)
        {
            riskHand.SetActive(false);
            profitHand.SetActive(false);
            CharacterObject.transform.Find("dark_bg").gameObject.SetActive(true);
        }
    }

    public void TutorialCharacterPositionRight()
    {
        if (ScoreManager.instance.tradeTutorial == true)
        {
            riskHand.SetActive(true);
            profitHand.SetActive(false);
            CharacterObject.transform.Find("dark_bg").gameObject.SetActive(false);
        }
        CharacterObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(-105f, -238f);
    }

    public void TutorialCharacterPositionLeft()
    {
        CharacterObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(-409f, -238f);
        if (ScoreManager.instance.tradeTutorial == true)
        {
            riskHand.SetActive(false);
            profitHand.SetActive(true);
            CharacterObject.transform.Find("dark_bg").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Higher HQ levels map to lower sprite indices. For example, level 4 uses hqs[3] and level 10
    /// uses hqs[0]. The hqs array needs at least 7 entries. Levels outside 0 to 10 leave the
    /// current sprite unchanged.
    /// </summary>
    public void WhichHQIcon(int hqLevel)
    {
        switch (hqLevel)
        {
            case (0):
                hqImage.sprite = hqs[6];
                break;
            case (1):
                hqImage.sprite = hqs[6];
                break;
            case (2):
                hqImage.sprite = hqs[5];
                break;
            case (3):
                hqImage.sprite = hqs[4];
                break;
            case (4):
                hqImage.sprite = hqs[3];
                break;
            case (5):
                hqImage.sprite = hqs[2];
                break;
            case (6):
                hqImage.sprite = hqs[2];
                break;
            case (7):
                hqImage.sprite = hqs[1];
                break;
            case (8):
                hqImage.sprite = hqs[1];
                break;
            case (9):
                hqImage.sprite = hqs[1];
                break;
            case (10):
                hqImage.sprite = hqs[0];
                break;
        }
    }

    void Start () {
        // Locates the buttons, character, character text and gets the features that are needed
        if (CharacterObject == null)
        {
            CharacterObject = GameObject.Find("TutorialCharacter");
            moneyShower = CharacterObject.transform.Find("MoneyShower").gameObject;
        }
        HookUpButtons();
        InfoPanelText = CharacterObject.GetComponentInChildren<Text>();
        TutorialCharacterPositionMiddle();
        characterAnim = CharacterObject.GetComponent<Animator>();

        // Hands from the tutorial are hidden at the start
        if (ScoreManager.hqLevel > -1)
        {
            hqButton.transform.Find("TutorialHand").gameObject.SetActive(false);
            nextWeekButton.transform.Find("TutorialHand").gameObject.SetActive(false);
        }

        // Gives the user the tutorial on how to transfer products
        if (ScoreManager.hqLevel == 1 && ScoreManager.week == 2)
        {
            ShowInfo(FlavourTexts.instance.tutorial1);
            CharacterObject.transform.Find("dark_bg").gameObject.SetActive(false);
            productsHand.SetActive(true);
        }
        // This runs after ShowInfo on purpose. It clears the flag that ShowInfo may have set, so a
        // transport tutorial opened from Start does not trigger TransportGoods when it is hidden.
        transportTutorial = false;

        CheckIfCanAffordHQLevel();
        HideZoomOutIcon();
    }

    public void ShowZoomOutIcon()
    {
        zoomOut.SetActive(true);
    }

    public void HideZoomOutIcon()
    {
        zoomOut.SetActive(false);
    }

    /* Methood CheckIfCanAffordHQLevel
     * If player has more currency than the cost of the next HQ level
     * It will initiate a glow from the Animator on the button and display a hand
     */
    public void CheckIfCanAffordHQLevel()
    {
        // The comparison is strict, so having exactly the cost does not glow. Levels 0 and 10
        // never glow, which keeps the hint off during the opening tutorial and at the maximum
        // level.
        if (ScoreManager.currency > ScoreManager.instance.HQlevelcost && ScoreManager.hqLevel > 0 && ScoreManager.hqLevel < 10)
        {
            hqButton.GetComponent<Animator>().SetBool("glow", true);
            hqButton.transform.Find("TutorialHand").gameObject.SetActive(true);
        }
        else
        {
            hqButton.GetComponent<Animator>().SetBool("glow", false);
            hqButton.transform.Find("Glow").gameObject.SetActive(false);
            hqButton.transform.Find("TutorialHand").gameObject.SetActive(false);
        }
    }

    /* Method ShowStats()
     * Makes up for the panel that holds the stat information
     * loads the stat text info, grammatical checks and assigns a title.
     */
    public void ShowStats()
    {
        Stats.SetActive(true);

        // Locates all the contients and hides all their icons.
        ContinentScript[] regions = FindObjectsOfType<ContinentScript>();
        foreach (ContinentScript continent in regions)
        {
            continent.HideAllIcons();
        }

        HideUI();

        statHeader = Stats.transform.Find("StatHeader").GetComponent<Text>();
        statHQ = Stats.transform.Find("HQLevel").GetComponent<Text>();
        statTradesPass = Stats.transform.Find("Trades Successful").GetComponent<Text>();
        statTradesFail = Stats.transform.Find("Trades Failed").GetComponent<Text>();
        statTitle = Stats.transform.Find("Title").GetComponent<Text>();

        if (ScoreManager.gameWon)
            statHeader.text = "Congratulations!";
        else
            statHeader.text = "Game Over";

        // The level is appended to whatever text the label already holds, so the scene's label
        // supplies the prefix. Calling ShowStats twice appends the level twice.
        statHQ.text += ScoreManager.hqLevel;
        int bad = 0,
            good = 0;

        // Each trade log entry counts exactly once, as either failed or passed. An empty log gives
        // 0 and 0, which shows both "No trades" messages.
        for (int i = 0; i < ScoreManager.instance.tradeLog.Count; ++i)
        {
            if (ScoreManager.instance.tradeLog[i].didFail)
                bad++;
            else
                good++;
        }

        if (bad > 0)
            statTradesFail.text = bad + " trades failed";
        else
            statTradesFail.text = "No trades failed";
        if (good > 0)
            statTradesPass.text = good + " trades successful";
        else
            statTradesPass.text = "No trades were successful";

        statTitle.text = "Title: " + GetTitle(ScoreManager.hqLevel, bad, good);
    }


    /// <summary>
    /// Level bands are 0–2, 3–5 and 6 or more. Within each band, zero failures gives the first
    /// title, and more failures than passes gives the second. Anything else, including a tie, gives
    /// the third. For example, level 4 with 2 failed and 2 passed returns "Startup Mogul".
    /// </summary>
    string GetTitle(int hqLevel, int tradesFailed, int tradesPassed)
    {
        if (hqLevel < 3)
        {
            // Low levels with low number of bad trades wins
            if (tradesFailed < 1)
            {
                return "Prince Playsafe";
            }
            // Low levels with lots of bad trades, looses
            else if (tradesFailed > tradesPassed)
            {
                return "Fearless Risk-Taker";
            }
            // Low levels with few/none bad trades, slightly wins
            else
            {
                return "Fledgling Tycoon";
            }
        }
        else if (hqLevel < 6)
        {
            // Mid levels with low number of bad trades wins
            if (tradesFailed < 1)
            {
                return "Duke of Fine Print";
            }
            // Mid level with lots of bad trades, looses
            else if (tradesFailed > tradesPassed)
            {
                return "Daredevil";
            }
            // Mid-level with few/none bad trades, slightly wins
            else
            {
                return "Startup Mogul";
            }
        }
        else
        {
            // High levels with low number of bad trades wins
            if (tradesFailed < 1)
            {
                return "Lord of Avoiding Risk";
            }
            // High level with lots of bad trades, looses
            else if (tradesFailed > tradesPassed)
            {
                return "Gambling Commander";
            }
            // High-level with few/none bad trades, slightly wins
            else
            {
                return "Master of Risk-Handling";
            }
        }
    }

    /* Method HookUpButtons()
     * Locates all the buttons, sets what they will do if the player clicks on them during the interaction
     * And closes the HQPanel + Options Panel
     */
    void HookUpButtons()
    {
        // These listeners are added once from Start. Calling this method again would stack
        // duplicate handlers on every button.
        hqButton.GetComponent<Button>().onClick.AddListener( () => ShowHQ());
        nextWeekButton.GetComponent<Button>().onClick.AddListener(() => SummaryManager.instance.NextWeek());
        settingsButton.GetComponent<Button>().onClick.AddListener(() =>
        {
           ShowOptions();
        });
         OptionsPanel.transform.Find("Close").GetComponent<Button>().onClick.AddListener(() =>
         {
             CloseOptions();
         });
        OptionsPanel.transform.Find("Quit Game").GetComponent<Button>().onClick.AddListener(() =>
        {
            QuitGame();
        });
        OptionsPanel.transform.Find("Reset Game").GetComponent<Button>().onClick.AddListener(() =>
        {
            ResetGame();
        });
        // The new toggle value is ignored. SoundSwitch is called on every change, so the toggle
        // and the sound state must start out in agreement.
        OptionsPanel.transform.Find("Music & Sounds").GetComponent<Toggle>().onValueChanged.AddListener((bool value) =>
        {
            MusicManager.instance.SoundSwitch();
        });
        // At level 0 the HQ panel cannot be closed, which forces the player through the first HQ
        // step.
        if (ScoreManager.hqLevel > 0)
            HQPanel.transform.Find("Close").GetComponent<Button>().onClick.AddListener(() =>
                    {
                        CloseHQ();
                    });
        else
            HQPanel.transform.Find("Close").gameObject.SetActive(false);
         CharacterObject.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() =>
         {
             CloseInfo();
         });

        Stats.GetComponentInChildren<Button>().onClick.AddListener(() =>
        {
            ResetGame();
        });
    }

    void ResetGame()
    {
        ScoreManager.instance.ResetProgress();
        // Progress is reset before the scene load so the Splash scene starts from cleared scores.
        SceneManager.instance.LoadLevel("Splash");
    }

    /* Method ShowInfo()
     * Prepares and types the text from CharacterTexts class
     * + Checks with if statements whether the Character is in the trading scene or not to pause the game
     * Sets all info to be used in the editor when someone types it.
     */
    public void ShowInfo(CharacterTexts[] info)
    {
        isClickable = true;

        if (ScoreManager.gameWon)
            moneyShower.SetActive(true);
        
        // The tutorial arrays are matched by reference, and only in week 2. A copy of the same
        // texts would not set these flags.
        if(info == FlavourTexts.instance.tutorialTransferProducts && ScoreManager.week == 2)
        {
            transportTutorial = true;
        }

        if (info == FlavourTexts.instance.tutorialAfterFirstWeek && ScoreManager.week == 2)
        {
            finishTutorial = true;
        }
          
        // Timing.KillCoroutines with no arguments stops every MovementEffects coroutine, not just
        // the typing one.
        Timing.KillCoroutines();
        chosenTexts = info;
        chosenCharacterTextName = info.ToString();
        // In the Trade state the map is left alone, because the trade screen manages its own
        // state.
        if ( MapManager.instance.currentState != MapManager.mapStates.Trade)
        PauseGame();
        CharacterObject.SetActive(true);
        // infoTextNum starts at twice the entry count. It is decremented once per entry, when that
        // entry finishes typing or is shown in full. The last entry is therefore closable when
        // currentInfo equals infoTextNum - 1. For example, with 2 entries the count starts at 4,
        // drops to 3 after the first entry and to 2 after the second, and a click at currentInfo 1
        // closes the dialogue.
        infoTextNum = info.Length * 2;
        currentInfo = 0;
        // The array must be non-empty, because entry 0 is typed straight away.
        TypeInfo(info[currentInfo]);
    }

    /// <summary>
    /// This is called by name through Invoke, so renaming it silently breaks hiding.
    /// </summary>
    void InfoHide()
    {
        Debug.Log("Hiding info");
        // While a transport or finish tutorial is pending, or after the game has ended, the map is
        // not unpaused. The next step controls the state instead.
        if(MapManager.instance.currentState != MapManager.mapStates.Trade && transportTutorial == false && finishTutorial == false)
        if(!ScoreManager.gameWon && !ScoreManager.gameOver)
            MapManager.instance.ChangeMapState(MapManager.instance.previousState);
        if (MapManager.instance.currentState == MapManager.mapStates.Pause && transportTutorial == false && finishTutorial == false)
        {
            if (!ScoreManager.gameWon && !ScoreManager.gameOver)
                MapManager.instance.ChangeMapState(MapManager.mapStates.World);
        }
        CharacterObject.transform.Find("dark_bg").gameObject.SetActive(true);
        productsHand.SetActive(false);

        // The transport step starts only after the dialogue is gone, and the flag is cleared so it
        // fires once.
        if(transportTutorial == true)
        {
            SummaryManager.instance.TransportGoods();
        }
        transportTutorial = false;
        finishTutorial = false;
        // The Hide flag is reset before deactivating, so the next ShowInfo starts from the visible
        // pose.
        characterAnim.SetBool("Hide", false);
        CharacterObject.SetActive(false);
    }

    public void HideUI()
    {
        hqButton.SetActive(false);
        nextWeekButton.SetActive(false);
    }

    public void showUI()
    {
        hqButton.SetActive(true);
        nextWeekButton.SetActive(true);
    }

    void PauseGame()
    {
        MapManager.instance.ChangeMapState(MapManager.mapStates.Pause);
    }
    
    public void ShowOptions()
    {
        // Options cannot open over an existing pause or over a trade. This prevents CloseOptions
        // from sending the player to World in the middle of a pause.
        if(MapManager.instance.currentState != MapManager.mapStates.Pause && MapManager.instance.currentState != MapManager.mapStates.Trade)
        {
            PauseGame();
            OptionsPanel.SetActive(true);
        }
    }

    public void CloseOptions()
    {
        OptionsPanel.SetActive(false);
        MapManager.instance.ChangeMapState(MapManager.mapStates.World);
    }

    public void CloseHQ()
    {
        HQPanel.SetActive(false);
        // At level 0 the state is left paused, which matches the hidden Close button.
        if(ScoreManager.hqLevel > 0)
        MapManager.instance.ChangeMapState(MapManager.mapStates.World);
    }

    public void ShowHQ()
    {
        if (ScoreManager.instance.tutorial == false)
            hqButton.transform.Find("TutorialHand").gameObject.SetActive(false);

        PauseGame();
        HQPanel.SetActive(true);
        ScoreManager.instance.UpdateHQPanel();
    }

    public void HandPointNextWeek()
    {
        nextWeekButton.transform.Find("TutorialHand").gameObject.SetActive(true);
    }

    public void UpdateHQ()
    {
        ScoreManager.instance.AddLevel();
    }

    public void HideEverythingButHQButton()
    {
        hqButton.transform.Find("TutorialHand").gameObject.SetActive(true);
        nextWeekButton.SetActive(false);
        hqButton.SetActive(true);
    }

    public void HideEverythingButNextWeek()
    {
        nextWeekButton.SetActive(true);
        hqButton.SetActive(false);
        HandPointNextWeek(); 
    }

    /* Method TypeInfo()
     * Method which prepares the text type of method for each of the CharacterTexts parameters
     * Prepares fonts, animations, sizes accoridngly.
     */
    public void TypeInfo(CharacterTexts info)
    {
        Timing.KillCoroutines();
        isTyping = true;
        InfoPanelText.text = "";
        // A font size of 0 counts as unset and becomes 49. The value is written back into the
        // shared CharacterTexts entry.
        if (info.fontSize == 0)
            info.fontSize = 49;
        InfoPanelText.fontSize = info.fontSize;
        InfoPanelText.alignment = TextAnchor.MiddleCenter;
        InfoPanelText.fontStyle = FontStyle.Bold;

        // Shocked is a trigger and fires once per entry. Excited and Cry are bools and are reset
        // when an entry lacks them.
        if (info.shocked)
        {
            characterAnim.SetTrigger("Shocked");
        }
        
        if (info.excited)
        {
            characterAnim.SetBool("Excited", true);
        }
        else
        {
            characterAnim.SetBool("Excited", false);
        }

        if (info.crying)
        {
            characterAnim.SetBool("Cry", true);
        }
        else
        {
            characterAnim.SetBool("Cry", false);
        }

        TutorialCharacterPositionMiddle();

        if (info.rightPos)
        {
            TutorialCharacterPositionRight();
        }

        if (info.leftPos)
        {
            TutorialCharacterPositionLeft();
        }

        if (info.showImmediately)
        {
            ShowAllText(info);
            // An entry shown immediately counts as finished, to keep the infoTextNum arithmetic in
            // step.
            infoTextNum--;
        }
        else
        {
            Timing.RunCoroutine(TypeText(info.Text));
        }

    }

    /* Method ShowAllText()
     * Method which instantely shows all the text instead of typing it one by one
     * Does breaks where necessery, sets characteristics and clears the string.
     */
    void ShowAllText(CharacterTexts info)
    {
        Timing.KillCoroutines();
        isTyping = false;
        InfoPanelText.fontSize = info.fontSize;
        InfoPanelText.text = "";
        if (info.fontSize == 0)
            info.fontSize = 49;
        InfoPanelText.alignment = TextAnchor.MiddleCenter;
        InfoPanelText.fontStyle = FontStyle.Bold;

        char[] charArray = info.Text.ToCharArray();
        foreach (char c in charArray)
        {
            // '/' is the line-break marker in the text data, so a literal slash cannot be
            // displayed.
            if (c == '/')
            {
                InfoPanelText.text += "\n";
            }
            else
            {
                InfoPanelText.text += c;
            }
        }
    }

    /* Method CloseInfo()
    * Method which closes info/ hides and initiates the sttats if the game has been won/ lost.
    * Hides info if last info type has been typed, else proceeds further on to type other types of info
    */
    public void CloseInfo()
    {
        if (isClickable)
        {
            // This closes only after the last entry has finished. See the infoTextNum rule in
            // ShowInfo.
            if (currentInfo == infoTextNum - 1)
            {
                isClickable = false;
                currentInfo = 0;
                Timing.KillCoroutines();
                characterAnim.SetBool("Hide", true);
                // The 0.5 second delay lets the Hide animation play before the object is
                // deactivated.
                Invoke("InfoHide", 0.5f);
                if (ScoreManager.gameOver || ScoreManager.gameWon)
                {
                    // When the game has ended, stats open at the same moment the dialogue starts
                    // hiding, and the map stays paused.
                    ShowStats();
                    MapManager.instance.ChangeMapState(MapManager.mapStates.Pause);
                }
            }
            else
            {
                // The first click while text is still typing completes it. Killing the coroutine
                // stops its own decrement, so the decrement is done here instead and still counts
                // once.
                if (isTyping)
                {
                    Timing.KillCoroutines();
                    infoTextNum--;
                    ShowAllText(chosenTexts[currentInfo]);
                }
                else
                {
                    characterAnim.SetTrigger("Clicked");
                    currentInfo++;
                    TypeInfo(chosenTexts[currentInfo]);
                }
            }
            if (currentInfo < 0)
                currentInfo = 0;
        }
    }

    void QuitGame()
    {
        Application.Quit();
    }

    

    // This is a MovementEffects coroutine, found using this link https://assetstore.unity.com/packages/tools/animation/movement-effects-1494

    /* Coroutine TypeText()
     * This method loops trough each individual character of the string text that we receive from the info being typed
     * It then checks the text, determines whether there is a / in the middle, indicating new line.
     * Which then activates and switches the text to a new line, if not the text will type on the line.
     */
    IEnumerator<float> TypeText(string text)
    {
        char[] charArray = text.ToCharArray();
        foreach (char c in charArray)
        {
            if (c == '/')
            {
                InfoPanelText.text += "\n";
            }
            else
            {
                InfoPanelText.text += c;
            }
            // The pause is about 0.017 s per character, so a 60-character entry types in roughly
            // one second.
            yield return Timing.WaitForSeconds(typeTextPause);
        }

        infoTextNum--;
        isTyping = false;
        yield break;
    }
}
