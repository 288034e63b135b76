/*
 * Spawns popup UI elements under the scene object tagged "Canvas": either a bubble showing an icon
 * with a number, or a text bubble. Each call instantiates a prefab, parents it to the canvas, then
 * passes the values to the clone's CurrencyPopupScript.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHandler : MonoBehaviour
{
    public GameObject BubblePrefab;
    /// <summary>
    /// Only the most recent clones are kept here; each call overwrites these fields.
    /// </summary>
    public GameObject BubbleClone;
    public GameObject TextPrefab;
    public GameObject TextClone;
    public string NewText;
    public CurrencyPopupScript BubbleScript;
    public Sprite PassengerIcon, CurrencyIcon;

    public void CreateCurrencyBubble(int type, int amount)
    {
        // Type 0 shows CurrencyIcon and 1 shows PassengerIcon; 2 and any other value create
        // nothing.
        switch (type)
        {
            //score
            case 0:
                //creates prefab and parent
                BubbleClone = Instantiate(BubblePrefab);
                // Passing false keeps the prefab's local layout values instead of preserving its
                // world position.
                BubbleClone.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform, false);

                //change values in bubble
                BubbleScript = BubbleClone.GetComponent<CurrencyPopupScript>();
                BubbleScript.CreateNewBubble(CurrencyIcon, amount);
                break;

            //passengers
            case 1:
                //creates prefab and parent
                BubbleClone = Instantiate(BubblePrefab);
                BubbleClone.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform, false);

                //change values in bubble
                BubbleScript = BubbleClone.GetComponent<CurrencyPopupScript>();
                BubbleScript.CreateNewBubble(PassengerIcon, amount);
                break;

            //cost
            case 2:
                break;

        }
    }

    public void CreateTextBubble(string text)
    {
        //creates prefab and parent
        TextClone = Instantiate(TextPrefab);
        TextClone.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform, false);

        //set text
        BubbleScript = TextClone.GetComponent<CurrencyPopupScript>();
        BubbleScript.CreateNewText(text);
    }
}
