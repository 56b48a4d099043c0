/*
 * Fans four button events (enter, exit, click and disable) out to inspector UnityEvents and to
 * IButtonAnimCalled implementers found on listed GameObjects. Start resolves each listed object to
 * its first implementing component once, so objects added to MessageReceived later are ignored.
 * Each public On* method invokes its UnityEvent first, then the resolved receivers in list order.
 * The Animator on the same object, if present, is exposed read-only.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(Button))]
public class ButtonAnimationEvent : MonoBehaviour
{
  

    /// <summary>
    /// Init reads each entry without a null check, so every entry must be assigned.
    /// </summary>
    public List<GameObject> MessageReceived;

    /// <summary>
    /// Filled in Start. The On* methods iterate it, so they need Start to have run.
    /// </summary>
    List<IButtonAnimCalled> _messageRecived;

    Animator _buttonAnimator;
    public Animator ButtonAnimator
    {
        get
        {
            return _buttonAnimator;
        }
    }

    public UnityEvent onEnter
    {
        get
        {
            return m_OnEnter;
        }
        set
        {
            m_OnEnter = value;
        }
    }

    public UnityEvent onExit
    {
        get
        {
            return m_OnExit;
        }
        set
        {
            m_OnExit = value;
        }
    }

    public UnityEvent onClick
    {
        get
        {
            return m_OnClick;
        }
        set
        {
            m_OnClick = value;
        }
    }

    public UnityEvent onDisable
    {
        get
        {
            return m_OnDisable;
        }
        set
        {
            m_OnDisable = value;
        }
    }

    /// <summary>
    /// Backing events are created at construction, so the On* methods can invoke them even when the
    /// inspector set no listeners.
    /// </summary>
    [SerializeField]
    private UnityEvent m_OnEnter = new UnityEvent();
    [SerializeField]
    private UnityEvent m_OnExit = new UnityEvent();
    [SerializeField]
    private UnityEvent m_OnClick = new UnityEvent();
    [SerializeField]
    private UnityEvent m_OnDisable = new UnityEvent();

    // Use this for initialization

    void Start()
    {
        Init();
    }

    private void Init()
    {
        // GetComponent gives null when there is no Animator here, and ButtonAnimator then reports
        // null.
        _buttonAnimator = GetComponent<Animator>();
        _messageRecived = new List<IButtonAnimCalled>();

        foreach (var item in MessageReceived)
        {
            IButtonAnimCalled calledScript = null;
           // Objects without an implementing component are skipped silently.
           if( GetInterface(item, out calledScript)==true)
            {
                _messageRecived.Add(calledScript);
            }


        }

    }

    /// <summary>
    /// Scans every MonoBehaviour on the object and returns the first one that implements the
    /// interface. Further implementers on the same object are not used.
    /// </summary>
    private bool GetInterface(GameObject behav ,out IButtonAnimCalled output)
    {
        var array = behav.GetComponents(typeof(MonoBehaviour));
        output = null;
        foreach (var script in array)
        {
            if(script is IButtonAnimCalled)
            {
                output = script as IButtonAnimCalled;
                break;
            }
        }

        if (output == null)
            return false;
        else
            return true;
    }


    /// <summary>
    /// UnityEvent listeners run before the interface receivers; the same order holds in the other
    /// On* methods.
    /// </summary>
    public virtual void OnEnter()
    {
        onEnter.Invoke();

        foreach (var obj in _messageRecived)
        {
            obj.OnEnter();

        }
    }

    public virtual void OnExit()
    {
        onExit.Invoke();

        foreach (var obj in _messageRecived)
        {
            obj.OnExit();

        }
    }

    public virtual void OnButtonDisable()
    {
        onDisable.Invoke();

        foreach (var obj in _messageRecived)
        {
            obj.OnButtonDisable();

        }
    }


    public virtual void OnClick()
    {
        onClick.Invoke();

        foreach (var obj in _messageRecived)
        {
            obj.OnClick();
        }
    }


    public void TestFunction()
    {
        print("test");
    }
}
