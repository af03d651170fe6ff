/*
 * Shakes a transform around the local position it had when the component was enabled, for as long
 * as shakeDuration is positive. Callers start a shake by setting shakeDuration. Update counts it
 * down by frame time multiplied by decreaseFactor.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    public Transform camTransform;
    Vector3 oriPos;

    public float shakeDuration = 0f;

    public float shakeAmount = 0.7f;
    public float decreaseFactor = 1f;

    void Awake()
    {
        if (camTransform == null)
        {
            camTransform = GetComponent<Transform>();
        }
    }

    void OnEnable()
    {
        oriPos = camTransform.localPosition;
    }

    void Update()
    {
        if (shakeDuration > 0)
        {
            // The offset is random in all three axes, up to shakeAmount units from the rest
            // position.
            camTransform.localPosition = oriPos + Random.insideUnitSphere * shakeAmount;

            shakeDuration -= Time.deltaTime * decreaseFactor;
            // The shake that runs out puts the camera back at its rest position.
            if (shakeDuration <= 0)
                camTransform.localPosition = oriPos;
        }
        else
        {
            shakeDuration = 0f;
        }
    }
}
