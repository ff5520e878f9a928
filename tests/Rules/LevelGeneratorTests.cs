using System;
using System.Collections.Generic;
using System.Linq;
using GoopEscape.Helpers;
using GoopEscape.Logic.Goops;
using GoopEscape.Logic.LevelGenerator;
using Xunit;

namespace GoopEscape.Tests.Rules
{
    /// <summary>
    /// Each generator makes a field that can be solved as it promises, and the same seed makes the same
    /// field (both multiplayer clients generate from one seed). On seed 1 every generator throws away at
    /// least one field before keeping one, so its own check is what makes these pass.
    /// </summary>
    public class LevelGeneratorTests : GameTest
    {
        private const int Seed = 1;

        [Fact]
        public void BaseGeneratorsShortestRouteTakesAllItsSteps()
        {
            var generator = Generate(() => new BaseLevelGenerator(7, 2, 3));
            var path = generator.Path.ToList();

            Assert.Equal(8, path.Count);
            Assert.Equal(7, generator.ShortPathManager.GetMinNodeDepth(path.Last()));
            Assert.Contains(generator.AllPaths, route => route.SequenceEqual(path));
            AssertColouredEnds(generator, new[] { path });
        }

        [Fact]
        public void TeleportGeneratorsRouteGoesThroughALinkedPair()
        {
            var generator = Generate(() => new TeleportLevelGenerator(6, 2, 3));
            var path = generator.Path.ToList();

            Assert.Equal(6, generator.ShortPathManager.GetMinNodeDepth(path.Last()));
            var teleports = AssertTeleportPair(generator);
            Assert.All(teleports, t => Assert.Contains(generator.GetCellPosition(t), path));
            AssertColouredEnds(generator, new[] { path });

            // On seed 177 the route takes the pair twice, after a try through it that was given up.
            UnityEngine.Random.seed = 177;
            generator = new TeleportLevelGenerator(6, 2, 3);
            generator.CreateField();
            path = generator.Path.ToList();
            for (var i = 0; i + 1 < path.Count; i++)
                Assert.True(path[i].x == path[i + 1].x || path[i].y == path[i + 1].y
                    || (generator.GetCell(path[i]) as TeleportLogicCell)?.LinkedTeleport == generator.GetCell(path[i + 1]));
        }

        [Fact]
        public void SeveralGoopsEscapeInTurnWithinTheirShareOfSteps()
        {
            var generator = Generate(() => new SeveralGoopsLevelGenerator(3, 15, 5, 5));

            AssertColouredEnds(generator, generator.Paths);
            AssertGoopsEscapeInTurn(generator, generator.Paths, 5);
        }

        [Fact]
        public void SeveralGoopsWithTeleportsEscapeInTurn()
        {
            var generator = Generate(() => new SeveralGoopsTeleportLevelGen(3, 15, 5, 5));

            AssertTeleportPair(generator);
            AssertColouredEnds(generator, generator.Paths);
            AssertGoopsEscapeInTurn(generator, generator.Paths, 5);
        }

        [Fact]
        public void CollisionGeneratorStopsOneGoopAgainstAnother()
        {
            var generator = Generate(() => new GoopsCollisionLevelGenerator(3, 15, 2, 3));

            AssertColouredEnds(generator, generator.Paths);
            Assert.All(generator.Paths, p => Assert.Equal(6, p.Count));
            AssertGoopsCollide(generator.Paths);
        }

        [Fact]
        public void CollisionTeleportGeneratorStopsOneGoopAgainstAnother()
        {
            var generator = Generate(() => new GoopsCollisionTeleportLevelGen(3, 15, 2, 3));

            AssertTeleportPair(generator);
            AssertColouredEnds(generator, generator.Paths);
            AssertGoopsCollide(generator.Paths);
        }

        /// <summary>Generates on the seed twice and checks both fields are the same.</summary>
        private static T Generate<T>(Func<T> create) where T : ILevelGenerator
        {
            UnityEngine.Random.seed = Seed;
            var generator = create();
            var field = generator.CreateField();
            UnityEngine.Random.seed = Seed;
            var again = create().CreateField();

            Assert.Equal(Describe(field), Describe(again));
            return generator;
        }

        private static IEnumerable<string> Describe(ILogicCell[,] field)
        {
            return field.Cast<ILogicCell>().Select(c =>
                c.CellType + " " + c.Direction + " " + ((c as ColoredLogicCell)?.GoopColor.ToString() ?? "-"));
        }

        /// <summary>Start and exit of each path share a colour, and no two paths share one.</summary>
        private static void AssertColouredEnds(ILevelGenerator generator, IEnumerable<List<IntVector2>> paths)
        {
            var colours = new List<GoopColor>();
            foreach (var path in paths)
            {
                var start = Assert.IsType<ColoredLogicCell>(generator.GetCell(path.First()));
                var exit = Assert.IsType<ColoredLogicCell>(generator.GetCell(path.Last()));
                Assert.Equal(CellType.Start, start.CellType);
                Assert.Equal(CellType.Exit, exit.CellType);
                Assert.Equal(start.GoopColor, exit.GoopColor);
                colours.Add(start.GoopColor);
            }
            Assert.Equal(colours.Count, colours.Distinct().Count());
        }

        /// <summary>Exactly two teleports, linked to each other ("always paired").</summary>
        private static TeleportLogicCell[] AssertTeleportPair(ILevelGenerator generator)
        {
            var cells = new List<ILogicCell>();
            for (var x = 0; x < 8; x++)
                for (var y = 0; y < 9; y++)
                    cells.Add(generator.GetCell(new IntVector2(x, y)));
            var teleports = cells.Where(c => c.CellType == CellType.Teleport).Cast<TeleportLogicCell>().ToArray();

            Assert.Equal(2, teleports.Length);
            Assert.Same(teleports[1], teleports[0].LinkedTeleport);
            Assert.Same(teleports[0], teleports[1].LinkedTeleport);
            return teleports;
        }

        /// <summary>
        /// Goops still on the field block the others (their start cells are not free); some goop can always
        /// reach its exit within its moves, and once it is out its start cell frees up for the rest.
        /// </summary>
        private static void AssertGoopsEscapeInTurn(ILevelGenerator generator, IEnumerable<List<IntVector2>> paths, int moves)
        {
            var waiting = paths.ToList();
            while (waiting.Count > 0)
            {
                var escaping = waiting.FirstOrDefault(path =>
                {
                    var routes = new ShortPathManager(generator, path.First());
                    routes.CreateLevel(moves);
                    return routes.GetMinNodeDepth(path.Last()) <= moves;
                });
                Assert.NotNull(escaping);
                generator.GetCell(escaping.First()).CellType = CellType.Free;
                waiting.Remove(escaping);
            }
        }

        /// <summary>Some goop, after its first move and before its last, stops just before another's stop.</summary>
        private static void AssertGoopsCollide(IEnumerable<List<IntVector2>> paths)
        {
            var all = paths.ToList();
            Assert.Contains(all, path => Enumerable.Range(2, path.Count - 3).Any(k =>
            {
                var next = path[k] + (path[k] - path[k - 1]).Normalize();
                return all.Any(other => other != path && other.Take(other.Count - 1).Contains(next));
            }));
        }
    }
}
