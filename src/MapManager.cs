/*
 * Builds destination choices on a map. The first call, made while tut is set, offers one city;
 * later calls offer three distinct cities at three distinct nodes, with passenger and distance
 * ranges that grow with engine level. Picks are taken out of destinations and mapNodes to avoid
 * repeats, then put back at the end. The ChooseDest methods hand a chosen city to the Conductor
 * and record it as currentCity.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapManager : MonoBehaviour
{
    public List<string> destinations = new List<string>();
    public string currentCity;
    /// <summary>
    /// Slots 0..2 match children 0..2 of this transform.
    /// </summary>
    ScriptableCity[] nextDests = new ScriptableCity[3]; 
    int distance;
    int rn;
    public List<Transform> mapNodes = new List<Transform>();
    public LineHandler lineHandler;
    List<string> tmpList = new List<string>();
    List<Transform> tmpNodes = new List<Transform>();
    public bool tut = true;
    ResourceMonitor tmpResourcer;
    void Start()
    {
        tmpResourcer = Camera.main.GetComponent<ResourceMonitor>();
        // rn is reused in GenerateMap's tut branch to label and remove this same start city.
        rn = Random.Range(0, destinations.Count);
        currentCity = destinations[rn];
        GenerateMap();
    }

    public void GenerateMap()
    {
        // Resets every line to color 0 before lighting the chosen ones.
        for(int i = 1; i < lineHandler.lineObjects.Length+1; i++)
        {
            lineHandler.SetLine(i, 0);
        }
        if(tut)
        {
            nextDests[0] = new ScriptableCity();

            transform.GetChild(3).GetChild(0).GetChild(0).GetComponent<Text>().text = destinations[rn];

            // Keeps the start city out of the pick. It waits in tmpList and only returns to
            // destinations at the end of the next non-tut call.
            tmpList.Add(destinations[rn]);
            destinations.RemoveAt(rn);

            rn = Random.Range(0, destinations.Count);
            nextDests[0].destName = destinations[rn];

            // Tut ranges are 5..59 passengers and 25..299 km.
            rn = Random.Range(5, 60);
            nextDests[0].passengers = rn;

            distance = Random.Range(25, 300);
            nextDests[0].distance = distance;
            transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = nextDests[0].destName;
            transform.GetChild(0).GetChild(0).GetChild(1).GetComponent<Text>().text = "Distance = " + distance + "km";
            transform.GetChild(0).GetChild(0).GetChild(2).GetComponent<Text>().text = "Passengers = " + nextDests[0].passengers;

            rn = Random.Range(0, mapNodes.Count);
            transform.GetChild(0).position = mapNodes[rn].position;
            char[] nodeName = mapNodes[rn].name.ToCharArray();
            int line = nodeName[nodeName.Length - 1];
            line -= 48;
            lineHandler.SetLine(line, 1);
            // Children 1 and 2 stay hidden, so only one choice appears.
            transform.GetChild(1).gameObject.SetActive(false);
            transform.GetChild(2).gameObject.SetActive(false);

        }
        else
        {
            transform.GetChild(1).gameObject.SetActive(true);
            transform.GetChild(2).gameObject.SetActive(true);

            // The current city is pulled out with the used ones so it is never offered.
            if (destinations.Remove(currentCity))
            {
                tmpList.Add(currentCity);
            }
            for (int i = 0; i < 3; i++)
            {
                nextDests[i] = new ScriptableCity();
                rn = Random.Range(0, destinations.Count);
                int destIndex = rn;
                nextDests[i].destName = destinations[rn];

                // At engine level 1 this gives 11..29 passengers; at level 2 it gives 17..39.
                rn = Random.Range(5 + tmpResourcer.trainEngineLevel*6, 20 + tmpResourcer.trainEngineLevel*10);
                nextDests[i].passengers = rn;

                // The low end is level×100 clamped to 100..400. The high end is 300 plus level×100
                // clamped to 100..1200. Level 1 gives 100..399 km; level 3 gives 300..599.
                nextDests[i].distance = Random.Range(Mathf.Clamp(tmpResourcer.trainEngineLevel * 100, 100, 400), 300 + Mathf.Clamp(tmpResourcer.trainEngineLevel*100, 100, 1200));

                transform.GetChild(i).GetChild(0).GetChild(0).GetComponent<Text>().text = nextDests[i].destName;
                transform.GetChild(i).GetChild(0).GetChild(1).GetComponent<Text>().text = "Distance = " + nextDests[i].distance + "km";
                transform.GetChild(i).GetChild(0).GetChild(2).GetComponent<Text>().text = "Passengers = " + nextDests[i].passengers;

                rn = Random.Range(0, mapNodes.Count);
                transform.GetChild(i).position = mapNodes[rn].position;
                tmpNodes.Add(mapNodes[rn]);
                char[] nodeName = mapNodes[rn].name.ToCharArray();
                int line = nodeName[nodeName.Length - 1];
                line -= 48;
                lineHandler.SetLine(line, 1);
                // Removing the node and city stops repeats within this call. At least three of
                // each must remain.
                mapNodes.RemoveAt(rn);

                tmpList.Add(destinations[destIndex]);
                destinations.RemoveAt(destIndex);
            }
            transform.GetChild(3).GetChild(0).GetChild(0).GetComponent<Text>().text = currentCity;
            // Returns every city set aside, including the current one, for the next call.
            foreach (string str in tmpList)
            {
                destinations.Add(str);
            }
            tmpList.Clear();
            foreach (Transform transform in tmpNodes)
            {
                mapNodes.Add(transform);
            }
            tmpNodes.Clear();
        }
    }
    /// <summary>
    /// Passes the chosen object by reference. Updating currentCity makes the next GenerateMap
    /// exclude it.
    /// </summary>
    public void ChooseDest1()
    {
        Conductor conductor = Camera.main.GetComponent<Conductor>();
        conductor.destination = nextDests[0];
        currentCity = nextDests[0].destName;
    }
    public void ChooseDest2()
    {
        Conductor conductor = Camera.main.GetComponent<Conductor>();
        conductor.destination = nextDests[1];
        currentCity = nextDests[1].destName;

    }
    public void ChooseDest3()
    {
        Conductor conductor = Camera.main.GetComponent<Conductor>();
        conductor.destination = nextDests[2];
        currentCity = nextDests[2].destName;
    }
}
