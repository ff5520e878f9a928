/*
 * Declares a goop that moves in a given direction and can reverse that move, die, exit or be
 * released. Events report the start of a move with a position and its finish with a position and a
 * placeable.
 */
using GoopEscape.Logic.GameField;
using System;
using UnityEngine;

namespace GoopEscape.Logic.Goops
{
    public interface IGoop
    {
        /// <summary>
        /// Событие старта движения.
        /// </summary>
        event Action<Vector3> MoveStart;

        /// <summary>
        /// Событие финиша движения.
        /// </summary>
        event Action<Vector3, IPlaceable> MoveFinished;

        /// <summary>
        /// Событие смерти объекта.
        /// </summary>
        event Action Died;
        event Action<IGoop> Released;

        GoopColor Color { get; }

        bool IsMoving { get; }

        void Move(Vector2 direction);

        void Die();

        void Exit();

        void SetVisible(bool visible);

        void ReverseMove();
    }

    /// <summary>
    /// Destroyer is declared last after four plain colors, so its underlying value is 4.
    /// </summary>
    public enum GoopColor
    {
        Red,
        Green,
        Blue,
        Yellow,
        Destroyer
    }
}
