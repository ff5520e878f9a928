using System;
using UnityEngine;

namespace GoopEscape.Logic.GameField
{
    public interface IPlaceable
    {
        event Action Removed;
        /// <summary>
        /// Unlike Removed, Destroyed passes the object and a position, so one handler can serve
        /// many objects.
        /// </summary>
        event Action<IPlaceable, Vector3> Destroyed;

        /// <summary>
        /// Set object position in world.
        /// </summary>
        /// <param name="worldPosition"></param>
        void SetPosition(Vector3 worldPosition);

        /// <summary>
        /// Hide and disable object.
        /// </summary>
        void Remove();

        /// <summary>
        /// Activate object.
        /// </summary>
        void Activate(ICell cell);

        /// <summary>
        /// Deactivate object.
        /// </summary>
        void Deactivate();
    }
}
