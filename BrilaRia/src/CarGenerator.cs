using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/* 
 * spawn car objects, power ups etc
 * all based on using Time.time, which uses the same clock for all of them
 */

public class CarGenerator : MonoBehaviour
{

    //List of objects we want
    //Go takes in GameObjects at a time
    public List<GameObject> VehiclePrefabs;
    public GameObject PowerUpPrefab;

    //Float says when we want to create the next car.
    private float NextCarCreateTime;
    private float NextPowerUpCreateTime;
    public float NewCarSpeed;
    public float Size = 2.5f;

    //Difficulty, holds the state for how difficult it is to avoid a car, it sets the time between spawns
    private float Difficulty = 0.07f;

    // Use this for initialization
    void Start()
    {
        // Both timers start at now, so the first car and the first power-up appear on the first
        // Update.
        NextCarCreateTime = Time.time;
        NextPowerUpCreateTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        if (NextCarCreateTime <= Time.time)
        {
            // With Difficulty 0.07 a car spawns every 0.35 s, at most one per frame.
            NextCarCreateTime = Time.time + (Difficulty * 5);
            //choose a random index in our list
            int index = Random.Range(0, VehiclePrefabs.Count);
            //People would find a car, and instead of having to add a double[], we just add empties and instantiate objects from a list.
            GameObject newCar = Instantiate(VehiclePrefabs[index]);

            //random position on the y axis
            float NextPosition = Random.Range(-9f, 9f);

            //place the object ahead of the racer
            newCar.transform.position = new Vector3(100, NextPosition, 1);
            // We need the script VehicleController to get the speed, access the list of game objects from gamecontroller by using get component

            newCar.GetComponent<VehicleController>().VehicleSpeed = NewCarSpeed * 1;

            // Size and tilt randomisation applies only in the scene named "SuperFlyNew".
            if (SceneManager.GetActiveScene().name == "SuperFlyNew")
            {
                // Each axis changes by between -Size/3 and Size, e.g. -0.833 to 2.5 with Size 2.5.
                float NewX = newCar.transform.localScale.x + Random.Range(-Size / 3, Size);
                float NewY = newCar.transform.localScale.y + Random.Range(-Size / 3, Size);
                float NewZ = newCar.transform.localScale.z + Random.Range(-Size / 3, Size);
                newCar.transform.localScale = new Vector3(NewX, NewY, NewZ);

                float NewPX = newCar.transform.localEulerAngles.x + Random.Range(-45f, 45f);
                float NewPY = newCar.transform.localEulerAngles.y + Random.Range(-45f, 45f);
                float NewPZ = newCar.transform.localEulerAngles.z + Random.Range(-45f, 45f);
                newCar.transform.localRotation = Quaternion.Euler(NewPX, NewPY, NewPZ);
            }
        }

        if (NextPowerUpCreateTime <= Time.time)
        {
            // Power-ups come every 1.05 s, three times the car interval.
            NextPowerUpCreateTime = Time.time + (Difficulty * 15); // multiply these by a factor
            GameObject NewPowerUp = Instantiate(PowerUpPrefab);

            //Limit it to not cross border
            float NextPosition = Random.Range(-8.5f, 8.5f);
            // Spawns at x 100, ahead of the ship; VehicleController removes it below x -50.
            NewPowerUp.transform.position = new Vector3(100, NextPosition, 0.4f);
            // The power-up prefab must also carry a VehicleController, and it travels at car
            // speed.
            NewPowerUp.GetComponent<VehicleController>().VehicleSpeed = NewCarSpeed * 1;
        }
    }
}
