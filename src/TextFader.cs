/*
 * Whenever the object is active at full alpha, fades the UI text out after fadeDelay seconds. Once
 * alpha reaches zero, it restores full alpha and deactivates the object, so the next activation
 * shows the text again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TextFader : MonoBehaviour 
{	
	public float fadeOutDuration = 0.5f;
	public float fadeDelay = 1f;

	private Text text;
	private CanvasRenderer canvasRenderer;

	void Start () 
	{
		text = GetComponent<Text>();
		canvasRenderer = GetComponent<CanvasRenderer>();
	}
	
	void Update () 
	{
		if(canvasRenderer.GetAlpha() == 0 && this.gameObject.activeSelf)
		{
			canvasRenderer.SetAlpha(1f);
			this.gameObject.SetActive(false);
		}

		if(canvasRenderer.GetAlpha() == 1 && this.gameObject.activeSelf)
		{
			StartCoroutine(FadeOutAfterSeconds(fadeDelay));
		}
	}

    IEnumerator FadeOutAfterSeconds(float seconds)
    {
    	yield return new WaitForSeconds(seconds);
    	
        // Passing false for ignoreTimeScale makes the fade follow scaled time.
        text.CrossFadeAlpha(0f, fadeOutDuration, false);
    }
}
