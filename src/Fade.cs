/*
 * Starts a fade by setting the FadeOut trigger on this object's Animator.
 */
using UnityEngine;

public class Fade : MonoBehaviour
{
    public void FadeOut()
    {
        GetComponent<Animator>().SetTrigger("FadeOut");
    }
}
