/*
 * Splits description display between a left and a right DescController and reports finished
 * descriptions to the room. Init must run first, since it sets the room and readies both sides.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Assets.Scripts.UI.Isolate
{
    public class IsolateDescController : MonoBehaviour
    {
        public List<Sprite> texture;
        private IsolateRoom _room;
        public DescController left;
        public DescController right;
        
        public void Init(IsolateRoom room)
        {
            _room = room;
            left.Init(this);
            right.Init(this);
        }

        public void OnAnimEnd()
        {
        }

        public void Display(string str,int textId)
        {
            // When both sides have a free description, the side is picked with equal odds.
            // Otherwise the only free side is used, and if neither has one the text is dropped.
            if (left.IsAvailable == true && right.IsAvailable == true)
            {
                if (UnityEngine.Random.value <= 0.5f)
                {
                    left.OnDisplay(str, textId);
                }
                else
                {
                    right.OnDisplay(str, textId);
                }
            }
            else if (left.IsAvailable == true)
            {
                left.OnDisplay(str, textId);
            }
            else if (right.IsAvailable == true)
            {
                right.OnDisplay(str, textId);
            }    
        }

        public void Teriminate()
        {
            left.Terminal();
            right.Terminal();
        }

        public void OnDisableUnit(IsolateDescription d)
        {
            // The room gets the text id before the description returns to its own side's pool.
            _room.OnDescriptionUnitEnded(d.textId);
            d.DescController.OnDisplayEnd(d);
        }

        public IsolateRoom GetRoom()
        {
            return _room;
        }
    }
}
