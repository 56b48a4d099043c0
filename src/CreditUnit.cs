/*
 * Fills one credits section prefab with its heading and body text, and returns its height: heading
 * rect height plus spacing plus the body's preferred height. data must be set before Init is
 * called.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class CreditUnit : MonoBehaviour
{
    public Text Section;
    public Text InnerDesc;
    public Credit.CreditSection data;
    StringBuilder strB = new StringBuilder();
    public float spacing = 20.0f;
    public float Init()
    {
        float ret = 0.0f;
        Section.text = data.SectionName;
        ret +=Section.GetComponent<RectTransform>().rect.height;
        ret += spacing;
        data.BuildText(ref strB);
        InnerDesc.text = strB.ToString();
        ret += InnerDesc.preferredHeight;
        return ret;
    }
}
