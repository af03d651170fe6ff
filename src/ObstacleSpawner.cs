/*
 * While MinigameMaster reports the game running, spawns a random obstacle prefab as a child of
 * this object at random intervals. Each spawn plays the pipe animation and sends the obstacle left
 * at 7 units per second.
 */
using UnityEngine;

public class ObstacleSpawner : MonoBehaviour 
{
	[Header("References")]
	public MinigameMaster master;
    public GameObject[] obstacleArray;

    [Header("Settings")]
    public float minTimeBetweenSpawns = 2f;
    public float maxTimeBetweenSpawns = 4f;

    private Animator pipeAnimator;
    private float timeUntilNextSpawn;
    private float timeSinceLastSpawn;

	void Start () 
	{
        timeSinceLastSpawn = 0f;
        timeUntilNextSpawn = minTimeBetweenSpawns;
        pipeAnimator = GameObject.Find("Pipe").GetComponent<Animator>();
    }
	
	void Update () 
	{
        // This timer keeps running while the game is stopped, so once the interval has passed a
        // spawn follows on the first running frame.
        timeSinceLastSpawn += Time.deltaTime;

		if(timeSinceLastSpawn >= timeUntilNextSpawn && master.GameIsRunning())
		{
			SpawnObstacle();
		}
	}

	void SpawnObstacle()
	{
        int randomObstacleID = Random.Range(0, obstacleArray.Length);

        pipeAnimator.SetTrigger("spawn");

		// Instantiates an object from the list at index randomObstacleID and instantiates it in a parent
        GameObject spawnedObstacle = Instantiate(obstacleArray[randomObstacleID], this.gameObject.transform.position, Quaternion.identity, this.transform);

        spawnedObstacle.GetComponent<Rigidbody2D>().velocity = new Vector2(-7f, 0f);

		timeSinceLastSpawn = 0f;
		// Float Random.Range includes both bounds, so with the defaults the next wait is between 2
		// and 4 seconds.
		timeUntilNextSpawn = Random.Range(minTimeBetweenSpawns, maxTimeBetweenSpawns);
	}
}
