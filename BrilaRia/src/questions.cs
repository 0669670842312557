/// <summary>
/// A serializable record that pairs a fact with whether it is true.
/// </summary>
[System.Serializable]
public class Questions
{
    public string fact;
    public bool isTrue;    

    void Start()
    {
    }

    void Update()
    {
    }
}
