/*
 * Drives the speech-bubble tutorial on HQ level 0. ShowInfo loads an array of texts, and TypeInfo
 * sets the character's animation and types each text one character at a time. Each click on the
 * close button does one of three things: it finishes the current text, moves to the next one, or,
 * after the last text, hides the character. Hiding starts the game, and 0.45 seconds later it
 * slows time to a tenth and shows the hand prompt. infoTextNum and currentInfo together decide
 * when the sequence is over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using MovementEffects;

public class MinigameTutorialManager : MonoBehaviour
{
    public GameObject tutorialCharacter;
    public GameObject tutorialHand;
    public GameObject darkbg;
    public GameObject timerbg;

    private Animator characterAnim;
    private Text InfoPanelText;
    [HideInInspector]
    public float initialDelta;
    public CharacterTexts[] chosenTexts;
    public CharacterTexts[] mgTutorial;
    private string chosenCharacterTextName;
    private int currentInfo;
    private float typeTextPause = 0.017f;
    private bool isTyping = false;
    private int infoTextNum = 0;

    private void Start()
    {
        if (tutorialCharacter == null) tutorialCharacter = GameObject.Find("TutorialCharacter");
        if (tutorialHand == null) tutorialHand = GameObject.Find("TutorialHand");

        characterAnim = tutorialCharacter.GetComponent<Animator>();
        InfoPanelText = tutorialCharacter.GetComponentInChildren<Text>();

        Button closeInfoButton = tutorialCharacter.transform.Find("Button").GetComponent<Button>();
        closeInfoButton.onClick.AddListener(() => CloseInfo());

        tutorialHand.SetActive(false);
        // Only HQ level 0 runs the tutorial. It replaces the start screen and puts Jump in
        // tutorial mode until PauseGame clears that flag.
        if (ScoreManager.hqLevel == 0)
        {
            GameObject.Find("StartScreen").gameObject.SetActive(false);
            FindObjectOfType<Jump>().isTutorial = true;
            ShowInfo(mgTutorial);
        }
        else
        {
            tutorialCharacter.SetActive(false);
        }
    }

    public void ShowInfo(CharacterTexts[] info)
    {
        Timing.KillCoroutines();
        chosenTexts = info;
        chosenCharacterTextName = info.ToString();
        tutorialCharacter.SetActive(true);
        // Starts at twice the entry count and drops by one per entry, either when typing finishes
        // or when a click skips it. Because of this, the end check in CloseInfo matches only after
        // the last entry is fully shown.
        infoTextNum = info.Length * 2;
        currentInfo = 0;

        TypeInfo(info[currentInfo]);
    }

    public void TypeInfo(CharacterTexts info)
    {
        Timing.KillCoroutines();
        isTyping = true;
        InfoPanelText.text = "";
        InfoPanelText.fontSize = info.fontSize;
        if (info.fontSize < 10) info.fontSize = 49;
        InfoPanelText.alignment = TextAnchor.UpperCenter;
        InfoPanelText.fontStyle = FontStyle.Bold;

        if (info.shocked)
        {
            characterAnim.SetTrigger("Shocked");
        }

        if (info.excited)
        {
            characterAnim.SetBool("Excited", true);
            characterAnim.SetBool("Cry", false);
        }
        else
        {
            characterAnim.SetBool("Excited", false);
        }

        // Crying is applied after excited, so an entry with both flags ends with Cry true and
        // Excited false.
        if (info.crying)
        {
            characterAnim.SetBool("Cry", true);
            characterAnim.SetBool("Excited", false);
        }
        else
        {
            characterAnim.SetBool("Cry", false);
        }

        Timing.RunCoroutine(TypeText(info.Text));
    }

    IEnumerator<float> TypeText(string text)
    {
        char[] textALL = text.ToCharArray();

        foreach (char l in textALL)
        {
            // A slash stands for a line break. At 0.017 seconds per character, a 60-character text
            // takes about one second.
            if (l == '/')
            {
                InfoPanelText.text += "\n";
            }

            else
            {
                InfoPanelText.text += l;
            }

            yield return Timing.WaitForSeconds(typeTextPause);
        }

        infoTextNum--;
        isTyping = false;
    }

    private void ShowAllText(CharacterTexts info)
    {
        Timing.KillCoroutines();

        isTyping = false;

        InfoPanelText.fontSize = info.fontSize;
        InfoPanelText.text = "";
        if (info.fontSize < 10) info.fontSize = 49;
        InfoPanelText.alignment = TextAnchor.UpperCenter;
        InfoPanelText.fontStyle = FontStyle.Bold;
        char[] textALL = info.Text.ToCharArray();

        foreach (char l in textALL)
        {
            if (l == '/')
            {
                InfoPanelText.text += "\n"; 
            }

            else
            {
                InfoPanelText.text += l;
            }
        }
    }

    public void CloseInfo()
    {
        // These values occur at fixed points in the sequence. With a four-entry array, 7 is the
        // click after the first entry and 6 is the click after the second.
        if (infoTextNum == 7)
        {
            darkbg.SetActive(false);
            timerbg.SetActive(true);
        }

        if (infoTextNum == 6)
        {
            darkbg.SetActive(true);
            timerbg.SetActive(false);
        }

        // Trace with four entries: infoTextNum starts at 8, and after entry k is shown it is 7 -
        // k. So currentInfo equals infoTextNum - 1 only when k is 3, the last entry.
        if (currentInfo == infoTextNum - 1)
        {
            currentInfo = 0;
            Timing.KillCoroutines();
            characterAnim.SetBool("Hide", true);
            Invoke("InfoHide", 0.5f);
        }
        else
        {
            if (isTyping)
            {
                // Killing the typing stops it before its own decrement, so this decrement takes
                // its place and each entry still counts exactly once.
                Timing.KillCoroutines();
                infoTextNum--;
                ShowAllText(chosenTexts[currentInfo]);
            }
            else
            {
                characterAnim.SetTrigger("Clicked");
                currentInfo++;
                TypeInfo(chosenTexts[currentInfo]);
            }
        }

        if (currentInfo < 0) currentInfo = 0;
    }

    private void InfoHide()
    {
        characterAnim.SetBool("Hide", false);
        tutorialCharacter.SetActive(false);

        FindObjectOfType<MinigameMaster>().StartGame();

        // Invoke runs on scaled time, so the slow-down starts 0.45 seconds of game time after the
        // round begins.
        Invoke("PauseGame", 0.45f);
    }

    private void PauseGame()
    {
        FindObjectOfType<Jump>().isTutorial = false;
        initialDelta = Time.fixedDeltaTime;
        // This is computed before timeScale changes. At a time scale of 1, the physics step
        // becomes 0.001 seconds while the game runs at a tenth of normal speed.
        Time.fixedDeltaTime = Time.timeScale * 0.001f;
        Time.timeScale = 0.1f;
        tutorialHand.SetActive(true);
    }

    public void HideTutorialHand()
    {
        tutorialHand.SetActive(false);
    }
}
