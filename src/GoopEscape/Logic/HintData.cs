/*
 * Serializable structs hold a hint's text and, for each goop color, an integer grid position plus
 * scene objects to hide.
 */
using GoopEscape.Logic.Goops;
using GoopEscape.Helpers;
using UnityEngine;
using System;

namespace GoopEscape.Logic
{
    [Serializable]
    internal struct HintData
    {
        public string text;
        public HintColorPosition[] colorPosition;
    }

    [Serializable]
    internal struct HintColorPosition
    {
        public GoopColor goopColor;
        public IntVector2 position;
        public GameObject[] obstaclesToHide;
    }
}
