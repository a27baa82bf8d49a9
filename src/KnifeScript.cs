/*
 * Drives one throwable knife: it spins in place while a round is playing, is thrown by an upward
 * swipe, and on contact either sticks to the log, is knocked off by another knife, or falls off an
 * obstacle. Shared state lives in GD: a throw reads GD.airOn, GD.spinOn and GD.current_Layer and
 * decrements GD.ammo, while the GameController and Audio_Manager singletons handle UI, sounds and
 * choosing the next knife through KnifeSelector. Once a knife lands or fails it disables its own
 * script, so only the newly selected knife keeps reacting to swipes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
public class KnifeScript : MonoBehaviour
{
    #region Private_Variables

    private Rigidbody2D rb;
    private CircleCollider2D knifeCollider;
    /// <summary>
    /// Screen-space touch positions in pixels, taken at touch start and touch end.
    /// </summary>
    private Vector3 starpos, endpos;
    float touchTimeStart, touchTimeEnded, TimeInterval;
    Vector3 direction;
    bool spinLeval=false;
    bool right=false;
    bool left = true;
    GameObject[] knifes = new GameObject[2];
    [SerializeField]
    private Vector2 throwForce;
    /// <summary>
    /// Set by a throw and cleared by any collision branch; while it is set, ThrowKnife does
    /// nothing.
    /// </summary>
    public bool isthrowing;
    public ParticleSystem _particleSys;
    /// <summary>
    /// Cleared once the knife has hit a log or another knife, so a second contact cannot score
    /// again and the knife cannot be thrown again.
    /// </summary>
    private bool isActive = true;
    #endregion



    #region Monobehaviour_Callbacks

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        knifeCollider = GetComponent<CircleCollider2D>();
        isActive = true;
        throwForce.x = 0;

    }
    void Update()
    {


        // Wind sets the sideways impulse: Air_Dir 1 pushes right by 10 and 2 pushes left by 10;
        // any other Air_Dir leaves x as it was.
        if (GD.airOn)
        {
            if (GD.Air_Dir == 1)
            {
                throwForce.x = 10;
            }
            else if (GD.Air_Dir == 2)
            {
                throwForce.x = -10;
            }
        }
        else
        {
            throwForce.x = 0;
        }

        // While the knife is still parented and spin mode is on, the parent's x position overrides
        // the wind value: a parent at x = 0.5 gives 0.5 * -6.92 = -3.46.
        if (gameObject.transform.parent!=null&& GD.spinOn)
        {

            throwForce.x = gameObject.transform.parent.position.x* -6.92f;
        }


        if (GD.isPlaying)
        {
            // The rotation is per frame and not scaled by Time.deltaTime, so the visible spin
            // speed follows the frame rate.
            transform.Rotate(0, 0, 15f);
        }

        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                
                touchTimeStart = Time.time;
                starpos = Input.GetTouch(0).position;
                
                
           
                
            }
        }

        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
              
                touchTimeEnded = Time.time;
                endpos = Input.GetTouch(0).position;
                TimeInterval = touchTimeEnded - touchTimeStart;
                // Screen y grows upward, so start minus end is negative when the finger moved up.
                // A start y of 200 and an end y of 320 give -120 and throw; a downward swipe never
                // throws.
                direction = starpos - endpos;
                Debug.Log("Direction = " + direction.y);
                if (direction.y < -50f&& GD.isPlaying)
                {
                    ThrowKnife();
                }
                

            }
        }
       
    }

    private void LateUpdate()
    {
       
    }


    #endregion

    #region KnifeState_Handlers
    public void ThrowKnife()
    {
        // Both flags must allow it, so a knife is not thrown twice in flight and never after
        // isActive is cleared.
        if (!isthrowing&&isActive)
        {
            // Detaching from the holder lets the impulse and gravity act on the knife in world
            // space.
            rb.transform.SetParent(null);
            gameObject.GetComponent<TrailRenderer>().enabled=true;
            isthrowing = true;
            rb.AddForce(throwForce, ForceMode2D.Impulse);
            rb.gravityScale = 1;
            if (!GD.bonusLevel)
            {
                // Ammo is counted per layer index, and bonus levels throw without spending any.
                // GD.ammo must already be sized by LevelManager.setLevels with current_Layer in
                // range.
                GD.ammo[GD.current_Layer]--;
            }
            Audio_Manager._instance.PlayShurikenThrowSound();
            GameController._instance.AmmoManager();
           
            Debug.Log("Knife Throw!");



        }
    }
    /// <summary>
    /// Hides every object in the array after half a second, so the fall set up by the collision
    /// stays visible until then.
    /// </summary>
    public IEnumerator waitAndDisable(GameObject[] knifes)
    {
        yield return new WaitForSeconds(0.5f);
        foreach (var k in knifes)
        {
             k.SetActive(false);
        }
    }
    /// <summary>
    /// Spawns a scaled-down copy at the given position and flings it right and down; the copy's
    /// KnifeScript is disabled, so its Update never spins it or reads touches.
    /// </summary>
    public void OnshurikenCollider(GameObject ShurikenPref,Transform trns)
    {
        GameObject shuriken= Instantiate(ShurikenPref, trns.position, Quaternion.identity);
        shuriken.GetComponent<Rigidbody2D>().velocity = new Vector2(20f, -40f);
        shuriken.transform.localScale = new Vector3(.6f, .6f, .6f);
        shuriken.GetComponent<KnifeScript>().enabled = false;
        
    }

    #endregion



    #region CollisionMethods


    /// <summary>
    /// The three tag checks are separate ifs rather than else-ifs, so each is tested in turn; only
    /// the knife-on-knife branch returns early.
    /// </summary>
    void OnCollisionEnter2D(Collision2D collision)
    {
        // Hitting an obstacle resets the current layer to 0 and drops the knife at -80 vertical
        // speed, keeping its x speed. It ends the run unless this is a bonus level, and the next
        // knife is requested in either case.
        if (collision.collider.tag == "Obstakle")
        {
            if (GD.SoundsSetting[2])
            {
                Audio_Manager._instance.vibrate(500);
            }
            Audio_Manager._instance.PlayShurikenFailSound();
            GD.current_Layer = 0;
            knifes[0] = this.gameObject;
            knifes[1] = gameObject;
            isthrowing = false;
            rb.velocity = new Vector2(rb.velocity.x, -80f);
           
        
            if (!GD.bonusLevel)
            {
                Debug.Log("Gameover!!");
                GameController._instance.StoreStateCall();

            }
       
             
           
            StartCoroutine(waitAndDisable(knifes));
            GameController._instance.KnifeSelector(GD.Active_Layers);
            // Disabling the script stops Update, so this knife no longer spins or answers swipes.
            GetComponent<KnifeScript>().enabled = false;
            


        }
        // A matching tag means the knife struck one already stuck in the log. Both knives become
        // triggers so they fall through everything: this one turns kinematic with -80 vertical
        // speed, and the other is detached, made dynamic and flung at (20, -40).
        if (collision.collider.tag== gameObject.tag)
        {
            Debug.Log("Knife hit another Knife!");
            isActive = false;
            if (GD.SoundsSetting[2])
            {
                Audio_Manager._instance.vibrate(500);
            }
            // Untagging this knife stops later knives from matching it in this branch.
            gameObject.tag = "Untagged";
            gameObject.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            rb.velocity = new Vector2(rb.velocity.x,-80f);
           
           
            collision.collider.transform.SetParent(null);
            
           
            collision.collider.gameObject.GetComponent<Rigidbody2D>().isKinematic = false;
            collision.collider.gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(20f, -40f);
           
            collision.collider.gameObject.GetComponent<CircleCollider2D>().isTrigger = true;
            gameObject.GetComponent<CircleCollider2D>().isTrigger = true;
         
            gameObject.transform.SetParent(null);
            Audio_Manager._instance.PlayShurikenFailSound();
            if (gameObject.tag == "Knife")
            {
                GD.current_Layer = 0;
            }
            else if (gameObject.tag == "Knife2")
            {
                GD.current_Layer = 1;
            }
            else if (gameObject.tag == "Knife3")
            {
                GD.current_Layer = 2;
            }
            else if (gameObject.tag == "Knife4")
            {
                GD.current_Layer = 3;
            }
            else if (gameObject.tag == "Knife5")
            {
                GD.current_Layer = 4;
            }
           
            knifes[0] = collision.collider.gameObject;
            knifes[1] = gameObject;
            isthrowing = false;
           
          
            
            

            // Outside bonus levels this ends the run; in a bonus level, play goes on with the next
            // knife instead.
            if (!GD.bonusLevel)
            {
                Debug.Log("Gameover!!");
                GameController._instance.StoreStateCall();

            }
            else
            {
                GameController._instance.KnifeSelector(GD.Active_Layers);
            }
             
            
            StartCoroutine(waitAndDisable(knifes));
            // Returning skips the log check below, so a knife that struck another knife never
            // scores.
            return;




        }
        if (collision.collider.tag == "Log")
        {
            // The isActive guard keeps a repeated contact with the log from counting twice.
            if (isActive)
            {
                rb.velocity = new Vector2(0, 0);

                rb.bodyType = RigidbodyType2D.Kinematic;
                // Parenting to the log makes the stuck knife turn with the log.
                transform.SetParent(collision.collider.transform);
                gameObject.GetComponent<TrailRenderer>().enabled = false;

                Debug.Log("Knife hit Log!");
                if (GD.SoundsSetting[2])
                {
                    Audio_Manager._instance.vibrate(100);
                }
                isActive = false;
                GameController._instance.AnimateLog();

                Debug.Log("Total Ammo =" + GD.totalAmmo.ToString());
                
                // The score rises on every stick, including the one where no ammo is left.
                GD.score++;

                // GD.totalAmmo is only read here. When it is already 0 at impact, the log-break
                // sequence runs; otherwise the coin animation and hit sound further down play
                // instead.
                if(GD.totalAmmo == 0)
                {
                    Debug.Log("Destroy logs called!");
                    GameController._instance.PiecesAnim();
                    GameController._instance.scoreManager();
                    Audio_Manager._instance.PlayLogsDestroySound();
                    
                }

                
               
                

                rb.velocity = new Vector2(0, 0);

                rb.bodyType = RigidbodyType2D.Kinematic;
                transform.SetParent(collision.collider.transform);
                // The circle collider is swapped for a polygon collider fitted to the sprite. The
                // knife keeps its tag, so a later knife that hits it goes through the
                // knife-on-knife branch.
                GetComponent<CircleCollider2D>().enabled = false;
                gameObject.AddComponent<PolygonCollider2D>();
                _particleSys.Play();

                if (GD.totalAmmo != 0)
                {
                    StartCoroutine(GameController._instance.CoinAnimation());
                    Audio_Manager._instance.PlayShurikenHitSound();
                }
               
                
                // The next knife is selected before this script is disabled, so only the new knife
                // answers swipes.
                GameController._instance.KnifeSelector(GD.Active_Layers);
                    isthrowing = false;
                    GetComponent<KnifeScript>().enabled = false;
                
                
               


            }

        }
    }


    #endregion

    #region Rotator_Methods
    
    /// <summary>
    /// Diamonds are triggers tagged D, and each one is hidden and counted once. The animated reward
    /// plays while ammo remains; otherwise the diamond display is simply refreshed.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject.tag == "D")
        {
            other.gameObject.SetActive(false);
            GD.Diamond_Count++;
           if( GD.totalAmmo != 0)
            {
                StartCoroutine(GameController._instance.DaimondAnimation());
            }
           else
            {
                GameController._instance.showDiamond();
            }
        }
      
    }
    #endregion
}
