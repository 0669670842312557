using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Gives a UI Text and its Outline a new random colour every second.
/// </summary>
public class RandomTextColor : MonoBehaviour
{
    public Color32 TextColor32;
    public Color32 OutlineColor32;

    public Text TextCol;
    public Outline TextOut;

    public float TextTimer = 3.0f; //In seconds

    void Start()
    {
        // The Outline is read from the same GameObject as the Text, so both components must be on
        // it.
        TextCol = TextCol.GetComponent<Text>(); //Don't need to set text as just need to change colour of it
        TextOut = TextCol.GetComponent<Outline>(); //Gets Outline variable from same gameobject

        InvokeRepeating("RandomizeTextColor", 0.1f, 1); //Repeats function every second, starting after pre-set time
    }

    private void RandomizeTextColor()
    {
        //Creates new text colour using random values
        TextColor32 = new Color32((byte)Random.Range(0, 200), (byte)Random.Range(0, 200), (byte)Random.Range(0, 200), (byte)Random.Range(0, 200));
        TextCol.color = TextColor32; //Assigns variable as actual colour of text

        //Same as text colours, but limited to darker colours to reduce risk of making text being outline's colour
        OutlineColor32 = new Color32((byte)Random.Range(0, 55), (byte)Random.Range(0, 55), (byte)Random.Range(0, 55), (byte)Random.Range(0, 55));
       TextOut.effectColor = OutlineColor32; //Assigns variable as outline colour
    }
}
