/*
 * Turns a held press into a jump whose height depends on how long the press lasts. OnPointerDown
 * starts the jump with low gravity. While the press is held, FixedUpdate keeps pushing upward, and
 * after 0.3 seconds it damps the climb once and raises gravity toward 3. OnPointerUp sets gravity
 * to 3 at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class Jump : MonoBehaviour
{
    private float jumpForce = 5;
    private float gravityLerpSpeed = 0.05f;
    public Rigidbody2D player;
    private bool buttonDown;
    private float timestamp;
    float gravity = 1;
    bool justOnce = false;
    public bool isTutorial = false;

    bool pressingJump = false;

    void FixedUpdate()
    {

        if (buttonDown && pressingJump){
            player.AddForce(Vector2.up * jumpForce, ForceMode2D.Force);
            
            if(Time.time > timestamp)
            {
                if (justOnce)
                {
                    // The x velocity is zeroed and the climb is cut once, for example from 6 to 4.
                    player.velocity = new Vector2(0, player.velocity.y / 1.5f);
                    justOnce = false;
                }
                // Eases toward 3 by 5 percent of the gap each physics step. From 0.4, the first
                // step gives 0.53.
                gravity = Mathf.Lerp(gravity, 3f, gravityLerpSpeed);
            }
        }

        // Applied on every physics step, so the last gravity value stays in place between jumps.
        player.gravityScale = gravity;
    }

    public void OnPointerDown()
    {
        if (Player.instance.grounded)
        {
            // With isTutorial set, a press does nothing at all.
            if (!isTutorial)
            {
                Player.instance.myAnim.SetBool("Jumping", true);
                pressingJump = true;

                Player.instance.grounded = false;
                justOnce = true;
                timestamp = Time.time + 0.3f;
                player.velocity = new Vector2(0, 9);
                gravity = 0.4f;
                buttonDown = true;

                // A press during slowed tutorial time restores normal speed, restores the physics
                // step from MinigameTutorialManager.initialDelta, and hides the tutorial hand.
                if (Time.timeScale != 1f)
                {
                    Time.timeScale = 1f;
                    Time.fixedDeltaTime = FindObjectOfType<MinigameTutorialManager>().initialDelta;
                    GameObject.Find("TutorialHand").SetActive(false);
                }
            }
        }       
    }
    public void OnPointerUp()
    {
        buttonDown = false;
        gravity = 3f;
        pressingJump = false;
    }
}
