/*
 * Groups colours used for one sefira's image, text and two UI elements.
 */
using UnityEngine;

[System.Serializable]
public class SefiraUIColor
{
    public SefiraEnum sefira;
    public Color imageColor;
    public Color textColor;
    public Color ui_1;
    public Color ui_2;

}
