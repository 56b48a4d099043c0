/*
 * Shows or hides the box that tells what it takes to open the next level. Show writes the cost
 * type and amount on two lines of costText and then activates the object. Hide deactivates it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CreatureInfo
{
    public class CreatureInfoKitOpenArea : MonoBehaviour
    {
        public Text costTypeText;
        public Text costText;

        public void Show(string costType, string cost)
        {
            costText.text = costType + "\n" + cost;
            this.gameObject.SetActive(true);
        }

        public void Hide()
        {
            this.gameObject.SetActive(false);
        }
    }
}
