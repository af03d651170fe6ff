/*
 * Serializable so that arrays of these lines can be filled in the Inspector. Each entry is one
 * line of character dialogue.
 */
using UnityEngine;

[System.Serializable]
public class CharacterTexts
{
    public string Text;
    public bool excited;
    public bool shocked;
    public bool crying;
    public bool showImmediately;
    public bool rightPos;
    public bool leftPos;

    [Header("30 = small, 45 = medium, 60 = big, cntred & bold")]
    public int fontSize = 49;
}
