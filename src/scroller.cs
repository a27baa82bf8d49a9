/*
 * On enable, scrolls the level list according to GD.Current_Level: level 30 gives 1 - 2 ×
 * 0.013020833 ≈ 0.974, near the top.
 */
using UnityEngine;

using dynamicscroll;
public class scroller : MonoBehaviour
{
    // Start is called before the first frame update
    public DynamicScrollRect _Scroll;
    void Start()
    {
        
    }

    private void OnEnable()
    {
        Debug.Log(GD.Current_Level.ToString());
        var posScroll = ((float)GD.Current_Level / 15) * (0.013020833f);
        _Scroll.verticalNormalizedPosition = 1f - posScroll;
        Debug.Log((1f - posScroll).ToString());
    }
    void Update()
    {
        
    }
}
