/*
 * Handles the runner's contacts. Landing on obstacles or the belt marks it grounded, spike
 * obstacles and obstacle triggers kill it, and pickup triggers start short animations that credit
 * MinigameMaster. Death runs as a coroutine: it frees the body and disables its colliders, then
 * launches it up with spin. After deathDelay it destroys the player and asks MinigameMaster to end
 * the game. isAlive is cleared at the start of death, so later obstacle and spike contacts are
 * ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it refers to the most recently awoken Player.
    /// </summary>
    public static Player instance;

    [Header("Player Settings")]
    public float deathDelay = 2.5f;
    public bool isAlive = true;

    [Header("GameObject references")]
    public GameObject ExtraTimeAnimatedText;
    public GameObject PickupAnimatedText;
    public MinigameMaster master;


    public bool grounded;
    private Rigidbody2D playerRigidbody;
    public Animator myAnim;

    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        myAnim = GetComponent<Animator>();
        playerRigidbody = GetComponent<Rigidbody2D>();
    }

    IEnumerator KillPlayer(float seconds)
    {
        this.playerRigidbody.constraints = RigidbodyConstraints2D.None;
        // prevent further jumps
        isAlive = false;
        grounded = false;

        // Restores normal speed in case the tutorial's slow-down is still active, so the death
        // animation and delay run at full speed.
        if(Time.timeScale != 1f)
        {
            Time.timeScale = 1f;
        }

        myAnim.SetTrigger("Die");

        // Disable colliders
        Collider2D[] disableColliders = GetComponents<Collider2D>();

        foreach(Collider2D coll in disableColliders)
        {
            coll.enabled = false;
        }

        // With its colliders off, the body falls through everything. It is thrown up at 7 units
        // per second, spun at 200 degrees per second and pulled down at three times gravity.
        this.playerRigidbody.velocity = new Vector2(0, 7);
        this.playerRigidbody.angularVelocity = 200;
        this.playerRigidbody.gravityScale = 3;
        this.playerRigidbody.transform.localScale = this.playerRigidbody.transform.localScale * 1.1f;

        // WaitForSeconds uses scaled time, which was reset to 1 above, so the wait lasts
        // deathDelay seconds.
        yield return new WaitForSeconds(seconds);
        Destroy(this.gameObject);
        this.master.EndGame();
    }

    void OnCollisionEnter2D(Collision2D otherCollider)
    {
        if (otherCollider.gameObject.tag == "Obstacle" && isAlive)
        {
            // Touching an obstacle's collider stops the player and lets it jump again as if it
            // were on the ground.
            playerRigidbody.velocity = Vector2.zero;
            myAnim.SetBool("Jumping", false);
            grounded = true;
        }

        if (otherCollider.gameObject.tag == "ConveyorBelt")
        {
            myAnim.SetBool("Jumping", false);
            grounded = true;
        }

        if (otherCollider.gameObject.tag == "SpikeObstacle" && isAlive)
        {
            KillPlayer();
        }
    }

    void OnCollisionExit2D(Collision2D otherCollider)
    {
        if (otherCollider.gameObject.tag == "Obstacle" && isAlive)
        {
            myAnim.SetBool("Jumping", true);
            grounded = false;
        }
    }

    public void KillPlayer()
    {

        // Each call starts a separate death coroutine. isAlive is cleared before the coroutine's
        // first yield, so the isAlive checks on contacts stop a collision from starting a second
        // one.
        StartCoroutine(KillPlayer(deathDelay));
    }

    void OnTriggerEnter2D(Collider2D otherCollider)
    {
        if (otherCollider.gameObject.tag == "Obstacle" && isAlive)
        {
            KillPlayer();
        }

        if(otherCollider.gameObject.tag == "ProductPickup")
        {
            StartCoroutine(productFly(otherCollider.gameObject));
        }

        if(otherCollider.gameObject.tag == "TimePickup")
        {
            StartCoroutine(timeFly(otherCollider.gameObject));
        }
    }

    IEnumerator productFly(GameObject product)
    {
        // Disable Pickup Collider and movement
        product.GetComponent<Collider2D>().enabled = false;
        product.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;


        // Show Pickup particle system
        product.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.7f);
        product.GetComponent<ParticleSystem>().Play();

        // Setup lerp
        Vector2 productPos = product.transform.position;
        Vector2 flyTowards = GameObject.Find("Product").transform.position;

        // Each axis moves toward the target at 5 units per second. The loop runs only while the
        // pickup is both below and to the right of the target, and it stops as soon as either axis
        // reaches it. Only after that is the product credited.
        while (productPos.y < flyTowards.y && productPos.x > flyTowards.x)
        {
            productPos.x = Mathf.MoveTowards(productPos.x, flyTowards.x, 5f * Time.deltaTime);
            productPos.y = Mathf.MoveTowards(productPos.y, flyTowards.y, 5f * Time.deltaTime);

            product.transform.position = productPos;

            yield return new WaitForEndOfFrame();
        }

        Destroy(product);
        master.AddProduct();
    }

    IEnumerator timeFly(GameObject timePickup)
    {
        // Time is credited at once; the rest of this coroutine only animates the pickup.
        master.AddTime();
        timePickup.GetComponent<Collider2D>().enabled = false;
        timePickup.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
        timePickup.GetComponent<ParticleSystem>().Play();

        float time = 0;
        SpriteRenderer pickupRenderer = timePickup.GetComponent<SpriteRenderer>();
        Color origColor = pickupRenderer.color;
        Color targetColor = new Color(1f, 1f, 1f, 0.1f);
        
        Vector3 origScale = timePickup.transform.localScale;
        Vector3 targetScale = new Vector3(0.6f, 0.6f, 0.2f);

        Vector3 origPosition = timePickup.transform.localPosition;
        Vector3 targetPosition = new Vector3(origPosition.x, origPosition.y + 2, origPosition.z);

        // Over about one second of scaled time, the pickup shrinks toward 0.6 scale, rises 2 units
        // and fades to alpha 0.1, and then it is destroyed.
        while (time <= 1.0f)
        {
            timePickup.transform.localScale = Vector3.Lerp(origScale, targetScale, time);
            timePickup.transform.position = Vector3.Lerp(origPosition, targetPosition, time);
            pickupRenderer.color = Color.Lerp(origColor, targetColor, time);
            time += Time.deltaTime;

            yield return null;
        }

        Destroy(timePickup);
    }
}
