/*
 * Holds inspector-edited lists of trade options, each with a name and risk and profit percentages,
 * exposed through a static instance set in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TradeTerms 
{
	public string name;
	[Header("Insert as a whole number that represents % of influence")]
	[Range(0,40)]
	public float effectOnRisk;
	[Range(0,100)]
	public float effectOnProfit;
}

public class TradeTermCreator : MonoBehaviour {
	public static TradeTermCreator instance;
	
	public List<TradeTerms> modesOfTransport;
	public List<TradeTerms> Incoterms;
	public List<TradeTerms> paymentMethods;

	void Awake ()
	{
		// Other scripts reading instance before this Awake runs get null; a second copy replaces
		// the first.
		instance = this;
	}
}
