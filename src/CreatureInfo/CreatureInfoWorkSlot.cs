/*
 * One work type's section of the creature window (R, W, B or P): once bought, the chance of
 * success of one tick of that work for an agent of each level (1 to 5) in the stat of the work.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CreatureInfo
{
    public class CreatureInfoWorkSlot : CreatureInfoController
    {
        public const int levelCount = 5;

        public RwbpType workType = RwbpType.R;
        public Text[] ProbText;
        public CreatureInfoOpenArea Open;

        private void Awake()
        {
            Cost = Open.CostText;
        }

        public override void Initialize(CreatureModel creature)
        {
            base.Initialize(creature);
            Open.Init(this);
            Refresh();
        }

        public override void Initialize()
        {
            base.Initialize();
            Open.Init(this);
            Refresh();
        }

        public override void OnPurchase()
        {
            _isOpened = true;
            Refresh();
        }

        public override bool OnClick()
        {
            return CreatureInfoWindow.CurrentWindow.OnTryPurchase(this);
        }

        /// <summary>
        /// The chance of an agent of level in this work, 0 to 1.
        /// </summary>
        public float GetProb(int level)
        {
            return MetaInfo.workProbTable.GetWorkProb(workType, level);
        }

        private void Refresh()
        {
            for (int i = 0; i < ProbText.Length; i++)
            {
                ProbText[i].text = _isOpened ? Mathf.RoundToInt(GetProb(i + 1) * 100f) + "%" : "?";
            }
        }
    }
}
