/*
 * Builds the level-select grid. On Start it creates one button per level from 1 to 1152, numbers
 * each one, stores it in levelSpawn_Dic by level number and disables those above
 * GD.Unlocked_Levels. It then asks GameController for the current scroll position. updateLevels
 * later reapplies the unlock limit to the same buttons, and callCoroutine turns off the grid's
 * ContentSizeFitter after one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using dynamicscroll;
using TMPro;

public class Level_Page_Manager : MonoBehaviour
{
    public Dictionary<int, GameObject> levelSpawn_Dic = new Dictionary<int, GameObject>();
    public GameObject LevelPrefab;
    public Transform LevelPref_Parent;
    public static Level_Page_Manager _instance;
    private void Awake()
    {
        _instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        LeveliconGenerator();

       
        
        
    }
    public void LeveliconGenerator()
    {
        // 1152 is the last bracket end of layer 5, so there is one button per level that
        // LevelManager can lay out.
        for (int i = 0; i < 1152; i++)
        {
            GameObject LPref = Instantiate(LevelPrefab, transform.position, Quaternion.identity);

            LPref.transform.SetParent(LevelPref_Parent);
            LPref.transform.localScale = new Vector3(1f, 1f, 1f);
            LPref.GetComponent<Level_Self>().level_no = i + 1;

            LPref.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = (i + 1).ToString();
            if (!levelSpawn_Dic.ContainsKey(i + 1))
                levelSpawn_Dic.Add(i + 1, LPref);

            if ((i + 1) > GD.Unlocked_Levels)
            {
                LPref.GetComponent<Button>().interactable = false;


            }
        }
        Debug.Log("YES");
        GameController._instance.GetCurrentScrollValue();
    }
    public void callCoroutine()
    {
        StartCoroutine(waitAndDisable());
    }
    /// <summary>
    /// Disabling the fitter after the delay keeps the content at the size it had by then.
    /// </summary>
    public IEnumerator waitAndDisable()
    {
        yield return new WaitForSeconds(1f);
        {
            LevelPref_Parent.GetComponent<ContentSizeFitter>().enabled = false;
        }
    }
    public void updateLevels()
    {
        for (int i = 0; i<levelSpawn_Dic.Count;i++)
        {
            // Looks up keys 1 to Count, which works because LeveliconGenerator adds them without
            // gaps.
            GameObject LPref = levelSpawn_Dic[i+1];
            if ((i + 1) > GD.Unlocked_Levels)
            {
                LPref.GetComponent<Button>().interactable = false;
               
            }
            else
            {
                LPref.GetComponent<Button>().interactable = true;
            }
        }

    }



    // Update is called once per frame
    void Update()
    {

        
    }
}
