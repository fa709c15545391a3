/*
 * Drives a Unity car built on wheel colliders, with the engine AudioSource pitch doing the work of
 * a tachometer. Start reads per-car settings from PlayerPrefs keys that begin with the GameObject
 * name and finds the wheel colliders, smoke and visual wheels by child path. Outside the Garage
 * scene it also builds the gear table, moves the touch buttons onto the Canvas and holds the
 * clutch for four seconds. Update turns keys or gamepad into the Gas, Brake and EBrake flags
 * (SetGas, SetBrake and SetEBrake set them for touch) and starts the GearUp and GearDown
 * coroutines. FixedUpdate then derives pitch from wheel RPM and gear, limits revs, computes torque
 * and brakes, steers, and drives smoke, skid audio and the visual wheels until Finish locks the
 * car.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;


/// <summary>
/// Public fields are set in the Inspector, but Start overwrites the wheel colliders, smoke, visual
/// wheels, Turbo, NitroPower and Nitrolb, and outside the Garage the Gears table too.
/// </summary>
[System.Serializable]  
	public class Car : MonoBehaviour {
////////////////////////////////////////////Info about Car
	public int Price;
	public int MinLevel;
	/// <summary>
	/// Saved under the car's StockEngine key the first time this car name is loaded.
	/// </summary>
	public string Engine;
	
////////////////////////////////////////////Car prefs
//Color//
	public Material BodyColor;
	public Material RimsColor;
	public Material TintColor;
	public MeshFilter[] BodyMeshes;
//Nitrous//
	public GameObject CrashFX;
	public AudioSource CrashSound;
	/// <summary>
	/// Shift light, found by the name ShiftNow outside the Garage; FixedUpdate shows and colours it
	/// by engine pitch.
	/// </summary>
	public Image Shifter;
	
	
	/// <summary>
	/// While active and Nitrolb is above zero, NitroPower is added to the drive torque; desktop and
	/// gamepad controls toggle it, and it is forced off once the tank is empty.
	/// </summary>
	public GameObject Nitro;
	/// <summary>
	/// Start sets 5 when the car has nitrous, else 0; each active physics step burns 0.03, so a
	/// full tank lasts about 167 steps.
	/// </summary>
	public float Nitrolb = 5; //Nitrous level
	public int NitroPower = 100; //Nitrous power
	/// <summary>
	/// Torque bonus for the current physics step: NitroPower while boosting, otherwise 0.
	/// </summary>
	public int NowNitroPower; //how much intatus now
	/// <summary>
	/// Selects touch buttons and tilt steering instead of keys; Start sets it from the runtime
	/// platform.
	/// </summary>
	public bool Android;
//Camera//
	public GameObject MainCam;
	public int CamNow = 3; //Now Camera
	public GameObject[] Cameras; //Cameras
	
//Engine//
	public int MaxEngineTorque;
	/// <summary>
	/// Recomputed every physics step as the sum of the Turbo, Pistons and Exhaust prefs and added
	/// to MaxEngineTorque.
	/// </summary>
	public int TunedPower;  //Power
	
	/// <summary>
	/// Signed drive value: positive with gas, negative in reverse, 0 with the clutch in, on the rev
	/// limit or after the finish; each driven wheel gets eight times its sum with nitro.
	/// </summary>
	public int EngineTorque; //How much HP sent to wheels
	/// <summary>
	/// Fronts get 10 times this and rears half of that, in integer math: 1 gives 10 and 5.
	/// </summary>
	public int BrakeTorque = 1; //Brake power
	/// <summary>
	/// Share of torque on the rear axle: 1 is rear drive, 0 front, 0.5 an even split; at 0.5 or
	/// above RPM is read from the rear-left wheel.
	/// </summary>
	public float DriveWheelsFR = 1; //Front or rear wheel drive? or maybe more Rear or Front...
	/// <summary>
	/// Rounded velocity magnitude times 3.5; also compared against the Gears entries for the rev
	/// limit.
	/// </summary>
	public int Speed; //Speedometer
	/// <summary>
	/// Absolute rpm of one driven wheel collider, used to derive engine pitch.
	/// </summary>
	public float RPM; //speed of wheels

	
	
//Car Colliders//
	public WheelCollider FL;
	public WheelCollider RL;
	public WheelCollider FR;
	public WheelCollider RR;
	
//Visible WHEELS//
	public Transform FLWheel;
	public Transform RLWheel;
	public Transform FRWheel;
	public Transform RRWheel;
	
//Smoke//
	public ParticleSystem FLSmoke;
	public ParticleSystem RLSmoke;
	public ParticleSystem FRSmoke;
	public ParticleSystem RRSmoke;
	
//Angle management//
	public float Angle;
	/// <summary>
	/// Upper steering bound, narrowed further with speed in FixedUpdate.
	/// </summary>
	public float MaxAngle;

//Gear Box
	public int[] Gears;
	/// <summary>
	/// Zero-based index into Gears; the on-screen Gear text shows it plus one.
	/// </summary>
	public int GearIndex; // Now gear
	/// <summary>
	/// Clutch time for an upshift; downshifts take half.
	/// </summary>
	public float ShiftTime = 0.3f; //Time for shift gear
	/// <summary>
	/// While true, no drive torque reaches the wheels, pitch follows the free-revving rules and
	/// Update ignores shift requests.
	/// </summary>
	public bool Clutch; //if clutch is on
	public bool Reverse;
	
	/// <summary>
	/// Velocity in the car's local axes, refreshed each physics step.
	/// </summary>
	public Vector3 localVel;

// Input
	public float Xaxis; //car turn left n rights
	public bool EBrake; //handbrake?
	
	




//Sound
	public float EnginePitch = 1;
	
// SlipS
	public WheelHit FLhit; //To know slide wheels or not
	/// <summary>
	/// Filled by GetGroundHit each physics step; the slip values drive smoke and skid audio.
	/// </summary>
	public WheelHit FRhit;
	public WheelHit RLhit;
	public WheelHit RRhit;

	
	
//BOV Sound
	public float TurboBar;
	/// <summary>
	/// Divided by 10000 it is the pitch ratio where boost sound begins: 4500 gives 0.45.
	/// </summary>
	public float BoostStart= 4500;//4500
	public GameObject BOV;
	public GameObject BackFire;
	public GameObject Boost;
	
//SteerWheel//
	public GameObject SteerWheel;
	
//Mobile//
	
	public bool Gas;
	public bool Brake;
	
	/// <summary>
	/// Start moves these touch buttons under the Canvas outside the Garage.
	/// </summary>
	public GameObject GasUI;
	public GameObject BrakeUI;
	
	
	/// <summary>
	/// Start finds these as the car's children LeftUI and RightUI, replacing any Inspector value.
	/// </summary>
	public GameObject LeftUI;
	public GameObject RightUI;
	
	
	public Image EBrakeUI;
	public Sprite EBrakeDown;
	public Sprite EBrakeUp;
	
	/// <summary>
	/// Once true, input and shifting stop, steering goes to 0 and all wheels brake at 2500; nothing
	/// in this class sets it back to false.
	/// </summary>
	public bool Finish;
	/// <summary>
	/// Read from the Turbo pref; gates the blow-off sound on upshift and on throttle release.
	/// </summary>
	public bool Turbo;

	
	
	
	
	
	



	////////////////////////////////Mobile UI actons!!
	public void SetGas(bool pressed){
	// Called by the touch buttons; on desktop Update overwrites Gas every frame until Finish.
	Gas=pressed;
	}
	
	public void SetBrake(bool pressed){
	// Letting go of the brake also leaves reverse, so the next press brakes before the car can
	// reverse again.
	Brake=pressed;
	if (pressed==false)
	Reverse=false;
	}
	
	public void SetEBrake(bool pressed){
	EBrake=pressed;
	}
	
	
	
	
	
	
	
	

///////////////////////////////////////////////////START
     public IEnumerator Start(){
	 
//IF PLATFORM == ANDROID
if (Application.platform==RuntimePlatform.Android)
Android=true; else Android=false;
//************************




//Set Car Setings
//TURBO//
if (PlayerPrefs.GetInt(gameObject.name+"Turbo")>0)
Turbo=true;else
Turbo=false;
//NITRO//
NitroPower=PlayerPrefs.GetInt(gameObject.name+"Nitrous");
// A saved nitrous power of 0, or no key at all, gives an empty tank, and the first physics step
// switches Nitro off.
if (NitroPower>0)
Nitrolb=5; else Nitrolb=0;




//IF CAR IS NEW
//CREATE NEW PREFS
	if (PlayerPrefs.GetInt(gameObject.name+"NewCar")!=1) {
		// First load of this car name: save a white body and rims and remember the stock engine
		// and torque, then set the flag so later loads only read.
		PlayerPrefs.SetFloat(gameObject.name+"BodyR",1f);
		PlayerPrefs.SetFloat(gameObject.name+"BodyG",1f);
		PlayerPrefs.SetFloat(gameObject.name+"BodyB",1f);
		PlayerPrefs.SetFloat(gameObject.name+"RimsR",1f);
		PlayerPrefs.SetFloat(gameObject.name+"RimsG",1f);
		PlayerPrefs.SetFloat(gameObject.name+"RimsB",1f);
		PlayerPrefs.SetString(gameObject.name+"StockEngine",Engine);
		PlayerPrefs.SetInt(gameObject.name+"StockHP",MaxEngineTorque);

		BodyColor.color=new Color(PlayerPrefs.GetFloat(gameObject.name+"BodyR"),PlayerPrefs.GetFloat(gameObject.name+"BodyG"),PlayerPrefs.GetFloat(gameObject.name+"BodyB"));
		RimsColor.color=new Color(PlayerPrefs.GetFloat(gameObject.name+"RimsR"),PlayerPrefs.GetFloat(gameObject.name+"RimsG"),PlayerPrefs.GetFloat(gameObject.name+"RimsB"));
		
		


// The tint keys are read but never written in this class, and a missing float key reads as 0, so
// an unset tint is black at 0.7 alpha.
TintColor.color=new Color(
PlayerPrefs.GetFloat(gameObject.name+"TintR"),
PlayerPrefs.GetFloat(gameObject.name+"TintG"),
PlayerPrefs.GetFloat(gameObject.name+"TintB"),
0.7f);


		// With the flag set, the else branch below loads the same three colours on later runs.
		PlayerPrefs.SetInt(gameObject.name+"NewCar",1);
			
	}
	else {
	BodyColor.color=new Color(PlayerPrefs.GetFloat(gameObject.name+"BodyR"),PlayerPrefs.GetFloat(gameObject.name+"BodyG"),PlayerPrefs.GetFloat(gameObject.name+"BodyB"));
	RimsColor.color=new Color(PlayerPrefs.GetFloat(gameObject.name+"RimsR"),PlayerPrefs.GetFloat(gameObject.name+"RimsG"),PlayerPrefs.GetFloat(gameObject.name+"RimsB"));
	TintColor.color=new Color(
	PlayerPrefs.GetFloat(gameObject.name+"TintR"),
	PlayerPrefs.GetFloat(gameObject.name+"TintG"),
	PlayerPrefs.GetFloat(gameObject.name+"TintB"),
	0.7f);

	}























//MOBILE BUTTONS
	if (Application.loadedLevelName!="Garage")
	{
	// A missing child returns null from Find, so the .gameObject access throws and stops Start.
	LeftUI=transform.Find("LeftUI").gameObject;
	RightUI=transform.Find("RightUI").gameObject;


// Replaces the gear table with per-gear values from the torque clamped to 300..800: torque 500
// gives 70 at index 0 and 170 at index 1, and index 5 uses 0.16 instead of 0.14, giving 651.
for (int i=0; i<Gears.Length; i++)
if (i!=5)
Gears[i]=(int)(Mathf.Clamp(MaxEngineTorque,300,800)*0.14f*(1+ i/0.7f));else
Gears[i]=(int)(Mathf.Clamp(MaxEngineTorque,300,800)*0.16f*(1+ i/0.7f));


	// The buttons move under the scene object named Canvas with unit scale, no rotation and fixed
	// anchored positions.
	GasUI.transform.SetParent(GameObject.Find("Canvas").transform);
	GasUI.transform.localScale= new Vector3(1,1,1);
	GasUI.transform.rotation=Quaternion.Euler(0,0,0);







	GasUI.GetComponent<RectTransform>().anchoredPosition=new Vector2(-111,130);
	
	
	BrakeUI.transform.SetParent(GameObject.Find("Canvas").transform);
	BrakeUI.transform.localScale= new Vector3(1,1,1);
	BrakeUI.transform.rotation=Quaternion.Euler(0,0,0);
	BrakeUI.GetComponent<RectTransform>().anchoredPosition=new Vector2(-323,81);
	
	EBrakeUI.transform.SetParent(GameObject.Find("Canvas").transform);
	EBrakeUI.transform.localScale= new Vector3(1,1,1);
	EBrakeUI.transform.rotation=Quaternion.Euler(0,0,0);
	EBrakeUI.GetComponent<RectTransform>().anchoredPosition=new Vector2(5,200);
	
	
	LeftUI.transform.SetParent(GameObject.Find("Canvas").transform);
	LeftUI.transform.localScale= new Vector3(1,1,1);
	LeftUI.transform.rotation=Quaternion.Euler(0,0,0);
	LeftUI.GetComponent<RectTransform>().anchoredPosition=new Vector2(0,0);
		
	RightUI.transform.SetParent(GameObject.Find("Canvas").transform);
	// Negative x scale mirrors RightUI horizontally.
	RightUI.transform.localScale= new Vector3(-1,1,1);
	RightUI.transform.rotation=Quaternion.Euler(0,0,0);
	RightUI.GetComponent<RectTransform>().anchoredPosition=new Vector2(400,0);
		
		
	}
	













//Colliders
	FL = transform.Find("FL/Collider").GetComponent<WheelCollider>();
	// Each of FL, FR, RL and RR must have Collider, Smoke and Wheel children, or the lookups here
	// throw.
	FR = transform.Find("FR/Collider").GetComponent<WheelCollider>();
	RL = transform.Find("RL/Collider").GetComponent<WheelCollider>();
	RR = transform.Find("RR/Collider").GetComponent<WheelCollider>();
	

	
	
	
	
//////////////////////Smoke
	FLSmoke = transform.Find("FL/Smoke").GetComponent<ParticleSystem>();
	FRSmoke = transform.Find("FR/Smoke").GetComponent<ParticleSystem>();
	RLSmoke = transform.Find("RL/Smoke").GetComponent<ParticleSystem>();
	RRSmoke = transform.Find("RR/Smoke").GetComponent<ParticleSystem>();
	
	
	
	
	
	
	
	
	
	
//Visible WheelS
	FLWheel = transform.Find("FL/Wheel");
	FRWheel = transform.Find("FR/Wheel");
	RLWheel = transform.Find("RL/Wheel");
	RRWheel = transform.Find("RR/Wheel");
	
	
	
	
	
	
	
	
	
	
//    CENTER OF MASS
GetComponent<Rigidbody>().centerOfMass= new Vector3 (
GetComponent<Rigidbody>().centerOfMass.x,
-0.45f,
GetComponent<Rigidbody>().centerOfMass.z);
	// Start runs as a coroutine: outside the Garage it holds the clutch for four seconds, which
	// blocks drive torque and shifting while it waits.
	if (Application.loadedLevelName!="Garage")
	{
		
	// Found by the MainCamera tag; FixedUpdate shakes it with speed.
	MainCam = GameObject.FindGameObjectWithTag("MainCamera");
	
	Shifter=GameObject.Find("ShiftNow").GetComponent<Image>();
	
	// Gear display is one-based.
	GameObject.Find("Gear").GetComponent<Text>().text=(GearIndex+1).ToString();
	Clutch=true;
	yield return new WaitForSeconds(4);
	Clutch=false;

	}

	
}
	
	
	
	
	
	
//////////////////BLOW OFF VALLVE//
	public void PlayBOV(){
		
		// Volume is half the engine pitch, so a release near the 0.97 limit plays at about 0.49.
		if (Turbo)
		{
		BOV.GetComponent<AudioSource>().volume=GetComponent<AudioSource>().pitch/2;
		BOV.GetComponent<AudioSource>().Play();
		}
	}
	
	
	
	
	
	
	
	
	
	
	
	
	

public void SetAngle(float a){
Xaxis=a;
}
	
///////////////////////////////////////////////////UPDATE
	public void Update(){
		
		
		// Releasing throttle while the boost is audible plays the blow-off valve at pitch over
		// EnginePitch; when Turbo is set, the PlayBOV call below restarts the same source in the
		// same frame.
		if (Application.loadedLevelName!="Garage")
		{
		if (Input.GetKeyUp(KeyCode.W)||Input.GetKeyUp(KeyCode.UpArrow))
			if (Boost.GetComponent<AudioSource>().volume>0.05f)
			{
			BOV.GetComponent<AudioSource>().volume=GetComponent<AudioSource>().pitch/EnginePitch;
			BOV.GetComponent<AudioSource>().Play();
			}
		
		
		
		if (Finish==false)
		{
		// Shifts are accepted only with the clutch out and not in reverse; each shift coroutine
		// sets Clutch at once, so presses during a shift are dropped.
		if (Clutch==false)
		if (Reverse==false)
		{
		if (Input.GetKeyDown(KeyCode.LeftShift)||Input.GetButtonDown("ShiftUp")) 
		StartCoroutine(GearUp());
				
		if (Input.GetKeyDown(KeyCode.LeftControl)||Input.GetButtonDown("ShiftDown")) 
		StartCoroutine(GearDown());
		}
		}
		}
		
		
		
		


		
		if (Finish==false)
		{
		
		// Nitro stays on while the key is held; on Android nothing here toggles it.
		if (!Android)
		{
		if (Input.GetKeyDown(KeyCode.LeftAlt)||Input.GetButtonDown("L1")||Input.GetButtonDown("R1"))
			Nitro.SetActive(true);
		if (Input.GetKeyUp(KeyCode.LeftAlt)||Input.GetButtonUp("L1")||Input.GetButtonUp("R1"))
			Nitro.SetActive(false);
		}
		
		
		
		
		if (Input.GetKeyUp(KeyCode.UpArrow)||Input.GetKeyUp(KeyCode.W)||Input.GetButtonUp("X")) 
			PlayBOV();
			
		
		// Desktop sets all three flags every frame from held keys; Android leaves them to the
		// touch handlers.
		if (!Android)
		{
		if (Input.GetKey(KeyCode.UpArrow)||Input.GetKey(KeyCode.W)||Input.GetButton("X")) // IF GAS
			Gas=true;else Gas=false;
		
		if (Input.GetKey(KeyCode.DownArrow)||Input.GetKey(KeyCode.S)||Input.GetButton("O")) // IF BRAKE
			Brake=true;else Brake=false;
		
		if (Input.GetKey(KeyCode.Space)) //IF EBRAKE
		EBrake=true; else EBrake=false;
		
		}
		
		}
		
		}//EVERYTHNG AS ON TO FINISH
		
		
		
		



 /// <summary>
 /// Runs when the engine bounces off the limiter with the clutch in: above pitch 0.6,
 /// Random.Range(0,2) gives 0 or 1, so half the calls flash BackFire after up to 0.1 s, for 0.01 to
 /// 0.02 s.
 /// </summary>
 public IEnumerator BackFireClutch(){
if (GetComponent<AudioSource>().pitch>=0.6f)
if (UnityEngine.Random.Range(0,2)==1){
yield return new WaitForSeconds(UnityEngine.Random.Range(0,0.1f));
BackFire.SetActive(true);
yield return new WaitForSeconds(UnityEngine.Random.Range(0.01f,0.02f));
BackFire.SetActive(false);
}
}



/// <summary>
/// Upshift: plays the blow-off sound if Turbo, holds the clutch for ShiftTime, then moves up unless
/// already in the top gear; if pitch is still 0.6 or more afterwards, a backfire flashes for 0.01
/// to 0.03 s.
/// </summary>
public IEnumerator GearUp(){

	if (Turbo)
		{
		BOV.GetComponent<AudioSource>().volume=GetComponent<AudioSource>().pitch/2;
		BOV.GetComponent<AudioSource>().Play();
		}
	
	
	Clutch=true;

	yield return new WaitForSeconds(ShiftTime);

	
	if (GearIndex<Gears.Length-1)
	GearIndex++;

	Clutch=false;
	
	
	// Only this coroutine skips the text in the Garage; GearDown always updates it and needs a
	// Gear object in the scene.
	if (Application.loadedLevelName!="Garage")
	GameObject.Find("Gear").GetComponent<Text>().text=(GearIndex+1).ToString();
	
if (GetComponent<AudioSource>().pitch>=0.6f)
{
	yield return new WaitForSeconds(UnityEngine.Random.Range(0,0.1f));
	BackFire.SetActive(true);
	yield return new WaitForSeconds(UnityEngine.Random.Range(0.01f,0.03f));
	BackFire.SetActive(false);
}

	
	
}




/// <summary>
/// Downshift waits half of ShiftTime and stops at gear index 0.
/// </summary>
public IEnumerator GearDown(){
	
	Clutch=true;

	yield return new WaitForSeconds(ShiftTime/2);

	if (GearIndex>0)
	GearIndex--;

	Clutch=false;

	GameObject.Find("Gear").GetComponent<Text>().text=(GearIndex+1).ToString();
}








///////////////////////////////////////////////////FIXED UPDATE
	public void FixedUpdate(){
	
// Read again from PlayerPrefs every physics step, so a change to these prefs applies on the next
// step.
TunedPower=PlayerPrefs.GetInt(gameObject.name+"Turbo")+
PlayerPrefs.GetInt(gameObject.name+"Pistons")+	PlayerPrefs.GetInt(gameObject.name+"Exhaust");
	

	
	// Crossing z 1904 ends the run.
	if (transform.position.z>1904)
	Finish=true;



//////////////////////////////////Nitrous//
if (Nitrolb>0)
	if (Nitro.activeSelf==true)
	{
	Nitrolb-=0.03f;
	NowNitroPower=NitroPower;
	}else NowNitroPower=0;else
	{
	// Empty tank: no bonus, and Nitro is forced off even while its key is held.
	NowNitroPower=0;
	Nitro.SetActive(false);
	
	}






	if (Application.loadedLevelName!="Garage")
	{

	// RPM comes from a driven wheel: rear-left for rear or mostly-rear drive, front-left
	// otherwise.
	if (DriveWheelsFR>=0.5f)
	RPM=Mathf.Abs(RL.rpm);
	else RPM=Mathf.Abs(FL.rpm);
	
	
	// Shake: each axis gets a random angle within plus or minus Speed times 0.001 degrees every
	// step, so Speed 200 jitters by up to 0.2 degrees.
	if (MainCam != null)
	MainCam.transform.localEulerAngles=new Vector3(UnityEngine.Random.Range(-Speed*0.001f,Speed*0.001f),UnityEngine.Random.Range(-Speed*0.001f,Speed*0.001f),UnityEngine.Random.Range(-Speed*0.001f,Speed*0.001f));
	
	
	

	// Shift light from raw pitch, not pitch over EnginePitch: 0.85 to 0.94 cyan, 0.94 to 0.97
	// green, 0.97 and up red, below 0.85 hidden.
	if (GetComponent<AudioSource>().pitch>=0.85f)
	if (GetComponent<AudioSource>().pitch<0.94f)
	{
	Shifter.gameObject.SetActive(true);
	Shifter.color=Color.cyan;
	}

	if (GetComponent<AudioSource>().pitch>=0.94f)
	if (GetComponent<AudioSource>().pitch<0.97f)
	{
	Shifter.gameObject.SetActive(true);
	Shifter.color=new Color(0.1f,1,0);
	}

	if (GetComponent<AudioSource>().pitch>=0.97f)
	{
	Shifter.gameObject.SetActive(true);
	Shifter.color=new Color(1,0,0);
	}
	if (GetComponent<AudioSource>().pitch<0.85f)
	Shifter.gameObject.SetActive(false);
	}








	// Steering wheel eases 23% per step toward 180 minus 3.5 times Angle around z; Angle 10 gives
	// 145. This also runs in the Garage.
	SteerWheel.transform.localEulerAngles= new Vector3(SteerWheel.transform.localEulerAngles.x,
	SteerWheel.transform.localEulerAngles.y, 
	Mathf.Lerp(
	SteerWheel.transform.localEulerAngles.z,
	180-Angle*3.5f,  //RotSteer
	0.23f)); //SpeedSteer





	// Boost volume is the pitch ratio above BoostStart/10000, scaled by TurboBar and throttle (on
	// Android the gas button) clamped to 0..1. BoostStart 4500, ratio 0.9, TurboBar 1 and full throttle: 0.45/1.05, about
	// 0.43. Below the start ratio the product is negative.
	Boost.GetComponent<AudioSource>().volume=(GetComponent<AudioSource>().pitch/EnginePitch-BoostStart/10000f)*(TurboBar/(0.5f+(1-BoostStart/10000f)))*Mathf.Clamp(Android?(Gas?1:0):Input.GetAxis("Vertical"),0,1); //BOOST SOUND CONTROL
	// Boost pitch is the engine pitch ratio divided by 1.2.
	Boost.GetComponent<AudioSource>().pitch=GetComponent<AudioSource>().pitch/EnginePitch/1.2f; //BOOST SOUND CONTROL









	






///////////////////////////////////CASE 1 CLUTCH
	if (Application.loadedLevelName!="Garage")

	{
	// Clutch in, the engine revs freely: above Speed 5 pitch sinks toward 0.1. Standing with gas,
	// it climbs 0.03 per step to 0.97, then drops 0.185 and may backfire, repeating as a limiter
	// bounce. Without gas it falls 0.01 per step to about 0.1.
	if (Clutch==true)
	{

		if (Speed>5)
		{
		GetComponent<AudioSource>().volume=Mathf.Lerp(GetComponent<AudioSource>().volume,0.5f,0.2f);
		GetComponent<AudioSource>().pitch=Mathf.Lerp(GetComponent<AudioSource>().pitch,0.1f,0.02f);
		}else
		if (Gas==true)
		{
		GetComponent<AudioSource>().volume=Mathf.Lerp(GetComponent<AudioSource>().volume,1f,0.25f);

			if (GetComponent<AudioSource>().pitch<0.97f)
			GetComponent<AudioSource>().pitch=GetComponent<AudioSource>().pitch+0.03f;else
			{
			GetComponent<AudioSource>().pitch=GetComponent<AudioSource>().pitch-0.185f;
			StartCoroutine(BackFireClutch());
			}
		}
		else
		{
		GetComponent<AudioSource>().volume=Mathf.Lerp(GetComponent<AudioSource>().volume,0.5f,0.25f);
		if (GetComponent<AudioSource>().pitch>0.1f)
		GetComponent<AudioSource>().pitch=GetComponent<AudioSource>().pitch-0.01f;
		}
		
		
	FL.motorTorque=0;
	FR.motorTorque=0;
	RL.motorTorque=0;
	RR.motorTorque=0;
	EngineTorque=0;
		
		
	}
	}//CASE 1 CLUTCH	
///////////CASE 1 CLUTCH UON
	
	
	
	
	





	Speed=(int)Mathf.Round(GetComponent<Rigidbody>().velocity.magnitude*3.5f); //Speedometer! KM/H!!!!






///////////////////////////////////CASE 2 GAMEPLAY IF CLUTCH IS OFF
	if (Clutch!=true)
	{
	// Full volume with throttle or in reverse; otherwise this step leaves volume unchanged.
	if (Gas==true)
		GetComponent<AudioSource>().volume=Mathf.Lerp(GetComponent<AudioSource>().volume,1f,0.2f); //IF GAS - SOUND MAX
	else if (Reverse==true)
		GetComponent<AudioSource>().volume=Mathf.Lerp(GetComponent<AudioSource>().volume,1,0.2f); //IF REVERSE GEAR - SOUND MAX
		
		
		



	// Pitch target is 0.1 plus RPM over ten times the gear value, times EnginePitch: gear 170 at
	// RPM 1360 gives 0.9. In first gear with gas below 130 RPM the target is 0.9/(1+RPM/130)
	// instead: 0.9 when standing, 0.6 at RPM 65.
	if (GearIndex!=0)
	GetComponent<AudioSource>().pitch=Mathf.Lerp(GetComponent<AudioSource>().pitch,(0.1f+Mathf.Abs(RPM/(Gears[GearIndex]*10)))*EnginePitch,0.1f);
	else
	if (Gas==true && Mathf.Abs(RPM)<130)//IF GEAR 1 - RPM LOWER MORE!!
	GetComponent<AudioSource>().pitch=Mathf.Lerp(GetComponent<AudioSource>().pitch,0.9f/(1+RPM/130),0.05f);
	else
	GetComponent<AudioSource>().pitch=Mathf.Lerp(GetComponent<AudioSource>().pitch,(0.1f+Mathf.Abs(RPM/(Gears[GearIndex]*10)))*EnginePitch,0.1f);
	
	}//CASE 2 MAX GAMEPLAY IF CLUTCH IS OFF









//Steering for Device not Compiled for PC and if is not Mobile
	if (!Android)
	{
	// Right is checked before left, so holding both steers left. Android maps tilt x times 1.2,
	// clamped to plus or minus 1. Either path overwrites any value SetAngle wrote.
	if(Input.GetButton("TurnR")||Input.GetKey(KeyCode.RightArrow))
	Xaxis=1;
	
	if(Input.GetButton("TurnL")||Input.GetKey(KeyCode.LeftArrow))
	Xaxis=-1;
			
	if(!Input.GetButton("TurnL") && !Input.GetButton("TurnR") && !Input.GetKey(KeyCode.LeftArrow) && !Input.GetKey(KeyCode.RightArrow))
	Xaxis=0;
	}else Xaxis=Mathf.Clamp(Input.acceleration.x*1.2f,-1,1);

	localVel= transform.InverseTransformDirection(GetComponent<Rigidbody>().velocity);
	
	
	
	
	
	
	
	
	
	
	// Speed/20 is integer division, so the limit drops in steps: MaxAngle 30 at Speed 45 gives
	// 30/3 = 10 degrees. After the finish the wheels straighten.
	if (Finish==false)
	Angle = Mathf.Clamp(Xaxis * MaxAngle/(1+Speed/20), -MaxAngle, MaxAngle); //WHEELS TURN!
	else Angle=0;
	
	
	
	
	//TURN WHEELS NOT IN GARAGE!
	if (Application.loadedLevelName!="Garage")
	{
	// Front wheels ease 20% per step toward Angle. In the Garage the clutch is forced in every
	// step and both fronts are set to 20 degrees.
	FL.steerAngle = Mathf.Clamp(Mathf.Lerp(FL.steerAngle,Angle,0.2f), -MaxAngle, MaxAngle);
	FR.steerAngle = Mathf.Clamp(Mathf.Lerp(FR.steerAngle,Angle,0.2f), -MaxAngle, MaxAngle);
	
	} else 
	{
	Clutch=true;
	FL.steerAngle=20;
	FR.steerAngle=20;
	}
	
	
	
	
	
	
	
	
	
	
	
/////////////////////////////CASE 3 If MAX RPM -> GIVE LOWER REVS!! IF RPM CLUTCH OFF
	if (GetComponent<AudioSource>().pitch/EnginePitch>=0.97f && Speed>=Gears[GearIndex])
	{
	// Rev limit once Speed reaches the current gear's value: pitch is pinned at 0.97 times
	// EnginePitch, torque is cut and 100 brake is split by DriveWheelsFR, so rear drive brakes the
	// rears at 100 and the fronts at 0. The else branch clears only the front brakes.
	EngineTorque=0;
	GetComponent<AudioSource>().pitch=0.97f*EnginePitch;
	FL.brakeTorque=100*(1-DriveWheelsFR);
	FR.brakeTorque=100*(1-DriveWheelsFR);
	RL.brakeTorque=100*DriveWheelsFR;
	RR.brakeTorque=100*DriveWheelsFR;
	} else 	{
	FL.brakeTorque=0;
	FR.brakeTorque=0;
	}
/////////////////////////////CASE 3 - If MAX RPM -> GIVE LOWER REVS
	
	




////////////////////////CASE 4 - If MAX RPM -> GIVE LOWER REVS
	if (GetComponent<AudioSource>().pitch/EnginePitch>=0.97f)
	{
		// Same limiter without the speed condition, so any step at or above the 0.97 ratio cuts
		// torque.
		GetComponent<AudioSource>().pitch=0.97f*EnginePitch;
		EngineTorque=0;
		FL.brakeTorque=100*(1-DriveWheelsFR);
		FR.brakeTorque=100*(1-DriveWheelsFR);
		RL.brakeTorque=100*DriveWheelsFR;
		RR.brakeTorque=100*DriveWheelsFR;
	} else 	{
		FL.brakeTorque=0;
		FR.brakeTorque=0;
		}
////////////////////////CASE 4 - If MAX RPM -> GIVE LOWER REVS
	





/////////////////////CASE 5 - TORQUE CALCULATION
if (Application.loadedLevelName!="Garage")
if (Finish==false)
	  	{
		// Drive torque is eight times EngineTorque plus nitro, split by DriveWheelsFR. It uses the
		// EngineTorque from the previous step, because the gas and brake logic below sets it
		// afterwards. Releasing the front brakes here overrides the limiter's front share.
		FL.motorTorque=8*(EngineTorque+NowNitroPower)*(1-DriveWheelsFR);
		FR.motorTorque=8*(EngineTorque+NowNitroPower)*(1-DriveWheelsFR);
		RL.motorTorque=8*(EngineTorque+NowNitroPower)*DriveWheelsFR;
		RR.motorTorque=8*(EngineTorque+NowNitroPower)*DriveWheelsFR;
		
	  	FL.brakeTorque=0;
		FR.brakeTorque=0;
		} else {
		FL.motorTorque=0;
		FR.motorTorque=0;
		RL.motorTorque=0;
		RR.motorTorque=0;
		// After the finish, every wheel brakes at 2500 with no drive.
		FL.brakeTorque=2500;
		FR.brakeTorque=2500;
		RL.brakeTorque=2500;
		RR.brakeTorque=2500;
		EngineTorque=0;
		}
		else{
		// In the Garage, 2500 on every wheel holds the car still.
		FL.brakeTorque=2500;
		FR.brakeTorque=2500;
		RL.brakeTorque=2500;
		RR.brakeTorque=2500;
		EngineTorque=0;}
/////////////////////CASE 5 - TORQUE CALCULATION


//CASE 6 COMMON
	if (Finish==false)
	{
	///////////////////CASE 6 GET GAS
		if (Clutch!=true)
		if (Reverse!=true)
		if (Gas==true)
		{
		// Max plus tuned torque, times pitch*1.4 clamped to 0.5..1, over 1+gear/200: 500 at pitch
		// 0.5 in gear 170 gives 500*0.7/1.85 = 189. The two elses below pair innermost first: no
		// gas gives 0, and gas while reversing clears Reverse.
		EngineTorque=(int)((MaxEngineTorque+TunedPower) * Mathf.Clamp(GetComponent<AudioSource>().pitch*1.4f,0.5f, 1) / (1+Gears[GearIndex]/200f));
		
		FL.brakeTorque=0;
		FR.brakeTorque=0;
	  	RL.brakeTorque=0;
		RR.brakeTorque=0;
		} else EngineTorque=0; 
		else if (Gas==true) Reverse=false;
	///////////////////CASE 6 END GET GAS
	
	

	if (Brake==true)
	{
	
	
	
	
	
	// With the brake held at 0.2 or less velocity, the car switches to reverse; Reverse stays set
	// while the brake is held.
	if (GetComponent<Rigidbody>().velocity.magnitude<=0.2f)
	Reverse=true;
	

	if (Reverse==false)	
	{
	FL.brakeTorque=10*BrakeTorque;
	FR.brakeTorque=10*BrakeTorque;
	RL.brakeTorque=10*BrakeTorque/2;
	RR.brakeTorque=10*BrakeTorque/2;
	}
		
	if (Reverse==true)
	{
	FL.brakeTorque=0;
	FR.brakeTorque=0;
	RL.brakeTorque=0;
	RR.brakeTorque=0;
		
///////////////////CASE 6 BRAKE
	if (GetComponent<AudioSource>().pitch/EnginePitch>=0.97f)
	{
		// Reverse uses the same limiter; below it, torque is minus half the summed torque (integer
		// halved) over 1+gear/130: 500 in gear 70 gives 250/1.538, so -162.
		GetComponent<AudioSource>().pitch=0.97f*EnginePitch;
		EngineTorque=0;
		FL.brakeTorque=100*(1-DriveWheelsFR);
		FR.brakeTorque=100*(1-DriveWheelsFR);
		RL.brakeTorque=100*DriveWheelsFR;
		RR.brakeTorque=100*DriveWheelsFR;
	} else 	{
		EngineTorque=(int)-((MaxEngineTorque+TunedPower)/2 / (1+Gears[GearIndex]/130f));
		FL.brakeTorque=0;
		FR.brakeTorque=0;
		}
///////////////////CASE 6 BRAKE
	}
	}		else 	{
	// Brake released: once nearly stopped, Reverse clears, and all four brakes are released.
	if (GetComponent<Rigidbody>().velocity.magnitude<=0.2f)
	Reverse=false;
	// Rolling back with the brake released, the reverse drive stops too.
	if (Reverse==true)
	EngineTorque=0;

		FL.brakeTorque=0;
		FR.brakeTorque=0;
		RL.brakeTorque=0;
		RR.brakeTorque=0;	
		
		
		}
	
	}
	
	//CASE 6 END
	
	

	
	
	
	
	
	
	
	
	
	WheelFrictionCurve FLwheelFriction;
	if (FL.GetGroundHit(out FLhit)) 
	{
	// Sideways grip rises with speed in integer steps, 3+Speed/50 at the front and 3+Speed/40 at
	// the rear: Speed 120 gives 5 and 6. A wheel off the ground fades its skid sound instead.
	float stiffness=3+(Speed/50) ; 
	FLwheelFriction=FL.sidewaysFriction;
	FLwheelFriction.stiffness=stiffness; 
	FL.sidewaysFriction=FLwheelFriction;
	} else{
	FL.GetComponent<AudioSource>().volume=Mathf.Lerp(FL.GetComponent<AudioSource>().volume,0,0.2f);
	}
	
	
	WheelFrictionCurve FRwheelFriction;
	if (FR.GetGroundHit(out FRhit)) 
	{
	float stiffness=3+(Speed/50) ; 
	FRwheelFriction=FR.sidewaysFriction;
	FRwheelFriction.stiffness=stiffness; 
	FR.sidewaysFriction=FRwheelFriction;
	}	else{
	FR.GetComponent<AudioSource>().volume=Mathf.Lerp(FR.GetComponent<AudioSource>().volume,0,0.2f);
	}
	
	
	
	WheelFrictionCurve RLwheelFriction;
	if (RL.GetGroundHit(out RLhit)) 
	{
	float stiffness=3+(Speed/40) ; 
	RLwheelFriction=RL.sidewaysFriction;
	RLwheelFriction.stiffness=stiffness; 
	RL.sidewaysFriction=RLwheelFriction;
	}	else{
	RL.GetComponent<AudioSource>().volume=Mathf.Lerp(RL.GetComponent<AudioSource>().volume,0,0.2f);
	}
	
	
	
	
	WheelFrictionCurve RRwheelFriction;
	if (RR.GetGroundHit(out RRhit)) 
	{
	float stiffness=3+(Speed/40) ; 
	RRwheelFriction=RR.sidewaysFriction;
	RRwheelFriction.stiffness=stiffness; 
	RR.sidewaysFriction=RRwheelFriction;
	} else{
	RR.GetComponent<AudioSource>().volume=Mathf.Lerp(RR.GetComponent<AudioSource>().volume,0,0.2f);
	}
	
	

	
	
	
	// Smoke and skid sound appear only on colliders tagged Road; fronts smoke above 0.55 forward
	// slip or 0.4 sideways, with particle speed three times the slip. Both checks pull on the same
	// wheel AudioSource, and the sideways one runs last.
	if (FL.GetGroundHit(out FLhit))
	if (FLhit.collider.tag=="Road"){
	if (Mathf.Abs(FLhit.forwardSlip)>0.55f)
	{
		FLSmoke.startSpeed=(Mathf.Abs(FLhit.forwardSlip)*3);
		FLSmoke.Emit(1);
		
		FL.GetComponent<AudioSource>().volume=Mathf.Lerp(FL.GetComponent<AudioSource>().volume,Mathf.Abs(FLhit.forwardSlip*2),0.15f);
	} else {
	FL.GetComponent<AudioSource>().volume=Mathf.Lerp(FL.GetComponent<AudioSource>().volume,0,0.1f);
	}
	
	
	if (Mathf.Abs(FLhit.sidewaysSlip)>0.4f)
	{
		FLSmoke.startSpeed=(Mathf.Abs(FLhit.sidewaysSlip)*3);
		FLSmoke.Emit(1);
		
		FL.GetComponent<AudioSource>().volume=Mathf.Lerp(FL.GetComponent<AudioSource>().volume,Mathf.Abs(FLhit.sidewaysSlip),0.15f);
		
		
	} else {
	FL.GetComponent<AudioSource>().volume=Mathf.Lerp(FL.GetComponent<AudioSource>().volume,0,0.1f);
	}}
	
	
	
	
	if (FR.GetGroundHit(out FRhit))
	if (FRhit.collider.tag=="Road"){
	
	
	if (Mathf.Abs(FRhit.forwardSlip)>0.55f)
	{
		FRSmoke.startSpeed=(Mathf.Abs(FRhit.forwardSlip)*3);
		FRSmoke.Emit(1);
		FR.GetComponent<AudioSource>().volume=Mathf.Lerp(FR.GetComponent<AudioSource>().volume,Mathf.Abs(FRhit.forwardSlip)*2,0.15f);
		
	} else {
	FR.GetComponent<AudioSource>().volume=Mathf.Lerp(FR.GetComponent<AudioSource>().volume,0,0.1f);
	}
	
	
	if (Mathf.Abs(FRhit.sidewaysSlip)>0.4f)
	{
		FRSmoke.startSpeed=(Mathf.Abs(FRhit.sidewaysSlip)*3);
		FRSmoke.Emit(1);
		FR.GetComponent<AudioSource>().volume=Mathf.Lerp(FR.GetComponent<AudioSource>().volume,Mathf.Abs(FRhit.sidewaysSlip),0.15f);
	} else {
	FR.GetComponent<AudioSource>().volume=Mathf.Lerp(FR.GetComponent<AudioSource>().volume,0,0.1f);
	}}
	
	
	
	
	
	if (RL.GetGroundHit(out RLhit))
	if (RLhit.collider.tag=="Road"){
	// Rear wheels use 0.4 for both slips and emit 1+Speed/50 particles, truncated: Speed 120 gives
	// 3.
	if (Mathf.Abs(RLhit.forwardSlip)>0.4f)
	{
		RLSmoke.startSpeed=Mathf.Abs(RLhit.forwardSlip)*(3);
		RLSmoke.Emit((int)(1+(Speed/50f)));
		RL.GetComponent<AudioSource>().volume=Mathf.Lerp(RL.GetComponent<AudioSource>().volume,Mathf.Abs(RLhit.forwardSlip*2),0.15f);
		
	} else {
	RL.GetComponent<AudioSource>().volume=Mathf.Lerp(RL.GetComponent<AudioSource>().volume,0,0.1f);
	}
	
	
	if (Mathf.Abs(RLhit.sidewaysSlip)>0.4f)
	{
		RLSmoke.startSpeed=Mathf.Abs(RLhit.sidewaysSlip)*(3);
		RLSmoke.Emit((int)(1+(Speed/50f)));
		RL.GetComponent<AudioSource>().volume=Mathf.Lerp(RL.GetComponent<AudioSource>().volume,Mathf.Abs(RLhit.sidewaysSlip),0.15f);
	} else {
	RL.GetComponent<AudioSource>().volume=Mathf.Lerp(RL.GetComponent<AudioSource>().volume,0,0.1f);
	}}
	
	
	
	
	
	if (RR.GetGroundHit(out RRhit))
	if (RRhit.collider.tag=="Road"){
	if (Mathf.Abs(RRhit.forwardSlip)>0.4f)
	{
		RRSmoke.startSpeed=Mathf.Abs(RRhit.forwardSlip)*(3);
		RRSmoke.Emit((int)(1+(Speed/50f)));
		RR.GetComponent<AudioSource>().volume=Mathf.Lerp(RR.GetComponent<AudioSource>().volume,Mathf.Abs(RRhit.forwardSlip*2),0.15f);
		
	} else {
	RR.GetComponent<AudioSource>().volume=Mathf.Lerp(RR.GetComponent<AudioSource>().volume,0,0.1f);
	}
	
	
	if (Mathf.Abs(RRhit.sidewaysSlip)>0.4f)
	{
		RRSmoke.startSpeed=Mathf.Abs(RRhit.sidewaysSlip)*(3);
		RRSmoke.Emit((int)(1+(Speed/50f)));
		RR.GetComponent<AudioSource>().volume=Mathf.Lerp(RR.GetComponent<AudioSource>().volume,Mathf.Abs(RRhit.sidewaysSlip),0.15f);
	} else {
	RR.GetComponent<AudioSource>().volume=Mathf.Lerp(RR.GetComponent<AudioSource>().volume,0,0.1f);
	}}	
	
	
	
	
	
	

//COLLIDER

	
	ApplyLocalPositionToVisuals(FL);
	ApplyLocalPositionToVisuals(FR);
	ApplyLocalPositionToVisuals(RL);
	ApplyLocalPositionToVisuals(RR);

	
	
	
	
	
}

/// <summary>
/// Copies the collider's world pose to the child named Wheel under the collider's parent, so the
/// mesh follows spin, steering and suspension; that child must exist.
/// </summary>
public void ApplyLocalPositionToVisuals(WheelCollider collider)
{

	Transform visualWheel= collider.transform.parent.transform.Find("Wheel");
	
	
	
	
	Vector3 position;

	Quaternion rotation;

	collider.GetWorldPose(out position,out rotation);
	
	
	visualWheel.transform.position = position;

	visualWheel.transform.rotation = rotation;
}






public void OnCollisionEnter(Collision col){
	
	
	ContactPoint contact = col.contacts[0];
	// FromToRotation turns the effect's up axis onto the first contact's normal.
	Quaternion rot=Quaternion.FromToRotation(Vector3.up, contact.normal);
	// A hit with relative speed above 3 plays the crash sound and spawns a CrashFX that is
	// destroyed after a second.
	if (col.relativeVelocity.magnitude>3)
	{
	CrashSound.Play();
	GameObject cr=(GameObject)Instantiate(CrashFX,contact.point,rot);
	Destroy(cr,1);
	}
	
	// A relative speed above 25 against an object tagged Cop ends the run, just as crossing the
	// finish does.
	if (Finish==false)
	if (col.relativeVelocity.magnitude>25)
	if (col.collider.tag=="Cop") 
	Finish=true;
	
  
  
  
  }

}
