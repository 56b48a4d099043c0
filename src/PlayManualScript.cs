/*
 * Controls a draggable manual page in the UI. Start caches the Animator, the RectTransform and a
 * destroy area taken from the first child of the grandparent. MovePage switches which image of
 * imageList is shown, Drag moves the page to the pointer, and BoundaryCheck keeps the page inside
 * its parent panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PlayManualScript : MonoBehaviour
{

    private Animator anim;
    private bool animActivate;
    private bool extended;
    private RectTransform rect;
    private int _cnt;
    private int _max;             //manual의 페이지 수
    private bool _onDrag;
    private bool _exported;
    private RectTransform destroyArea;

    public List<Image> imageList = new List<Image>();
    public GameObject Std;
    public Sprite None;
    public string directory;
    public int currentIndex; 
    // Start is called before the first frame update
    void Start()
    {
        currentIndex = 0;
        anim = GetComponent<Animator>();
        animActivate = anim.gameObject.activeSelf;
        rect = GetComponent<RectTransform>();
        _cnt = 0;
        _onDrag = false;
        Std.gameObject.SetActive(true);
        _exported = false;
        destroyArea = this.transform.parent.parent.GetChild(0).GetComponent<RectTransform>();
    }


    /// <summary>
    /// Hides only the image at currentIndex before showing the new one, so it relies on that image
    /// being the visible one; index must be within imageList.
    /// </summary>
    public void MovePage(int index)
    {
        imageList[currentIndex].gameObject.SetActive(false);
        currentIndex = index;
        imageList[currentIndex].gameObject.SetActive(true);
    }

    //매뉴얼에서 낱장을 드래그해서 마우스 사이로 움직이는 이동
    public void Drag(BaseEventData eventData)
    {
        // The pointer's screen position is written straight into transform.position, and the cast
        // assumes the event is a PointerEventData.
        this.gameObject.transform.position = (eventData as PointerEventData).position;        
    }

    //드래그의 경계값을 표현합니다 Canvas의 사각형 안에서만 드래그가 가능
    public void BoundaryCheck()
    {
        RectTransform panel = this.transform.parent.GetComponent<RectTransform>();
        float widthBoundary, heightBoundary;
        // Clamps anchoredPosition to half the panel's size each way, e.g. a panel 800 wide keeps x
        // within -400 to 400. This matches the panel edges when the anchor sits at the panel's
        // centre.
        widthBoundary = panel.rect.width/2;
        heightBoundary = panel.rect.height/2;

        if(rect.anchoredPosition.x < -widthBoundary)
            rect.anchoredPosition = new Vector2(-widthBoundary, rect.anchoredPosition.y);
        else if(rect.anchoredPosition.x > widthBoundary)
            rect.anchoredPosition = new Vector2(widthBoundary, rect.anchoredPosition.y);

        if(rect.anchoredPosition.y < -heightBoundary)
            rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, -heightBoundary);
        else if(rect.anchoredPosition.y >  heightBoundary)
            rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, heightBoundary);
    
    }


    // Update is called once per frame
    void Update()
    {

    }
}
