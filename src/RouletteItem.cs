/*
 * Shows one worker's name in the roulette and plays a colour fade when that worker is picked.
 * OnSelected starts an unscaled timer. Update then blends the name from startColor to
 * selectedColor, and when the timer finishes it tells RouletteWindow's current window that this
 * item's effect has ended.
 */
using UnityEngine;
using UnityEngine.UI;

public class RouletteItem : MonoBehaviour
{
    public Text nameText;
    public Outline outline;
    public Color startColor;
    public Color selectedColor;

    private Image img { get { return gameObject.GetComponent<Image>(); } }
    public RectTransform rect { get { return gameObject.GetComponent<RectTransform>(); } }
    private WorkerModel model;

    public float selectEffectTime = 1f;
    public UnscaledTimer selectEffectTimer = new UnscaledTimer();

    public void Init(WorkerModel worker)
    {
        model = worker;
        nameText.text = model.GetUnitName();
        nameText.color = startColor;
    }
    public void StartRoulette()
    {
        // Lets the item's Image receive pointer raycasts once the roulette starts.
        img.raycastTarget = true;
    }

    public void EndRoulette()
    {
    }

    public void Update()
    {
        if (selectEffectTimer.started)
        {
            // With selectEffectTime 1 and 0.5 elapsed, each channel sits halfway between the two
            // colours. Mathf.Lerp clamps past the end, and alpha stays 1.
            Color color = new Color(Mathf.Lerp(startColor.r, selectedColor.r, selectEffectTimer.elapsed / selectEffectTime),
                                    Mathf.Lerp(startColor.g, selectedColor.g, selectEffectTimer.elapsed / selectEffectTime),
                                    Mathf.Lerp(startColor.b, selectedColor.b, selectEffectTimer.elapsed / selectEffectTime), 1);
            nameText.color = color;
            if (selectEffectTimer.RunTimer())
            {
                RouletteWindow.currentWindow.OnSelectedItemEffectEnd(this);
            }
        }
    }

    public void OnSelected()
    {
        selectEffectTimer.StartTimer(selectEffectTime);
    }

    public WorkerModel GetModel()
    {
        return model;
    }
}
