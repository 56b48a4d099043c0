using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A worker's portrait in the interface: images of the hair, face and body parts, filled from the
/// worker's look. A worker without a look gets a random one from WorkerSpriteManager first.
/// </summary>
public class WorkerPortraitSetter : MonoBehaviour
{
    public WorkerModel worker;

    public Image RearHair;
    public Image Body;
    public Image Eye;
    public Image Eyebrow;
    public Image Mouth;
    public Image FrontHair;
    public Image Symbol;

    public CanvasGroup CanvasGroup
    {
        get { return GetComponent<CanvasGroup>(); }
    }

    public void SetWorker(WorkerModel worker)
    {
        this.worker = worker;
        WorkerSprite.WorkerSprite data = worker.spriteData;
        if (data.saveData.FrontHair == null)
        {
            WorkerSprite.WorkerSpriteManager.instance.SetRandomSprite(data);
        }
        SetImage(RearHair, data.RearHair, data.HairColor);
        SetImage(Body, data.Armor.Body, Color.white);
        SetImage(Eye, data.Eye, data.EyeColor);
        SetImage(Eyebrow, data.EyeBrow, Color.white);
        SetImage(Mouth, data.Mouth, Color.white);
        SetImage(FrontHair, data.FrontHair, data.HairColor);
        SetImage(Symbol, data.Symbol, Color.white);
    }

    private static void SetImage(Image image, Sprite sprite, Color color)
    {
        if (image == null)
        {
            return;
        }
        image.sprite = sprite;
        image.color = color;
        image.enabled = sprite != null;
    }
}
