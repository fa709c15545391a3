/*
 * Picks one prefab from Cars at random on Start and instantiates it at this spawner's position and
 * rotation.
 */
using UnityEngine;

public class BotSpawn : MonoBehaviour
{
    public GameObject[] Cars;
    public int car;

	// Use this for initialization
	public virtual void Start ()
    {
        // The integer Random.Range excludes its upper bound, so with three cars the index is 0, 1
        // or 2.
        car = Random.Range(0, Cars.Length); // рандомный бот
        SpawnCar();
    }
	
	public virtual void FixedUpdate () 
    {
	}

    public virtual void SpawnCar() // спавн машины
    {
        var instance = (GameObject)Instantiate(Cars[car], transform.position, transform.rotation);
        // This replaces the "(Clone)" suffix Unity adds, so the copy carries the prefab's plain
        // name.
        instance.name = Cars[car].name;
    }
}
