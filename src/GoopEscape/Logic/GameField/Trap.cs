/*
 * A field trap that picks its behaviour once, at start, and then passes every enter event to that
 * behaviour state. Activation shows the trap and places it on the given cell. Deactivation hides
 * it and raises Destroyed with the trap's position.
 */
using System;
using UnityEngine;
using GoopEscape.Logic.States;
using Assets.Scripts.Logic;

namespace GoopEscape.Logic.GameField
{
    public class Trap : TriggeredPlaceable
    {
        [Range(0f, 1f)]
        [SerializeField]
        private float probability = 0.1f;

        private IState state = new SpikeState();

        private void Start()
        {
            // Picks a black hole with the given probability. For example, at 0.1 a random value
            // above 0.1, about 90% of the time, gives spikes.
            state = UnityEngine.Random.value > probability ? (IState)new SpikeState() : new BlackHoleState();
            state.Init(GetComponent<Animator>());
        }

        protected override void OnEnter(GameObject gameObj)
        {
            state.OnEnter(gameObj, transform);
        }

        public override event Action<IPlaceable, Vector3> Destroyed = (a, b) => { };

        public override void Activate(ICell cell)
        {
            gameObject.SetActive(true);
            cell.Place(this);
        }

        public override void Deactivate()
        {
            gameObject.SetActive(false);
            // Destroyed is raised after hiding, with the position the trap was at.
            Destroyed(this, transform.position);
        }
    }
}
