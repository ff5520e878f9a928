/*
 * States receive an Animator in Init, and a GameObject and Transform in OnEnter.
 */
using UnityEngine;

namespace GoopEscape.Logic.States
{
    public interface IState
    {
        void Init(Animator animator);
        void OnEnter(GameObject go, Transform transform);
    }
}
