/*
 * Moves a train through a per-frame state machine. GameStart idles until a click; PullIn slows the
 * train and slides the station and map in; Station waits and settles fares once after a trip;
 * PullOut speeds up and slides them away; Travel adds distance from click-boosted speed until the
 * destination distance is reached. In this class, only LeaveStation moves the train out of
 * Station. Current speed drives the animator rates, smoke emission and the parallax scroll of four
 * background layers. Upgrade levels and passenger counts come from ResourceMonitor, bubbles go
 * through UIHandler, and MapManager is asked for new destinations on arrival.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Conductor : MonoBehaviour
{
    public TRAIN_STATE tState;
    public float baseSpeed;
    public float currentSpeed;
    /// <summary>
    /// Extra speed from clicks. It decays by one per second and is added in MoveTrain.
    /// </summary>
    private float clickSpeed;
    /// <summary>
    /// Shifts the train right on screen while clicking. It is capped at 5 and decays like
    /// clickSpeed.
    /// </summary>
    private float inertiaSpeed;
    /// <summary>
    /// Set on arrival so the Station case pays fares only once per trip.
    /// </summary>
    private bool isUnloading;
    public float distanceCovered;
    /// <summary>
    /// Target position that SetTrainOffset eases the train toward each frame.
    /// </summary>
    Vector3 trainOffset;
    Vector3 trainOrigin;
    Vector3 stationOrigin = new Vector3(20, 0.15f, 0);
    Vector3 stationOutTarget = new Vector3(-50, 0.15f, 0);
    Vector3 stationInTarget = new Vector3(-5.2f, 0.15f, 0);
    public GameObject train;
    public Transform[] layers;
    public Transform stationSprite;
    public RectTransform mapRect;
    public Animator trainAnim;
    public Animator wheelAnim;
    public GameObject startText;
    public ParticleSystem smokeGenerator;
    /// <summary>
    /// Start gives this placeholder 0 passengers and distance 10. MapManager's ChooseDest methods
    /// replace it with a chosen city.
    /// </summary>
    public ScriptableCity destination = new ScriptableCity();
    public ResourceMonitor resourceScript;
    public UIHandler handler;
    public MapManager mapManager;
    // Start is called before the first frame update
    void Start()
    {
        destination.passengers = 0;
        destination.distance = 10;
        trainOffset = train.transform.position;
        // trainOrigin stays fixed as the home position used by PullOut and MoveTrain.
        trainOrigin = train.transform.position;
        resourceScript = Camera.main.GetComponent<ResourceMonitor>();
        handler = Camera.main.GetComponent<UIHandler>();
        
        if(tState != TRAIN_STATE.GameStart)
        {
            startText.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
       
        switch (tState)
        {
            case TRAIN_STATE.GameStart:
                {
                    // Keeps the backdrop scrolling at baseSpeed while waiting for the first click.
                    MoveTrain(false);
                    baseSpeed = 10;
                    if (Input.GetMouseButtonDown(0))
                    {
                        // The first click runs a PullIn, so the game opens with the train stopping
                        // at a station.
                        tState = TRAIN_STATE.PullIn;
                        startText.SetActive(false);
                    }
                    break;
                }
            case TRAIN_STATE.Station:
                {
                    currentSpeed = 0;
                    if(mapManager.tut)
                    {
                        handler.CreateTextBubble("Click a destination to begin your journey!");
                        mapManager.tut = false;
                    }
                    // Pays the fare once. With distance 200 and 20 boarded, the fare is 200/20 =
                    // 10 by integer division, so currency rises by 200 and the boarded count is
                    // cleared.
                    if (isUnloading)
                    {
                        handler.CreateCurrencyBubble(1, (resourceScript.passengersBoarded * -1));
                        handler.CreateCurrencyBubble(0, (destination.distance/20) * resourceScript.passengersBoarded);
                        resourceScript.RemovePassengers(resourceScript.passengersBoarded, (destination.distance / 20));
                        distanceCovered = 0;
                        isUnloading = false;
                    }
                    break;
                }
            case TRAIN_STATE.Travel:
                {
                    // Movement Calculations

                    MoveTrain(true);

                    // Runs after MoveTrain, so a click changes the speed only from the next frame
                    // on.
                    UpdateClickSpeed();

                    SetTrainOffset(0.05f);

                    // End Move
                    // Distances were set at 60 frames a second; frame time keeps trips that long at any rate.
                    distanceCovered += (currentSpeed/100) * 60 * Time.deltaTime;
                    // At speed 10 distance grows by 6 per second, so a 200 km trip takes about 33
                    // seconds. Clearing tut first makes GenerateMap build the three-choice map
                    // before the train docks.
                    if (distanceCovered >= destination.distance)
                    {
                        tState = TRAIN_STATE.PullIn;
                        mapManager.tut = false;
                        mapManager.GenerateMap();
                        isUnloading = true; 
                    }
                    break;
                }
            case TRAIN_STATE.PullIn:
                {
                    clickSpeed = 0;
                    inertiaSpeed = 0;
                    baseSpeed = 4;
                    // Sets the slowing train's target x to -11. baseSpeed stays 4 after this, so
                    // later trips start from 4.
                    trainOffset = new Vector3(-11, trainOffset.y, trainOffset.z);
                    

                    SetTrainOffset(0.025f);
                    SetStation(0.05f, stationInTarget, 960);
                    

                    // Eases speed 2.5% toward zero each frame. From 10 it drops below 0.1 after
                    // about 182 frames.
                    currentSpeed = Mathf.Lerp(currentSpeed, 0, 0.025f);
                    distanceCovered = 0;
                    if (currentSpeed - 0.1f <= 0)
                    {
                        tState = TRAIN_STATE.Station;
                    }
                    break;
                }
            case TRAIN_STATE.PullOut:
                {

                    //Move train
                    trainOffset = trainOrigin;
                    SetTrainOffset(0.025f);

                    //Move station

                    SetStation(0.01f, stationOutTarget, -4000);


                    currentSpeed = Mathf.Lerp(currentSpeed, baseSpeed, 0.025f);
                    //End Move

                    if (currentSpeed + 0.1f >= baseSpeed)
                    {
                        tState = TRAIN_STATE.Travel;
                        // Resets the station to its right-hand start and the map to x 4000, so the
                        // next PullIn slides them in again.
                        stationSprite.transform.position = stationOrigin;
                        mapRect.position = new Vector2(4000, mapRect.position.y);
                    }
                    break;
                }
        }

        // Speed 10 plays both animations at normal rate.
        trainAnim.speed = currentSpeed/10;
        wheelAnim.speed = currentSpeed/10;
        UpdateScene();

        // Twice the speed, limited to 0..100, so speed 4 gives 8.
        float emission = Mathf.Clamp(currentSpeed * 2, 0, 100);
        smokeGenerator.emissionRate = emission;
        if(Input.GetKeyDown(KeyCode.Q))
        {
            Application.Quit();
        }
        if(Input.GetKeyDown(KeyCode.R))
        {
            SceneManager.LoadScene(0);
        }
    }

    /// <summary>
    /// Moves a fixed fraction of the remaining gap each frame, so the train eases in instead of
    /// snapping.
    /// </summary>
    void SetTrainOffset(float smooth)
    {
        train.transform.position = Vector3.Lerp(train.transform.position, trainOffset, smooth);
    }

    /// <summary>
    /// Moves the station sprite and the map's x together with the same smoothing factor.
    /// </summary>
    void SetStation(float smooth, Vector3 target, float mapTarget)
    {
        stationSprite.transform.position = Vector3.Lerp(stationSprite.transform.position, target, smooth);
        mapRect.position = new Vector2(Mathf.Lerp(mapRect.position.x, mapTarget, smooth), mapRect.position.y);
    }

    void MoveTrain(bool controlled)
    {
        if(controlled)
        {
            // Base plus clicks plus 5 per auto level. Base 4, clicks 1.5 and auto level 2 give
            // 15.5.
            currentSpeed = baseSpeed + clickSpeed + (resourceScript.trainAutoLevel*5);
            if (currentSpeed < baseSpeed)
            {
                currentSpeed = baseSpeed;
            }
            // Inertia pushes the train right of its origin, but never past x = -5.
            trainOffset = new Vector3(trainOrigin.x + inertiaSpeed, trainOrigin.y, trainOrigin.z);
            if (trainOffset.x > -5)
            {
                trainOffset = new Vector3(-5, trainOffset.y, trainOffset.z);
            }
        }
        else
        {
            currentSpeed = baseSpeed;
        }
        
    }

    /// <summary>
    /// Both boosts fall by one per second and floor at zero. A click adds 0.5 per engine level to
    /// clickSpeed and 0.25 to inertia, and inertia is then capped at 5.
    /// </summary>
    void UpdateClickSpeed()
    {
        if(clickSpeed > 0)
        {
            clickSpeed -= Time.deltaTime;
        }
        if(clickSpeed < 0)
        {
            clickSpeed = 0;
        }
        if(inertiaSpeed > 0)
        {
            inertiaSpeed -= Time.deltaTime;
        }
        if (inertiaSpeed < 0)
        {
            inertiaSpeed = 0;
        }

        // Take Input

        if (Input.GetMouseButtonDown(0))
        {
            clickSpeed += (0.5f*resourceScript.trainEngineLevel);
            inertiaSpeed += 0.25f;
        }

        if(inertiaSpeed >= 5)
        {
            inertiaSpeed = 5;
        }
    }

    /// <summary>
    /// Nearer layers move faster to give depth. The layers array needs at least four entries.
    /// </summary>
    void UpdateScene()
    {
        layers[0].position += Parallax(1.5f);
        layers[1].position += Parallax(1.0f);
        layers[2].position += Parallax(0.075f);
        layers[3].position += Parallax(0.025f);
    }

    Vector3 Parallax(float speedModifier)
    {
        // Gives a leftward step of speed times modifier times frame time.
        return Vector3.left * (currentSpeed * speedModifier * Time.deltaTime);
    }

    /// <summary>
    /// Calls made outside Station are ignored. Boarding is capped at capacity, and the bubble shows
    /// the same capped count.
    /// </summary>
    public void LeaveStation()
    {
        if(tState != TRAIN_STATE.Station)
        {
            return;
        }
        tState = TRAIN_STATE.PullOut;
        resourceScript.BoardPassengers(destination.passengers);
        if (destination.passengers > resourceScript.passengersCapacity)
        {
            handler.CreateCurrencyBubble(1, resourceScript.passengersCapacity);
        }
        else
        {
            handler.CreateCurrencyBubble(1, destination.passengers);
        }

    }
}
