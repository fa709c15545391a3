/*
 * Drives the race dashboard. After a short delay it finds the player and the bot by tag. Each
 * physics step it then slides two minimap markers by the cars' z positions, eases the nitro, speed
 * and RPM values toward the car's own, and sets each needle's z rotation from them.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class HUD : MonoBehaviour
{

	public GameObject Car;
	public GameObject Bot;
	public float RPM;
	public float Speed;
	public RectTransform RPMShower;
	public RectTransform SpeedShower;
	public RectTransform MapCar1;
	public RectTransform MapCar2;
	public float MaxNitrolb;
	public float Nitrolb;
	public RectTransform NitroShow;
	public float Timer;
	public GameObject RaceHUD;

	IEnumerator Start()
	{

		// MaxNitrolb is read once after the delay and serves as the nitro gauge's full scale.
		yield return new WaitForSeconds (0.1f);
		Car = GameObject.FindGameObjectWithTag ("Player");
		Bot = GameObject.FindGameObjectWithTag ("Bot");

		if (Car !=null)
		MaxNitrolb = Car.GetComponent<Car> ().Nitrolb;

	}

	void FixedUpdate()
	{

		if (Car != null && Bot != null) {

			MapCar1.anchoredPosition = new Vector2 (13 + Bot.transform.position.z / 4.42f, 	MapCar1.anchoredPosition.y);
			MapCar2.anchoredPosition = new Vector2 (13 + Car.transform.position.z / 4.42f, MapCar2.anchoredPosition.y);

		}

		if (Car != null) {

			if (Car.GetComponent<Car> ().NitroPower > 0)
			{

				Nitrolb = Mathf.Lerp(Nitrolb, Car.GetComponent<Car>().Nitrolb, 0.55f);
				// A full tank gives 174 - 166 = 8 degrees; an empty one gives 174, the same angle
				// shown when NitroPower is zero.
				float NitroLimit = 174 - Nitrolb / MaxNitrolb * 166f;
				NitroShow.localEulerAngles = new Vector3 (NitroShow.localEulerAngles.x, NitroShow.localEulerAngles.y, NitroLimit);

			}else
			{

				NitroShow.localEulerAngles = new Vector3 (NitroShow.localEulerAngles.x, NitroShow.localEulerAngles.y, 174f);

			}

			Speed = Mathf.Lerp(Speed, Car.GetComponent<Car>().Speed, 0.15f);
			// Example: Speed 145 gives 116 - 100 = 16 degrees.
			float SpeedLimit = 116f - Speed / 1.45f;
			SpeedShower.localEulerAngles = new Vector3 (SpeedShower.localEulerAngles.x, SpeedShower.localEulerAngles.y, SpeedLimit);

			RPM = Mathf.Lerp(RPM, Car.GetComponent<AudioSource>().pitch, 0.35f);
			float RPMLimit = 116f - RPM * 230f;
			RPMShower.localEulerAngles = new Vector3 (RPMShower.localEulerAngles.x, RPMShower.localEulerAngles.y, RPMLimit);

		}

	}

}
