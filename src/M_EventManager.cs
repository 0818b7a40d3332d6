using System.Collections.Generic;
using NorvelixLibrary.EventList;
using UnityEngine;

/// <summary>
/// A persistent event hub: listeners register a handler per event type and PostNotification calls
/// them in the order they were added.
/// </summary>
public class M_EventManager : MonoBehaviour
{
    static M_EventManager instance = null;

    public static M_EventManager Instance
    {
        get
        {
            return instance;
        }
        set
        {

        }
    }

    public delegate void OnEvent(EVENT_TYPE eventType, Component sender, object param = null);

    private Dictionary<EVENT_TYPE, List<OnEvent>> listeners = new Dictionary<EVENT_TYPE, List<OnEvent>>();

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            DestroyImmediate(this);
        }
    }

    public void AddListener(EVENT_TYPE eventType, OnEvent listener)
    {
        List<OnEvent> listenList;
        if (!listeners.TryGetValue(eventType, out listenList))
        {
            listenList = new List<OnEvent>();
            listeners.Add(eventType, listenList);
        }
        listenList.Add(listener);
    }

    /// <summary>
    /// Calls a copy of the list, so a handler may add or remove listeners meanwhile. Handlers whose
    /// object has been destroyed are skipped.
    /// </summary>
    public void PostNotification(EVENT_TYPE eventType, Component sender, object param = null)
    {
        List<OnEvent> listenList;
        if (!listeners.TryGetValue(eventType, out listenList))
        {
            return;
        }
        foreach (OnEvent listener in listenList.ToArray())
        {
            if (listener.Target is Object target && target == null)
            {
                continue;
            }
            listener(eventType, sender, param);
        }
    }

    /// <summary>
    /// Drops every listener except those of the given type.
    /// </summary>
    public void RemoveAllExceptEvent(EVENT_TYPE eventType)
    {
        List<EVENT_TYPE> keys = new List<EVENT_TYPE>(listeners.Keys);
        foreach (EVENT_TYPE key in keys)
        {
            if (key != eventType)
            {
                listeners.Remove(key);
            }
        }
    }
}
