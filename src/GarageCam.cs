/*
 * Turns its object about the y axis Speed/10 degrees each physics step.
 */
using UnityEngine;

[System.Serializable]
public class GarageCam : MonoBehaviour
{

	public float Speed = 1f;

	void Start()
	{
	
	}

	void FixedUpdate()
	{
		transform.Rotate (0f, Speed / 10f, 0f);
	}
}
