/*
 * Passes scroll-wheel events received here to the assigned ScrollRect. It also passes them to
 * messageReceiver once MessageRecieveInit has found that it implements IScrollMessageReciever.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// ScrollRect에 할당된 onScroll 행동을 다른곳으로 전달하는 스크립트
/// </summary>
public class ScrollExchanger : MonoBehaviour, IScrollHandler
{
    public MonoBehaviour messageReceiver;
    public ScrollRect scrollRect;

    private bool _sendMessage;
    private IScrollMessageReciever _reciever;

    /// <summary>
    /// When false, other code must call MessageRecieveInit before the receiver gets any events.
    /// </summary>
    public bool InitOnStart;

    //메세지리시버
    public void MessageRecieveInit()
    {
        // With no messageReceiver, the previous result is kept, so clearing it later does not stop
        // forwarding.
        if (messageReceiver != null)
        {
            _sendMessage = CheckMessage(out _reciever);
        }
    }


    bool CheckMessage(out IScrollMessageReciever receiver)
    {
        receiver = null;
        if (messageReceiver is IScrollMessageReciever)
        {
            receiver = messageReceiver as IScrollMessageReciever;
        }

        if (receiver == null)
            return false;
        else
            return true;
    }

    public void OnScroll(PointerEventData eventData)
    {
        if (scrollRect != null)
        {
            // The ScrollRect handles the event first, then the receiver gets the same event data.
            scrollRect.OnScroll(eventData);
        }

        if (_sendMessage == true)
        {
            _reciever.OnScroll(eventData);
        }
    }

    // Use this for initialization
    void Start()
    {
        if (InitOnStart)
            MessageRecieveInit();

    }

    // Update is called once per frame
    void Update()
    {

    }
}
