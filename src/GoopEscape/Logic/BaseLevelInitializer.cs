/*
 * Base component for level setup. It holds the serialized grid layout and input blocker, and a
 * timer and field that subclasses assign.
 */
using UnityEngine;
using UnityLibrary.Metagame.Pouch;
using UnityLibrary.Additions;
using UnityLibrary.Services;
using GoopEscape.Logic.GameField;
using UnityEngine.UI;
using ValviLix.UnityTimers;
using GoopEscape.Logic.Goops;

namespace GoopEscape.Logic
{
    public class BaseLevelInitializer : MonoBehaviour
    {
        [SerializeField]
        protected GridLayoutGroup grid;

        [SerializeField]
        protected GameObject inputBlocker;

        protected Timer timer;
        protected IField field;
    }
}
