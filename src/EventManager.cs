/*
 * Keeps a static map from EventType to a list of Action<T> handlers. Each closed type has its own
 * map, so a handler added to EventManager<bool> is never reached by EventManager<int>. AddEvent
 * creates the list the first time a type is added. RemoveEvent drops either one handler or every
 * handler for a type. TriggerEvent calls the handlers in the order they were added, and it does
 * nothing for a type with no entry.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class EventManager<T>
{
    
    private static Dictionary<EventType,List<Action<T>>> eventDic = new Dictionary<EventType,List<Action<T>>>();

    public static void AddEvent(EventType type,Action<T> act)
    {
        if (eventDic.ContainsKey(type))
        {
            // Contains uses delegate equality, so adding the same delegate twice leaves it in the
            // list once; an equal target and method count as the same delegate.
            if (!eventDic[type].Contains(act))
            {
                eventDic[type].Add(act);
            }            
        }
        else
        {
            List<Action<T>> lsAct = new List<Action<T>>();
            eventDic.Add(type, lsAct);
            lsAct.Add(act);
        }
    }

     public static void RemoveEvent(EventType type)
     {
         if (eventDic.ContainsKey(type))
         {
             eventDic.Remove(type);
         }
     }

     public static void RemoveEvent(EventType type,Action<T> act)
     {
         if (eventDic.ContainsKey(type)&&eventDic[type].Contains(act))
         {
             eventDic[type].Remove(act);
         }
     }

     public static void TriggerEvent(EventType type, T data)
     {
         if (eventDic.ContainsKey(type))
         {
             List<Action<T>> lsAct = eventDic[type];
             // The handlers are called from a copy, so a handler may add or remove handlers for
             // this type; those changes take effect from the next trigger.
             foreach (var item in lsAct.ToArray())
             {
                 item(data);
             }
         }
     }
     

    
}
