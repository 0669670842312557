using System.Collections;
using BrilaRia;
using UnityEngine;
using UnityEngine.SceneManagement;
   
/// <summary>
/// movement speed of all objects
/// 0.05f, so super slow - - is the z axis a co-ordinate of how many units in space
/// </summary>
public class AsteroidRacerPlayerController : MonoBehaviour
{
    //hardcoded keys at beginning, but we made it dynamic with an array
    public string[] MoveUpKeys;
    /// <summary>
    /// Entries are passed to Input.GetKey, which throws on a key name it does not know.
    /// </summary>
    public string[] MoveDownKeys;


    //speed of the rocket, using this to get to our moving variables, link it to the gamecontroller script
    public AsteroidRacerGameController GameController;
    //speed of the movement
    public float MovementSpeed;
    //How fast we want to accelerate !!!!!!
    public float AccelerometerSpeed = 1.25f;
    //We want a max speed because we dont want the square to literally fly away, keep the game even.
    public float MaxAccelerometerSpeed = 10f;

    //Check if player is dead or not
    private bool PlayerDead;
    //we need an explosion when the player hits a car
    public GameObject Explosion;


    /// <summary>
    /// Each frame computes a new y only; x stays at -17.14 and z at 0.
    /// </summary>
    private void Update()
    {
        //just for movement, if any other device can move over the x axis, but not with an accelerometer.
        //now the square is going in a straight line

        //starting variable on Y axis set at 0
        //in this case, car is going at position Y
        float NextMoveDir = 0;

        // Tilt wins: on any device with an accelerometer or gyroscope the key arrays are never
        // read.
        if (SystemInfo.supportsAccelerometer || SystemInfo.supportsGyroscope)
        {
            //we need our position variable, because if the y axis hits terrain of screen(top/bottom), we want to be able to restrict
            //how far our key can be pressed
            NextMoveDir = transform.position.y;

            //we subtract from the Y axis the x axis position times accelerometer speed
            //and clamp the step to MaxAccelerometerSpeed times Time.deltaTime
            NextMoveDir += Mathf.Clamp(-Input.acceleration.x * AccelerometerSpeed, -MaxAccelerometerSpeed * Time.deltaTime,
                MaxAccelerometerSpeed * Time.deltaTime);
        }

        else
        {
            //see whether any of the keys are pressed or not
            //set to false because the keys arent pressed by default.
            bool up = false;
            bool down = false;

            //goes over each key, if any of the keys are pressed, we set an up bool
            foreach (string key in MoveUpKeys)
            {
                // Any one matching key is enough, and holding both an up and a down key cancels to
                // no movement.
                if (Input.GetKey(key))
                {
                    up = true;
                }
            }

            foreach (string key in MoveDownKeys)
            {
                if (Input.GetKey(key))
                {
                    down = true;
                }
            }

            //increase the position by the movement speed, and subtract by movementspee
            if (up)
            {
                NextMoveDir += MovementSpeed;
            }
            if (down)
            {
                NextMoveDir -= MovementSpeed;
            }

            //set that movement speed is made independant to the update speed (framerate) of the screen with Time.deltaTime
            NextMoveDir *= Time.deltaTime;

            //our new position is now NextMoveDir, controlled by keyboard or accelerometer
            //we do the movement with Time.deltaTime so it works smoothly on update.
            NextMoveDir += transform.position.y;
        }

        //we now need to clamp our screen to the max on the top and the bottom, as with our terrain.
        NextMoveDir = Mathf.Clamp(NextMoveDir, -8.5f, 8.5f);

        // y is held within ±8.5, the same band power-ups spawn in.
        transform.position = new Vector3(-17.14f, NextMoveDir, 0);
    }

    /// <summary>
    /// If we touch a power up, we get points
    /// </summary>
    /// <param name="collision"></param>
    private void OnTriggerEnter(Collider collision)
    {
        //if we touch anything but a powerup, we die
        if (collision.tag != "PowerUp" && !PlayerDead)
        {
            // The PlayerDead check stops a second collision from starting the death coroutine
            // again.
            StartCoroutine(PlayerDied());
        }
        //else a point is added
        else
        {
            // A power-up must carry an AudioSource and a MeshRenderer. It is only hidden here and
            // keeps moving until VehicleController destroys it.
            collision.GetComponent<AudioSource>().Play();
            //if we pass the power up, make it invisible
            var component = collision.GetComponent<MeshRenderer>();
            component.enabled = false;

            //Add points
            GameController.Score += 1;
        }
    }

    /// <summary>
    /// Death of a player controller
    /// </summary>
    /// <returns></returns>
    private IEnumerator PlayerDied()
    {
        //Turn off renderer
        foreach (MeshRenderer m in GetComponentsInChildren<MeshRenderer>())
        {
            // All child meshes are hidden, and the explosion below is shown in their place.
            m.enabled = false;
        }
        //stop updating the player
        PlayerDead = true;
        //turn off collider
        GetComponent<Collider>().enabled = false;
        //instantiate the explosion
        Instantiate(Explosion, transform.position, Quaternion.identity);
        //play music
        GameController.UI.GetComponent<AudioSource>().Stop();
        // The menu music is stopped and the ship's own death sound is played, while the looping
        // sound on the child "Fly" is silenced.
        GetComponent<AudioSource>().Play();
        transform.Find("Fly").GetComponent<AudioSource>().Stop();

        // The score is added to RnD and saved before the high score is recorded. The two branches
        // differ only in the board name.
        if (GameController.FirstPerson)
        {
            IOController.Player.RnD += GameController.Score;
            IOController.SavePlayer();
            IOController.UpdatePlayerColumn("RnD", IOController.Player.RnD.ToString());

            IOController.AddHighScore("SupaFly-1stPerson", GameController.Score.ToString());
        }
        else
        {
            IOController.Player.RnD += GameController.Score;
            IOController.SavePlayer();
            IOController.UpdatePlayerColumn("RnD", IOController.Player.RnD.ToString());

            IOController.AddHighScore("SupaFly-3rdPerson", GameController.Score.ToString());
        }

        //wait 3 seconds and reload the scene
        yield return new WaitForSeconds(3);
        // Reloading the active scene resets score, spawners and player together.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
