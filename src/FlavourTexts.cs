/*
 * Holds the game's flavour and dialogue text, all filled in the Inspector. Awake publishes it as a
 * static instance, and other scripts read its fields directly. Risk texts are plain string arrays:
 * a success, fail and evade set for each country or city, plus one generic success set. Dialogue
 * is stored as CharacterTexts arrays, and ContinentScript and MapManager pass whole arrays to
 * UIManager.ShowInfo. Reading instance from another script's Start is fine, but reading it from
 * another Awake depends on script execution order.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlavourTexts : MonoBehaviour
{
    public static FlavourTexts instance;

    private void Awake()
    {
        // If the scene holds more than one FlavourTexts, the last one to run Awake becomes the
        // instance.
        instance = this;
    }

    [Header("Generic and country-specific risk flavour texts")]
    public string[] success;

    /// <summary>
    /// Each place gets three arrays with the same prefix: _success, _fail and _evade. Any code that
    /// builds or looks up these fields by name must follow that pattern.
    /// </summary>
    public string[] sweden_success;
    public string[] sweden_fail;
    public string[] sweden_evade;

    public string[] germany_success;
    public string[] germany_fail;
    public string[] germany_evade;

    public string[] uk_success;
    public string[] uk_fail;
    public string[] uk_evade;

    public string[] spain_success;
    public string[] spain_fail;
    public string[] spain_evade;

    public string[] ukraine_success;
    public string[] ukraine_fail;
    public string[] ukraine_evade;

    public string[] moscow_success;
    public string[] moscow_fail;
    public string[] moscow_evade;

    public string[] petersburg_success;
    public string[] petersburg_fail;
    public string[] petersburg_evade;

    public string[] novosibirsk_success;
    public string[] novosibirsk_fail;
    public string[] novosibirsk_evade;

    public string[] yekaterinburg_success;
    public string[] yekaterinburg_fail;
    public string[] yekaterinburg_evade;

    public string[] canada_success;
    public string[] canada_fail;
    public string[] canada_evade;

    public string[] losangeles_success;
    public string[] losangeles_fail;
    public string[] losangeles_evade;

    public string[] newyork_success;
    public string[] newyork_fail;
    public string[] newyork_evade;

    public string[] mexico_success;
    public string[] mexico_fail;
    public string[] mexico_evade;

    public string[] brazil_success;
    public string[] brazil_fail;
    public string[] brazil_evade;

    public string[] argentina_success;
    public string[] argentina_fail;
    public string[] argentina_evade;

    public string[] chile_success;
    public string[] chile_fail;
    public string[] chile_evade;

    public string[] colombia_success;
    public string[] colombia_fail;
    public string[] colombia_evade;

    public string[] japan_success;
    public string[] japan_fail;
    public string[] japan_evade;

    public string[] india_success;
    public string[] india_fail;
    public string[] india_evade;

    public string[] china_success;
    public string[] china_fail;
    public string[] china_evade;

    public string[] southkorea_success;
    public string[] southkorea_fail;
    public string[] southkorea_evade;

    public string[] algeria_success;
    public string[] algeria_fail;
    public string[] algeria_evade;

    public string[] egypt_success;
    public string[] egypt_fail;
    public string[] egypt_evade;

    public string[] kenya_success;
    public string[] kenya_fail;
    public string[] kenya_evade;

    public string[] ghana_success;
    public string[] ghana_fail;
    public string[] ghana_evade;

    public string[] safrica_success;
    public string[] safrica_fail;
    public string[] safrica_evade;


    /// <summary>
    /// Each array is one dialogue sequence and is shown as a whole.
    /// </summary>
    [Header("Tutorial character dialogue")]
    public CharacterTexts[] gameStart;
    public CharacterTexts[] tutorialAfterFirstWeek;
    public CharacterTexts[] tutorialPressNextWeek;
    public CharacterTexts[] tutorialTransferProducts;
    public CharacterTexts[] tutorialAcceptTrade;
    public CharacterTexts[] tutorialPaymentMethod;
    public CharacterTexts[] tutorialIncoterm;
    public CharacterTexts[] tutorialForwarder;
    public CharacterTexts[] tutorialTrade;
    /// <summary>
    /// ContinentScript.TradeTutorial shows this sequence 0.3 seconds after the trade tutorial's
    /// first trade view.
    /// </summary>
    public CharacterTexts[] tutorial0;
    public CharacterTexts[] tutorial1;
    public CharacterTexts[] tutorial2;
    public CharacterTexts[] upgradeHQ;
    public CharacterTexts[] noTrades;
    /// <summary>
    /// MapManager shows this when a tapped trade asks for more products than ScoreManager.products
    /// and the trade is not yet accepted.
    /// </summary>
    public CharacterTexts[] notEnoughProducts;
    public CharacterTexts[] gameOver;
    public CharacterTexts[] gameWon;

    [Header("Tutorial Character contract condition and continent unlock dialogue")]
    public CharacterTexts[] cantAffordHQ;
    public CharacterTexts[] truck;
    public CharacterTexts[] ship;
    public CharacterTexts[] plane;
    public CharacterTexts[] FOB;
    public CharacterTexts[] FAS;
    public CharacterTexts[] EXW;
    public CharacterTexts[] FCA;
    public CharacterTexts[] DAP;
    public CharacterTexts[] DAT;
    public CharacterTexts[] CFR;
    public CharacterTexts[] CIP;
    public CharacterTexts[] CIF;
    public CharacterTexts[] DDP;
    public CharacterTexts[] CPT;
    public CharacterTexts[] paymentOrder;
    public CharacterTexts[] collection;
    public CharacterTexts[] documentaryCredit;
    public CharacterTexts[] confirmedDocumentaryCredit;
    /// <summary>
    /// ContinentScript.GetContinentInfo picks these arrays by GameObject name: "N-America",
    /// "S-America", "Africa", "Asia" and "Russia".
    /// </summary>
    public CharacterTexts[] NorthAmerica;
    public CharacterTexts[] SouthAmerica;
    public CharacterTexts[] Africa;
    public CharacterTexts[] Asia;
    public CharacterTexts[] Russia;
}
