using UnityEngine;

/// <summary>
/// Component whose callbacks are empty, so it does nothing at runtime.
/// </summary>
public class TestCompression: MonoBehaviour
{
    void Start()
    {
 
    }

    // Update is called once per frame
    void Update () 
    {
		
	}
}
