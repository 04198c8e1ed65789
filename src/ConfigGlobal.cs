/*
 * Keeps three on/off settings in PlayerPrefs. Awake writes defaults for missing keys, Start shows
 * or hides the Facebook and info buttons from them, and SaveConfig stores the slider positions.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class ConfigGlobal : MonoBehaviour {

    [Header("Facebook UI")]
    public GameObject buttonFb;
    [Header("Info UI")]
    public GameObject buttonInfo;

    [Header("ConfigGlobal sliders")]
    public Slider sliderFB;
    public Slider sliderInfo;
    public Slider sliderVideo;

    void Awake() {
        SetupPlayerPrefsConfig();
    }

	void Start () {
        if(buttonFb != null) {
            buttonFb.SetActive(Convert.ToBoolean(PlayerPrefs.GetInt("ConfigFb")));
        }
        if (buttonInfo != null) {
            buttonInfo.SetActive(Convert.ToBoolean(PlayerPrefs.GetInt("ConfigInfo")));
        }
    }
	

    /// <summary>
    /// Defaults are written only for missing keys so saved choices persist; this runs in Awake so
    /// the keys exist before Start reads them.
    /// </summary>
    void SetupPlayerPrefsConfig() {
        if (!PlayerPrefs.HasKey("ConfigFb"))
            PlayerPrefs.SetInt("ConfigFb", 1);

        if (!PlayerPrefs.HasKey("ConfigInfo"))
            PlayerPrefs.SetInt("ConfigInfo", 1);

        if (!PlayerPrefs.HasKey("ConfigVideo"))
            PlayerPrefs.SetInt("ConfigVideo", 0);
    }

    public void SaveConfig() {
        // Convert.ToInt32 rounds the slider value to the nearest whole number, so a slider at 1
        // stores 1 and one at 0 stores 0.
        PlayerPrefs.SetInt("ConfigFb", Convert.ToInt32(sliderFB.value));
        PlayerPrefs.SetInt("ConfigInfo", Convert.ToInt32(sliderInfo.value));
        PlayerPrefs.SetInt("ConfigVideo", Convert.ToInt32(sliderVideo.value));
        // InitVideo is only ever set to 1 here, never cleared.
        if (Convert.ToBoolean(sliderVideo.value)) {
            PlayerPrefs.SetInt("InitVideo", 1);           
        }
    }

}
