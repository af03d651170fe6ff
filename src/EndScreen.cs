/*
 * Fills the summary texts from MinigameMaster and the weekly production, then activates its own
 * object. Show sets the texts before it activates the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndScreen : MonoBehaviour
{
    public Text timeScore, weeklyProduction, productsCollected, totalEarned;
    public MinigameMaster master;

    public void Show() {
        InitTexts();
        gameObject.SetActive(true);
    }
    public void Hide() {
        gameObject.SetActive(false);
    }

    void InitTexts() {
        timeScore.text = master.GetTimeSurvived() + " seconds";
        productsCollected.text = "" + (master.productPickupMultiplier * master.GetPickupCount());
        weeklyProduction.text = "" + ScoreManager.production;
        // For example, production 20, a multiplier of 5 and 3 pickups show 15 collected and 35 in
        // total.
        totalEarned.text = "" + (ScoreManager.production + master.productPickupMultiplier * master.GetPickupCount());
    }
}
