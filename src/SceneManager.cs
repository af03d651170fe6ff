using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using MovementEffects;

/// <summary>
/// The class name hides UnityEngine.SceneManagement.SceneManager, so engine scene calls here are
/// written fully qualified.
/// </summary>
public class SceneManager : MonoBehaviour {

    public static SceneManager instance;
    private Fade fadescript;

    void Awake()
    {
        // Only needed for script call scene loading
        fadescript = FindObjectOfType<Fade>();
        MakeSingleton();
    }

    void Start()
    {
        CheckIfSplashScreen();
    }

    /// <summary>
    /// Refreshes the Fade reference after every load, because this manager outlives the scene it
    /// first found Fade in.
    /// </summary>
    void OnLevelWasLoaded()
    {
        // For fading purposes
        fadescript = FindObjectOfType<Fade>();
        CheckIfSplashScreen();
    }

    void CheckIfSplashScreen()
    {
        // Waits 2.5 seconds on splash screen before going to the worldmap
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Splash")
        {
            Timing.RunCoroutine(LevelLoad("_worldmap", 2.5f));
        }
    }

    // option to load a scene directly from an animator event
    public void LoadLevel(string sceneToLoad)
    {
        Timing.RunCoroutine(LevelLoad(sceneToLoad, 0f));
    }

    // or with a delay as parameter
    public void LoadLevel(string sceneToLoad, float delay)
    {
        Timing.RunCoroutine(LevelLoad(sceneToLoad, delay));
    }

    // A Coroutine which waits a certain time and wait for the fade delay before going to its destination
    // The reason why I use MEC compared to ienumerators is to be able to call this one independently

    IEnumerator<float> LevelLoad(string sceneToLoad, float delay)
    {
        yield return Timing.WaitForSeconds(delay);

        if (fadescript != null)
            fadescript.FadeOut();
        // The half second is waited even without a Fade, so a load always lands delay plus 0.5 s
        // after the call.
        yield return Timing.WaitForSeconds(0.5f);

        Debug.Log("Loading " + sceneToLoad);
        UnityEngine.SceneManagement.SceneManager.LoadScene(sceneToLoad);
        // Stops every running MEC coroutine, not only this one, before the new scene takes over.
        Timing.KillCoroutines();
    }

    void MakeSingleton()
    {
        if (instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }
}
