/*
 * Drives a camera that orbits a tagged target from randomized viewpoints. Start builds a pivot
 * object, parents the camera to it, and picks a first random view. It then looks the target up by
 * tag after a brief wait. Each physics step moves the pivot to just ahead of the target, and when
 * the timer reaches Delay, ChangeCam picks a fresh tilt, heading, distance, roll and delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CameraOrbit : MonoBehaviour
{
    public string TargetTag;

    public GameObject Target;

    public float RotSpeed;

    public float Delay;

    private float timer;

    public Transform Pivot;

    public virtual IEnumerator Start()
    {
        // The new pivot starts at the world origin, and the camera is snapped onto it before
        // parenting, so its local offset starts at zero.
        Pivot = new GameObject("CamPivot").transform;
        transform.position = Pivot.position;
        transform.rotation = Pivot.rotation;
        transform.parent = Pivot;
        Vector3 angles = transform.localEulerAngles;
        transform.localEulerAngles = new Vector3(angles.x, angles.y, 180);
        ChangeCam();
        // Target stays null until this lookup runs, and FixedUpdate does nothing until then.
        yield return new WaitForSeconds(0.001f);
        Target = GameObject.FindGameObjectWithTag(TargetTag);
    }

    public virtual void ChangeCam()
    {
        var tilt = UnityEngine.Random.Range(0f, 35f);
        Vector3 angles = Pivot.localEulerAngles;
        Pivot.localEulerAngles = new Vector3(tilt, angles.y, angles.z);
        var heading = UnityEngine.Random.Range(0f, 360f);
        angles = Pivot.localEulerAngles;
        Pivot.localEulerAngles = new Vector3(angles.x, heading, angles.z);
        // The distance falls between -3 and -6, so the camera sits three to six units behind the
        // pivot along its local z axis.
        float distance = UnityEngine.Random.Range(-3f, -6f);
        Vector3 position = transform.localPosition;
        transform.localPosition = new Vector3(position.x, position.y, distance);
        float roll = UnityEngine.Random.Range(160f, 200f);
        // This needs the camera to have at least one child; the roll of 160 to 200 degrees is
        // applied to that child.
        Vector3 childAngles = transform.GetChild(0).localEulerAngles;
        transform.GetChild(0).localEulerAngles = new Vector3(childAngles.x, childAngles.y, roll);
        Delay = UnityEngine.Random.Range(2f, 6f);
        timer = 0;
    }

    public virtual void FixedUpdate()
    {
        if (Target != null)
        {
            // The pivot follows a point 1.4 units in front of the target.
            Pivot.transform.position = Target.transform.position + Target.transform.forward * 1.4f;
            if (timer >= Delay)
                ChangeCam();
            else
                timer += 0.025f;
        }
    }

    public virtual void Main()
    {
    }
}
