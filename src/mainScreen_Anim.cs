using UnityEngine;
using DG.Tweening;
/// <summary>
/// Idle spin for menu art, stopped while a level is playing.
/// </summary>
public class mainScreen_Anim : MonoBehaviour
{
    public float speed;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (!GD.isPlaying)
        transform.Rotate(0f,0f,speed);
    }
}
