/*
 * Plays a list of sprites on a UI image at a fixed frame rate, then destroys its own object. Init
 * shows the first frame and sets the timing. Update advances frames by accumulated time. After the
 * last frame, or once the image is gone, it calls EndEffect, which runs the optional callback
 * before destroying the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomScreenEffect : MonoBehaviour
{   
    private Sprite[] spriteList;
    private int fps = 0;
    private float spriteTime;
    private float elapsedTime = 0;
    private int currentIndex = 0;
    public Image image;

    private Callback destroyCallback;

    //@brief 모든 스프라이트가 나온 후 자동으로 파괴.
    public void Init(int fps, Sprite[] spriteList) {
        this.spriteList = spriteList;
        this.fps = fps;
        // A zero or negative fps falls back to 24, which also keeps spriteTime from dividing by
        // zero.
        if (this.fps <= 0) {
            this.fps = 24;
        }
        this.spriteTime = 1.0f/this.fps;
        currentIndex = 0;
        // spriteList must hold at least one sprite, since the first frame is shown at once.
        image.sprite = spriteList[0];
    }

    //@brief 모든 스프라이트가 나온 후 자동으로 파괴될 때 지정한 함수(destroyCallback)를 호출.
    public void Init(int fps, Sprite[] spriteList, Callback destroyCallback)
    {
        this.spriteList = spriteList;
        this.fps = fps;
        if (this.fps <= 0)
        {
            this.fps = 24;
        }
        this.spriteTime = 1.0f / this.fps;
        currentIndex = 0;
        image.sprite = spriteList[0];

        this.destroyCallback = destroyCallback;
    }

    void Update()
    {
        if (image == null)
        {
            EndEffect();
            return;
        }
        // A long frame can advance several sprites in one call: at 24 fps (about 0.042 s per
        // sprite), a 0.1 s stall steps two sprites and carries 0.017 s over.
        while(elapsedTime > spriteTime) {
            elapsedTime -= spriteTime;
            currentIndex++;
            if (currentIndex >= spriteList.Length) {
                EndEffect();
                return;
            }
            image.sprite = spriteList[currentIndex];
        }
        elapsedTime += Time.deltaTime;
    }

    private void EndEffect()
    {
        if(destroyCallback != null)
        {
            destroyCallback();
        }
        Destroy(gameObject);
    }
}
