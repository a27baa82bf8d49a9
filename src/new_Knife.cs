using UnityEngine;

public class new_Knife : MonoBehaviour
{

    //creating a serializable field can be used in the inspector
    [SerializeField] Vector2 throwForce = new Vector2(0f, 0f);

    public bool isthrowing = false;
    Rigidbody2D rb;
    CircleCollider2D knifeCollider;

    public ParticleSystem _particleSys;


    // Start is called before the first frame update
    void Start()
    {
    }
    bool isActive = true;


    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        knifeCollider = GetComponent<CircleCollider2D>();

        isActive = true;
    }


    // Update is called once per frame
    void Update()
    {

    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other.collider.tag == "Log")
        {

            rb.velocity = new Vector2(0, 0);
           
            // Kinematic so gravity and collisions no longer move it; velocity is zeroed first
            // because a kinematic body keeps drifting at its velocity.
            rb.bodyType = RigidbodyType2D.Kinematic;
            // Parenting to the log makes the knife turn with it.
            transform.SetParent(other.collider.transform);
            _particleSys.Play();
            isthrowing = false;
        }
      
    }
}
