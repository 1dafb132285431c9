using UnityEngine;

/// <summary>
/// This component has no behaviour; Start and Update are empty.
/// </summary>
public class Ten_Number : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
