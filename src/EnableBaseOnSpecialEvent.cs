/*
 * Shows or hides every child together: children are enabled only if a loaded Easter-type event's
 * date range includes today. The check reruns on each specialEventsLoaded callback registered in
 * Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnableBaseOnSpecialEvent : MonoBehaviour
{
    Transform myTransform;
    void Awake()
    {
        this.myTransform = transform;
    }

    void Start()
    {
        // 注册activity变化的回调事件
        ClientSideEvents.instance.specialEventsLoaded += new ClientSideEvents.DEventsLoaded(SpecialEventsLoaded);
    }

    // 事件列表变化的回调函数
    public void SpecialEventsLoaded()
    {
        bool baseEnabled = false;

        List<ClientSideEventsBase.ClientSideEvent> specialEvents = ClientSideEvents.instance.specialEvents;
        int eventCount = specialEvents.Count;
        for (int i = 0; i < eventCount; i++)
        {
            // Sled events pass this filter but can never enable the children, because the next
            // check also requires the Easter type.
            if (specialEvents[i].eventType != ClientSideEventsBase.ClientSideEvent.TYPE.EASTER_TYPE && specialEvents[i].eventType != ClientSideEventsBase.ClientSideEvent.TYPE.SledEvent)
                continue;
            if (specialEvents[i].isCurrentDateInRange() && specialEvents[i].eventType== ClientSideEventsBase.ClientSideEvent.TYPE.EASTER_TYPE)
            {
                baseEnabled = true;
                break;
            }
        }
        
        // Runs even with no matching event, so children end up hidden, not left as they were.
        int childCount = transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            myTransform.GetChild(i).gameObject.SetActive(baseEnabled);
        }
    }
}
