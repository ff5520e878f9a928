/*
 * Abstract placeable that reacts to 2D trigger enter and exit events from the ColliderTrigger2D
 * component it requires. Subclasses must handle enter, and may handle exit.
 */
using UnityEngine;
using UnityLibrary.Additions;

namespace GoopEscape.Logic.GameField
{
	[RequireComponent(typeof(ColliderTrigger2D))]
    public abstract class TriggeredPlaceable : Placeable
	{
        protected abstract void OnEnter(GameObject gameObj);
        protected virtual void OnExit(GameObject gameObj) { }

	    /// <summary>
	    /// Subscribing here and unsubscribing in OnDisable keeps the handlers paired, so disabling
	    /// and re-enabling the object never adds them twice.
	    /// </summary>
	    private void OnEnable()
	    {
	        var trigger = GetComponent<ColliderTrigger2D>();
	        trigger.TriggerEnter += OnEnter;
            trigger.TriggerExit += OnExit;
	    }

	    private void OnDisable()
	    {
	        var trigger = GetComponent<ColliderTrigger2D>();
	        trigger.TriggerEnter -= OnEnter;
            trigger.TriggerExit -= OnExit;
        }
	}
}
