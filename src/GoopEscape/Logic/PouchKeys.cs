/*
 * Names pouch resource kinds, with values from zero to four in order.
 */
using UnityEngine;

namespace GoopEscape.Logic
{
    public enum PouchKeys
    {
        Energy,
        Hints,
        DestroyerGoop,
        Coins,
        Undo
    }
}
