using UnityEngine;

public class SoundScript : MonoBehaviour
{
    private Conductor tmpConductor;
    private bool allowPlay;
    private bool playHorn;
    private bool shouldSwitch = true;
    private AudioSource trainLoop;

    // Start is called before the first frame update
    private void Start()
    {
        tmpConductor = Camera.main.GetComponent<Conductor>();
        trainLoop = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    private void Update()
    {
        // Pauses rather than stops, so the loop resumes where it left off; shouldSwitch makes Play
        // run once per restart instead of every frame.
        if (tmpConductor.tState == TRAIN_STATE.Station || tmpConductor.currentSpeed < 1f)
        {
            trainLoop.Pause();
            shouldSwitch = true;
        }
        else if (tmpConductor.tState == TRAIN_STATE.PullOut || tmpConductor.currentSpeed > 1f)
        {
            if (shouldSwitch)
            {
                trainLoop.Play();
                shouldSwitch = false;
            }
        }

        //check if speed is under 1, play station sound once
        if (tmpConductor.currentSpeed < 1f)
        {
            // allowPlay only re-arms above 1.1, so speed hovering around 1 does not replay the
            // arrival chime.
            if (allowPlay)
            {
                transform.GetChild(2).GetComponent<AudioSource>().Play();
                allowPlay = false;
            }
        }
        else if (tmpConductor.currentSpeed > 1.1f)
        {
            allowPlay = true;
        }

        //play horn
        if (tmpConductor.currentSpeed > 0 && playHorn)
        {
            transform.GetChild(1).GetComponent<AudioSource>().Play();
            playHorn = false;
        }
        else if (tmpConductor.currentSpeed <= 0)
        {
            playHorn = true;
        }

        //change pitch of train loop
        float speedValue = tmpConductor.currentSpeed / 100;
        speedValue += 1;
        speedValue = Mathf.Clamp(speedValue, 1, 2);

        trainLoop.pitch = speedValue;


        // M toggles the speech bubble, which must be child 0; children 1 and 2 are horn and chime.
        if (Input.GetKeyDown(KeyCode.M))
        {
            //if speak bubble is enabled or disabled
            transform.GetChild(0).gameObject.SetActive(!transform.GetChild(0).gameObject.activeSelf);
        }
    }
}
