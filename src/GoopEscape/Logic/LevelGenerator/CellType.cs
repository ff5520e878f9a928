namespace GoopEscape.Logic.LevelGenerator
{
    /// <summary>
    /// The values are explicit, so a default or zeroed cell reads as Free. Keep Free at 0 and leave
    /// the others unchanged.
    /// </summary>
    public enum CellType
    {
        /// <summary>
        /// Пустая для перемещения клетка.
        /// </summary>
        Free = 0,

        /// <summary>
        /// Начальная клетка.
        /// </summary>
        Start = 1,

        /// <summary>
        /// Выход.
        /// </summary>
        Exit = 2,

        /// <summary>
        /// Препятствие.
        /// </summary>
        Obstacle = 3,

        /// <summary>
        /// Препятствие полностью не проходимое.
        /// </summary>
        Trap = 4,

        /// <summary>
        /// Телепорт. Всегда парный.
        /// </summary>
        Teleport = 5
    }
}
