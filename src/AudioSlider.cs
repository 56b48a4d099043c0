/*
 * When enabled through IEnableMessage, moves the slider to the BgmManager's current BGM or master
 * volume according to sliderType; any other type leaves the slider untouched.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioSlider : MonoBehaviour, IEnableMessage {

    public Slider slider;
    public AudioSliderType sliderType;

    public void Enable()
    {
        switch (sliderType)
        {
            case AudioSliderType.BGM:
                slider.value = BgmManager.instance.currentBgmVolume;
                break;
            case AudioSliderType.MASTER:
                slider.value = BgmManager.instance.currentMasterVolume;
                break;
        }
    }
}
