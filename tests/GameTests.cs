/*
 * Plays scene 0 as Scene0 builds it and checks the game's rules, running Engine.Frame with input
 * and calling the scripts directly. Each test starts from Load, which rebuilds the scene and
 * fetches the components again, because Engine's scene is static and shared. FramesUntil,
 * ToStation and Popups are the shared steps: run until a state is reached, get to the first
 * station, and collect and delete the popups made so far. Words, Number and LineShownUnder read
 * the map's panels, and tests set fields such as capacity or levels directly to set up a case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Plays scene 0 as the example builds it, frame by frame, through the stand-in's input.
/// </summary>
public class GameTests
{
    Conductor conductor;
    ResourceMonitor resources;
    MapManager map;

    void Load()
    {
        Engine.scene0 = Scene0.Build;
        Engine.Load();
        conductor = Camera.main.GetComponent<Conductor>();
        resources = Camera.main.GetComponent<ResourceMonitor>();
        map = conductor.mapManager;
        // Start runs only inside a frame, so this frame lets every script start before the test
        // acts; it also runs one GameStart Update with no input.
        Engine.Frame();
    }

    static void FramesUntil(Func<bool> done)
    {
        // The cap of 60000 frames, 1000 seconds of game time, makes a state that never comes fail
        // the assert rather than hang.
        for (int frame = 0; frame < 60000 && !done(); frame++)
        {
            Engine.Frame();
        }
        Assert.True(done());
    }

    void ToStation()
    {
        Load();
        Engine.Frame(true);
        FramesUntil(() => conductor.tState == TRAIN_STATE.Station);
        // One more frame after reaching Station; the tests check the arrival popup and the map
        // only after it.
        Engine.Frame();
    }

    /// <summary>
    /// Each popup as icon, words and animation, removed as its clip's end would.
    /// </summary>
    static List<string> Popups()
    {
        List<string> popups = new List<string>();
        foreach (CurrencyPopupScript popup in Object.FindObjectsOfType<CurrencyPopupScript>())
        {
            Image icon = popup.GetComponentInChildren<Image>();
            popups.Add((icon ? icon.sprite.name + " " : "") + popup.GetComponentInChildren<Text>().text + " " + popup.GetComponent<Animator>().state);
            // Deleting each popup means the next call lists only popups made since then.
            popup.deleteBubble();
        }
        return popups;
    }

    string Words(int panel, int line)
    {
        return map.transform.GetChild(panel).GetChild(0).GetChild(line).GetComponent<Text>().text;
    }

    int Number(int panel, int line)
    {
        // Takes the first run of digits in the label, whatever words surround it; a label with no
        // digit makes int.Parse throw.
        return int.Parse(Regex.Match(Words(panel, line), "\\d+").Value);
    }

    static string Shown(string tag)
    {
        return GameObject.FindGameObjectWithTag(tag).GetComponent<Text>().text;
    }

    /// <summary>
    /// Whether the route line of the node that the panel stands on is shown.
    /// </summary>
    bool LineShownUnder(int panel)
    {
        float x = map.transform.GetChild(panel).position.x;
        // Nodes are matched by world x within 1 unit; if none matches, Find gives null and the
        // test throws.
        string node = map.mapNodes.Find(n => Math.Abs(n.position.x - x) < 1).name;
        // The name's last character is the route digit, so "East Node 2" gives lineObjects[1].
        int line = node[node.Length - 1] - '0';
        return LineShown(map.lineHandler.lineObjects[line - 1]);
    }

    bool LineShown(GameObject line)
    {
        return line.GetComponent<SpriteRenderer>().color.Equals(map.lineHandler.lineColor[1]);
    }

    [Fact]
    public void ClickAtGameStartBringsTrainIntoFirstStation()
    {
        Load();
        Assert.Equal(TRAIN_STATE.GameStart, conductor.tState);
        Assert.True(conductor.startText.activeSelf);

        Engine.Frame(true);
        Assert.Equal(TRAIN_STATE.PullIn, conductor.tState);
        Assert.False(conductor.startText.activeSelf);
        FramesUntil(() => conductor.tState == TRAIN_STATE.Station);
        Engine.Frame();

        Assert.Equal(new[] { "Click a destination to begin your journey! TextPopIn" }, Popups());
        Assert.True(map.transform.GetChild(0).gameObject.activeSelf);
        Assert.False(map.transform.GetChild(1).gameObject.activeSelf);
        Assert.False(map.transform.GetChild(2).gameObject.activeSelf);
        Assert.Contains(Words(0, 0), map.destinations);
    }

    [Fact]
    public void TutorialMapOffersOneDestinationAndPromptsOnce()
    {
        ToStation();
        Assert.Single(Popups());
        // Tutorial ranges, inclusive: distance 25 to 299, passengers 5 to 59.
        Assert.InRange(Number(0, 1), 25, 299);
        Assert.InRange(Number(0, 2), 5, 59);
        Assert.NotEqual(map.currentCity, Words(0, 0));
        Assert.Equal(map.currentCity, Words(3, 0));
        Assert.True(LineShownUnder(0));
        Assert.Single(map.lineHandler.lineObjects, LineShown);

        // Two more seconds bring no second popup, so the prompt is not repeated.
        for (int frame = 0; frame < 120; frame++)
        {
            Engine.Frame();
        }
        Assert.Empty(Popups());
    }

    [Fact]
    public void ChoosingADestinationTakesTheCityOfThatPanel()
    {
        ToStation();
        map.ChooseDest1();
        Assert.Equal(Words(0, 0), conductor.destination.destName);
        Assert.Equal(Number(0, 1), conductor.destination.distance);
        Assert.Equal(Number(0, 2), conductor.destination.passengers);

        // GenerateMap fills the other panels; ChooseDest3 then reads the same map, so Words(2, 0)
        // still names its city.
        map.GenerateMap();
        map.ChooseDest2();
        Assert.Equal(Words(1, 0), conductor.destination.destName);
        Assert.Equal(Words(1, 0), map.currentCity);
        map.ChooseDest3();
        Assert.Equal(Words(2, 0), conductor.destination.destName);
        Assert.Equal(Words(2, 0), map.currentCity);
    }

    [Fact]
    public void LeavingBoardsUpToCapacityOnlyFromTheStation()
    {
        Load();
        // Before the first station, LeaveStation changes nothing.
        conductor.LeaveStation();
        Assert.Equal(TRAIN_STATE.GameStart, conductor.tState);
        Assert.Equal(0, resources.passengersBoarded);

        ToStation();
        Popups();
        map.ChooseDest1();
        // A capacity of 3 is below the tutorial's minimum of 5 passengers, so boarding stops at 3;
        // the second call boards no more and adds no popup.
        resources.passengersCapacity = 3;
        conductor.LeaveStation();
        conductor.LeaveStation();
        Assert.Equal(TRAIN_STATE.PullOut, conductor.tState);
        Assert.Equal(3, resources.passengersBoarded);
        Assert.Equal(new[] { "Passengers +3 PopInFadeOut" }, Popups());
        FramesUntil(() => conductor.tState == TRAIN_STATE.Travel);
    }

    [Fact]
    public void TravelSpeedAddsClicksAndAutomaticEngine()
    {
        ToStation();
        map.ChooseDest1();
        conductor.LeaveStation();
        FramesUntil(() => conductor.tState == TRAIN_STATE.Travel);
        Engine.Frame();
        Assert.Equal(4, conductor.currentSpeed);

        resources.trainEngineLevel = 2;
        resources.trainAutoLevel = 1;
        // The frame after the click shows 4 + 1 + 5 and moves the train 0.1 km at that speed.
        // After 60 more frames only 4 + 5 is left, so the click's part is gone within a second
        // while the automatic engine's part stays.
        Engine.Frame(true);
        float distance = conductor.distanceCovered;
        Engine.Frame();
        Assert.Equal(4 + 1 + 5, conductor.currentSpeed, 3);
        Assert.Equal(distance + 0.1f, conductor.distanceCovered, 3);
        for (int frame = 0; frame < 60; frame++)
        {
            Engine.Frame();
        }
        Assert.Equal(4 + 5, conductor.currentSpeed);

        // Reaching the destination's distance makes the next frame start the pull-in, and the
        // speed is 0 at the station.
        conductor.distanceCovered = conductor.destination.distance;
        Engine.Frame();
        Assert.Equal(TRAIN_STATE.PullIn, conductor.tState);
        FramesUntil(() => conductor.tState == TRAIN_STATE.Station);
        Engine.Frame();
        Assert.Equal(0, conductor.currentSpeed);
    }

    [Fact]
    public void ArrivalPaysFaresAndOffersThreeLevelledDestinations()
    {
        ToStation();
        Popups();
        map.ChooseDest1();
        string city = map.currentCity;
        // A capacity of 100 lets every passenger of the destination board.
        resources.passengersCapacity = 100;
        conductor.LeaveStation();
        int boarded = conductor.destination.passengers;
        Assert.Equal(boarded, resources.passengersBoarded);
        Assert.Equal(new[] { "Passengers +" + boarded + " PopInFadeOut" }, Popups());

        resources.trainEngineLevel = 2;
        FramesUntil(() => conductor.tState == TRAIN_STATE.Travel);
        conductor.distanceCovered = conductor.destination.distance;
        int money = resources.currency;
        FramesUntil(() => conductor.tState == TRAIN_STATE.Station);
        Engine.Frame();
        // Fares use integer division: for example, 250 km with 30 aboard pays 250 / 20 = 12, times
        // 30 = 360.
        int fares = conductor.destination.distance / 20 * boarded;
        Assert.Equal(money + fares, resources.currency);
        Assert.Equal(0, resources.passengersBoarded);
        Assert.Equal(new[] { "Passengers -" + boarded + " PopInFadeDown", "Money +" + fares + " PopInFadeOut" }, Popups());

        Assert.Equal(city, Words(3, 0));
        for (int panel = 0; panel < 3; panel++)
        {
            Assert.True(map.transform.GetChild(panel).gameObject.activeSelf);
            // After the tutorial, each of the three panels offers 200 to 499 km and 17 to 39
            // passengers, on a route line that is shown.
            Assert.InRange(Number(panel, 1), 200, 499);
            Assert.InRange(Number(panel, 2), 17, 39);
            Assert.True(LineShownUnder(panel));
        }
        Assert.Equal(3, new[] { Words(0, 0), Words(1, 0), Words(2, 0) }.Distinct().Count());

        // The city the train is in is never offered, on any map.
        for (int maps = 0; maps < 50; maps++)
        {
            Assert.DoesNotContain(city, new[] { Words(0, 0), Words(1, 0), Words(2, 0) });
            map.GenerateMap();
        }
        Assert.Equal(6, map.destinations.Count);
    }

    [Fact]
    public void TravelEventsShowTheirWordsAndApplyTheirEffect()
    {
        // Entry N of the list tells of the effect that GenerateEvent gives index N.
        List<EventList.TrainEvent> events = Resources.Load<EventList>("TrainEventList").trainEvents;
        // Entry N lists the %name% tokens of event N in order, empty for an event with no number;
        // the check pins the order that the effect table below depends on.
        string[] placeholders = { "%passengerChange%", "", "", "", "%carNumber%", "%carNumber%", "%carNumber%", "", "", "%currencyChange%", "",
            "%passengerChange%", "%distanceChange%", "%passengerChange%", "", "%carNumber%", "", "", "", "", "" };
        Assert.Equal(placeholders, events.Select(e => string.Concat(Regex.Matches(e.eventString, "%\\w+%"))));

        ToStation();
        map.ChooseDest1();
        conductor.LeaveStation();
        FramesUntil(() => conductor.tState == TRAIN_STATE.Travel);
        Popups();
        // A far destination keeps the trip going through all 60 events.
        conductor.destination.distance = 100000;
        for (int count = 0; count < 60; count++)
        {
            // Reset every round, so each passenger effect is measured from 15.
            resources.passengersBoarded = 15;
            int money = resources.currency;
            float distance = conductor.distanceCovered;
            List<string> popups;
            int frames = 0;
            do
            {
                Engine.Frame();
                frames++;
                popups = Popups();
            }
            while (popups.Count == 0);
            // Each event follows the last after 7 to 10 seconds of frames, with 2 frames of
            // margin.
            Assert.InRange(frames, 7 * 60, 10 * 60 + 2);

            // The event's text bubble is taken to be the last popup, with its animation name cut
            // off.
            string words = Regex.Replace(popups[popups.Count - 1], " TextPopIn$", "");
            Match match = null;
            // Each event string becomes an anchored pattern, escaped, with every %name% turned
            // into (\d+): "%x%!" gives "^(\d+)!$". The first event that matches gives the index.
            int index = events.FindIndex(e => (match = Regex.Match(words, "^" + Regex.Replace(Regex.Escape(e.eventString), "%\\w+%", "(\\d+)") + "$")).Success);
            Assert.True(index >= 0, words);
            int n = match.Groups.Count > 1 ? int.Parse(match.Groups[1].Value) : 0;
            // Expected effects by index: 9 adds n money, 15 costs 100 and 16 gives 200; 11 and 13
            // remove n passengers; only 12 moves the train back, as the last assert checks both
            // ways.
            int moneyChange = index switch { 9 => n, 15 => -100, 16 => 200, _ => 0 };
            int passengerChange = index switch { 1 or 17 => -1, 2 or 20 => 1, 11 or 13 => -n, 18 => -2, _ => 0 };
            Assert.Equal(money + moneyChange, resources.currency);
            Assert.Equal(15 + passengerChange, resources.passengersBoarded);
            Assert.Equal(index == 12, conductor.distanceCovered < distance);
        }
    }

    [Fact]
    public void UpgradesTakeTheirCostOrSayNotEnoughFunds()
    {
        Load();
        // With no money, each upgrade only shows the funds message and leaves capacity 20 and
        // levels 1, 1 and 0.
        resources.currency = 0;
        for (int feature = 0; feature < 3; feature++)
        {
            resources.UpgradeTrain(feature);
        }
        Assert.Equal(Enumerable.Repeat("Not enough funds! TextPopIn", 3), Popups());
        Assert.Equal(new[] { 20, 1, 0 }, new[] { resources.passengersCapacity, resources.trainEngineLevel, resources.trainAutoLevel });

        // 1100 is exactly 500 + 200 + 400, the first cabin, engine and automatic costs; afterwards
        // capacity is 40 and the shown costs double to 1000, 400 and 800.
        resources.currency = 1100;
        for (int feature = 0; feature < 3; feature++)
        {
            resources.UpgradeTrain(feature);
        }
        Assert.Equal(new[] { "Money -500 PopInFadeDown", "Money -200 PopInFadeDown", "Money -400 PopInFadeDown" }, Popups());
        Assert.Equal(0, resources.currency);
        Assert.Equal(new[] { 40, 2, 2, 1 }, new[] { resources.passengersCapacity, resources.trainCabinLevel, resources.trainEngineLevel, resources.trainAutoLevel });
        Assert.Equal(new[] { "40", "1000", "400", "800" }, new[] { "CapacityText", "CabinUpgradeText", "EngineUpgradeText", "AutoUpgradeText" }.Select(Shown));
        Assert.Equal(new[] { "Cabin Lv. 2", "Engine Lv. 2", "Automatic Engine Lv. 1" }, new[] { "CabinUpgradeLv", "EngineUpgradeLv", "AutoUpgradeLv" }.Select(Shown));
    }

    [Fact]
    public void MoneyCounterStepsTowardTheBalance()
    {
        Load();
        for (int frame = 0; frame < 10; frame++)
        {
            Engine.Frame();
        }
        // After 10 frames the counter holds 111 while the label still reads 110.
        Assert.Equal(111, resources.currencyDisplay);
        Assert.Equal("110", Shown("MoneyText"));

        // With a balance of 105, the counter settles at exactly 105 within 10 frames.
        resources.currency = 105;
        for (int frame = 0; frame < 10; frame++)
        {
            Engine.Frame();
        }
        Assert.Equal(105, resources.currencyDisplay);
        Assert.Equal("105", Shown("MoneyText"));
    }

    [Fact]
    public void PopupsShowSignedAmountsAndWords()
    {
        Load();
        UIHandler handler = Camera.main.GetComponent<UIHandler>();
        handler.CreateCurrencyBubble(0, 5);
        // A zero amount has no sign and gets the falling animation; kind 2 adds no popup, so four
        // calls give three entries.
        handler.CreateCurrencyBubble(1, 0);
        handler.CreateCurrencyBubble(2, 5);
        handler.CreateTextBubble("Hello");
        Assert.Equal(new[] { "Money +5 PopInFadeOut", "Passengers 0 PopInFadeDown", "Hello TextPopIn" }, Popups());
        Assert.Empty(Object.FindObjectsOfType<CurrencyPopupScript>());
    }

    [Fact]
    public void SoundFollowsTheTrain()
    {
        Load();
        SoundScript sound = Object.FindObjectsOfType<SoundScript>()[0];
        AudioSource trainLoop = sound.GetComponent<AudioSource>();
        AudioSource horn = sound.transform.GetChild(1).GetComponent<AudioSource>();
        AudioSource chime = sound.transform.GetChild(2).GetComponent<AudioSource>();
        Assert.True(trainLoop.isPlaying);
        Assert.Equal(1.1f, trainLoop.pitch, 3);

        int chimes = 0;
        Engine.Frame(true);
        FramesUntil(() =>
        {
            // Stopping the chime every frame makes each Play count once; exactly one chime sounds
            // during the pull-in.
            chimes += chime.isPlaying ? 1 : 0;
            chime.Stop();
            return conductor.tState == TRAIN_STATE.Station;
        });
        Engine.Frame();
        Assert.Equal(1, chimes);
        Assert.False(trainLoop.isPlaying);
        Assert.Equal(1, trainLoop.pitch);

        conductor.LeaveStation();
        FramesUntil(() => horn.isPlaying);
        horn.Stop();
        FramesUntil(() => conductor.tState == TRAIN_STATE.Travel);
        Assert.False(horn.isPlaying);
        Assert.True(trainLoop.isPlaying);
        // A high automatic level sets the loop's pitch to 2 on the next frame.
        resources.trainAutoLevel = 30;
        Engine.Frame();
        Assert.Equal(2, trainLoop.pitch);

        Engine.Frame(false, KeyCode.M);
        Assert.False(sound.transform.GetChild(0).gameObject.activeSelf);
        Engine.Frame(false, KeyCode.M);
        Assert.True(sound.transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void SceneryScrollsAndSlidesWithTheSpeed()
    {
        Load();
        // Factors for the layers, front to back: at speed 10 the track moves 10 × 1.5 / 60 = 0.25
        // left per frame.
        float[] factors = { 1.5f, 1.0f, 0.075f, 0.025f };
        float[] before = conductor.layers.Select(layer => layer.position.x).ToArray();
        Transform cloud = Object.FindObjectsOfType<SceneObject>()[0].transform;
        float cloudX = cloud.position.x;
        Engine.Frame();
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal(before[i] - 10 * factors[i] / 60, conductor.layers[i].position.x, 4);
        }
        Assert.Equal(cloudX + 0.3f / 60, cloud.position.x, 4);
        Assert.Equal(1, conductor.trainAnim.speed);
        Assert.Equal(1, conductor.wheelAnim.speed);
        Assert.Equal(20, conductor.smokeGenerator.emissionRate);

        Engine.Frame(true);
        FramesUntil(() => conductor.tState == TRAIN_STATE.Station);
        // By Station the station is near -5.2, the map is centred at 960 and the train is at -11.
        Assert.Equal(-5.2f, conductor.stationSprite.position.x, 1);
        Assert.Equal(960, conductor.mapRect.position.x, 0);
        Assert.Equal(-11, conductor.train.transform.position.x, 1);
        Engine.Frame();
        Assert.Equal(0, conductor.trainAnim.speed);
        Assert.Equal(0, conductor.smokeGenerator.emissionRate);

        conductor.LeaveStation();
        for (int frame = 0; frame < 10; frame++)
        {
            Engine.Frame();
        }
        Assert.True(conductor.stationSprite.position.x < -5.2f);
        Assert.True(conductor.mapRect.position.x < 960);
        FramesUntil(() => conductor.tState == TRAIN_STATE.Travel);
        Assert.Equal(20, conductor.stationSprite.position.x);
        Assert.Equal(4000, conductor.mapRect.position.x);
        resources.trainAutoLevel = 10;
        Engine.Frame();
        // Smoke emission is 20 at load and 0 at the station; automatic level 10 gives 100.
        Assert.Equal(100, conductor.smokeGenerator.emissionRate);
    }

    [Fact]
    public void KeyRReloadsSceneZeroAndKeyQQuits()
    {
        Load();
        Engine.Frame(true);
        resources.UpgradeTrain(0);
        // The reload happens at the end of the frame: the old conductor is destroyed, so its bool
        // is false, and money is 1000 again even though the upgrade was paid.
        Engine.Frame(false, KeyCode.R);
        Assert.False(conductor);
        Conductor reloaded = Camera.main.GetComponent<Conductor>();
        Assert.Equal(TRAIN_STATE.GameStart, reloaded.tState);
        Assert.Equal(1000, Camera.main.GetComponent<ResourceMonitor>().currency);

        // Engine.quit is static, so it is cleared first to show that Q sets it.
        Engine.quit = false;
        Engine.Frame(false, KeyCode.Q);
        Assert.True(Engine.quit);
    }

    [Fact]
    public void PassengerRulesAndGasPrice()
    {
        Load();
        resources.passengersBoarded = 5;
        // RemovePassengers(0, 7) takes the 5 aboard down to 0 and pays nothing; below,
        // RemovePassengers(3, 7) with 2 aboard leaves 0 and pays 21, which is 3 × 7.
        resources.RemovePassengers(0, 7);
        Assert.Equal(0, resources.passengersBoarded);
        Assert.Equal(1000, resources.currency);

        resources.passengersBoarded = 2;
        resources.RemovePassengers(3, 7);
        Assert.Equal(0, resources.passengersBoarded);
        Assert.Equal(1021, resources.currency);

        resources.AddPassengers(25);
        Assert.Equal(20, resources.passengersBoarded);

        resources.trainFuel = 60;
        resources.trainAutoLevel = 2;
        Assert.Equal(80, resources.GasPrice());
    }
}
