using System;
using System.Collections.Generic;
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
        Engine.Frame();
    }

    static void FramesUntil(Func<bool> done)
    {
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
            popup.deleteBubble();
        }
        return popups;
    }

    string Words(int panel, int line)
    {
        return map.transform.GetChild(panel).GetChild(0).GetChild(line).GetComponent<Text>().text;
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
}
