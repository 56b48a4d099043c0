/*
 * Acts as a UI raycast filter that samples the displayed image's texture under the pointer and
 * records whether that pixel is mostly transparent. The result is exposed through
 * currentTransparent and shown in a debug text every frame, while the hit-test answer itself is
 * the configurable ReturningVal.
 */
using UnityEngine;
using UnityEngine.UI;

public class IgnoreInputScript : MonoBehaviour, ICanvasRaycastFilter
{
    //-------for Debugging-------//
    public Text DebuggingLog;
    //---------------------------//
    public Image currentDisplayedImage;
    bool _currentTransparent;

    public bool currentTransparent { get { return _currentTransparent; } }

    Sprite current { get { return currentDisplayedImage.sprite; } }
    /// <summary>
    /// Returned for every hit test that reaches a texture, whatever the sampled pixel holds.
    /// </summary>
    public bool ReturningVal = true;
    public bool isAllowInnerInput;


    void Start()
    {
        if(null == currentDisplayedImage)
        {
            // Falls back to an Image on the same object when none is assigned.
            currentDisplayedImage = GetComponent<Image>();
        }
    }

    /// <summary>
    /// DebuggingLog must be assigned, since it is written every frame.
    /// </summary>
    void Update()
    {
        //-----------------debugging----------------//
        DebuggingLog.text = currentTransparent + "";
        //------------------------------------------//
    }


    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        Vector2 screenSize = new Vector2(eventCamera.pixelWidth, eventCamera.pixelHeight);

        // With no sprite or no texture the object deactivates itself and lets the hit through.
        if (current == null)
        {
            gameObject.SetActive(false);
            return true;
        }

        if (current.texture == null)
        {
            gameObject.SetActive(false);
            return true;
        }

        Texture2D t = current.texture;
        // Maps the screen position proportionally onto the whole texture, not onto the image's
        // rect; e.g. pointer (960,540) on a 1920x1080 screen with a 512x256 texture samples pixel
        // (256,128).
        Vector2 textureCoordinate = new Vector2(t.width * sp.x / screenSize.x, t.height * sp.y / screenSize.y);
        
        // Alpha below 0.3 counts as transparent.
        if (t.GetPixel((int)textureCoordinate.x, (int)textureCoordinate.y).a < 0.3f)
        {
            _currentTransparent = true;
        }
        else
        {
            _currentTransparent = false;
        }

        return ReturningVal;
    }

}
