/*
 * Runs one timed round. Update moves the clock only while gameIsRunning is set, so StartGame must
 * be called first. Pickups feed AddTime and AddProduct, and EndGame kills the player, hides the
 * jump button and shows the end screen. The score is the pickup count times a multiplier that
 * Start picks from the HQ level, and TransferScore hands that score to ScoreManager and loads the
 * world map.
 */
using UnityEngine;
using UnityEngine.UI;
using MovementEffects;

public class MinigameMaster : MonoBehaviour 
{
    [Header("UI Objects")]
    public Text TimerText;
    public Text PickupText;
    public GameObject ExtraTimeAnimatedText;
    public GameObject ProductPickupAnimatedText;
    public GameObject JumpButton;
    public GameObject EndScreen;

    [Header("Game Settings")]
    public float timeRemaining = 30f;
    public float timePickupValueInSeconds = 5f;
    public int productPickupMultiplier;
    /// <summary>
    /// Indexed by ScoreManager.hqLevel, so levels 0 to 10 pick one of these eleven entries; for
    /// example, level 3 gives 20 points per pickup.
    /// </summary>
    public int[] productMultipliers = new int[] { 5, 5, 10, 20, 30, 40, 50, 60, 70, 80, 100 };

    private bool gameIsRunning;
    private float timeSurvived;
    private int pickupCount;
    private Player player;

    void Start()
    {
        gameIsRunning = false;
        timeSurvived = 0f;
        pickupCount = 0;
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();

        Debug.Log("HQ Level: " + ScoreManager.hqLevel);

        // A negative HQ level skips the array and uses a fixed multiplier of 10.
        if (ScoreManager.hqLevel < 0)
        {
            productPickupMultiplier = 10;
            Debug.Log("Running minigame scene only, set product multiplier to: " + productPickupMultiplier);
        }
        else
        {
            productPickupMultiplier = productMultipliers[ScoreManager.hqLevel];
            Debug.Log("Set product multiplier to: " + productPickupMultiplier);
        }
    }

    void Update()
    {
        if(gameIsRunning)
        {
            UpdateTimer();
        }
    }

    private void UpdateTimer()
    {
        // The clock keeps counting until it drops below zero. Truncate rounds toward zero, so 4.7
        // seconds shows as "4".
        if(timeRemaining >= 0)
        {
            timeRemaining -= Time.deltaTime;
            timeSurvived += Time.deltaTime;
            TimerText.text = "" + System.Math.Truncate(timeRemaining);
        }
        else if (player.isAlive)
        {
            EndGame();
        }
    }

    public void AddTime()
    {
        timeRemaining += timePickupValueInSeconds;

        if (!ExtraTimeAnimatedText.activeInHierarchy)
        {
            ExtraTimeAnimatedText.SetActive(true);
        }
    }

    public void AddProduct()
    {
        pickupCount++;
        // The label shows points, not pickups: three pickups at multiplier 10 read "30".
        PickupText.text = "" + pickupCount * productPickupMultiplier;

        if (!ProductPickupAnimatedText.activeInHierarchy)
        {
            ProductPickupAnimatedText.SetActive(true);
        }
    }

    public void StartGame()
    {
        gameIsRunning = true;
    }

    public void ToggleGameRunning()
    {
        gameIsRunning = !gameIsRunning;
    }

    public bool GameIsRunning()
    {
        return gameIsRunning;
    }

    public void EndGame()
    {
        // The guard turns a second call into a no-op, such as the call Player makes after its
        // death delay.
        if(gameIsRunning)
        {
            player.KillPlayer();
            gameIsRunning = false;
            this.JumpButton.SetActive(false);
            this.EndScreen.GetComponent<EndScreen>().Show();
        }
    }

    public void TransferScore()
    {
        int newScore = pickupCount * productPickupMultiplier;
        // One call adds the round's points plus ScoreManager.production, and then the world map
        // loads.
        ScoreManager.instance.AddProducts(newScore + ScoreManager.production);

        SceneManager.instance.LoadLevel("_worldmap", 0.5f);
    }

    public int GetPickupCount()
    {
        return pickupCount;
    }

    public int GetTimeSurvived()
    {
        return (int) System.Math.Truncate(timeSurvived);
    }

    
}
