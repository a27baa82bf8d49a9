/*
 * Stretches the background sprite once on Start to fill the main orthographic camera's view.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class resizeBG : MonoBehaviour
{
    // Start is called before the first frame update
    float screenHieght, screenWidth;
    void Start()
    {
        resize_BackGround();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void resize_BackGround()
    {
        SpriteRenderer backgroundSR = GetComponent<SpriteRenderer>();

        if (backgroundSR == null)
            return;

        transform.localScale = Vector3.one;

        float width = backgroundSR.sprite.bounds.size.x;
        float height = backgroundSR.sprite.bounds.size.y;

        float worldScreenHeight = Camera.main.orthographicSize * 2f;
        // The view width follows the screen aspect. Orthographic size 5 on a 1080x1920 screen
        // gives a view 10 high and 5.625 wide, so a 10 by 20 sprite scales to 0.5625 by 0.5. X and
        // y are scaled separately, so the sprite's aspect is not kept.
        float worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;

        Vector3 scale = transform.localScale;
        scale.x = worldScreenWidth / width;
        scale.y = worldScreenHeight / height;
        transform.localScale = scale;

    }
}
