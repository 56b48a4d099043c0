/*
 * Shows the day's energy progress. Init reads the goal for the current day and resets the gauge,
 * sound and message flag. Then each frame, Update copies the current energy into the slider and
 * lights one counter image per finished cycle. It also plays the next clip when the cycle counter
 * rises by one and sends an over-energy advisor message once, at the fifth cycle.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnergyGatheringScript : MonoBehaviour
{
    public Slider EnergySlider;

    public AudioSource audioSrc;

    public Image sliderImage;

    public Sprite defSprite;
    public Sprite addSprite;

    public Slider addEnergySlider;

    public Image[] finishCountImages;
    public AudioClip[] clips;
    

    private float maxVal;
    private float currentVal;

    /// <summary>
    /// Number of cycles already announced with a sound, kept in step with the finish counter.
    /// </summary>
    private int cnt = 0;
    private int currentOverEnergy = -1;

    public bool isGathered;

    private bool AngelaSayed = false;

    /// <summary>
    /// Imager에 사용할 용도
    /// </summary>
    [HideInInspector] public string currentDesc;

    /// <summary>
    /// Updater에서 작용하는 용도
    /// </summary>
    [HideInInspector] public string targetDesc;

    public void Init()
    {
        maxVal = StageTypeInfo.instnace.GetEnergyNeed(PlayerModel.instance.GetDay());
        sliderImage.sprite = defSprite;
        currentVal = 0;
        cnt = 0;
        EnergySlider.maxValue = maxVal;
        EnergySlider.value = 0;

        currentOverEnergy = -1;
        audioSrc.Stop();
        audioSrc.loop = false;

        AngelaSayed = false;
    }

    public void Update()
    {
        currentVal = EnergyModel.instance.GetEnergy();
        EnergySlider.value = currentVal ;

        addEnergySlider.value = 0;
        if (currentVal >= maxVal)
        {
        }
        // finishCountImages must hold at least ten images. The first loop lights min(counter, 10)
        // of them, and the second hides the rest.
        int i = 0;
        int finishCount;

        for (finishCount = EnergyModel.instance.GetFinishCounter(); i < finishCount && i < 10; i++)
        {
            finishCountImages[i].gameObject.SetActive(true);
        }
        for (; i < 10; i++)
        {
            finishCountImages[i].gameObject.SetActive(false);
        }

        int count = EnergyModel.instance.GetFinishCounter();

        // Example: with cnt at 4 and the counter at 5, clips[4] plays, cnt becomes 5 and the
        // message is sent. The flag stops it from repeating until Init.
        if(count == cnt+1 && cnt < clips.Length)
        {
            audioSrc.clip = clips[cnt];
            audioSrc.Play();
            cnt++;
            if(!AngelaSayed && cnt == 5)
            {
                AngelaSayed = true;
                AngelaConversation.instance.MakeMessage(AngelaMessageState.OVERENERGY);
            }
        }

        // When the counter falls back by one, cnt follows, so the next rise plays that clip again.
        if (count == cnt -1 && cnt > 0)
        {
            cnt--;
        }
        
    }
}
