/*
 * Shows one equipment sprite on a worker portrait Image. SetGift parses the gift's attach position
 * into region. On success it looks up a sprite for that region and sprite name and hides the Image
 * if none exists. On failure the Image is left unchanged. SetMagicalGirlArmor instead loads a
 * fixed sprite for BODY_UP and marks the attachment unique.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class WorkerPortraitAttachment : MonoBehaviour
{
    public EquipmentModel gift;
    public string spriteName;
    public bool isUnique;
    public EGOgiftAttachRegion region = EGOgiftAttachRegion.EYE;

    public Image Image => gameObject.GetComponent<Image>();
    public RectTransform RectTransform => gameObject.GetComponent<RectTransform>();

    public void SetGift(EquipmentModel equipment)
    {
        gift = equipment;
        Sprite sprite = null;
        if(EGOGiftRegionKey.ParseRegion(gift.metaInfo.attachPos, out region))
        {
            sprite = WorkerSprite.WorkerSpriteManager.instance.GetAttachmentSprite(region, gift.metaInfo.sprite);
            if(sprite != null)
            {
                Image.enabled = true;
                Image.sprite = sprite;
            }
            else
            {
                Image.enabled = false;
            }
        }
    }

    public void SetMagicalGirlArmor()
    {
        Sprite sprite = null;
        region = EGOgiftAttachRegion.BODY_UP;
        // Resources.Load returns null when nothing is found at the path, and the Image is enabled
        // either way.
        sprite = Resources.Load<Sprite>("Sprites/Worker/Accessary/MagicalGirl_Ribbon");
        Image.enabled = true;
        Image.sprite = sprite;
        isUnique = true;
    }
}
