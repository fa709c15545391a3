/*
 * Runs the garage menu scene as one state machine of boolean screen flags. Button handlers and
 * controller presses (routed by name through SendMessage) flip those flags, and FixedUpdate
 * mirrors them onto the tab objects every physics step. Money, ownership, installed parts and
 * paint are kept in PlayerPrefs under keys built from the current car's name. The current car is
 * re-found by the "Player" tag after each spawn. CarLoad marks a car swap in progress and blocks
 * navigation until the swap finishes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;



[Serializable]
public class Garage : MonoBehaviour {
	
	
	public string appKey = "YOUR_APPODEAL_APP_KEY";
	
	public Text Bank;
	public GameObject Car;
	public RectTransform Cursor;
	
	public GameObject MenuTab;
	public bool Menu;
	
	public GameObject TuningShopTab;
	public bool TuningShop;
	
	public GameObject PaintTab;
	public bool Paint;
	
	public GameObject PaintBodyTab;
	public bool PaintBody;
	public bool PaintRims;
	public bool PaintTint;
	
	public GameObject PerformanceTab;
	public bool Performance;
	
	public GameObject EngineSwapTab;
	public RectTransform EngineList;
	public bool EngineSwap;
	public Text StockEngine;
	
	public bool Stages;
	
	public GameObject StagesTab;
	
	public GameObject BuyDialog;
	public Text UpHP;
	public Text PriceText;
	
	public bool CarShop;
	
	public GameObject CarShopTab;
	
	public Spawn CarSpawn;
	public GameObject CarDialog;
	
	public RaycastHit hit;
	
	public Color color;
	public float H;
	public float V;
	public float S;
	public Image Sback;
	public Slider Hs;
	public Slider Vs;
	public Slider Ss;
	public Material BodyColor;
	public Material RimsColor;
	public Material TintColor;
	
	public string Type;
	public int Price;
	
	public Text CarName;
	public Text HP;
	public Text LVL;
	public Text Exp;
	public int BuyPrice;
	public int hp;
	public int StageNow;
	public bool CarLoad;
	public RectTransform Loading;
	
	public GameObject Lock;
	
	public GameObject RateGameTab;
	
	/// <summary>
	/// Loads the race scene only when the shown car is owned, meaning its name key in PlayerPrefs
	/// is 1.
	/// </summary>
	public virtual void Race () {
		
		if(Car != null)
			if(PlayerPrefs.GetInt(Car.name)==1)
			SceneManager.LoadScene("JapanHighway1");
	}
	
	public virtual void Exit () {
		
		Application.Quit();
	}
	/// <summary>
	/// The car's level gate uses 1 + Level/10 with integer division, so a stored Level of 25 gives
	/// level 3. The dialog stays closed while a car swap is running.
	/// </summary>
	public virtual void BuyCar () {
		
		if(Car != null)
			if((1+PlayerPrefs.GetInt("Level")/10)>=Car.GetComponent<Car>().MinLevel && !CarLoad){
			
			CarDialog.SetActive(true);
			
			if(PlayerPrefs.GetInt(Car.name)!=1){
				
				CarDialog.transform.Find("text").GetComponent<Text>().text = "BUY THIS CAR?";
				CarDialog.transform.Find("Price").GetComponent<Text>().text = Car.GetComponent<Car>().Price.ToString("F0") + "$";
				CarDialog.transform.Find("HP").GetComponent<Text>().text =  (Car.GetComponent<Car>().MaxEngineTorque+Car.GetComponent<Car>().TunedPower).ToString("F0")+ "HP";

				}else{
				
				CarDialog.transform.Find("text").GetComponent<Text>().text = "DRIVE THIS CAR?";
				CarDialog.transform.Find("Price").GetComponent<Text>().text = "OWNED";
				CarDialog.transform.Find("HP").GetComponent<Text>().text =  (Car.GetComponent<Car>().MaxEngineTorque+Car.GetComponent<Car>().TunedPower).ToString("F0")+ "HP";}
			}
	}
	/// <summary>
	/// Buying needs enough Greens; if funds are short nothing changes and the dialog stays open.
	/// Either branch stores the spawn index plus one as the selected car.
	/// </summary>
	public virtual void BuyCarNow () {
		
		int price = Car.GetComponent<Car>().Price;
		
		if(PlayerPrefs.GetInt(Car.name)!=1){
		if(PlayerPrefs.GetInt("Greens")>=price){
			
			PlayerPrefs.SetInt("Greens", PlayerPrefs.GetInt("Greens") - price);
			PlayerPrefs.SetInt(Car.name, 1);
			PlayerPrefs.SetInt("Car", CarSpawn.car + 1);
			Back();
		}}else{
			
			PlayerPrefs.SetInt("Car", CarSpawn.car + 1);
			Back();
		}
	}
	public virtual void GoTurbocharger () {
		Performance = false;
		Stages = true;
		
		Type = "Turbo";
		Price = 500;}
	
	public virtual void GoPistons () {
		Performance = false;
		Stages = true;
		
		Type = "Pistons";
		Price = 200;}
	
	public virtual void GoExhaust () {
		
		Performance = false;
		Stages = true;
		
		Type = "Exhaust";
		Price = 140;
	}
	public virtual void GoNitrous () {
		
		Performance = false;
		Stages = true;
		
		Type = "Nitrous";
		Price = 450;
	}
	/// <summary>
	/// Worked example: Turbo (Price 500) at stage 2 on a car priced 30000 gives BuyPrice
	/// 500*2*(1+1) = 2000 and hp 20*2*(1+0.5) = 60. Nitrous hp ignores car price. Any other Type
	/// leaves hp at its previous value.
	/// </summary>
	public virtual void GoStage (int stage) {
		StageNow = stage;
		
		BuyPrice= (int)(Price*stage * (1+ Car.GetComponent<Car>().Price/30000f));
		
		
			if(Type=="Turbo")
			hp = (int)(20*stage * (1+ Car.GetComponent<Car>().Price/60000f));
		
		if(Type=="Pistons")
			hp = (int)(5*stage * (1+ Car.GetComponent<Car>().Price/60000f));
		
		if(Type=="Exhaust")
			hp = (int)(4*stage * (1+ Car.GetComponent<Car>().Price/60000f));
		
		if(Type=="Nitrous")
			hp = 20*stage;
		
		
		BuyDialog.SetActive(true);
		
		// Each stage is marked owned under its own key, so a stage paid for once can be
		// reinstalled later for free.
		if(PlayerPrefs.GetInt(Car.name+Type+"Stage"+StageNow)!=1){
			
			BuyDialog.transform.Find("text").GetComponent<Text>().text = "BUY THIS PART?";
			PriceText.text =  BuyPrice.ToString("F0") + "$";
			
		}else{
			
			BuyDialog.transform.Find("text").GetComponent<Text>().text = "INSTALL THIS PART?";
			PriceText.text =  "OWNED";
		}
		UpHP.text = "+ " + hp.ToString()+ "HP";
	}
	
	/// <summary>
	/// The Car.name+Type key holds the hp of the last installed stage, overwritten rather than
	/// summed. Choosing a lower owned stage therefore lowers the stored bonus.
	/// </summary>
	public virtual void BuyPart () {
		
		print(Car.name+Type+hp);
		
		if(PlayerPrefs.GetInt(Car.name+Type+"Stage"+StageNow)!=1){
			
			if(PlayerPrefs.GetInt("Greens") >= BuyPrice){
				
				PlayerPrefs.SetInt("Greens", PlayerPrefs.GetInt("Greens") - BuyPrice);
				PlayerPrefs.SetInt(Car.name+Type+"Stage"+StageNow,1);
				
				PlayerPrefs.SetInt(Car.name+Type, hp);
				Back();
				
			}
			
		}else{
			
			PlayerPrefs.SetInt(Car.name+Type, hp);
			Back();
		}
	}
	
	public virtual void GoPaint () {
		
		TuningShop = false;
		Paint = true;
	}
	/// <summary>
	/// Resets saturation and value sliders to 1 so the preview starts fully saturated and bright.
	/// Their change events are expected to call SetS and SetV.
	/// </summary>
	public virtual void GoPaintBody () {
		
		Paint = false;
		PaintBody = true;
		
		Type = "Body";
		Price = 100;
		
		Ss.value = 1;
		Vs.value = 1;
		
	}
	
	public virtual void GoPaintRims () {
		
		Paint = false;
		PaintRims = true;
		
		Type = "Rims";
		Price = 100;
		
		Ss.value = 1;
		Vs.value = 1;
	}
	
	public virtual void GoPaintTint () {
		
		Paint = false;
		PaintTint= true;
		
		Price = 100;
		
		Type = "Tint";
		
		Ss.value = 1;
		Vs.value = 1;
	}
	
	public virtual void SetHUE (float h) {
		
		H = h;
		ConvertColor();
	}
	
	public virtual void SetV (float v) {
		
		V = v;
		ConvertColor();
	}
	public virtual void SetS (float s) {
		
		S = s;
		ConvertColor();
	}
	
	/// <summary>
	/// Builds RGB from hue in degrees across six 60-degree segments. For example, H=90 gives
	/// (0.5,1,0). It then scales by V and blends each channel toward V by (1-S), so S=0 yields grey
	/// (V,V,V). A hue outside 0–360 keeps the previous color.
	/// </summary>
	public virtual void ConvertColor () {
		
		if(H>=0 && H<=60)
			color = new Color(1,H/60,0);
		
		if(H>60 && H<=120)
			color = new Color(1-(H-60)/60,1,0);
		
		if(H>120 && H<=180)
			color = new Color(0,1,(H-120)/60);
		
		if(H>180 && H<=240)
			color = new Color(0,1-(H-180)/60,1);
		
		if(H>240 && H<=300)
			color = new Color((H-240)/60,0,1);
		
		if(H>300 && H<=360)
			color = new Color(1,0,1-(H-300)/60);
		
		color.r = color.r*V;
		color.g = color.g*V;
		color.b = color.b*V;
		
		color.r = color.r+(V-color.r)*(1-S);
		color.g = color.g+(V-color.g)*(1-S);
		color.b = color.b+(V-color.b)*(1-S);
		
		Sback.color = color;
		
		TestPaint();
	}
	/// <summary>
	/// Only previews on the shared materials; nothing is persisted here. Tint keeps alpha 0.7 so
	/// glass stays see-through.
	/// </summary>
	public virtual void TestPaint () {
		
		if(Type=="Body")
			BodyColor.color = new Color(color.r,color.g,color.b);
		if(Type=="Rims")
			RimsColor.color = new Color(color.r,color.g,color.b);
		if(Type=="Tint")
			TintColor.color = new Color(color.r,color.g,color.b,0.7f);
	}
	/// <summary>
	/// Called on backing out of a paint screen to undo the preview. Unsaved channels read as 0 from
	/// PlayerPrefs, so a never-painted part turns black.
	/// </summary>
	public virtual void RestorePaint  () {
		
		if(Type=="Body")
			BodyColor.color = new Color(PlayerPrefs.GetFloat(Car.name+Type+"R"), 
			                            PlayerPrefs.GetFloat(Car.name+Type+"G"),
			                            PlayerPrefs.GetFloat(Car.name+Type+"B"));
		
		if(Type=="Rims")
			RimsColor.color = new Color(PlayerPrefs.GetFloat(Car.name+Type+"R"), 
			                            PlayerPrefs.GetFloat(Car.name+Type+"G"),
			                            PlayerPrefs.GetFloat(Car.name+Type+"B"));
		
		if(Type=="Tint")
			TintColor.color = new Color(PlayerPrefs.GetFloat(Car.name+Type+"R"), 
			                            PlayerPrefs.GetFloat(Car.name+Type+"G"),
			                            PlayerPrefs.GetFloat(Car.name+Type+"B"),0.7f);
	}
	/// <summary>
	/// Charges Price only when affordable. If funds are short, the preview stays and the screen
	/// does not close.
	/// </summary>
	public virtual void SavePaint () {
		
		if(PlayerPrefs.GetInt("Greens")>=Price){
			
			PlayerPrefs.SetInt("Greens", PlayerPrefs.GetInt("Greens") - Price);
			
			PlayerPrefs.SetFloat(Car.name+Type+"R", color.r);
			PlayerPrefs.SetFloat(Car.name+Type+"G", color.g);
			PlayerPrefs.SetFloat(Car.name+Type+"B", color.b);
			
			if(Type=="Body")
				BodyColor.color = new Color(color.r,color.g,color.b);
			if(Type=="Rims")
				RimsColor.color = new Color(color.r,color.g,color.b);
			if(Type=="Tint")
				TintColor.color = new Color(color.r,color.g,color.b,0.7f);
			
			Back();
			
		}
	}
	/// <summary>
	/// CarLoad is raised for the one-second wait so Next, Prev, Back and BuyCar are ignored and
	/// FixedUpdate spins the loader. The short second wait lets the new car appear before it is
	/// looked up by tag.
	/// </summary>
	public virtual IEnumerator NextCar () {
		
		CarDialog.SetActive(false);
		
		CarLoad = true;
		
		yield return new WaitForSeconds (1);
		
		CarSpawn.Next();
		
		CarLoad = false;
		
		yield return new WaitForSeconds (0.01f);
		
		Car = GameObject.FindGameObjectWithTag("Player");
		
		if((1+PlayerPrefs.GetInt("Level")/10)>=Car.GetComponent<Car>().MinLevel)
			Lock.SetActive(false);
		else{
			
			Lock.SetActive(true);
			
			Lock.transform.Find("Text").GetComponent<Text>().text = "UNLOCK AT " + Car.GetComponent<Car>().MinLevel + " LEVEL";
		}
	}
	/// <summary>
	/// Bounds keep the spawn index within Cars, and the CarLoad check stops overlapping swaps.
	/// </summary>
	public virtual void Next () {
		
		if(CarSpawn.car < CarSpawn.Cars.Length-1 && !CarLoad)
		StartCoroutine(NextCar());
	}
	
	public virtual void Prev () {
		
		if(CarSpawn.car >0 && !CarLoad)
		StartCoroutine(PrevCar());
	}
	public virtual IEnumerator PrevCar () {
		
		CarDialog.SetActive(false);
		
		CarLoad = true;
		
		yield return new WaitForSeconds (1);
		
		CarSpawn.Prev();
		
		CarLoad = false;
		
		yield return new WaitForSeconds (0.01f);
		
		Car = GameObject.FindGameObjectWithTag("Player");
		
		if((1+PlayerPrefs.GetInt("Level")/10)>=Car.GetComponent<Car>().MinLevel)
			Lock.SetActive(false);
		else{
			
			Lock.SetActive(true);
			
			Lock.transform.Find("Text").GetComponent<Text>().text = "UNLOCK AT " + Car.GetComponent<Car>().MinLevel + " LEVEL";
		}
	}
	/// <summary>
	/// Same swap sequence as NextCar, but returns to the spawner's reset car without updating the
	/// lock overlay.
	/// </summary>
	public virtual IEnumerator ResetCar () {
		
		CarDialog.SetActive(false);
		
		CarLoad = true;
		
		yield return new WaitForSeconds (1);
		
		CarSpawn.ResetCar();
		
		CarLoad = false;
		
		yield return new WaitForSeconds (0.01f);
		
		Car = GameObject.FindGameObjectWithTag("Player");
	}
	public virtual void GoSuspension () {
		
		Menu = false;
		TuningShop = true;
	}
	public virtual void GoPerformance () {
		TuningShop = false;
		Performance = true;
	}
	public virtual void GoEngineSwap () {
		Performance = false;
		EngineSwap = true;
	}
	/// <summary>
	/// Tuning is only reachable for an owned car; GoSuspension opens the same screen without that
	/// check.
	/// </summary>
	public virtual void GoTuningShop () {
		
		if(PlayerPrefs.GetInt(Car.name)==1)
		{
			Menu = false;
			TuningShop = true;
		}
		
	}
	
	public virtual void GoCarShop () {
		
		Menu = false;
		CarShop = true;
		
		// When the stored selected car is 0, the shop steps forward one car immediately.
		if(PlayerPrefs.GetInt("Car") == 0)
			Next();
	}
	
	/// <summary>
	/// The checks run in a fixed order so each press goes back exactly one level. For example,
	/// Performance sets TuningShop after the TuningShop check has already run, so it does not fall
	/// through to Menu. RestorePaint runs before Type is cleared, which it depends on. An open buy
	/// or car dialog is closed first instead of leaving its screen.
	/// </summary>
	public virtual void Back () {
		
		if(!CarLoad){
			
			if(TuningShop){
				Menu = true;
				TuningShop = false;
			}
			if(Paint){
				Menu = true;
				Paint = false;
			}
			if(PaintBody){
				
				Paint = true;
				PaintBody = false;
				
				RestorePaint();
			}
			if(PaintRims){
				Paint = true;
				PaintRims = false;
				
				RestorePaint();
			}
			if(PaintTint){
				Paint = true;
				PaintTint = false;
				
				RestorePaint();
			}
			
			if(Performance){
				
				TuningShop = true;
				Performance = false;
			}
			
			if(EngineSwap){
				Performance = true;
				EngineSwap = false;
			}
			
			if(!BuyDialog.activeSelf){
				
				if(Stages){
					Performance = true;
					Stages = false;
				}
				
				Type = string.Empty;
				
			}else
			
				BuyDialog.SetActive(false);
			
			if(!CarDialog.activeSelf){
				
				if(CarShop){
					Menu = true;
					
					// Leaving the shop on an unowned car swaps back via ResetCar.
					if(PlayerPrefs.GetInt(Car.name) != 1)
						StartCoroutine(ResetCar());
					
					Lock.SetActive(false);
					
					CarShop = false;	
				}
				
			}else
				CarDialog.SetActive(false);
		}
	}
	
	public virtual void RateGame () {
		
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.garagegame");
		
		PlayerPrefs.SetInt("RateGame", 1);
		
		RateGameTab.SetActive(false);
	}
	
	public virtual void Later () {
		
		RateGameTab.SetActive(false);
	}
	public virtual void Never () {
		
		PlayerPrefs.SetInt("RateGame", 1);
		
		RateGameTab.SetActive(false);
	}
	/// <summary>
	/// Runs as a coroutine so the car lookup can wait for the spawned car.
	/// </summary>
	public virtual IEnumerator Start () {
		
		Menu = true;
		
		AppodealAds.Unity.Api.Appodeal.initialize(appKey, 3);
		
		// Time.time counts from game startup, so the rating prompt and ad are skipped when the
		// garage loads within the first 20 seconds.
		if(Time.time >20){
			
			if(PlayerPrefs.GetInt("RateGame")!=1)
				RateGameTab.SetActive(true);
			
			if(AppodealAds.Unity.Api.Appodeal.isLoaded(2))
				AppodealAds.Unity.Api.Appodeal.show(2);
			
			else if(AppodealAds.Unity.Api.Appodeal.isLoaded(1))
				AppodealAds.Unity.Api.Appodeal.show(1);
		}
		
		// Seeds 5500 Greens only once, guarded by the NewGame flag.
		if(PlayerPrefs.GetInt("NewGame")!=1){
			
			PlayerPrefs.SetInt("Greens", 5500);
			PlayerPrefs.SetInt("NewGame", 1);
		}
		
		LVL.text = (1+PlayerPrefs.GetInt("Level")/10).ToString("F0");
		// The experience target is 1000 times the displayed level.
		Exp.text = "EXP: "+ PlayerPrefs.GetInt("Exp").ToString("F0")+"/"+ (1000*(1+PlayerPrefs.GetInt("Level")/10)).ToString("F0");
		
		yield return new WaitForSeconds (0.01f);
		
		Car = GameObject.FindGameObjectWithTag("Player");
	}
	
	public virtual void Update () {
		
		if(EngineSwap)
		{
			// Mouse wheel scrolls the engine list 20 units per notch while the swap screen is
			// open.
			EngineList.anchoredPosition = new Vector2(EngineList.anchoredPosition.x,EngineList.anchoredPosition.y-Input.mouseScrollDelta.y*20);
		}
		
		// The controller's X button invokes the method named like the collider under the cursor,
		// using the hit found by FixedUpdate's raycast.
		if(Input.GetButtonDown("X") && hit.collider!=null)
			gameObject.SendMessage(hit.collider.name);
		
		// O means Back except on paint screens, where FixedUpdate uses it to ramp saturation.
		if(!PaintBody && !PaintRims && !PaintTint){
			
			if (Input.GetButtonDown ("O")) {
				
				Back ();
				
			}
		}
	}
	
	public virtual void FixedUpdate () {
		
		if(CarLoad){	
			Loading.gameObject.SetActive(true);
			Loading.Rotate(0,0,-40);
		}else
			Loading.gameObject.SetActive(false);
		
		if (Car != null) {
			CarName.text = Car.name;
			HP.text = ((Car.GetComponent<Car>().MaxEngineTorque)+(Car.GetComponent<Car>().TunedPower)).ToString () + "HP";
		}
		
		Bank.text = PlayerPrefs.GetInt ("Greens").ToString () + "$";
		
		// Holding X, O or Triangle ramps value, saturation or hue each step. Each else pairs with
		// the inner if, so a held button wraps the slider to 0 once it reaches its maximum and
		// then climbs again.
		if(PaintBody || PaintRims || PaintTint){
			
			if(Input.GetButton("X"))
				if(Vs.value<1)
					Vs.value += 0.01f;
			else
				Vs.value = 0;
			
			if(Input.GetButton("O"))
				if(Ss.value<1)
					Ss.value += 0.01f;
			else
				Ss.value = 0;
			
			if(Input.GetButton("Triangle"))
				if(Hs.value<360)
					Hs.value += 1;
			else
				Hs.value = 0;
		}
		
		// Casts forward from 50 units in front of the cursor to fill hit for Update's button
		// press.
		if(Physics.Raycast(Cursor.transform.position-new Vector3(0,0,50),new Vector3(0,0,1),out hit, 100)){
			
		}
		
		
		// Tabs are re-synced from the flags every step, so handlers only need to change flags.
		MenuTab.SetActive(Menu);
		
		TuningShopTab.SetActive(TuningShop);
		
		PaintTab.SetActive(Paint);
		PaintBodyTab.SetActive(PaintBody || PaintRims ||PaintTint);
		
		PerformanceTab.SetActive(Performance);
		
		EngineSwapTab.SetActive(EngineSwap);
		
		StagesTab.SetActive(Stages);
		
		CarShopTab.SetActive(CarShop);
		
		if(EngineSwap)
			StockEngine.text = "STOCK "+ PlayerPrefs.GetString(Car.name+"StockEngine")+ " "+
				PlayerPrefs.GetInt(Car.name+"StockHP").ToString()+"HP";
		
		// The virtual cursor appears only when the first joystick reports a non-empty name. It
		// moves 8 units per step per unit of axis input and is clamped to the screen.
		if(Input.GetJoystickNames().Length>0)
			if(Input.GetJoystickNames()[0].Length>0){
			
			Cursor.gameObject.SetActive(true);
			
			Cursor.anchoredPosition =  new Vector2(Mathf.Clamp(Cursor.anchoredPosition.x + Input.GetAxis("Horizontal")*8,0,Screen.width),Cursor.anchoredPosition.y);
			Cursor.anchoredPosition =  new Vector2(Cursor.anchoredPosition.x,Mathf.Clamp(Cursor.anchoredPosition.y + Input.GetAxis("Vertical")*8,0,Screen.height));
			
		}else
			Cursor.gameObject.SetActive(false);
		else
			Cursor.gameObject.SetActive(false);
	}
	
	public virtual void Main () {}
}
