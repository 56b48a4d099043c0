/*
 * Holds the UI references for a work type's success rate row: its rect transform, the work type
 * name label and an array of rate labels, with SetData taking the creature to show.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CreatureInfo
{
    public class CreatureInfoWorkSuccessRateRoot : MonoBehaviour
    {
        public RectTransform rectTransform;
        public Text WorkTypeName;
        public Text[] SuccessRate;

        private void Start()
        {
        }

        private void Update()
        {

        }

        public void SetData(CreatureModel creature)
        {
        }
    }
}
