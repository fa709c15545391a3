/*
 * Runs one police car: it flashes alternating red and blue lights and removes itself once it is
 * more than 300 units from the player. On a hard collision with anything but the player, it plays
 * a crash sound and spawns a short-lived effect.
 */
using System;
using UnityEngine;

[Serializable]
public class Cop : MonoBehaviour
{
    public GameObject CrashFX;

    public AudioSource CrashSound;

    public GameObject RedLight;

    public GameObject BlueLight;

    public float Delay;

    private float timer;

    public bool Comb;

    public GameObject Car;

    public Cop()
    {
        Delay = 0.1f;
    }

    public virtual void Start()
    {
        // FixedUpdate reads Car without a null check, so an object tagged Player must exist when
        // this runs.
        Car = GameObject.FindGameObjectWithTag("Player");
    }

    public virtual void FixedUpdate()
    {
        if (!(Vector3.Distance(transform.position, Car.transform.position) <= 300))
            Destroy(gameObject);
        RedLight.SetActive(Comb);
        BlueLight.SetActive(!Comb);
        // With steps of 0.02 and a Delay of 0.1, the lights swap about every six steps.
        if (timer >= Delay)
        {
            timer = 0;
            Comb = !Comb;
        }
        else
            timer += 0.02f;
    }

    public virtual void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag != "Player")
        {
            ContactPoint contact = col.contacts[0];
            // This turns the effect so its up axis matches the contact normal.
            Quaternion rot = Quaternion.FromToRotation(Vector3.up, contact.normal);
            // Only impacts faster than 3 units per second play the sound; the spawned effect is
            // removed after one second.
            if (!(col.relativeVelocity.magnitude <= 3))
            {
                CrashSound.Play();
                GameObject cr = (GameObject)Instantiate(CrashFX, contact.point, rot);
                Destroy(cr, 1f);
            }
        }
    }

    public virtual void Main()
    {
    }
}
