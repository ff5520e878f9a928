/*
 * Base behaviour for objects placed on the game field. It positions itself from a world point
 * relative to its parent and raises Removed through EventSender when removed. Level setup,
 * activation and deactivation are empty virtual hooks for subclasses to fill in.
 */
using System;
using UnityEngine;
using UnityLibrary.Additions;

namespace GoopEscape.Logic.GameField
{
	public class Placeable : MonoBehaviour, IPlaceable
	{
	    public virtual event Action Removed = () => { };
	    public virtual event Action<IPlaceable, Vector3> Destroyed = (a, b) => { };

	    void IPlaceable.SetPosition(Vector3 worldPosition)
	    {
	        // Converts the world point into the parent's local space, so the object must have a
	        // parent transform.
	        transform.localPosition = transform.parent.InverseTransformPoint(worldPosition);
	    }

	    void IPlaceable.Remove()
	    {
	        EventSender.SendEvent(Removed);
	    }

	    public virtual void SetLevelController(LevelController levelController)
	    {

	    }

	    public virtual void Activate(ICell cell)
	    {
	        
	    }

	    public virtual void Deactivate()
	    {
	        
	    }
    }
}
