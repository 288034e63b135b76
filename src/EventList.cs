/*
 * An asset holding an ordered list of event entries. Only eventString is serialized, because the
 * other fields are private without SerializeField.
 */
using System.Collections.Generic;
using UnityEngine;
[CreateAssetMenu(fileName = "TrainEvent", menuName = "Train Event")]
public class EventList : ScriptableObject
{
    [SerializeField]
    public List<TrainEvent> trainEvents = new List<TrainEvent>();
    [System.Serializable]
    public class TrainEvent
    {
        [SerializeField]
        public string eventString;
        int weight;
        int passengerChange;
        int currencyChange;
        int carNumber;
        int distanceChange;
    }
}
