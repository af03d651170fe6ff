/*
 * When the player hits an obstacle, the obstacle gets a leftward impulse. It is destroyed on
 * touching the obstacle destroyer, and it loses all Rigidbody2D constraints when it enters a
 * conveyor belt edge trigger.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour 
{	
	private Rigidbody2D obstacleRigidbody;

	void Start () 
	{
		obstacleRigidbody = GetComponent<Rigidbody2D>();		
	}
	
	void OnCollisionEnter2D(Collision2D otherCollider)
	{
        if (otherCollider.gameObject.tag == "Player")
        {
            obstacleRigidbody.AddForce(Vector2.left * 4f, ForceMode2D.Impulse);
        }

        if (otherCollider.gameObject.tag == "ObstacleDestroyer")
        {
            Destroy(this.gameObject);
		}
	}

	void OnTriggerEnter2D(Collider2D otherCollider)
	{
		if(otherCollider.gameObject.tag == "ConveyorBeltEdge")
		{
			RemoveRigidbodyConstraints();
		}
	}

	void RemoveRigidbodyConstraints()
	{
		obstacleRigidbody.constraints = RigidbodyConstraints2D.None;
	}
}
