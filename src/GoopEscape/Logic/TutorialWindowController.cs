/*
 * Tutorial pages are held in a dictionary keyed by each item's own index. A current page and a
 * target page are tracked for sliding between them. Valid indices run from minIndex (0) to
 * maxIndex, the item count minus one, which assumes the page indices are contiguous from 0.
 */
using System;
using System.Collections.Generic;
using GoopEscape.View.Gui;
using UnityEngine;
using UnityLibrary.Additions;

namespace GoopEscape.Logic
{
    public class TutorialWindowController : Singletone<TutorialWindowController>
    {
        private Dictionary<int,TutorialItem> tutorialItems = new Dictionary<int, TutorialItem>();
        private int currentIndex;
        private int targetIndex = 1;
        private int minIndex;
        private int maxIndex;
        /// <summary>
        /// Starts with an empty handler, so Invoke works even with no subscribers.
        /// </summary>
        public event Action<string> MoveItems = delegate (string a) {  } ;
        
        public int CurrentIndex
        {
            get { return currentIndex; }
            set
            {
                // An out-of-range value is silently ignored and the old index is kept.
                if (value <= maxIndex && value >= minIndex)
                {
                    currentIndex = value;
                }
            }
        }
        
        public int TargetIndex
        {
            get { return targetIndex; }
            set
            {
                if (value <= maxIndex && value >= minIndex)
                {
                    targetIndex = value;
                }
            }
        }

        public TutorialItem GetItem(int index)
        {
           return tutorialItems[index];
        }

        public void AddItemToDictionary(List<TutorialItem> itemsList)
        {
            foreach (TutorialItem item in itemsList)
            {
                // Dictionary.Add throws if two items share an ItemIndex.
                tutorialItems.Add(item.ItemIndex, item);
            }
            maxIndex = tutorialItems.Count - 1;
        }

        public void RemoveItemsFromDictionary()
        {
            tutorialItems.Clear();
        }
        
        public void ChangeItems(int index, string direction)
        {
            if (index > maxIndex || index < minIndex )return;
            currentIndex = index;
            // With maxIndex 3, index 2 and "Left" set the target to 3, while index 0 and "Right"
            // return without raising MoveItems. Any other direction string leaves targetIndex as
            // it was but still raises the event.
            switch (direction)
            {
                case "Left":
                    if (currentIndex == maxIndex)return;
                    targetIndex = index + 1;
                    break;
                case "Right":
                    if (currentIndex == minIndex)return;
                    targetIndex = index - 1;
                    break;
            }
            MoveItems.Invoke(direction);
        }
    }
}
