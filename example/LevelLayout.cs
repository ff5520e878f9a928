/*
 * Reads a plain text layout into a grid of cell characters, two star step limits, exit directions
 * and hint steps. Parse makes one pass over the trimmed lines and skips blank ones and those
 * starting with "# ". Lines led by stars, exit or hint set those values, any other line of exactly
 * eight characters fills the next grid row, and anything else throws FormatException. Standard
 * parses level.txt from the program's folder on first use and returns that same object afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GoopEscape.Example
{
    /// <summary>
    /// The one text layout that levels 1..180 are built from (example/level.txt): cells, star limits and
    /// hint steps.
    /// </summary>
    public sealed class LevelLayout
    {
        public const int Columns = 8;
        public const int Rows = 9;

        /// <summary>
        /// Null until Standard is first read; after that every caller shares this one instance,
        /// including its mutable lists.
        /// </summary>
        private static LevelLayout standard;

        public sealed class HintStep
        {
            public string Text;
            /// <summary>
            /// One tuple per goop: its letter, then the x and y of the cell it is shown moving to.
            /// </summary>
            public readonly List<Tuple<char, int, int>> Goops = new List<Tuple<char, int, int>>();
        }

        /// <summary>Cells[x, y], y = 0 is the bottom row, '.' is empty.</summary>
        public readonly char[,] Cells = new char[Columns, Rows];
        public readonly List<HintStep> Hints = new List<HintStep>();
        /// <summary>The side (up, down, left, right) each exit letter takes its goop from; right when not given.</summary>
        public readonly Dictionary<char, string> ExitSides = new Dictionary<char, string>();
        /// <summary>
        /// These defaults stay in force when the text has no stars line.
        /// </summary>
        public int ThreeStarSteps = 5;
        public int TwoStarSteps = 10;

        /// <summary>level.txt beside the program, read once.</summary>
        public static LevelLayout Standard
        {
            get { return standard ?? (standard = Parse(File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "level.txt")))); }
        }

        public static LevelLayout Parse(IEnumerable<string> lines)
        {
            var layout = new LevelLayout();
            // Grid lines fill from the top: the first becomes y = 8 and the ninth y = 0. A tenth
            // fails the row check and throws.
            var row = Rows - 1;
            foreach (var line in lines.Select(l => l.TrimEnd()).Where(l => l.Length > 0 && !l.StartsWith("# ", StringComparison.Ordinal)))
            {
                var words = line.Split(' ');
                if (words[0] == "stars")
                {
                    layout.ThreeStarSteps = int.Parse(words[1]);
                    layout.TwoStarSteps = int.Parse(words[2]);
                }
                else if (words[0] == "exit")
                {
                    // Only the first character of the letter word becomes the key, so "exit rr up"
                    // and "exit r up" set the same entry.
                    layout.ExitSides[words[1][0]] = words[2];
                }
                else if (words[0] == "hint")
                {
                    var colon = line.LastIndexOf(':');
                    // "hint " is five characters, and the last colon ends the text. For example,
                    // "hint Slide red: R 3 4" gives Text "Slide red" and one goop ('R', 3, 4).
                    var step = new HintStep { Text = line.Substring(5, colon - 5).Trim() };
                    var goops = line.Substring(colon + 1).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    // Words are read in threes; one or two left over at the end are dropped.
                    for (var i = 0; i + 2 < goops.Length; i += 3)
                        step.Goops.Add(Tuple.Create(goops[i][0], int.Parse(goops[i + 1]), int.Parse(goops[i + 2])));
                    layout.Hints.Add(step);
                }
                else if (line.Length == Columns && row >= 0)
                {
                    for (var x = 0; x < Columns; x++)
                        layout.Cells[x, row] = line[x];
                    row--;
                }
                else
                {
                    throw new FormatException("level layout: can't read \"" + line + "\"");
                }
            }
            return layout;
        }
    }
}
