using System;
using UnityEngine;

/// <summary>
/// Data of a single trade offered to the player
/// </summary> 



[Serializable]
public class Trade
{
    public string tradeId;
    //Variables that describe the actual transaction
    public int productAmount;
    public float variableRisk;
    public float countryRisk;
    public float estimatedProfit;
    public bool tradeAccepted;
    /// <summary>
    /// Compared with ScoreManager.week to select the trades shown in that week's summary.
    /// </summary>
    public int week;
    public Vector2 countryPos;
    public bool hasBuyerConditions;
    public TradeTerms buyerCondition;
    /// <summary>
    /// Element 0 must be the transport mode, since the vehicle icon is chosen by its name.
    /// </summary>
    public TradeTerms[] chosenTradeTerms;
    public float finalRisk;
    public float finalProfit;
    public string flavourText;
    public bool didFail;
    public bool mediumFail;
}
