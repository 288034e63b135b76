/*
 * Plain data for one destination: name, passengers, cargo and distance in km.
 */
using UnityEngine;
public class ScriptableCity
{
    public string destName;
    public int passengers;
    public int cargo;
    public int distance;
}
