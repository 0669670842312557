using BrilaRia;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// link to the canvas variable, score variable and methods to change/update the score label
/// </summary>
public class AsteroidRacerGameController : MonoBehaviour
{
    //Reference variables
    public GameObject UI;
    //Reference to the first and third person camera gameobjects
    public GameObject FirstPersonCamera;
    public GameObject ThirdPersonCamera;
    //bool to check if we're on first, or heavens forbid third person
    public bool FirstPerson;

    public Text VRTopScore, TopDownTopScore;

    ///Quit button
    public UIEventTrigger QuitButton;
    //Score Text
    public UILabel ScoreLabel;

    //Point count
    private int score;

    //Our property that checks changes to our score
    public int Score
    {
        // Every assignment, even of an unchanged value, rewrites the label text.
        get { return score; }
        set /// at the start, the value is 0, we create a new value container, value has the same type as score
        {
            // The backing field is stored first, so the score stays current even when no label is
            // assigned.
            score = value;
            if (ScoreLabel)
            {
                //we connect so we can access the scorelabel
                ScoreLabel.text = string.Format("Score: {0}", value);
                // This is the same as string text = "Score: " + Score;
            }
            else
            {
                // Without a label the score still changes and only a log line is written.
                Debug.LogFormat("No score label found! New Score: {0}", value); // we change score, so the value will change
                //score is = to value
            }
        }
    }

    /// <summary>
    /// Functions for our buttons
    /// </summary>
    ///
    public void ShowMenu()
    {
        // Find searches direct children only, so renaming the "Background" child makes Find return
        // null and this call throw.
        UI.transform.Find("Background").gameObject.SetActive(true);
    }

    public void HideMenu()
    {
        UI.transform.Find("Background").gameObject.SetActive(false);
    }

    private void Start()
    {
        VRTopScore.text = "";
        TopDownTopScore.text = "";

        // YesNoMenu is set up with "SolarSystem" before the Quit button below wires it to open.
        BrilaRia.MenuController.YesNoMenu.GetComponent<YesNoMenuController>().InitYesNoMenu("SolarSystem");

        // NGUI triggers bind by method name string, so renaming OpenPopUpMenu or HideMenu breaks
        // these bindings without a compile error.
        QuitButton.Add("onClick", BrilaRia.MenuController.Instance, "OpenPopUpMenu", BrilaRia.MenuController.YesNoMenu);
        QuitButton.Add("onClick", this, "HideMenu");

        // Answering No on the quit dialog shows the menu again, undoing the HideMenu run by the
        // Quit click.
        BrilaRia.MenuController.YesNoMenu.transform.Find("NoButton").GetComponent<UIEventTrigger>().Add("onClick", this, "ShowMenu");
    }

    private void Update()
    {
        //balance variable that helps us balance, or normalize the square on x axis and accelerometer
        //instead of arrow keys, because our square is too clunky on movement.
        float balance = 0;

        //so that the square moves by the balance
        if (balance < 0)
        {
            // x is pinned at -17.14, the same lane the player controller holds the ship in.
            transform.position = new Vector3(-17.14f, transform.position.y - balance, 0);
        }
        if (balance > 0)
        {
            transform.position = new Vector3(-17.14f, transform.position.y + balance, 0);
        }
    }

    public void StartGame()
    {
        // Only the generator on the active view's camera object is enabled, so obstacles spawn for
        // that view alone.
        if (FirstPerson)
        {
            FirstPersonCamera.GetComponent<CarGenerator>().enabled = true;
        }
        else
        {
            ThirdPersonCamera.GetComponent<CarGenerator>().enabled = true;
        }
        // Quit and feedback controls are hidden for the whole run; the scene reload after death
        // brings them back.
        QuitButton.gameObject.SetActive(false);
        BrilaRia.MenuController.FeedbackMenu.SetActive(false);
        UI.transform.Find("Background").gameObject.SetActive(false);
    }

    /// <summary>
    /// Keeps FirstPerson in step with the active camera, because StartGame and the death scoring
    /// both read it.
    /// </summary>
    public void SetCamera(bool firstPerson)
    {
        if(firstPerson == false)
        {
            //third person
            ThirdPersonCamera.SetActive(true);
            FirstPersonCamera.SetActive(false);
            FirstPerson = false;
        }
        else
        {
            //first person
            ThirdPersonCamera.SetActive(false);
            FirstPersonCamera.SetActive(true);
            FirstPerson = true;
        }
    }
}
