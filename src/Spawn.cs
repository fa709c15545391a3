using UnityEngine;

public class Spawn : BotSpawn
{
    // "Car" holds the chosen car's index plus one, so with none chosen car is -1 and no car is shown.
    public override void Start ()
    {
        car = PlayerPrefs.GetInt("Car") - 1;
        if (car > -1)
            SpawnCar();
    }

    // The car on display is the one tagged Player; it goes at the end of the frame.
    public virtual void Next ()
    {
        Destroy(GameObject.FindGameObjectWithTag("Player"));
        car++;
        SpawnCar();
    }

    public virtual void Prev ()
    {
        Destroy(GameObject.FindGameObjectWithTag("Player"));
        car--;
        SpawnCar();
    }

    public virtual void ResetCar ()
    {
        Destroy(GameObject.FindGameObjectWithTag("Player"));
        Start();
    }
}
