/*
 * Spins a log about its z axis by direction_rot degrees each frame while a round is playing. When
 * speed_dec is 1 the speed decays toward zero, and once it falls inside ±1, changeDirection
 * restarts it at magnitude 2 in the opposite direction and rolls speed_dec again. LateUpdate
 * clears the physics angular velocity so only this script turns the log.
 */
using UnityEngine;

public class rotate_Cube : MonoBehaviour
{
    public float direction_rot = 2;
    private int speed_dec;
    public int Layer;
    public int current_spin=1;
    bool isDecreasing = false;
    private Rigidbody2D _rigidbody;
    private void Awake()
    {
        _rigidbody = transform.GetComponent<Rigidbody2D>();
    }
    private void Start()
    {

    }
    // Update is called once per frame

    void Update()
    {
        if (GD.isPlaying)
        {
            if (speed_dec == 1)
            {
                isDecreasing = true;
                // Lerp by deltaTime cuts the speed by about 1/60 per frame at 60 fps, so 2 degrees
                // per frame drops below 1 in roughly 40 frames.
                direction_rot = Mathf.Lerp(direction_rot, 0, Time.deltaTime);
            }
            if (direction_rot > 0 && direction_rot < 1)
            {

                changeDirection(-1);
            }
            else if (direction_rot < 0 && direction_rot > -1)
            {
                changeDirection(1);
            }

            transform.Rotate(0, 0, direction_rot);

        }
       
       
    }
    private void LateUpdate()
    {
        _rigidbody.angularVelocity = 0f;
    }

    public void updateSpin()
    {
        direction_rot *= current_spin;
    }

    public void changeDirection(int spin)
    {
        current_spin = spin;
        speed_dec = Random.Range(0, 2);
        // While the log is still decaying above 1, only current_spin and speed_dec change, and the
        // speed is left as it is.
        if (isDecreasing && direction_rot > 1)
        {
            return;
        }
        else
        {


            if (direction_rot > 0 && direction_rot < 1)
            {
                direction_rot = 2;
                isDecreasing = false;
            }
            else if (direction_rot < 0 && direction_rot > -1)
            {
                direction_rot = -2;
                isDecreasing = false;
            }


            
        }
            direction_rot *= current_spin;

    }
  

}
