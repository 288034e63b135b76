/*
 * Holds money, passengers and upgrade levels, and writes them into UI texts found by tag. currency
 * is the real balance; currencyDisplay steps toward it by currencyScrollSpeed each frame. Upgrades
 * spend money, raise a level and double their cost. Passenger methods keep the count between 0 and
 * capacity.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResourceMonitor : MonoBehaviour
{
    GameObject tmpGO;
    public int trainAutoLevel;
    public int trainCabinLevel = 1;
    public int trainEngineLevel = 1;
    int gasFillPrice;
    public int trainFuel = 100;
    public int CabinUpgradeCost = 500;
    public int EngineUpgradeCost = 200;
    public int AutoUpgradeCost = 400;
    public int currency = 1000;
    /// <summary>
    /// Starts 900 below currency, so at scroll speed 1 the counter rolls up over 900 frames.
    /// </summary>
    public int currencyDisplay = 100;
    public int currencyScrollSpeed = 1;
    public int passengersCapacity = 20;
    public int passengersBoarded;
    public UIHandler handlerScript;
    private void Start()
    {
        handlerScript = Camera.main.GetComponent<UIHandler>();
        tmpGO = GameObject.FindGameObjectWithTag("MoneyText");
        tmpGO.GetComponent<Text>().text = currencyDisplay.ToString();

        tmpGO = GameObject.FindGameObjectWithTag("CapacityText");
        tmpGO.GetComponent<Text>().text = passengersCapacity.ToString();
        
        tmpGO = GameObject.FindGameObjectWithTag("CabinUpgradeText");
        tmpGO.GetComponent<Text>().text = CabinUpgradeCost.ToString();
        
        tmpGO = GameObject.FindGameObjectWithTag("EngineUpgradeText");
        tmpGO.GetComponent<Text>().text = EngineUpgradeCost.ToString();
        
        tmpGO = GameObject.FindGameObjectWithTag("AutoUpgradeText");
        tmpGO.GetComponent<Text>().text = AutoUpgradeCost.ToString();

    }

    // Update is called once per frame
    void Update()
    {
        

        tmpGO = GameObject.FindGameObjectWithTag("MoneyText");
        // Shows the value before this frame's step.
        tmpGO.GetComponent<Text>().text = currencyDisplay.ToString();
        if(currency == currencyDisplay)
        {

        }
        else if (currency < currencyDisplay)
        {
            currencyDisplay -= currencyScrollSpeed;
        }
        else
        {
            currencyDisplay += currencyScrollSpeed;
        }
    }

    public void EditMoney(int changeAmount)
    {
        currency += changeAmount;
    }

    public void UpgradeTrain(int trainFeature)
    {
        switch (trainFeature)
        {
            // Capacity doubles, for example 20 to 40, and the cost doubles from 500 to 1000.
            case 0: // Capacity
                if (currency >= CabinUpgradeCost)
                {
                    handlerScript.CreateCurrencyBubble(0, CabinUpgradeCost * -1);
                    currency -= CabinUpgradeCost;
                    trainCabinLevel++;
                    passengersCapacity *= 2;
                    CabinUpgradeCost *= 2;
                    tmpGO = GameObject.FindGameObjectWithTag("CapacityText");
                    tmpGO.GetComponent<Text>().text = passengersCapacity.ToString();
                    
                    tmpGO = GameObject.FindGameObjectWithTag("CabinUpgradeText");
                    tmpGO.GetComponent<Text>().text = CabinUpgradeCost.ToString();

                    tmpGO = GameObject.FindGameObjectWithTag("CabinUpgradeLv");
                    tmpGO.GetComponent<Text>().text.Remove(9, 1);
                    tmpGO.GetComponent<Text>().text = "Cabin Lv. " + trainCabinLevel.ToString();

                }
                else
                {
                    handlerScript.CreateTextBubble("Not enough funds!");
                }
                break;
            // Engine level feeds the click boost in Conductor and the passenger and distance
            // ranges in MapManager.
            case 1: // Engine
                if (currency >= EngineUpgradeCost)
                {
                    handlerScript.CreateCurrencyBubble(0, EngineUpgradeCost * -1);
                    currency -= EngineUpgradeCost;
                    trainEngineLevel+= 1;
                    EngineUpgradeCost *= 2;
                    tmpGO = GameObject.FindGameObjectWithTag("EngineUpgradeText");
                    tmpGO.GetComponent<Text>().text = EngineUpgradeCost.ToString();

                    tmpGO = GameObject.FindGameObjectWithTag("EngineUpgradeLv");
                    tmpGO.GetComponent<Text>().text.Remove(10, 1);
                    tmpGO.GetComponent<Text>().text = "Engine Lv. " + trainEngineLevel.ToString();
                }
                else
                {
                    handlerScript.CreateTextBubble("Not enough funds!");
                }
                break;
            // Each level adds 5 to travel speed in Conductor.
            case 2: // Automatic engine
                if (currency >= AutoUpgradeCost)
                {
                    handlerScript.CreateCurrencyBubble(0, AutoUpgradeCost * -1);
                    currency -= AutoUpgradeCost;
                    trainAutoLevel += 1;
                    AutoUpgradeCost *= 2;
                    
                    tmpGO = GameObject.FindGameObjectWithTag("AutoUpgradeText");
                    tmpGO.GetComponent<Text>().text = AutoUpgradeCost.ToString();

                    tmpGO = GameObject.FindGameObjectWithTag("AutoUpgradeLv");
                    tmpGO.GetComponent<Text>().text.Remove(21, 1);
                    tmpGO.GetComponent<Text>().text = "Automatic Engine Lv. " + trainAutoLevel.ToString();
                }
                else
                {
                    handlerScript.CreateTextBubble("Not enough funds!");
                }
                break;
        }
    }

    public int GasPrice()
    {
        // Fuel 60 at auto level 2 costs (100-60)×2 = 80.
        gasFillPrice = (100 - trainFuel) * trainAutoLevel;
        return gasFillPrice;
    }

    /// <summary>
    /// Replaces the count rather than adding to it, capped at capacity.
    /// </summary>
    public void BoardPassengers(int passengers)
    {
        passengersBoarded = passengers;
        if (passengersBoarded > passengersCapacity)
        {
            passengersBoarded = passengersCapacity;
        }
    }
    public void AddPassengers(int passengers)
    {
        passengersBoarded += passengers;
        if (passengersBoarded > passengersCapacity)
        {
            passengersBoarded = passengersCapacity;
        }
    }
    /// <summary>
    /// Zero clears everyone and pays nothing. Otherwise the count is reduced and farePrice is paid
    /// per passenger named; the default fare of 0 pays nothing. The count never goes below zero.
    /// </summary>
    public void RemovePassengers(int passengers, int farePrice = 0)
    {
        if(passengers == 0)
        {
            passengersBoarded = 0;
        }
        else
        {
            passengersBoarded -= passengers;
            currency += (farePrice * passengers);
        }
        if (passengersBoarded < 0)
        {
            passengersBoarded = 0;
        }
    }
}
