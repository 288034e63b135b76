/*
 * Builds every object of scene 0 and wires the fields that the scripts read: popup templates, the
 * camera with the game's components, tagged canvas labels, the map with its panels, nodes and
 * route lines, the train with its sounds, and the scenery. Engine.Load runs it at start and again
 * after a reload, so these values are what a reload returns to. A RectTransform has to be added
 * before its object is parented, because adding a Transform subclass replaces the object's
 * transform. The conductor's references are set last, from the objects made above.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene 0 built in code, with the fields set as the inspector would: the host's part, what the
/// scene file would hold.
/// </summary>
public static class Scene0
{
    public static void Build()
    {
        // The popup prefabs and the icons are assets, not objects of the scene.
        GameObject bubblePrefab = Prefab("Currency Bubble");
        // Children leave Engine.roots when they are parented, so removing only the template's root
        // in Prefab keeps the whole template out of the scene.
        Add("Icon", bubblePrefab).AddComponent<Image>();
        Label("Amount", bubblePrefab, "");
        GameObject textPrefab = Prefab("Text Bubble");
        Label("Words", textPrefab, "");

        GameObject mainCamera = new GameObject("Main Camera");
        // Camera.main finds the camera by this tag, and Program and the tests reach Conductor,
        // ResourceMonitor and UIHandler through it.
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>();
        Conductor conductor = mainCamera.AddComponent<Conductor>();
        ResourceMonitor resourceMonitor = mainCamera.AddComponent<ResourceMonitor>();
        UIHandler handler = mainCamera.AddComponent<UIHandler>();
        mainCamera.AddComponent<EventManager>();
        handler.BubblePrefab = bubblePrefab;
        handler.TextPrefab = textPrefab;
        handler.CurrencyIcon = new Sprite { name = "Money" };
        handler.PassengerIcon = new Sprite { name = "Passengers" };

        GameObject canvas = new GameObject("Canvas");
        canvas.tag = "Canvas";
        foreach (string tag in new[] { "MoneyText", "CapacityText", "CabinUpgradeText", "EngineUpgradeText", "AutoUpgradeText" })
        {
            // Each label is found by its tag, as the tests do with MoneyText or CapacityText.
            Label(tag, canvas, "").tag = tag;
        }
        // The upgrade labels need these lengths for the Remove calls in UpgradeTrain.
        Label("CabinUpgradeLv", canvas, "Cabin Lv. 1").tag = "CabinUpgradeLv";
        Label("EngineUpgradeLv", canvas, "Engine Lv. 1").tag = "EngineUpgradeLv";
        Label("AutoUpgradeLv", canvas, "Automatic Engine Lv. 0").tag = "AutoUpgradeLv";
        GameObject startText = Label("Start Prompt", canvas, "Click anywhere to start!");

        // The map waits off-screen; children 0-2 are the destination panels, 3 the current city.
        GameObject map = new GameObject("Map");
        RectTransform mapRect = map.AddComponent<RectTransform>();
        // With false the local position is kept, and the canvas sits at the origin, so the map's
        // position equals its local position.
        mapRect.SetParent(canvas.transform, false);
        // Off the 1920-wide canvas; the tests see the map at 960 at a station and back at 4000
        // during the trip.
        mapRect.position = new Vector2(4000, 540);
        MapManager mapManager = map.AddComponent<MapManager>();
        for (int i = 1; i <= 3; i++)
        {
            // Each panel holds an Info child with three labels, read as city, distance and
            // passengers; all three share the panel's name.
            GameObject info = Add("Info", Add("Destination " + i, map));
            Label("Destination " + i, info, "");
            Label("Destination " + i, info, "");
            Label("Destination " + i, info, "");
        }
        Label("Current city", Add("Info", Add("Current City", map)), "");
        // The tests expect three different cities offered at a time, never the current one, and
        // this list still holding six.
        mapManager.destinations = new List<string> { "Ashby Halt", "Brackenford", "Coldwater", "Dunmore Junction", "Elderbrook", "Fernhill" };
        // The last digit of a node's name is its route line.
        string[] nodeNames = { "North Node 1", "East Node 2", "South Node 3", "West Node 1" };
        for (int i = 0; i < nodeNames.Length; i++)
        {
            GameObject node = Add(nodeNames[i], map);
            // Local x runs -300, -100, 100, 300 and y alternates 0 and 150; for example i = 2
            // gives (100, 0). The tests match a panel to a node by world x within 1.
            node.transform.localPosition = new Vector3(-300 + i * 200, (i % 2) * 150, 0);
            mapManager.mapNodes.Add(node.transform);
        }
        LineHandler lineHandler = Add("Lines", map).AddComponent<LineHandler>();
        lineHandler.lineObjects = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            lineHandler.lineObjects[i] = Add("Line " + (i + 1), lineHandler.gameObject);
            lineHandler.lineObjects[i].AddComponent<SpriteRenderer>();
        }
        // Index 0 is clear white and 1 opaque white; a line counts as shown when its colour equals
        // lineColor[1].
        lineHandler.lineColor = new[] { new Color(1, 1, 1, 0), new Color(1, 1, 1, 1) };
        mapManager.lineHandler = lineHandler;

        // The train carries its sound: child 0 the speech bubble, 1 the horn, 2 the station chime.
        GameObject train = new GameObject("Train");
        train.transform.position = new Vector3(-9, -1, 0);
        Animator trainAnim = train.AddComponent<Animator>();
        // The looping source on the train itself is the train loop; the horn and chime are not
        // looping, so Program prints them as one-shot sounds.
        train.AddComponent<AudioSource>().loop = true;
        train.AddComponent<SoundScript>();
        Add("Speech Bubble", train);
        Add("Horn", train).AddComponent<AudioSource>();
        Add("Chime", train).AddComponent<AudioSource>();
        Animator wheelAnim = Add("Wheels", train).AddComponent<Animator>();
        ParticleSystem smoke = Add("Smoke", train).AddComponent<ParticleSystem>();

        // Scenery layers, front to back.
        Transform[] layers = new Transform[4];
        string[] layerNames = { "Track", "Trees", "Hills", "Mountains" };
        for (int i = 0; i < layers.Length; i++)
        {
            layers[i] = new GameObject(layerNames[i]).transform;
        }
        GameObject station = new GameObject("Station");
        // The station waits at x 20; the tests see it near -5.2 at a stop and back at 20 during
        // the trip.
        station.transform.position = new Vector3(20, 0.15f, 0);
        GameObject cloud = new GameObject("Cloud");
        cloud.transform.position = new Vector3(-15, 4, 0);
        cloud.AddComponent<SceneObject>().speed = 0.3f;

        conductor.tState = TRAIN_STATE.GameStart;
        conductor.baseSpeed = 10;
        conductor.train = train;
        conductor.layers = layers;
        conductor.stationSprite = station.transform;
        conductor.mapRect = mapRect;
        conductor.trainAnim = trainAnim;
        conductor.wheelAnim = wheelAnim;
        conductor.startText = startText;
        conductor.smokeGenerator = smoke;
        conductor.resourceScript = resourceMonitor;
        conductor.handler = handler;
        conductor.mapManager = mapManager;
    }

    static GameObject Prefab(string name)
    {
        GameObject prefab = new GameObject(name);
        // Outside the roots, FindObjectsOfType and FindGameObjectWithTag skip the template;
        // Object.Instantiate adds each copy to the roots.
        Engine.roots.Remove(prefab);
        prefab.AddComponent<CurrencyPopupScript>();
        prefab.AddComponent<Animator>();
        return prefab;
    }

    static GameObject Add(string name, GameObject parent)
    {
        GameObject child = new GameObject(name);
        // With false the child keeps a zero local position and sits on its parent; SetParent also
        // takes it out of Engine.roots.
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    static GameObject Label(string name, GameObject parent, string words)
    {
        GameObject label = Add(name, parent);
        label.AddComponent<Text>().text = words;
        return label;
    }
}
