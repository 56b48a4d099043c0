/*
 * Builds the credits screen by stacking one prefab per loaded section down a parent panel. Awake
 * starts loading only when CreditManager has no data yet, so that Start can read
 * CreditManager.instance.list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Credit { 
    public class CreditScript : MonoBehaviour {
        public const string Credit = "Credit";
        public RectTransform parent;
        public GameObject refPrefabs;
        public float posy;
        public float spacing = 30.0f;
        public void Awake()
        {
            if (!CreditManager.instance.IsLoaded)
            {
                GameStaticDataLoader.LoadCreditData();
            }
        }

        public void Start()
        {
            int count = CreditManager.instance.list.Count;
            Debug.Log(count);
            List<CreditSection> sectionList = CreditManager.instance.list;
            // posy tracks the top of the next section. A first section 200 high with spacing 30
            // sits at 0, and the next one at -230.
            posy = 0;
            for (int i = 0; i < count; i++)
            {
                CreditSection section = sectionList[i];
                GameObject go = Instantiate(refPrefabs) as GameObject;
                CreditUnit unit = go.GetComponent<CreditUnit>();
                RectTransform rTr = go.GetComponent<RectTransform>();
                rTr.SetParent(parent);
                rTr.anchoredPosition = new Vector2(0, -posy);
                unit.data = section;
                posy += unit.Init();
                posy += spacing;
            }
            // Sets the parent's height to the total stacked height so the panel spans every
            // section.
            parent.sizeDelta = new Vector2(parent.sizeDelta.x, posy);
        }
    }
}
