/*
 * Sets up a spawned popup as either a signed amount with an icon or a plain text message, and
 * plays the matching animation. deleteBubble destroys the popup's object.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrencyPopupScript : MonoBehaviour
{
    int randY;
    int randX;
    
    public void CreateNewBubble(Sprite icon, int amount)
    {
        Image iconImage = GetComponentInChildren<Image>();
        iconImage.sprite = icon;
        // Random.Range with ints excludes the max, so the offset is -20..9 on each axis and
        // spreads bubbles that appear together.
        Vector3 pos = new Vector3(Random.Range(-20, 10),Random.Range(-20, 10), 0);
        iconImage.transform.position += pos;
        
        Text text = GetComponentInChildren<Text>();
        // Positive amounts get a '+' and fade out. Zero or negative amounts fade down.
        if (amount > 0)
        {
            text.text = "+" + amount;
            GetComponent<Animator>().Play("PopInFadeOut");
        }
        else
        {
            text.text = "" + amount;
            GetComponent<Animator>().Play("PopInFadeDown");
        }
        
    }
    public void CreateNewText(string newtext)
    {
        Text text = GetComponentInChildren<Text>();
        text.text = newtext;
        GetComponent<Animator>().Play("TextPopIn");
    }
    public void deleteBubble()
    {
        Destroy(gameObject);
    }
}
