using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Bot : MonoBehaviour
{
    public Transform Pilot; // невидимый объект для крутки колес при езде по разметке
    public Transform Way; // разметка
    public int WayIndex; // переменная для определения следования по разметке

    // графические объекты и тексутры для перекраски
    public GameObject BodyMesh;
    public Renderer[] BodyPaints;
    public Renderer[] RimPaints;
    public Material BodyColor;
    public Material NeonColor;
    public GameObject Neon;
    public GameObject Shadow;
    public Material RimColor;
    public GameObject[] DecalsObj;
    public Material[] DecalMats;
    public Texture[] DecalsR;
    public Texture[] DecalsL;
    public float RedTint;
    public float GreenTint;
    public float BlueTint;

    // настройки для машин ботов
    public GameObject BackFire; // фейерверки
    public GameObject Nitro; // объект нитро в компльте с эффектами и колайдерами
    public float Nitrolb = 5; // нитро топливо
    public int NitroPower = 50; // сила нитро
    public bool NitroActivate; // включено ли нитро
    public int NowNitroPower;
    public int Power; // сила мотора
    public int[] Gears; // список со скоростями на разных передачах
    public int GearIndex; // переменная, указывающая на текущую скорость из переменной Gears
    public float ShiftTime = 0.3f; // время переключения скорости
    public int Speed; // скорость
    public float RPM; // обороты
    public int Angle; // угол поворота колес

    public WheelCollider FL; // колайдер переднего левого колеса
    public WheelCollider RL; // колайдер заднего левого колеса
    public WheelCollider FR; // колайдер переднего правого колеса
    public WheelCollider RR; // колайдер заднего правого колеса
    public bool Started; // началась ли гонка

    public GameObject Car; // машина игрока
    public float DriveWheelsFR = 1; // тип привода. 0 - передний, 1 - задний, 0.5 - полный

    public bool Clutch; // переключение скорости
    public Transform FLWheel; // передние визуальные левые колеса
    public Transform RLWheel; // задние визуальные левые колеса
    public Transform FRWheel; // передние визуальные правые колеса
    public Transform RRWheel; // задние визуальные правые колеса
    public bool Finish; // машина пересекла финишную линию

    public virtual IEnumerator GearUp()
    {
        Clutch = true;
        yield return new WaitForSeconds(ShiftTime);
        if (GearIndex < Gears.Length - 1)
            GearIndex++;

        Clutch = false;

        // There is a 1 in 3 chance after each upshift.
        if (Random.Range(0, 3) == 1) // включение нитро на рандомной скорости
            NitroActivate = true;

        // The backfire flashes only on shifts made at pitch 0.5 or higher: it waits up to 0.1 s,
        // then shows for 0.01 to 0.03 s.
        if (GetComponent<AudioSource>().pitch >= 0.5f)
        {
            yield return new WaitForSeconds(Random.Range(0, 0.1f));
            BackFire.SetActive(true);
            yield return new WaitForSeconds(Random.Range(0.01f, 0.03f));
            BackFire.SetActive(false);
        }
    }

    // переключение скорости
    public virtual IEnumerator GearDown() 
    {
        Clutch = true;
        // A downshift takes half the upshift time.
        yield return new WaitForSeconds(ShiftTime / 2);
        if (GearIndex > 0)
            GearIndex--;

        Clutch = false;
    }

	// Use this for initialization
	public virtual IEnumerator Start ()
    {
        Pilot = new GameObject("Pilot").transform;
        Pilot.position = transform.position;
        Pilot.transform.parent = transform;

        Way = GameObject.Find("Way").transform; // находим игровой объект с названием Way
        // Every child of BodyMesh is expected to have a Renderer.
        BodyPaints = new Renderer[BodyMesh.transform.childCount];

        for (int p = 0; p < BodyMesh.transform.childCount; p++)
        {
            BodyPaints[p] = BodyMesh.transform.GetChild(p).GetComponent<Renderer>();
        }

        Car = GameObject.FindGameObjectWithTag("Player"); // находим объект в RigidBody с тегом Player

        // Renderer materials and projector materials of every bot point at these private copies,
        // so recolouring one bot leaves the others unchanged.
        BodyColor = Instantiate(BodyColor) as Material; // разовый Instantiate для корректной покраски. без этого каждая из машин будет перетекущивать каждую
        RimColor = Instantiate(RimColor) as Material;
        NeonColor = Instantiate(NeonColor) as Material;
        for (int m = 0; m < DecalMats.Length; m++)
        {
            Material shared = DecalMats[m];
            DecalMats[m] = Instantiate(shared) as Material;
            foreach (GameObject decal in DecalsObj)
            {
                Renderer paint = decal.GetComponent<Renderer>();
                paint.sharedMaterials = System.Array.ConvertAll(paint.sharedMaterials, mat => mat == shared ? DecalMats[m] : mat);
            }
        }

        // -1 means no vinyl; any other value indexes DecalsR and DecalsL, so DecalsL needs at
        // least as many entries as DecalsR.
        int vinyl = Random.Range(-1, DecalsR.Length); // рандомный список с винилом, или совсем без него

        if (vinyl > -1)
        {
            for (int i = 0; i < DecalsObj.Length; i++)
            {
                // When a vinyl is used, each decal is lifted by 0.001 along local y.
                DecalsObj[i].transform.localPosition = new Vector3(DecalsObj[i].transform.localPosition.x, DecalsObj[i].transform.localPosition.y + 0.001f, DecalsObj[i].transform.localPosition.z);
            }

            if (DecalMats.Length > 0)
            {
                RedTint = Random.value;
                GreenTint = Random.value;
                BlueTint = Random.value;
                DecalMats[0].color = new Color(RedTint, GreenTint, BlueTint);
                // The checks run in order and the last match wins. For example, R 0.1, G 0.1 and B
                // 0.2 end up as (0, 0, 0.2).
                if (RedTint + GreenTint > 1.8f)
                    DecalMats[0].color = new Color(RedTint, GreenTint, 0);

                if (BlueTint + GreenTint < 0.5f)
                    DecalMats[0].color = new Color(RedTint, 0, 0);

                if (BlueTint + RedTint < 0.5f)
                    DecalMats[0].color = new Color(0, GreenTint, 0);

                if (RedTint + GreenTint + BlueTint < 0.5f)
                    DecalMats[0].color = new Color(0, 0, 0);

                if (RedTint + GreenTint + BlueTint > 2.8f)
                    DecalMats[0].color = new Color(1, 1, 1);

                if (GreenTint + RedTint < 0.5f)
                    DecalMats[0].color = new Color(0, 0, BlueTint);

                for (int m = 0; m < DecalMats.Length; m++)
                {
                    DecalMats[m].color = DecalMats[0].color;

                    if (DecalMats[m].name.Contains("R"))
                        DecalMats[m].mainTexture = DecalsR[vinyl];

                    // A material name containing both R and L ends up with the L texture.
                    if (DecalMats[m].name.Contains("L"))
                        DecalMats[m].mainTexture = DecalsL[vinyl];
                }
            }
        }

        RedTint = Random.value; // рандомная покраска машин ботов
        GreenTint = Random.value;
        BlueTint = Random.value;
        BodyColor.color = new Color(RedTint, GreenTint, BlueTint);
        if (RedTint + GreenTint > 1.8f)
            BodyColor.color = new Color(RedTint, GreenTint, 0);

        if (BlueTint + GreenTint < 0.5f)
            BodyColor.color = new Color(RedTint, 0, 0);

        if (BlueTint + RedTint < 0.5f)
            BodyColor.color = new Color(0, GreenTint, 0);

        if (RedTint + GreenTint + BlueTint < 0.5f)
            BodyColor.color = new Color(0, 0, 0);

        if (RedTint + GreenTint + BlueTint > 2.8f)
            BodyColor.color = new Color(1, 1, 1);

        if (GreenTint + RedTint < 0.5f)
            BodyColor.color = new Color(0, 0, BlueTint);

        RedTint = Random.value;
        GreenTint = Random.value;
        BlueTint = Random.value;
        RimColor.color = new Color(RedTint, GreenTint, BlueTint);
        if(RedTint + GreenTint > 1.8f)
            RimColor.color = new Color(RedTint, GreenTint, 0);

        if (BlueTint + GreenTint < 0.5f)
            RimColor.color = new Color(RedTint, 0, 0);

        if (BlueTint + RedTint < 0.5f)
            RimColor.color = new Color(0, GreenTint, 0);

        if (RedTint + GreenTint + BlueTint < 0.5f)
            RimColor.color = new Color(0, 0, 0);

        if (RedTint + GreenTint + BlueTint > 2.8f)
            RimColor.color = new Color(1, 1, 1);

        if (GreenTint + RedTint < 0.5f)
            RimColor.color = new Color(0, 0, BlueTint);

        // Neon and shadow are exclusive; one of them is always on.
        if (Random.Range(0, 2) == 1) // рандомное включение неоновой подсветки
        {
            Shadow.SetActive(false);
            Neon.SetActive(true);
            RedTint = Random.value;
            GreenTint = Random.value;
            BlueTint = Random.value;
            // Neon channels can reach 2, but the white case below stays at 1.
            NeonColor.color = new Color(RedTint * 2, GreenTint * 2, BlueTint * 2); // умножается на 2 для более яской подсветки
            if (RedTint + GreenTint > 1.8f)
                NeonColor.color = new Color(RedTint * 2, GreenTint * 2, 0);

            if (BlueTint + GreenTint < 0.5f)
                NeonColor.color = new Color(RedTint * 2, 0, 0);

            if (BlueTint + RedTint < 0.5f)
                NeonColor.color = new Color(0, GreenTint * 2, 0);

            if (RedTint + GreenTint + BlueTint < 0.5f)
                NeonColor.color = new Color(0, 0, 0);

            if (RedTint + GreenTint + BlueTint > 2.8f)
                NeonColor.color = new Color(1, 1, 1);

            if (GreenTint + RedTint < 0.5f)
                NeonColor.color = new Color(0, 0, BlueTint * 2);
        }
        else
        {
            Shadow.SetActive(true);
            Neon.SetActive(false);
        }

        for (int m1 = 0; m1 < BodyPaints.Length; m1++) // крашение кузова
        {
            // Reading Renderer.materials gives this renderer its own material copies, so only this
            // bot is recoloured. Only materials whose name contains Body are painted.
            for(int m0 = 0; m0 < BodyPaints[m1].materials.Length; m0++)
                if (BodyPaints[m1].materials[m0].name.Contains("Body"))
                    BodyPaints[m1].materials[m0].color = BodyColor.color;
        }

        for (int m1 = 0; m1 < RimPaints.Length; m1++) // крашение дисков
        {
            for (int m0 = 0; m0 < RimPaints[m1].materials.Length; m0++)
                if (RimPaints[m1].materials[m0].name.Contains("Rim"))
                    RimPaints[m1].materials[m0].color = RimColor.color;
        }

        Neon.GetComponent<Projector>().material = NeonColor; // крашение неоновой подсветки

        FL = transform.Find("FL/Collider").GetComponent<WheelCollider>(); // поиск дочернего объекта с названием FL, который находится с дочерним объектом с названием Collider, и присвоение ему колайдера
        FR = transform.Find("FR/Collider").GetComponent<WheelCollider>(); // поиск дочернего объекта с названием FR, который находится с дочерним объектом с названием Collider, и присвоение ему колайдера
        RL = transform.Find("RL/Collider").GetComponent<WheelCollider>(); // поиск дочернего объекта с названием RL, который находится с дочерним объектом с названием Collider, и присвоение ему колайдера
        RR = transform.Find("RR/Collider").GetComponent<WheelCollider>(); // поиск дочернего объекта с названием RR, который находится с дочерним объектом с названием Collider, и присвоение ему колайдера

        FLWheel = transform.Find("FL/Wheel"); // поиск дочернего объекта с названием FL, который находится с дочерним объектом с названием Wheel, и присвоение ему визуальной модели колеса
        FRWheel = transform.Find("FR/Wheel"); // поиск дочернего объекта с названием FR, который находится с дочерним объектом с названием Wheel, и присвоение ему визуальной модели колеса
        RLWheel = transform.Find("RL/Wheel"); // поиск дочернего объекта с названием RL, который находится с дочерним объектом с названием Wheel, и присвоение ему визуальной модели колеса
        RRWheel = transform.Find("RR/Wheel"); // поиск дочернего объекта с названием RR, который находится с дочерним объектом с названием Wheel, и присвоение ему визуальной модели колеса

        GetComponent<Rigidbody>().centerOfMass = new Vector3(transform.GetComponent<Rigidbody>().centerOfMass.x, -0.45f, transform.GetComponent<Rigidbody>().centerOfMass.z); // понижение центра тяжести

        GetComponent<Rigidbody>().mass = Car.GetComponent<Rigidbody>().mass; // установка массы, такую же как и у игрока

        // The Car component values below are read only after this delay; the mass above is copied
        // before it.
        yield return new WaitForSeconds(0.1f);

        DriveWheelsFR = Car.GetComponent<Car>().DriveWheelsFR;

        if (Car.GetComponent<Car>().NitroPower > 0) // если игрок выбрал машину с любым количеством нитро, то и у бота нитро будет
        {
            // Integer Random.Range excludes the upper bound, so this yields 3.
            Nitrolb = Random.Range(3, 4);
            // The offset ranges from -10 to 9.
            NitroPower = Car.GetComponent<Car>().NitroPower + Random.Range(-10, 10);
        }
        else // иначе оно отсутствует у бота
        {
            Nitrolb = 0;
            NitroPower = 0;
        }

        for (int g = 0; g < Gears.Length; g++) // расчет скорости на разных передачах, основываясь на силе двигателя игрока
        {
            Power = Car.GetComponent<Car>().MaxEngineTorque + Car.GetComponent<Car>().TunedPower;
            // Power is clamped to 300..800 before scaling. With Power 500, gear 0 gives 70, gear 1
            // gives 170, and gear 5 uses 0.16 and gives 651. The random offset from -10 to 14 is
            // added afterwards.
            Gears[g] = (int)(Mathf.Clamp(Power, 300, 800) * 0.14f * (1 + g / 0.7f));

            // The sixth and last gear uses 0.16, as the player's does in Car.Start.
            if(g == 5)
                Gears[g] = (int)(Mathf.Clamp(Power, 300, 800) * 0.16f * (1 + g / 0.7f));

            Gears[g] += Random.Range(-10, 15); // рандомная разница скорости на передачах
        }

        yield return new WaitForSeconds(3.9f); // ждем, пока игрок начнет гонку. ждем на несколько секунд меньше, чтобы включился двигатель и боты поехали до старта
        Started = true;

        // This is a 1 in 2 chance at race start.
        if (Random.Range(0, 2) == 1) // включение нитро на рандомной скорости
            NitroActivate = true;
    }

    public virtual void FixedUpdate ()
    {
        // Rear-wheel and all-wheel drive (0.5 and above) read the rear left wheel; front-wheel
        // drive reads the front left wheel.
        if (DriveWheelsFR >= 0.5f)
            RPM = RL.rpm; // обороты задние левые колеса (пригодится в расчетах оборотов для переключения скорости)

        else
            RPM = FL.rpm; // обороты передние левые колеса (пригодится в расчетах оборотов для переключения скорости)

        if (Nitrolb > 0) // если нитро топливо не пустое
        {
            Nitro.SetActive(NitroActivate);
            if (Nitro.activeSelf)
            {
                // 3 units of nitro fuel last 100 physics steps.
                Nitrolb -= 0.03f;
                NowNitroPower = NitroPower; // каждый fixedtime -0.03f убывать будет
            }

            else
                NowNitroPower = 0;
        }

        else // отключение нитро, если оно пустое
        {
            NowNitroPower = 0;
            Nitro.SetActive(false);
        }

        // For example, 20 m/s reads as 70.
        Speed = (int)Mathf.Round(GetComponent<Rigidbody>().velocity.magnitude * 3.5f); // расчет скорости. m/s в k/h

        if (Clutch == false)
        {
            // Upshift needs pitch of at least 0.95 and speed of at least the gear top speed /
            // 1.13; a 170 gear shifts from 151. The Clutch check stops a second shift from
            // starting mid-shift.
            if (!(GetComponent<AudioSource>().pitch < 0.95f)) // переключение скорости
                if (!(Speed < Gears[GearIndex] / 1.13f))
                    if (GearIndex < Gears.Length - 1)
                        StartCoroutine(GearUp());

            // Downshift needs pitch under 0.35 and speed of at most gear speed / 1.5; for a 170
            // gear that is 113.
            if (GetComponent<AudioSource>().pitch < 0.35f)
                if (!(Speed > Gears[GearIndex] / 1.5f))
                    if (GearIndex > 0)
                        StartCoroutine(GearDown());
        }

        // While Clutch is set, all wheels get zero torque, and the torque block below is skipped
        // for the whole shift time.
        if(Clutch == true) // обнуление оборотов с плавным уменьшением звука, если включился сценарий переключения скорости
        {
            GetComponent<AudioSource>().volume = Mathf.Lerp(GetComponent<AudioSource>().volume, 0.5f, 0.2f);
            GetComponent<AudioSource>().pitch = Mathf.Lerp(GetComponent<AudioSource>().pitch, 0.1f, 0.02f);

            FL.motorTorque = 0;
            FR.motorTorque = 0;
            RL.motorTorque = 0;
            RR.motorTorque = 0;
        }

        // A Unity object tests false once destroyed or unassigned, so the player car is looked up
        // again until one exists.
        if (Car == false)
        {
            if (GameObject.FindGameObjectWithTag("Player") != null)
                Car = GameObject.FindGameObjectWithTag("Player");
        }

        else
        {
            // Pitch 0.97 acts as a rev limit: the engine sound is held there, Power is zeroed and
            // the drive wheels brake at 100 times their share.
            if (GetComponent<AudioSource>().pitch >= 0.97f)
            {
                GetComponent<AudioSource>().pitch = 0.97f;
                Power = 0;
                FL.brakeTorque = 100 * (1 - DriveWheelsFR);
                FR.brakeTorque = 100 * (1 - DriveWheelsFR);
                RL.brakeTorque = 100 * DriveWheelsFR;
                RR.brakeTorque = 100 * DriveWheelsFR;
            }

            if ((GetComponent<AudioSource>().pitch >= 0.97f) && Speed >= Gears[GearIndex])
            {
                Power = 0;
                GetComponent<AudioSource>().pitch = 0.97f;
                FL.brakeTorque = 100 * (1 - DriveWheelsFR);
                FR.brakeTorque = 100 * (1 - DriveWheelsFR);
                RL.brakeTorque = 100 * DriveWheelsFR;
                RR.brakeTorque = 100 * DriveWheelsFR;
            }

            else // увеличение силы колес, в зависимости от оборотов
            {
                // Torque scales with pitch and drops in higher gears. For example, torque 400,
                // tuning 0 and pitch 0.5 in a 170 gear give 460 * 0.7 / 1.85 = 174.
                Power = (int) ((Car.GetComponent<Car>().MaxEngineTorque + Car.GetComponent<Car>().TunedPower + 60) * Mathf.Clamp(GetComponent<AudioSource>().pitch * 1.4f, 0.5f, 1) / (1 + Gears[GearIndex] / 200f));

                if (Started)
                {
                    FL.brakeTorque = 0;
                    FR.brakeTorque = 0;
                    RL.brakeTorque = 0;
                    RR.brakeTorque = 0;
                }
            }

            DriveWheelsFR = Car.GetComponent<Car>().DriveWheelsFR;
        }

        // Past z 1905 the bot counts as not racing, so the block below brakes all wheels at 3000.
        if (transform.position.z > 1905)
            Started = false;

        if (!Clutch)
        {
            if (Started) // увеличение оборотов двигателя
            {
                GetComponent<AudioSource>().volume = 1.0f;
                if (GearIndex != 0)
                    GetComponent<AudioSource>().pitch = Mathf.Clamp(Mathf.Lerp(GetComponent<AudioSource>().pitch, 0.1f + Mathf.Abs(RPM / (Gears[GearIndex] * 10)), 0.1f), 0, 1);

                else if(Mathf.Abs(RPM) < 100)
                    GetComponent<AudioSource>().pitch = Mathf.Clamp(Mathf.Lerp(GetComponent<AudioSource>().pitch, 0.4f, 0.05f), 0, 1);

				else
					GetComponent<AudioSource>().pitch = Mathf.Clamp(Mathf.Lerp(GetComponent<AudioSource>().pitch, 0.1f + Mathf.Abs(RPM / (Gears[GearIndex] * 10)), 0.1f), 0, 1);
            }

            if (Started) // в начале машины не начинают ехать, отправка сигнала на начало движения
            {
                // The front wheels get 1 - DriveWheelsFR of the torque and the rear wheels get
                // DriveWheelsFR. With 0.5, each axle gets half.
                FL.motorTorque = 8.0f * (Power + NowNitroPower) * (1.0f - DriveWheelsFR); // независимая подача моща на колеса
                FR.motorTorque = 8.0f * (Power + NowNitroPower) * (1.0f - DriveWheelsFR);// независимая подача моща на колеса
                RL.motorTorque = 8.0f * (Power + NowNitroPower) * DriveWheelsFR;// независимая подача моща на колеса
                RR.motorTorque = 8.0f * (Power + NowNitroPower) * DriveWheelsFR;// независимая подача моща на колеса

                // Only the front brakes are released here; the rear brakes keep the value set by
                // the rev-limit step.
                FL.brakeTorque = 0;
                FR.brakeTorque = 0;
            }

            else // стоим на месте и ресует форсаж, которого на самом деле нету, если по сути обычный мопед
            {
                FL.motorTorque = 0;
                FR.motorTorque = 0;
                RL.motorTorque = 0;
                RR.motorTorque = 0;

                FL.brakeTorque = 3000;
                FR.brakeTorque = 3000;
                RL.brakeTorque = 3000;
                RR.brakeTorque = 3000;
                GetComponent<AudioSource>().pitch = Mathf.Clamp(Mathf.Lerp(GetComponent<AudioSource>().pitch, 1f, 0.05f), 0, 1);
            }
        }

        // This block runs after the torque code above, so near a waypoint its brake and torque
        // values override the ones set there for this step.
        if (Way != null) // если разметка найдена, то запускается алгоритм следования по разметке
        {
            if (Way.childCount > 0)
            {
                // The braking radius grows with speed and is wider than the advance radius below.
                // At 140 it is 33.3 against 29.8, so a fast bot brakes before it switches to the
                // next waypoint.
                if (Vector3.Distance(transform.position, Way.GetChild(WayIndex).position) < Speed / 4.2f)
                {
                    if(Speed >= 140)
                    {
                        FL.motorTorque = 0;
                        FR.motorTorque = 0;
                        RL.motorTorque = 0;
                        RR.motorTorque = 0;
                        FL.brakeTorque = 9600;
                        FR.brakeTorque = 9600;
                        RL.brakeTorque = 9600;
                        RR.brakeTorque = 9600;
                    }

                    else
                    {
                        FL.brakeTorque = 0;
                        FR.brakeTorque = 0;
                        RL.brakeTorque = 0;
                        RR.brakeTorque = 0;
                    }
                }

                if (Vector3.Distance(transform.position, Way.GetChild(WayIndex).position) < Speed / 4.7f)
                {
                    // After the last child of Way the index wraps to 0, so the route loops.
                    // WayIndex must stay below Way.childCount.
                    if(WayIndex < Way.childCount - 1)
                        WayIndex++;

                    else
                        WayIndex = 0;
                }

                // Pilot is a child of the bot, so its local yaw after LookAt is the bearing to the
                // waypoint relative to the car's heading.
                Pilot.LookAt(Way.GetChild(WayIndex));
            }
        }

        // localEulerAngles.y is in 0..360. Bearings under 110 steer by twice the angle, capped at
        // 110; for example 20 gives 40.
        if (Pilot.localEulerAngles.y < 110)
            Angle = (int)(Mathf.Clamp(Pilot.localEulerAngles.y, -55, 55) * 2);

        // Bearings over 250 steer the other way; for example 340 gives -40.
        if (Pilot.localEulerAngles.y > 250)
            Angle = (int)(-Mathf.Clamp(360 - Pilot.localEulerAngles.y, -55, 55) * 2);

        // Targets behind the car steer by twice (y - 90), capped at 110; for example 120 gives 60
        // and 200 gives 110.
        if (Pilot.localEulerAngles.y <= 250 && Pilot.localEulerAngles.y >= 110)
            Angle = (int)(-Mathf.Clamp(90 - Pilot.localEulerAngles.y, -55, 55) * 2);

        FL.steerAngle = Angle; // поворачивает колеса, в зависимости от самого Pilot
        FR.steerAngle = Angle; // поворачивает колеса, в зависимости от самого Pilot

        ApplyLocalPositionToVisuals(FL); // применение позиций в колайдеры. задействовано для того, чтобы визуал колес двигался по позиции колес в реальном времени
        ApplyLocalPositionToVisuals(FR); // применение позиций в колайдеры. задействовано для того, чтобы визуал колес двигался по позиции колес в реальном времени
        ApplyLocalPositionToVisuals(RL); // применение позиций в колайдеры. задействовано для того, чтобы визуал колес двигался по позиции колес в реальном времени
        ApplyLocalPositionToVisuals(RR); // применение позиций в колайдеры. задействовано для того, чтобы визуал колес двигался по позиции колес в реальном времени
    }

    // переключение координат с колайдеров на визуал. соединение GetWorldPose по матричному преобразованию на позицию колеса
    public virtual void ApplyLocalPositionToVisuals(WheelCollider collider)
    {
        // The collider's parent must have a child named Wheel, whose pivot is placed at the
        // collider's world pose.
        Transform visualWheel = collider.transform.parent.transform.Find("Wheel");
        Vector3 position;
        Quaternion rotation;
        collider.GetWorldPose(out position, out rotation);
        visualWheel.transform.position = position;
        visualWheel.transform.rotation = rotation;
    }

    // функция вызывается когда машина ударяется
	public virtual void OnCollisionEnter(Collision col) 
    {
        // Above 125 m/s of impact the rotation locks are lifted and Started is cleared, so the
        // brakes hold at 3000. The random steer ranges from -5 to 4.
        if (col.relativeVelocity.magnitude > 125) // если в кого-то врезался
        {
            GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None; // машину переворачивает
            Started = false;
            Angle = Random.Range(-5, 5);
            FL.steerAngle = Angle;
            FR.steerAngle = Angle;
        }
    }
}
