/*
 * Swaps the five background sprites for a level-dependent set when a ChangeKetherImage notice
 * arrives, and listens only while enabled. The level picks a view level, which names a folder of
 * five numbered images under passageImageDir that are loaded through Resources.
 */
using UnityEngine;

public class BackgroundKetherImageChanger : MonoBehaviour,IObserver
{
    private string passageImageDir = "Sprites/Sefira/KetherBackground";

    public SpriteRenderer back1;
    public SpriteRenderer back2;
    public SpriteRenderer back3;
    public SpriteRenderer back4;
    public SpriteRenderer back5;

    public void InitKetherImage(int level)
    {
        // Levels 1 and 2 map to themselves, 3–4 to 3 and 5–6 to 4, and any other value keeps 1.
        // For example, level 4 loads Level3/KetherV3_background_1 through _5.
        int ketherViewLevel = 1;

        switch (level)
        {
            case 1:
                ketherViewLevel = 1;
                break;
            case 2:
                ketherViewLevel = 2;
                break;
            case 3:
            case 4:
                ketherViewLevel = 3;
                break;
            case 5:
            case 6:
                ketherViewLevel = 4;
                break;
            default:
                break;
        }

        //get image link
        string imgDir1 = passageImageDir + "/Level" + ketherViewLevel + "/KetherV" + ketherViewLevel + "_background_" + 1;
        string imgDir2 = passageImageDir + "/Level" + ketherViewLevel + "/KetherV" + ketherViewLevel + "_background_" + 2;
        string imgDir3 = passageImageDir + "/Level" + ketherViewLevel + "/KetherV" + ketherViewLevel + "_background_" + 3;
        string imgDir4 = passageImageDir + "/Level" + ketherViewLevel + "/KetherV" + ketherViewLevel + "_background_" + 4;
        string imgDir5 = passageImageDir + "/Level" + ketherViewLevel + "/KetherV" + ketherViewLevel + "_background_" + 5;

        // Each renderer drops its sprite before that sprite is unloaded, so none still points at
        // an unloaded asset, and the old set is released before the new set loads.
        Sprite currentSpr;
        currentSpr = back1.sprite;
        back1.sprite = null;
        Resources.UnloadAsset(currentSpr);

        currentSpr = back2.sprite;
        back2.sprite = null;
        Resources.UnloadAsset(currentSpr);

        currentSpr = back3.sprite;
        back3.sprite = null;
        Resources.UnloadAsset(currentSpr);

        currentSpr = back4.sprite;
        back4.sprite = null;
        Resources.UnloadAsset(currentSpr);

        currentSpr = back5.sprite;
        back5.sprite = null;
        Resources.UnloadAsset(currentSpr);

        // A path with no asset gives a null sprite, which leaves that layer blank.
        back1.sprite = Resources.Load<Sprite>(imgDir1);
        back2.sprite = Resources.Load<Sprite>(imgDir2);
        back3.sprite = Resources.Load<Sprite>(imgDir3);
        back4.sprite = Resources.Load<Sprite>(imgDir4);
        back5.sprite = Resources.Load<Sprite>(imgDir5);
    }

    private void OnEnable()
    {
        Notice.instance.Observe(NoticeName.ChangeKetherImage, this);
    }

    private void OnDisable()
    {
        Notice.instance.Remove(NoticeName.ChangeKetherImage, this);
    }

    public void OnNotice(string notice, params object[] param)
    {
        if (notice == NoticeName.ChangeKetherImage)
        {
            // param[0] must be a boxed int; any other type makes the cast throw, and an empty
            // array throws on indexing.
            int ketherViewLevel = (int)param[0];
            InitKetherImage(ketherViewLevel);
        }
    }
}
