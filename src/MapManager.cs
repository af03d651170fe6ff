/*
 * Routes clicks and taps on the map to continents and trades, and keeps the map in one of four
 * states. Mouse clicks and the first touch share a 0.5-second cooldown. After that, HandleInput
 * raycasts from the pointer's world point and chooses between a continent, a trade, or the world
 * view, based on what was hit and on currentState. ChangeMapState records the previous state and
 * then sets up the new one.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MapManager : MonoBehaviour
{
    //map states
    public enum mapStates
    {
        World,
        Continent,
        Trade,
        Pause
    }

    public mapStates currentState = mapStates.World;
    /// <summary>
    /// Never set to Pause, so it always holds the last state before a pause.
    /// </summary>
    public mapStates previousState = mapStates.World;

    [HideInInspector]
    public ContinentScript selectedContinent;

    private float waitTimeBetweenClicks;
    private bool canClick = true;

    private static MapManager mapManager;

    public static MapManager instance
    {
        get
        {
            // Found lazily on first access. Only that lookup calls Initialize, which resets the
            // state to World.
            if (!mapManager)
            {
                mapManager = FindObjectOfType<MapManager>();

                if (!mapManager)
                {
                    Debug.LogError("There must be on active MapManager script on a GameObject in your scene.");
                }
                else
                {
                    mapManager.Initialize();
                }
            }

            return mapManager;
        }
    }

    void Awake()
    {
        if(ScoreManager.instance == null)
        {
            // Calling InitializeWorldMap right away relies on the new ScoreManager having set its
            // instance by the time Instantiate returns.
            Instantiate(Resources.Load("Prefabs/ScoreManager"));
            ScoreManager.instance.InitializeWorldMap();
        }

        if (SceneManager.instance == null)
        {
            Instantiate(Resources.Load("Prefabs/SceneManager"));
        }

        if (MusicManager.instance == null)
        {
            Instantiate(Resources.Load("Prefabs/MusicManager"));
        }
    }
    
    public void Initialize()
    {
        currentState = mapStates.World;
        mapManager = this;
    }

    private Vector3 touchPosWorld;
    /// <summary>
    /// Only the Began phase counts, so a held finger fires once per touch.
    /// </summary>
    TouchPhase touchPhase = TouchPhase.Began;

    void Update()
    {
        MouseControl();
        TouchControl();
        
        if (Time.time > waitTimeBetweenClicks)
            canClick = true;
    }

    void MouseControl()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (canClick)
            {          
                canClick = false;
                // A click at 2.0 seconds blocks further input until 2.5 seconds, when Update sets
                // canClick again.
                waitTimeBetweenClicks = Time.time + 0.5f;
                HandleInput();
            }
        }
    }

    void HandleInput()
    {
        // This also serves touches, because Unity's mouse position follows the first touch by
        // default.
        touchPosWorld = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        RaycastHit2D hitInformation = Physics2D.Raycast(touchPosWorld, Camera.main.transform.forward);

        if(hitInformation.collider != null && currentState != mapStates.Pause)
        {
            GameObject touchedObject = hitInformation.transform.gameObject;
            
            // In World state, any hit without the Trade tag is treated as a continent. Every such
            // collider needs a ContinentScript, or the call below gets null.
            if(touchedObject.tag != "Trade" && currentState != mapStates.Trade && currentState != mapStates.Continent)
            {
                selectedContinent = touchedObject.GetComponent<ContinentScript>();
                selectedContinent.IsContinentUnlocked();
            }

            // In Continent view, tapping a different continent returns to the world view, except
            // during the trade tutorial.
            if (touchedObject.tag != "Trade" && currentState != MapManager.mapStates.Trade && currentState == MapManager.mapStates.Continent &&
                touchedObject.name != selectedContinent.name && !ScoreManager.instance.tradeTutorial)
            {
                ChangeMapState(mapStates.World);
            }

            if (touchedObject.tag == "Trade")
            {
                // The tagged object is a child, so its parent is what SelectTrade receives.
                // selectedTrade is read back right after.
                TradeCreator.instance.SelectTrade(touchedObject.transform.parent.gameObject);
                Trade selectedTrade = TradeCreator.instance.selectedTrade;

                // For example, a trade of 10 products opens when ScoreManager.products is 10 or
                // more.
                if (selectedTrade.productAmount <= ScoreManager.products)
                {
                    TradeCreator.instance.SelectTrade(touchedObject.transform.parent.gameObject);
                    TradeManager.instance.AssignTradeImageObject(touchedObject.gameObject);
                    ChangeMapState(MapManager.mapStates.Trade);
                }

                // With 10 required and only 8 held, an unaccepted trade shows the
                // notEnoughProducts dialogue instead.
                if(selectedTrade.productAmount > ScoreManager.products && !selectedTrade.tradeAccepted)
                {
                     UIManager.instance.ShowInfo(FlavourTexts.instance.notEnoughProducts);
                }

                //Deselect old trade and open a new one
                if(selectedTrade.tradeAccepted)
                {
                    TradeCreator.instance.SelectTrade(touchedObject.transform.parent.gameObject);
                    TradeManager.instance.AssignTradeImageObject(touchedObject.gameObject);
                    ChangeMapState(MapManager.mapStates.Trade);
                }
            }
        }

        // Tapping empty space returns to the world view, unless the trade tutorial is running or a
        // trade is open.
        if (hitInformation.collider == null && currentState != mapStates.Pause)
        {
            if (!ScoreManager.instance.tradeTutorial)
                if (currentState != mapStates.Trade)
                    ChangeMapState(mapStates.World);
        }
    }

    void TouchControl()
    {
        if (Input.touchCount > 0)
            if (Input.GetTouch(0).phase == touchPhase)
            {
                if (canClick)
                {
                    canClick = false;
                    waitTimeBetweenClicks = Time.time + 0.5f;
                    HandleInput();
                }
            }
    }

    public void ChangeMapState(mapStates newState)
    {
        // Asking for the current state does nothing. In particular, it does not repeat the camera
        // or UI setup.
        if (newState != currentState)
        {
            //save the previous state before change
            if (currentState != mapStates.Pause)
                previousState = currentState;

            currentState = newState;

            switch (currentState)
            {
                case mapStates.World:
                    // The camera zooms out, and then every continent rechecks its locks and
                    // demand, so icons reflect the current HQ level.
                    CameraManager.instance.ShowWorldMap();
                    UIManager.instance.showUI();

                    //Demand checker
                    ContinentScript[] continents = FindObjectsOfType<ContinentScript>();

                    foreach(ContinentScript c in continents)
                    {
                        c.CheckDemandAndLocks();
                    }

                    UIManager.instance.CheckIfCanAffordHQLevel();

                    // HQ levels -1 and 0 limit the UI to a single button.
                    if (ScoreManager.hqLevel == -1)
                        UIManager.instance.HideEverythingButHQButton();
                    if (ScoreManager.hqLevel == 0)
                    {
                        UIManager.instance.HideEverythingButNextWeek();
                    }

                    UIManager.instance.HideZoomOutIcon();
                    if (selectedContinent != null)
                        selectedContinent.HideTrades();
                    break;
                case mapStates.Continent:
                    UIManager.instance.HideUI();
                    ContinentScript[] continentsZoomed = FindObjectsOfType<ContinentScript>();

                    foreach (ContinentScript c in continentsZoomed)
                    {
                        // All icons are hidden first. IsContinentUnlocked then zooms in and shows
                        // only the selected continent's trades.
                        c.HideAllIcons();
                    }

                    selectedContinent.IsContinentUnlocked();
                    UIManager.instance.ShowZoomOutIcon();
                    break;
                case mapStates.Trade:                  
                    // The country objects are hidden before TradeManager shows the chosen trade.
                    selectedContinent.HideTrades();
                    UIManager.instance.HideUI();
                    TradeManager.instance.ShowTrade();
                    break;
                case mapStates.Pause:
                    // During the trade tutorial, the continent's trades stay visible under the
                    // pause.
                    if (selectedContinent != null && !ScoreManager.instance.tradeTutorial)
                        selectedContinent.HideTrades();
                    UIManager.instance.HideUI();
                    break;
                default:
                    break;
            }
        }
    }
}
