/*
 * Spawns product pickups and time pickups on two independent timers while the game runs. Each
 * pickup appears at this object's x, at a random height up to maxHeightFromSpawner above it.
 * Product pickups get a sprite chosen by HQ level.
 */
using UnityEngine;

public class PickupSpawner : MonoBehaviour 
{
	[Header("References")]
	public GameObject productPickup;
	public MinigameMaster master;

	[Header("Settings")]
	public float minTimeBetweenProductSpawns = 2f;
	public float maxTimeBetweenProductSpawns = 4f;
    public float minTimeBetweenTimeSpawns = 10f;
    public float maxTimeBetweenTimeSpawns = 15f;
	public float maxHeightFromSpawner = 4f;
    public GameObject timePickup = null;
    public Sprite[] pickupSprites;

	private float timeSinceLastProductSpawn;
	private float timeUntilNextProductSpawn;
    private float timeSinceLastTimeSpawn;
    private float timeUntilNextTimeSpawn;

	void Start () 
	{
		timeSinceLastProductSpawn = 0f;
        timeSinceLastTimeSpawn = 0f;
		timeUntilNextProductSpawn = minTimeBetweenProductSpawns;
        // With the defaults, the first product pickup can appear after 2 seconds and the first
        // time pickup after 10.
        timeUntilNextTimeSpawn = minTimeBetweenTimeSpawns;
    }
	
	void Update () 
	{
		timeSinceLastProductSpawn += Time.deltaTime;
        timeSinceLastTimeSpawn += Time.deltaTime;

		if(timeSinceLastProductSpawn >= timeUntilNextProductSpawn && master.GameIsRunning())
		{
			SpawnPickup();
		}

        if(timeSinceLastTimeSpawn >= timeUntilNextTimeSpawn && master.GameIsRunning())
        {
            SpawnTimePickup();
        }
    }

	void SpawnPickup()
	{
		// With the default maximum, the height is 0 to 4 units above the spawner and never below
		// it.
		float randomHeight = this.transform.position.y + Random.Range(0f, maxHeightFromSpawner);
		Vector3 pickupPosition = new Vector3(this.transform.position.x, randomHeight, this.transform.position.z);

		GameObject spawnedPickup = Instantiate(productPickup, pickupPosition, Quaternion.identity);

        // The later check overrides this one. HQ level 5 uses pickupSprites[1], level 8 uses
        // pickupSprites[2], and below level 3 the prefab's own sprite stays.
        if (ScoreManager.hqLevel >= 3)
            spawnedPickup.GetComponent<SpriteRenderer>().sprite = pickupSprites[1];

        if (ScoreManager.hqLevel >= 7)
            spawnedPickup.GetComponent<SpriteRenderer>().sprite = pickupSprites[2];

        timeSinceLastProductSpawn = 0f;
		timeUntilNextProductSpawn = Random.Range(minTimeBetweenProductSpawns, maxTimeBetweenProductSpawns);
	}

    void SpawnTimePickup()
    {
        float randomHeight = this.transform.position.y + Random.Range(0f, maxHeightFromSpawner);
        Vector3 pickupPosition = new Vector3(this.transform.position.x, randomHeight, this.transform.position.z);

        Instantiate(timePickup, pickupPosition, Quaternion.identity);

        timeSinceLastTimeSpawn = 0f;
        timeUntilNextTimeSpawn = Random.Range(minTimeBetweenTimeSpawns, maxTimeBetweenTimeSpawns);
    }
}
