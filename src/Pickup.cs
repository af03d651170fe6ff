/*
 * Removes a pickup once it enters a trigger tagged PickupDestroyer.
 */
using UnityEngine;

public class Pickup : MonoBehaviour 
{	
	private Rigidbody2D pickupRigidbody;

	void Start () 
	{
		pickupRigidbody = GetComponent<Rigidbody2D>();		
	}

    void OnTriggerEnter2D(Collider2D otherCollider)
    {
        if (otherCollider.gameObject.tag == "PickupDestroyer")
        {
            Destroy(this.gameObject);
        }
    }
}
