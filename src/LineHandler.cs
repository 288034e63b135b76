/*
 * Recolors line sprites by a 1-based line number, using the visibility value as an index into
 * lineColor.
 */
using UnityEngine;

public class LineHandler : MonoBehaviour
{
    public GameObject[] lineObjects;
    SpriteRenderer rend;
    GameObject currentLine;
    public Color[] lineColor;
    public void SetLine(int line, int visibility)
    {
        currentLine = lineObjects[line - 1];
        rend = currentLine.GetComponent<SpriteRenderer>();
        rend.color = lineColor[visibility];
    }
    public void SelectLine(int line)
    {

    }
}
