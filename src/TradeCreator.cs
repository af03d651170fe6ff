/*
 * Creates trade offers for randomly picked countries, places an info icon on each one, and lets
 * one offer be selected and passed to ScoreManager for saving. CreateTrades picks distinct country
 * indices and calls MakeTrade for each of them. MakeTrade builds a Trade from the risk and demand
 * helpers and adds it to currentTrades, which SelectTrade then searches by country name. In
 * tutorial mode, fixed values replace the random ones.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class TradeCreator : MonoBehaviour {

    public static TradeCreator instance;

    /// <summary>
    /// Offers made so far, keyed in effect by tradeId, which is the country name.
    /// </summary>
    List<Trade> currentTrades = new List<Trade>();

    public Trade selectedTrade;

    public Sprite[] TradePictures;

    GameObject tradeIcon;

    void Awake () {
        Debug.Log(ScoreManager.hqLevel);

        instance = this;

        // Prefab that MakeTrade clones once per offer.
        tradeIcon = Resources.Load("Prefabs/TradeInfoObject") as GameObject;
    }

    public void CreateTrades(GameObject[] countries) {

        if(currentTrades.Count < 1) {
            currentTrades.Clear();
        }
        if (ScoreManager.instance.tradeTutorial) {
            // The tutorial always asks for two distinct countries.
            int tradesToSpawn = 2;
            List<int> countriesInt = new List<int>();
            countriesInt.Clear();
            {
                int countryID;
                for (int a = 0; a < tradesToSpawn; a++) {
                    countryID = UnityEngine.Random.Range(0, countries.Length);

                    if (!countriesInt.Contains(countryID)) {
                        countriesInt.Add(countryID);
                    } else {
                        // A repeated index raises the bound, so drawing continues until the target
                        // number of distinct indices exists.
                        tradesToSpawn++;
                    }


                }
            }

            for (int b = 0; b < countriesInt.Count; b++) {
                MakeTrade(countries[countriesInt[b]]);
            }
            
        }else {

            // Integer Range excludes its upper bound, so five countries yield 1 to 4 offers.
            int howMany = UnityEngine.Random.Range(1, countries.Length);

            List<int> countriesInt = new List<int>();
            countriesInt.Clear();
            {
                int countryID;
                for (int a = 0; a < howMany; a++) {
                    countryID = UnityEngine.Random.Range(0, countries.Length);
                    if (!countriesInt.Contains(countryID)) {
                        countriesInt.Add(countryID);
                    } else {
                        howMany++;
                    }


                }
            }
            for (int b = 0; b < countriesInt.Count; b++) {
                MakeTrade(countries[countriesInt[b]]);
            }
        }
        
    }

    void MakeTrade(GameObject country) {
        Trade newTrade = new Trade();
        newTrade.tradeId = country.name;
        newTrade.variableRisk = RandomVariableRisk();
        // The tutorial fixes country risk at 5.
        newTrade.countryRisk = (ScoreManager.instance.tradeTutorial) ? 5 : country.GetComponent<Country>().countryRisk;
        newTrade.productAmount = RandomDemand(newTrade, country);
        // For example, the tutorial demand of 50 gives an estimated profit of 500.
        newTrade.estimatedProfit = newTrade.productAmount * 10;
        GameObject icon = Instantiate(tradeIcon, country.transform.position, Quaternion.identity);
        newTrade.week = ScoreManager.week;
        // The index is 0 to 2, so TradePictures needs at least three sprites.
        icon.transform.Find("TradeSprite").GetComponent<SpriteRenderer>().sprite = TradePictures[UnityEngine.Random.Range(0,3)];
        icon.GetComponent<SpriteRenderer>().enabled = false;


        // Child texts are matched by object name to show the country and the product amount.
        Text[] texts = icon.GetComponentsInChildren<Text>();
        for (int a = 0; a < texts.Length; a++) {            
            if (texts[a].name == "name") {
                texts[a].text = country.name;
            }
            if (texts[a].name == "products") {
                texts[a].text = newTrade.productAmount.ToString();
            }
        }

        icon.transform.parent = country.transform;

        currentTrades.Add(newTrade);
    }

    float RandomVariableRisk() {
        if (ScoreManager.instance.tradeTutorial) {
            return 25f;
        }

        // The integer overload gives 10 to 39.
        return Mathf.Round(UnityEngine.Random.Range(10, 40));
    }

    int RandomDemand(Trade trade, GameObject country) {
        if (ScoreManager.instance.tradeTutorial) {
            return 50;
        }

        int levelMod = ScoreManager.hqLevel;
        // The continent range is narrowed by country risk at both ends: a minimum of 20, a maximum
        // of 100 and a risk of 5 give 25 to 95, truncated to int.
        float minDemand = country.transform.parent.GetComponentInParent<ContinentScript>().minMaxDemand.x + trade.countryRisk;
        float maxDemand = country.transform.parent.GetComponentInParent<ContinentScript>().minMaxDemand.y - trade.countryRisk;
        int demand = (int)UnityEngine.Random.Range(minDemand, maxDemand );        
        return demand;
    }

    public void SelectTrade(GameObject country) {
        // If several trades match, the last one wins.
        foreach(Trade tradeItem in currentTrades) {
            if(tradeItem.tradeId == country.name) {
                selectedTrade = tradeItem;
            }
        }
        
        // With no match, selectedTrade keeps its previous value.
        if(selectedTrade.tradeId != country.name) Debug.LogError("Hey can't find that trade!");
    }

    public void SaveTrade() {
        ScoreManager.instance.SaveTrade(selectedTrade);
    }
}
