/*
 * Controls one continent on the world map: its lock, demand and star icons, its glow and level
 * label, and the country objects that carry its trades. CheckDemandAndLocks compares
 * ScoreManager.hqLevel with unlockLevel to decide which icons show. The first time the continent
 * is unlockable or in demand, it asks TradeCreator to create trades for Countries. A tap goes
 * through IsContinentUnlocked, which either zooms in and shows the trades or shakes the lock. When
 * the HQ level has reached unlockLevel, it also starts UnlockContinent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ContinentScript : MonoBehaviour
{
    /// <summary>
    /// A value of 0 marks a continent that is open from the start (see the last branch of
    /// CheckDemandAndLocks).
    /// </summary>
    public int unlockLevel;
    public bool isUnlocked = false;

    [Range (1, 5)]
    public int starLevel = 0;
    public bool hasDemand;
    /// <summary>
    /// Makes sure CreateTrades runs at most once for this continent.
    /// </summary>
    bool hasCreatedTrades = false;
    public GameObject lockIcon;
    public GameObject demandIcon;
    public GameObject glow;
    public GameObject[] Countries;
    GameObject levelText;

    public GameObject[] stars;
    public GameObject starsHolder;

    public Vector2 minMaxDemand;

    /// <summary>
    /// Starts true, so the trade tutorial can only be armed by the Europe branch in
    /// CheckDemandAndLocks.
    /// </summary>
    bool ToldYouAboutTrades = true;

    void Start()
    {
        // The label is the first Text found on this object or its children. Start must set it
        // before CheckDemandAndLocks, which toggles it.
        levelText = GetComponentInChildren<Text>().gameObject;
        levelText.GetComponent<Text>().text = "HQ level " + unlockLevel.ToString();

        CheckDemandAndLocks();
        HideTrades();
        CheckStars();
    }

    void HideStars()
    {
        starsHolder.SetActive(false);
    }

    void ShowStars()
    {
        starsHolder.SetActive(true);
    }

    void CheckStars()
    {
        foreach (GameObject go in stars)
        {
            go.SetActive(false);
        }

        // With starLevel 3, stars[0] to stars[2] are shown. The stars array needs at least
        // starLevel entries.
        for (int i = 0; i < starLevel; i++)
        {
            stars[i].SetActive(true);
        }
    }


    //Every time a trade vanishes or appears, go through all continents and check stuff
    public void CheckDemandAndLocks()
    {
        if (gameObject.name == "Europe")
        {
            transform.Find("HQBase").gameObject.SetActive(false);

            if (ScoreManager.instance.tradeTutorial)
                ToldYouAboutTrades = false;
        }

        // This branch covers a continent whose HQ level has been reached but which the player has
        // not tapped open yet. It shows the lock, stars and glow.
        if (ScoreManager.hqLevel >= unlockLevel && !isUnlocked && ScoreManager.hqLevel > 0 && unlockLevel > 0)
        {
            demandIcon.SetActive(false);
            lockIcon.SetActive(true);
            ShowStars();
            glow.SetActive(true);
            levelText.SetActive(false);

            if (unlockLevel > 1)
            {
                // Cancelling first keeps repeated checks from stacking several LockShake
                // schedules.
                CancelInvoke();
                InvokeRepeating("LockShake", 1f, 1f);
            }

            if (!hasCreatedTrades)
            {
                TradeCreator.instance.CreateTrades(Countries);
                hasCreatedTrades = true;
                // After the first trade creation, this early return skips the branches below for
                // this call.
                return;
            }
        }
        
        // The HQ level is still too low: show the lock and the level label, and hide demand.
        if(ScoreManager.hqLevel < unlockLevel){
            ShowStars();
            lockIcon.SetActive(true);
            levelText.SetActive(true);
            glow.SetActive(false);
            
            demandIcon.SetActive(false);
        }
        else if(hasDemand && isUnlocked){
            ShowStars();
            levelText.SetActive(false);
            lockIcon.SetActive(false);
            CancelInvoke();
            demandIcon.SetActive(true);
            
            if(!hasCreatedTrades)
            {
                glow.SetActive(true);
                TradeCreator.instance.CreateTrades(Countries);
                hasCreatedTrades = true;
            }
        }
        else if(unlockLevel == 0)
        {
            ShowStars();
            levelText.SetActive(false);
            demandIcon.SetActive(true);
            lockIcon.SetActive(false);
            CancelInvoke();
            isUnlocked = true;
            hasDemand = true;
        }
    }

    public void ShowDemand()
    {
        if (hasDemand && isUnlocked)
        {
            demandIcon.SetActive(true);
        }
    }

    public IEnumerator UnlockContinent()
    {
        CancelInvoke();
        glow.SetActive(false);
        levelText.SetActive(false);
        lockIcon.GetComponent<Animator>().SetTrigger("shake");
        lockIcon.GetComponent<Animator>().SetBool("locked", false);

        // These flags are set before the first yield, so they already hold when
        // IsContinentUnlocked's StartCoroutine call returns.
        isUnlocked = true;
        hasDemand = true;

        CameraManager.instance.ShakeCamera();
        // The one-second wait lets the lock animation and the camera shake play before the stars
        // hide and the dialogue opens.
        yield return new WaitForSeconds(1f);
        HideStars();
        ShowContinentInfo(this.gameObject.name);
    }

    void ShowContinentInfo(string continent)
    {
        UIManager.instance.ShowInfo(GetContinentInfo(continent));
    }

    /// <summary>
    /// Looks up the dialogue by the GameObject's name. Any other name, including "Europe", returns
    /// null, and that null is passed to ShowInfo as it is.
    /// </summary>
    CharacterTexts[] GetContinentInfo(string continentName)
    {
        if (continentName == "N-America")
        {
            return FlavourTexts.instance.NorthAmerica;
        }
        else if (continentName == "S-America")
        {
            return FlavourTexts.instance.SouthAmerica;
        }
        else if (continentName == "Africa")
        {
            return FlavourTexts.instance.Africa;
        }
        else if (continentName == "Asia")
        {
            return FlavourTexts.instance.Asia;
        }
        else if (continentName == "Russia")
        {
            return FlavourTexts.instance.Russia;
        }
        else
            
        return null;
    }

    void LockShake()
    {
        lockIcon.GetComponent<Animator>().SetTrigger("shake");
    }

    public void IsContinentUnlocked()
    {
        // Zooming uses the flag as it stood when the tap arrived. So the tap that unlocks only
        // shakes the lock, and a later tap zooms in.
        if (isUnlocked)
        {
            CameraManager.instance.zoomOnContinent(this.gameObject);

            ShowTrades();
            HideIcons();
            glow.SetActive(false);
            HideStars();
            // When the map is already in Continent state, this call does nothing, so the two
            // methods do not recurse.
            MapManager.instance.ChangeMapState(MapManager.mapStates.Continent);
        }

        else
        {
            LockShake();
        }

        if(ScoreManager.hqLevel >= unlockLevel && !isUnlocked && ScoreManager.hqLevel > 0 && unlockLevel > 0)
        {
            StartCoroutine(UnlockContinent());
        }
    }

    public void HideIcons()
    {
        glow.SetActive(false);
        demandIcon.SetActive(false);
        HideStars();
    }

    public void ShowTrades()
    {
        for(int i = 0; i < Countries.Length; i++)
        {
            Countries[i].SetActive(true);
        }

        // Shown once. TradeTutorial sets the flag back to true.
        if (ScoreManager.instance.tradeTutorial && !ToldYouAboutTrades)
            StartCoroutine(TradeTutorial());
    }

    IEnumerator TradeTutorial()
    {
        yield return new WaitForSeconds(0.3f);
        UIManager.instance.ShowInfo(FlavourTexts.instance.tutorial0);
        ToldYouAboutTrades = true;
    }

    public void HideTrades()
    {
        for (int i = 0; i < Countries.Length; i++)
        {
            Countries[i].SetActive(false);
        }
    }
    
    /// <summary>
    /// Also hides the lock and the level label. The Continent map state calls this on every
    /// continent.
    /// </summary>
    public void HideAllIcons()
    {
        HideIcons();
        lockIcon.SetActive(false);
        levelText.SetActive(false);
    }
}
