using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

/// <summary>
/// One grid button; level_no is assigned by Level_Page_Manager before Start adds the click handler.
/// </summary>
public class Level_Self : MonoBehaviour
{
    public int level_no;
    // Start is called before the first frame update
    void Start()
    {
        GetComponent<Button>().onClick.AddListener(() =>
        {
            GameController._instance.startTheGame(level_no);
            Audio_Manager._instance.playBtnSound();
        });


       
    }
   

    // Update is called once per frame
    void Update()
    {
        
    }
}
