using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AndroidInput : MonoBehaviour
{
    public GameObject Car;
    public GameObject InputTab;

	// Use this for initialization
	public virtual IEnumerator Start ()
    {
        if (Application.platform == RuntimePlatform.Android)
            InputTab.SetActive(true);

        else // сенсорный интерфейс отображается только на андроиде
            InputTab.SetActive(false);

        yield return new WaitForSeconds(0.01f); // ждем, пока заспавнится машина игрока
        Car = GameObject.FindGameObjectWithTag("Player"); // находим объект в RigidBody с тегом Player

        // This only switches the nitro button on; for a car without nitro the button keeps its
        // scene state.
        if (Car.GetComponent<Car>().NitroPower > 0)
            InputTab.transform.Find("Nitro").gameObject.SetActive(true); // если запустить игру на андроиде на машине у которой нету нитро, то кнопка нитро будет выключена
    }
	
	public virtual void FixedUpdate () 
    {
    }

    // функции, которые вызываются по зажатию кнопок
    // поскольку теги не отображаются в инспекторе, нет смысла выносить их в скрипт Car
    public virtual void SetGas(bool pressed) // активируем кнопку газ
    {
        Car.GetComponent<Car>().Gas = pressed;
    }

    public virtual void SetNitro(bool pressed) // активируем кнопку нитро
    {
        // Nitro is turned on and off by toggling the car's nitro object itself.
        Car.GetComponent<Car>().Nitro.SetActive(pressed);
    }

    public virtual void SetBrake(bool pressed) // активируем кнопку тормоза
    {
        Car.GetComponent<Car>().Brake = pressed;
        // Releasing the brake always clears Reverse, so the shift buttons work again.
        if (pressed == false)
            Car.GetComponent<Car>().Reverse = false;
    }

    public virtual void ShiftUp() // активируем кнопку переключения скорости
    {
        // Shift buttons do nothing while Reverse is set.
        if (Car.GetComponent<Car>().Reverse == false)
            StartCoroutine(Car.GetComponent<Car>().GearUp());
    }

    public virtual void ShiftDown() // активируем кнопку уменьшения скорости
    {
        if (Car.GetComponent<Car>().Reverse == false)
            StartCoroutine(Car.GetComponent<Car>().GearDown());
    }
}
