/*
 * Moves the main camera between the whole world map and a close-up of one continent, and passes
 * shake requests to the CameraShake on the same object. Each move is a coroutine that runs for
 * five seconds and eases the orthographic size and position a little each frame. Start must run
 * before any zoom or shake call: it publishes the static instance and records the start position
 * that zooming out goes back to. Every zoom call first stops this component's running coroutines,
 * so only one move runs at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    public static CameraManager instance;

    private float camSize = 5f;
    public float camSpeed = 0.5f;
    public float zoomedCamSize = 3f;

    private CameraShake camShakeScript;

    /// <summary>
    /// Set by zoomOnContinent; while it is null, ShowWorldMap does nothing.
    /// </summary>
    private GameObject lastContinentZoomedOn;
    private Vector3 camInitPos;

    private void Start()
    {
        instance = this;
        camShakeScript = GetComponent<CameraShake>();
        camInitPos = transform.position;

        Camera.main.orthographicSize = camSize;
    }

    public void zoomOnContinent(GameObject continent)
    {
        lastContinentZoomedOn = continent;
        // The deadline is measured in game time. The coroutine stops at this deadline even if the
        // camera has not reached its target.
        float zoomTime = 5f + Time.time;

        StopAllCoroutines();
        StartCoroutine(zoomToContinent(continent.transform.position, zoomTime));
    }

    IEnumerator zoomToContinent(Vector2 continentPos, float zoomTime)
    {
        // Steps are capped at camSpeed per second. With the default 0.5, the size can move 2.5
        // units in five seconds, so going from 5 to 3 takes 4 seconds. The y position moves at up
        // to 3 units per second.
        while (Time.time < zoomTime)
        {
            float newZoom = Camera.main.orthographicSize;

            Vector3 newPos = Camera.main.transform.position;

            Camera.main.orthographicSize = Mathf.MoveTowards(newZoom, zoomedCamSize, camSpeed * Time.deltaTime);
                            
            // The z position is pinned to -10 so the camera stays in front of the 2D scene.
            Camera.main.transform.position = new Vector3(
                Mathf.MoveTowards(newPos.x, continentPos.x, camSpeed * Time.deltaTime),
                Mathf.MoveTowards(newPos.y, continentPos.y, 3f * Time.deltaTime),
                -10f);

            // One easing step per rendered frame.
            yield return new WaitForEndOfFrame();
        }
    }
    public void ShowWorldMap()
    {
        if (lastContinentZoomedOn != null)
        {
            // The continent's demand icon comes back when the view leaves that continent.
            lastContinentZoomedOn.GetComponent<ContinentScript>().ShowDemand();
            float zoomTime = 5f + Time.time;

            StopAllCoroutines();
            StartCoroutine(zoomOut(zoomTime));
        }
    }

    IEnumerator zoomOut(float zoomTime)
    {
        while (Time.time < zoomTime)
        {
            float newZoom = Camera.main.orthographicSize;

            Vector3 newPos = Camera.main.transform.position;

            // Zooms back to camSize, the size set in Start.
            Camera.main.orthographicSize = Mathf.MoveTowards(newZoom, camSize, camSpeed * Time.deltaTime);

            Camera.main.transform.position = new Vector3(
                Mathf.MoveTowards(newPos.x, camInitPos.x, 10f * Time.deltaTime),
                Mathf.MoveTowards(newPos.y, camInitPos.y, 10f * Time.deltaTime),
                -10f);

            yield return new WaitForEndOfFrame();
        }
    }

    public void ShakeCamera()
    {
        // CameraShake's Update counts this value down and jitters the camera until it reaches
        // zero.
        camShakeScript.shakeDuration = 1f;
    }
}
