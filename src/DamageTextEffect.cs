/*
 * Shows a floating combat label: each damage method picks the text and font size from the hit's
 * strength or kind, then Shoot offsets the label randomly, applies text and colour, and starts it.
 * From then on Update lifts it and fades it every frame. Words come from LocalizeTextDataModel,
 * except the mid-strength word, taken from the LanguageData entry for the current game language.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class DamageTextEffect : MonoBehaviour
{

    [System.Serializable]
    public class LanguageData
    {
        public string language;
        public string physical;
        public string mental;
        public string weak;
        public string normal;
        public string strong;
    }


    /// <summary>
    /// Font sizes for the three strength bands; ImmuneDamage and DamageEffect also use MID.
    /// </summary>
    const int WEAK = 22;
    const int MID = 31;
    const int STRONG = 40;

    bool shooted = false;

    /// <summary>
    /// Bounds of the random x and y offset; each Shoot adds to the current position, so repeated
    /// calls accumulate.
    /// </summary>
    public Vector2 randMin;
    public Vector2 randMax;

    public Text text;
    public float speedMult = 0.1f;

    public Color mentalColor;
    public Color physicalColor;

    public List<LanguageData> list;

    private string currentLanguage { get { return GlobalGameManager.instance.GetCurrentLanguage(); } }

    private LanguageData _current;
    /// <summary>
    /// The cached entry is looked up again whenever the game language differs from it, so a
    /// language switch shows on the next hit.
    /// </summary>
    private LanguageData current
    {
        get
        {
            if (_current == null)
            {
                _current = GetCurrent(currentLanguage);
            }
            if (_current.language != currentLanguage)
            {
                _current = GetCurrent(currentLanguage);
            }
            return _current;
        }
    }

    public void Shoot(string text)
    {
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3(pos.x + Random.Range(randMin.x, randMax.x), pos.y + Random.Range(randMin.y, randMax.y), pos.z);

        shooted = true;
        this.text.text = text;
    }

    public void Shoot(string text, Color startColor)
    {
        // Colour is set first so the fade in Update starts from startColor's alpha.
        this.text.color = startColor;
        Shoot(text);
    }

    public void PhysicalDamage(float damage)
    {
        string added = LocalizeTextDataModel.instance.GetTextAppend("Damage", "Physical") + LocalizeTextDataModel.instance.GetTextAppend("Damage", "Damage");
        string pre = string.Empty;
        Color color = physicalColor;

        // Bands are 0 < d <= 2 weak, 2 < d <= 5 mid, d > 5 strong; for example 3.5 uses
        // current.normal at size 31, while zero, negative or NaN damage returns without showing
        // anything.
        if (damage > 0 && damage <= 2)
        {
            pre = LocalizeTextDataModel.instance.GetTextAppend("Damage","Weak");
            text.fontSize = WEAK;
        }
        else if (damage > 2 && damage <= 5)
        {
            pre = current.normal;
            text.fontSize = MID;
        }
        else if (damage > 5)
        {
            pre = LocalizeTextDataModel.instance.GetTextAppend("Damage", "Strong");
            text.fontSize = STRONG;
        }
        else
        {
            return;
        }

        Shoot(pre + " " + added, color);
    }

    public void MentalDamage(float damage)
    {
        string added = LocalizeTextDataModel.instance.GetTextAppend("Damage", "Mental") + LocalizeTextDataModel.instance.GetTextAppend("Damage", "Damage");
        string pre = string.Empty;
        Color color = mentalColor;

        // Same bands as PhysicalDamage, with the mental words and mentalColor.
        if (damage > 0 && damage <= 2)
        {
            pre = LocalizeTextDataModel.instance.GetTextAppend("Damage", "Weak");
            text.fontSize = WEAK;
        }
        else if (damage > 2 && damage <= 5)
        {
            pre = current.normal;
            text.fontSize = MID;
        }
        else if (damage > 5)
        {
            pre = LocalizeTextDataModel.instance.GetTextAppend("Damage", "Strong");
            text.fontSize = STRONG;
        }
        else
        {
            return;
        }

        Shoot(pre + " " + added, color);
    }

    public void ImmuneDamage(string head)
    {
        // Here the localized words follow the caller's head text, shown white at MID size.
        string tail = LocalizeTextDataModel.instance.GetTextAppend("Damage", "Damage") + LocalizeTextDataModel.instance.GetTextAppend("Damage", "Immune");
        Color color = Color.white;

        text.fontSize = MID;
        Shoot(head + " " + tail, color);
    }

    public void DamageEffect(string head, string tail, Color txtColor)
    {
        string added = head + " " + tail;
        text.fontSize = MID;
        Shoot(added, txtColor);
    }

    private LanguageData GetCurrent(string lang)
    {
        LanguageData result = null;
        foreach (LanguageData data in list)
        {
            if (data.language == lang)
            {
                result = data;
                break;
            }
        }

        // Unknown languages fall back to the "en" entry, which list is expected to contain.
        if (result == null)
        {
            result = GetCurrent("en");
        }
        return result;
    }



    public void Update()
    {
        if (shooted)
        {
            // Motion and fade are per frame, not scaled by Time.deltaTime; from alpha 1 the label
            // is invisible after 40 frames.
            transform.Translate(new Vector3(0f, 1f * speedMult, 0f));
            Color color = text.color;
            color.a -= 0.025f;
            text.color = color;
        }
    }
}
