/*
 * Runs one race session. Start finds the player, rolls a prize from the car's price and collects
 * the bots. Update toggles pause and handles the restart and garage buttons. FixedUpdate advances
 * the timer, switches between race UI, pause menu and finish screen, and at the finish decides
 * win, loss or crash, paying the prize once into PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

[System.Serializable]
public class Race : MonoBehaviour
{

	public GameObject Cop;
	public GameObject Hints;
	public GameObject[] Bots;
	public GameObject Car;
	public GameObject RaceUI;
	public GameObject Finish;
	public GameObject PauseMenu;
	public bool Pause;
	public Text TimeText;
	public Text PrizeText;
	public Text FinishText;
	public int Prize;
	public bool Won;
	public bool Earned;
	public float Timer;

	public void Restart()
	{

		Application.LoadLevel (Application.loadedLevel);

	}

	public void Garage()
	{

		Application.LoadLevel ("Garage");

	}

	public void Exit()
	{

		Application.Quit();

	}

	IEnumerator Start()
	{
		// Won starts true, and any bot found ahead at the finish before the prize is paid clears it.
		Won = true;

		yield return new WaitForSeconds (0.01f);
		Car = GameObject.FindGameObjectWithTag ("Player");

		// Integer Random.Range excludes the maximum, so a Price of 8000 adds 100 and gives 300 to
		// 399.
		Prize = Random.Range(200 + Car.GetComponent<Car>().Price / 80, 300 + Car.GetComponent<Car>().Price / 80);
		Bots = GameObject.FindGameObjectsWithTag ("Bot");

		if (Application.platform != RuntimePlatform.Android)
		{

			Hints.SetActive (true);
			yield return new WaitForSeconds (2f);
			Hints.SetActive (false);

		}
	}

	void ShowTime(float time)
	{
	
		TimeText.text = "RACE TIME ---------------- " + time.ToString("F2") + " sec.";

	}

	void Update()
	{

		if (Car!=null)
		{

			// Pause only toggles before the finish; afterwards O and X work without pausing.
			if (!Car.GetComponent<Car>().Finish)
			if(Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("JoystickStart"))Pause = !Pause;
		
			if (!Car.GetComponent<Car>().Finish)
			{

				if (Pause)
				{

					if (Input.GetButtonDown ("O"))Restart ();
					if (Input.GetButtonDown ("X"))Garage ();

				}

			}else
			{

				if (Input.GetButtonDown ("O"))Restart ();
				if (Input.GetButtonDown ("X"))Garage ();


			}

		}

	}

	void FixedUpdate()
	{

		if (Car != null) {

			// Adds a fixed 0.02 per physics step; while the clutch is held or after the finish,
			// SendMessage shows the time instead.
			if (!Car.GetComponent<Car>().Clutch && !Car.GetComponent<Car>().Finish) 
			Timer += 0.02f;else gameObject.SendMessage("ShowTime", Timer);

			if (!Car.GetComponent<Car>().Finish)
			if (Pause == false) {

				RaceUI.SetActive (true);
				Finish.SetActive (false);
				PauseMenu.SetActive (false);
				AudioListener.volume = 1f;

			} else {
				AudioListener.volume = 0f;
				PauseMenu.SetActive (true);
				RaceUI.SetActive (false);
				Finish.SetActive (false);
			}else
			{

				// A finished car with z above 1903 and at most 1955 counts as reaching the line;
				// any other position shows as a crash.
				if (Car.transform.position.z <= 1955)
				if (Car.transform.position.z > 1903)
				{

					Pause = false;

					for (int n=0;n<Bots.Length;n++)
					{

						// A bot with a larger z is ahead; the Earned check keeps an already paid
						// win from being revoked.
						if (Car.transform.position.z < Bots[n].transform.position.z && !Earned)
						Won = false;

					}

					if (Won && !Earned)
					{

						PlayerPrefs.SetInt("Greens", PlayerPrefs.GetInt("Greens") + Prize);

						// At Level 1000 or above, Exp is pinned at 10000 instead of growing.
						if (PlayerPrefs.GetInt("Level") < 1000)
						{

							PlayerPrefs.SetInt("Exp", PlayerPrefs.GetInt("Exp") + Prize);

							// Level rises in steps of 10; at Level 20 the threshold is 1000 * (1 +
							// 2) = 3000, and any surplus Exp is dropped by the reset.
							if (PlayerPrefs.GetInt("Exp") >= 1000 * (1 + PlayerPrefs.GetInt("Level") / 10))
							{

								PlayerPrefs.SetInt("Level", PlayerPrefs.GetInt("Level") + 10);
								PlayerPrefs.SetInt("Exp", 0);

							}

						}else 
						PlayerPrefs.SetInt("Exp", 10000);

						Earned = true;
						PrizeText.text = "+ " + Prize.ToString() + "$";
						FinishText.text = "FINISH! YOU WIN!";

					}


					if (!Won)
					{


						FinishText.text = "YOU LOSE!";
						PrizeText.text = string.Empty;

					}

				}else
				{

					FinishText.text = "CRASHED!";
					PrizeText.text = string.Empty;

				}

				PauseMenu.SetActive (false);
				RaceUI.SetActive (false);
				Finish.SetActive (true);
	
			}


		}

	}

}
