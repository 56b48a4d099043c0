/*
 * Keeps an ordered list of opened departments (excluding DAAT) and drives a selector strip from
 * it. AreaInit must run first: it rebuilds the list from the player's opened areas, tints and
 * binds each selector, and greys out the rest. SetCurrentSefira then places the frame, toggles the
 * end arrows and sets the localized name. MovePrevSefira and MoveNextSefira step through the same
 * list, and CheckContains tests membership in it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CommandWindow
{
    [Serializable]
    public class SefiraMovement
    {
        public GameObject ActiveControl;
        public List<Image> SefiraColor;
        public Image LeftArrow;
        public Image RightArrow;
        public Text AreaName;
        public Image FrameControl;
        private int Max;
        /// <summary>
        /// Order follows GetOpenedAreaList, and all navigation and arrow logic works on positions
        /// in this list.
        /// </summary>
        private List<SefiraEnum> Opened = new List<SefiraEnum>();

        public void SetCurrentSefira(SefiraEnum current)
        {
            // IndexOf gives -1 for a department not in the list, and in that case the frame stays
            // where it was.
            int index = Opened.IndexOf(current);
            if (index != -1)
            {
                Image image = SefiraColor[index];
                FrameControl.rectTransform.position = image.rectTransform.position;
            }

            // Both arrows are shown first so that a hide from an earlier call does not linger.
            // With three opened, index 0 hides the left arrow and index 2 hides the right. A
            // single opened department hides both.
            RightArrow.gameObject.SetActive(true);
            LeftArrow.gameObject.SetActive(true);

            if (index == (Opened.Count - 1))
                RightArrow.gameObject.SetActive(false);

            if (index == 0)
                LeftArrow.gameObject.SetActive(false);

            AreaName.text = LocalizeTextDataModel.instance.GetTextAppend(
                SefiraManager.instance.GetSefira(current).name,
                "Name"
            );
        }

        public void AreaInit()
        {
            // Clearing first keeps repeated calls from adding duplicates.
            Opened.Clear();
            Sefira[] opened = PlayerModel.instance.GetOpenedAreaList();
            foreach (Sefira sefira in opened)
            {
                if (sefira.sefiraEnum != SefiraEnum.DAAT)
                    Opened.Add(sefira.sefiraEnum);
            }
            Max = opened.Length;
            for (int i = 0; i < Opened.Count; i++)
            {
                SefiraEnum sef = Opened[i];
                Color color = UIColorManager.instance.GetSefiraColor(sef).imageColor;
                int index = i;
                // A position past the last selector is clamped onto the last selector.
                if (index >= SefiraColor.Count)
                    index = SefiraColor.Count - 1;
                SefiraColor[index].color = color;
                SefiraMovementUnit unit = SefiraColor[index].GetComponent<SefiraMovementUnit>();
                unit.SetSefira(sef);
            }
            // Selectors from the opened count up to position 9 get the disabled colour.
            for (int i = Opened.Count; i < 10; i++)
                SefiraColor[i].color = CommandWindow.CurrentWindow.SefiraDisabledColor;
        }

        public bool MovePrevSefira(SefiraEnum current, out SefiraEnum moved)
        {
            // Opened[0] throws on an empty list, so AreaInit must have found at least one
            // department other than DAAT.
            if (current == Opened[0])
            {
                moved = current;
                return false;
            }
            int index = Opened.IndexOf(current);
            if (index == -1)
            {
                moved = current;
                return false;
            }
            // On success this returns true with the neighbour. Every false return leaves moved
            // equal to current.
            moved = Opened[index - 1];
            return true;
        }

        public bool MoveNextSefira(SefiraEnum current, out SefiraEnum moved)
        {
            // Mirrors MovePrevSefira at the other end of the list.
            if (current == Opened[Opened.Count - 1])
            {
                moved = current;
                return false;
            }
            int index = Opened.IndexOf(current);
            if (index == -1)
            {
                moved = current;
                return false;
            }
            moved = Opened[index + 1];
            return true;
        }

        public bool CheckContains(SefiraEnum sefira)
        {
            return Opened.Contains(sefira);
        }
    }
}
