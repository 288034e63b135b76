/*
 * While the Conductor is in Travel, waits a random 7–10 seconds and then fires an event. The event
 * is picked by list index, so each branch ties an asset position to its placeholder values and its
 * effect on passengers, money or distance. The text is then shown in a bubble. References are
 * taken from the main camera in Start, so those components must share it.
 */
using UnityEngine;

public class EventManager : MonoBehaviour
{
    [SerializeField]
    public EventList eventList;
    string tmpString;
    int rn;
    int rn2;
    UIHandler tmpUI;
    ResourceMonitor tmpResourcer;
    Conductor tmpConductor;
    float timer;
    bool waitForTimer;
    // Start is called before the first frame update
    void Start()
    {
        tmpUI = Camera.main.GetComponent<UIHandler>();
        tmpResourcer = Camera.main.GetComponent<ResourceMonitor>();
        tmpConductor = Camera.main.GetComponent<Conductor>();
        timer = 0;
        // The Resources asset replaces any value set in the inspector. If it fails to load, a
        // bubble is shown instead.
        eventList = Resources.Load<EventList>("TrainEventList");
        if (!eventList)
        {
            tmpUI.CreateCurrencyBubble(1, 1);
        }
    }

    void GenerateEvent()
    {
        // Picks 0..Count-1. If the list has more than 21 entries, an index above 20 matches no
        // branch and the previous tmpString is shown again.
        rn = Random.Range(0, eventList.trainEvents.Count);
        if(rn == 0)
        {
            tmpString = eventList.trainEvents[rn].eventString;
            // Only the text changes here: 2..9 passengers are named but not moved.
            rn2 = Random.Range(2, 10);
            tmpString = tmpString.Replace("%passengerChange%", rn2.ToString());
        }
        else if (rn == 1)
        {
            tmpString = eventList.trainEvents[rn].eventString;
            tmpUI.CreateCurrencyBubble(1, -1);
            tmpResourcer.RemovePassengers(1);

        }
        else if (rn == 2)
        {
            tmpString = eventList.trainEvents[rn].eventString;
            tmpUI.CreateCurrencyBubble(1, 1);
            tmpResourcer.AddPassengers(1);
        }
        else if (rn == 3)
        {
            tmpString = eventList.trainEvents[rn].eventString;
        }
        else if (rn == 4)
        {
            tmpString = eventList.trainEvents[rn].eventString;
            tmpString = tmpString.Replace("%carNumber%", Random.Range(100, 999).ToString());
        }
        else if (rn == 5)
        {
            tmpString = eventList.trainEvents[rn].eventString;
            tmpString = tmpString.Replace("%carNumber%", Random.Range(100, 999).ToString());

        }
        else if (rn == 6)
        {
            tmpString = eventList.trainEvents[rn].eventString;
            tmpString = tmpString.Replace("%carNumber%", Random.Range(100, 999).ToString());
        }
        else if (rn == 7)
        {
            tmpString = eventList.trainEvents[rn].eventString;
        }
        else if (rn == 8)
        {
            tmpString = eventList.trainEvents[rn].eventString;
        }
        else if (rn == 9)
        {
            tmpString = eventList.trainEvents[rn].eventString;
            // Awards 100..900 in steps of 100.
            rn2 = Random.Range(1, 10);
            rn2 *= 100;
            tmpString = tmpString.Replace("%currencyChange%", rn2.ToString());
            tmpUI.CreateCurrencyBubble(0, rn2);
            tmpResourcer.currency += rn2;
        }
        else if (rn == 10)
        {
            tmpString = eventList.trainEvents[rn].eventString;
        }
        else if (rn == 11)
        {
            tmpString = eventList.trainEvents[rn].eventString;
            // Removes 1..14 passengers. RemovePassengers never lets the count drop below zero.
            rn2 = Random.Range(1, 15);
            tmpString = tmpString.Replace("%passengerChange%", rn2.ToString());
            tmpUI.CreateCurrencyBubble(1, -rn2);
            tmpResourcer.RemovePassengers(rn2);
        }
        else if (rn == 12)
        {
            tmpString = eventList.trainEvents[rn].eventString;
            // Subtracts 100..300 from distance covered, which lengthens the trip and can make the
            // distance negative early on.
            rn2 = Random.Range(1, 4);
            rn2 *= 100;
            tmpString = tmpString.Replace("%distanceChange%", rn2.ToString());
            tmpConductor.distanceCovered -= rn2;
        }
        else if (rn == 13)
        {
            tmpString = eventList.trainEvents[rn].eventString;
            // Always 12 passengers.
            tmpString = tmpString.Replace("%passengerChange%", 12.ToString());
            tmpUI.CreateCurrencyBubble(1, -12);
            tmpResourcer.RemovePassengers(12);
        }
        else if (rn == 14)
        {
            tmpString = eventList.trainEvents[rn].eventString;
        }
        else if (rn == 15)
        {
            tmpString = eventList.trainEvents[rn].eventString;
            // Car numbers run 100..998, because the int max is excluded.
            tmpString = tmpString.Replace("%carNumber%", Random.Range(100, 999).ToString());
            tmpUI.CreateCurrencyBubble(0, -100);
            tmpResourcer.currency += -100;
        }
        else if (rn == 16)
        {
            tmpString = eventList.trainEvents[rn].eventString;
            tmpUI.CreateCurrencyBubble(0, 200);
            tmpResourcer.currency += 200;
        }
        else if (rn == 17)
        {
            tmpString = eventList.trainEvents[rn].eventString;
            tmpUI.CreateCurrencyBubble(1, -1);
            tmpResourcer.RemovePassengers(1);
        }
        else if (rn == 18)
        {
            tmpString = eventList.trainEvents[rn].eventString;
            tmpUI.CreateCurrencyBubble(1, -2);
            tmpResourcer.RemovePassengers(2);
        }
        else if (rn == 19)
        {
            tmpString = eventList.trainEvents[rn].eventString;
        }
        else if (rn == 20)
        {
            tmpString = eventList.trainEvents[rn].eventString;
            tmpResourcer.AddPassengers(1);
            tmpUI.CreateCurrencyBubble(1, 1);
        }

        tmpUI.CreateTextBubble(tmpString);
    }

    // Update is called once per frame
    void Update()
    {
        // The countdown keeps its state outside Travel, so a pending wait resumes on the next
        // trip.
        if(tmpConductor.tState == TRAIN_STATE.Travel)
        {
            if(!waitForTimer)
            {
                // The int overload gives a whole-second wait of 7..10.
                timer = Random.Range(7, 11);
                waitForTimer = true;
            }
            else
            {
                timer -= Time.deltaTime;
                if(timer <= 0)
                {
                    GenerateEvent();
                    waitForTimer = false;
                }
            }
        }
    }

}
