using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Mirrors GD.SoundsSetting onto toggles each time the panel opens; toggle count must not exceed 3.
/// </summary>
public class settingsState : MonoBehaviour
{
    public Toggle[] Settings;
    // Start is called before the first frame update
    void Start()
    {
        
    }
    private void Awake()
    {
       
    }
    private void OnEnable()
    {
        updateSettingsToggles();
    }
    public void updateSettingsToggles()
    {
        for (int i = 0; i < Settings.Length; i++)
        {
            Settings[i].isOn = GD.SoundsSetting[i];
        }
    }
    // Update is called once per frame
    void Update()
    {
        
    }
}
