/*
 * The message bus: observers subscribe to a notice name and every Send of that name reaches each of
 * them with the sent parameters, in the order they subscribed. Delegate receivers get an id that
 * removes them again.
 */
using System.Collections.Generic;

public class Notice
{
    static Notice _instance;

    Dictionary<string, List<IObserver>> observers = new Dictionary<string, List<IObserver>>();
    Dictionary<string, Dictionary<int, NoticeReciever>> receivers = new Dictionary<string, Dictionary<int, NoticeReciever>>();
    int nextId = 0;

    public static Notice instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new Notice();
            }
            return _instance;
        }
    }

    public void Observe(string notice, IObserver observer)
    {
        List<IObserver> list;
        if (!observers.TryGetValue(notice, out list))
        {
            list = new List<IObserver>();
            observers.Add(notice, list);
        }
        if (!list.Contains(observer))
        {
            list.Add(observer);
        }
    }

    public int Observe(string notice, NoticeReciever reciever)
    {
        Dictionary<int, NoticeReciever> dic;
        if (!receivers.TryGetValue(notice, out dic))
        {
            dic = new Dictionary<int, NoticeReciever>();
            receivers.Add(notice, dic);
        }
        int id = nextId++;
        dic.Add(id, reciever);
        return id;
    }

    public void Remove(string notice, IObserver observer)
    {
        List<IObserver> list;
        if (observers.TryGetValue(notice, out list))
        {
            list.Remove(observer);
        }
    }

    public void Remove(string notice, int id)
    {
        Dictionary<int, NoticeReciever> dic;
        if (receivers.TryGetValue(notice, out dic))
        {
            dic.Remove(id);
        }
    }

    public void Send(string notice, params object[] param)
    {
        // Copies are walked so that an observer may subscribe or leave while the notice is sent.
        List<IObserver> list;
        if (observers.TryGetValue(notice, out list))
        {
            foreach (IObserver observer in list.ToArray())
            {
                observer.OnNotice(notice, param);
            }
        }
        Dictionary<int, NoticeReciever> dic;
        if (receivers.TryGetValue(notice, out dic))
        {
            foreach (NoticeReciever reciever in new List<NoticeReciever>(dic.Values))
            {
                reciever(param);
            }
        }
    }
}
