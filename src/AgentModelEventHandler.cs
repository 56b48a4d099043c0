/*
 * Keeps, for each event kind, a list of listener delegates. AddEvent appends a listener to its
 * kind's list and creates the list on first use. CallEvent invokes each listener of a kind in the
 * order they were added, all with the same argument array, and does nothing for a kind with no
 * listeners. OnStageRelease replaces the whole table, which drops every registration, so listeners
 * must be added again afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

// 애니메이션 모델 이벤트 핸들러
public class AgentModelEventHandler
{
    private Dictionary<AgentEventEnum, List<AgentEventListenerDelegate>> listenerList
        = new Dictionary<AgentEventEnum, List<AgentEventListenerDelegate>>();

    public AgentModelEventHandler()
    {
    }
    public void AddEvent(AgentEventEnum e, AgentEventListenerDelegate func)
    {
        List<AgentEventListenerDelegate> list;
        if (listenerList.TryGetValue(e, out list))
        {
            // Duplicates are not checked, so adding the same delegate twice makes CallEvent invoke
            // it twice.
            list.Add(func);
        }
        else
        {
            list = new List<AgentEventListenerDelegate>();
            list.Add(func);
            listenerList.Add(e, list);
        }
    }
    public void CallEvent(AgentEventEnum e, params object[] param)
    {
        List<AgentEventListenerDelegate> list;
        if (listenerList.TryGetValue(e, out list))
        {
            foreach (AgentEventListenerDelegate func in list)
            {
                func(param);
            }
        }
    }
    public void OnStageRelease()
    {
        listenerList = new Dictionary<AgentEventEnum, List<AgentEventListenerDelegate>>();
    }
}
