/*
 * Tracks whether a creature's work panel is open by checking every slot in workSlots. Initialize
 * with a creature only stores it in _currentCreature. OnPurchase sets _isOpened and calls
 * SetEnabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CreatureInfo
{
    public class CreatureInfoWorkRoot : CreatureInfoController
    {
        public List<CreatureInfoWorkSlot> workSlots;

        public override void Initialize(CreatureModel creature)
        {
            _currentCreature = creature;
        }

        public override void Initialize()
        {
        }

        public override void OnPurchase()
        {
            _isOpened = true;
            SetEnabled();
        }

        public override bool OnClick()
        {
            return false;
        }

        void SetEnabled()
        {

        }

        void SetDisabled()
        {

        }

        /// <summary>
        /// The panel counts as opened only if every slot reports opened. The scan stops at the
        /// first closed slot. An empty list counts as opened because the loop never runs.
        /// </summary>
        public override bool IsOpened()
        {
            bool result = true;
            for(int id=0; id<workSlots.Count; id++)
            {
                if (!workSlots[id].IsOpened())
                {
                    result = false;
                    break;
                }
            }
            return result;
        }
    }
}
