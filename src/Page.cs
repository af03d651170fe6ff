/*
 * Serializable page state recording whether, and which, trade term was chosen.
 */
using UnityEngine;

[System.Serializable]
public class Page {

    public bool isTermChosen = false;

    public TradeTerms selectedTerm;

    public int toggle = -1;
}
