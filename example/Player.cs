/*
 * Turns typed commands into what a player would do in the running scene, and describes the screen
 * as text. Execute wraps Run, which splits the words, dispatches to Show, Click, Toggle, Drag,
 * Tap, back or wait, and then usually calls Settle so the engine runs until the goops come to
 * rest. Objects are reached by walking the live hierarchy in Live. PressableNames and Find share
 * the NAME, PARENT/NAME and NAME#n forms, so a name printed by show can be typed back. Field
 * commands convert between positions and grid cells through the level initializer's grid and
 * Scenes.CellSize.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using GoopEscape.Logic;
using GoopEscape.Logic.GameField;
using GoopEscape.Logic.Goops;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GoopEscape.Example
{
    /// <summary>
    /// The player's side of the start: what the screen shows, and taps, drags and clicks delivered the way
    /// the event system would deliver them. Every command advances the game until it settles.
    /// </summary>
    public static class Player
    {
        /// <summary>
        /// Longer than three 80-unit cells, so one drag reads clearly as a move in that direction.
        /// </summary>
        private const float DragDistance = 300f;

        /// <summary>The ways a goop is dragged (and a level's exit faces), by name.</summary>
        public static readonly Dictionary<string, Vector2> Directions = new Dictionary<string, Vector2> { { "up", Vector2.up }, { "down", Vector2.down }, { "left", Vector2.left }, { "right", Vector2.right } };

        /// <summary>Runs one typed command; gives the answer to print, if any. As in the engine, an exception
        /// thrown by a handler is logged and play goes on.</summary>
        public static string Execute(string line)
        {
            try
            {
                return Run(line);
            }
            catch (Exception e)
            {
                // Settle still runs after a failure, so the next command finds the game advanced
                // as after any other command.
                Debug.LogException(e);
                Settle();
                return null;
            }
        }

        private static string Run(string line)
        {
            var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return null;
            // rest is everything after the first word, last is the final word, and name is rest
            // without its last word once there are three or more words. For example, "toggle Sound
            // on" gives rest "Sound on", last "on" and name "Sound".
            var rest = words.Length > 1 ? line.Substring(line.IndexOf(' ') + 1).Trim() : string.Empty;
            var last = words[words.Length - 1];
            var name = words.Length > 2 ? rest.Substring(0, rest.LastIndexOf(' ')).Trim() : rest;
            string answer;
            switch (words[0])
            {
                case "show":
                    return Show();
                case "click":
                    answer = Click(rest);
                    break;
                case "toggle":
                    // At least a name plus a final on or off is needed; anything else gets the
                    // usage text.
                    answer = words.Length > 2 && (last == "on" || last == "off") ? Toggle(name, last == "on") : "usage: toggle NAME on|off";
                    break;
                case "drag":
                    answer = words.Length > 2 ? Drag(name, last) : "usage: drag NAME up|down|left|right";
                    break;
                case "tap":
                    float x, y;
                    // When the last two words parse as numbers they are the position and the words
                    // between form the name: "tap Field 2 3" taps Field at (2, 3). Otherwise the
                    // whole rest is the name.
                    if (words.Length > 3 && Number(words[words.Length - 2], out x) && Number(last, out y))
                        answer = Tap(string.Join(" ", words.Skip(1).Take(words.Length - 3)), new Vector2(x, y));
                    else
                        answer = words.Length > 1 ? Tap(rest, null) : "usage: tap NAME [x y]";
                    break;
                case "back":
                    EngineLoop.PressCancel();
                    answer = null;
                    break;
                case "wait":
                    float seconds;
                    if (words.Length != 2 || !Number(last, out seconds))
                        return "usage: wait SECONDS";
                    // wait runs the engine for exactly that long and returns before Settle.
                    EngineLoop.Run(seconds);
                    return null;
                default:
                    return "commands: show, click NAME, toggle NAME on|off, drag NAME up|down|left|right, tap NAME [x y], back, wait SECONDS, quit";
            }
            // Reached by click, toggle, drag, tap and back, even when they only produced a usage
            // or "no button" answer.
            Settle();
            return answer;
        }

        /// <summary>Lets the game run half a second, and on until no goop on the field moves, shrinks or grows.</summary>
        public static void Settle()
        {
            EngineLoop.Run(0.5f);
            // At most 40 extra quarter seconds (10 s) after the first half second. The loop stops
            // early when no field is found, or when no goop reports IsMoving and every goop's y
            // scale is within 0.001 of 1.
            for (var i = 0; i < 40 && FieldGrid() != null && Live().SelectMany(g => g.GetComponents<Goop>())
                .Any(g => ((IGoop)g).IsMoving || Mathf.Abs(g.transform.localScale.y - 1f) > 1e-3f); i++)
                EngineLoop.Run(0.25f);
        }

        /// <summary>The scene, each visible window with its texts, buttons (NAME) and toggles [x] NAME, the field.</summary>
        public static string Show()
        {
            var text = new StringBuilder("== " + Application.loadedLevelName + " ==\n");
            var names = PressableNames();
            // Windows are the active direct children of active roots; deeper objects are reached
            // through Collect.
            foreach (var root in EngineLoop.RootObjects.Where(r => r.activeInHierarchy))
                for (var i = 0; i < root.transform.childCount; i++)
                {
                    var window = root.transform.GetChild(i);
                    if (!window.gameObject.activeSelf)
                        continue;
                    var lines = new List<string>();
                    var items = Collect(window.gameObject, names, lines);
                    // A window with neither items nor viewer lines is left out of the listing.
                    if (items.Length > 0 || lines.Count > 0)
                        text.Append("[" + window.name + "] " + items + "\n" + string.Concat(lines.Select(l => "    " + l + "\n")));
                }
            ShowField(text);
            return text.ToString().TrimEnd('\n');
        }

        public static string Click(string name)
        {
            var target = Find(name, IsPressable);
            if (target == null)
                return "no button " + name;
            var selectable = target.GetComponent<Selectable>();
            // A button whose Selectable is not interactable is reported and receives no events at
            // all.
            if (selectable != null && !selectable.interactable)
                return name + " can't be pressed now";
            Press(target, target.transform.position);
            var button = target.GetComponent<Button>();
            if (button != null)
                button.onClick.Invoke();
            return null;
        }

        public static string Toggle(string name, bool on)
        {
            var target = Find(name, g => g.GetComponent<Toggle>() != null);
            if (target == null)
                return "no toggle " + name;
            var toggle = target.GetComponent<Toggle>();
            if (!toggle.interactable)
                return name + " can't be changed now";
            // Setting isOn directly goes through the toggle's own value change, so its listeners
            // run only when the value actually changes.
            toggle.isOn = on;
            return null;
        }

        /// <summary>Drags a goop (by name, or by its cell as "X,Y") 300 px that way.</summary>
        public static string Drag(string name, string direction)
        {
            if (!Directions.ContainsKey(direction))
                return "drag which way? up, down, left or right";
            // A "X,Y" cell is tried first; otherwise the name must belong to an object with a drag
            // or pointer-down handler.
            var target = GoopAt(name) ?? Find(name, g => g.GetComponent<IDragHandler>() != null || g.GetComponent<IPointerDownHandler>() != null);
            if (target == null)
                return "nothing to drag called " + name;
            // Any live object named InputBlocker stops every drag, whether it is the field's own
            // blocker or the overlay of a countdown or result window.
            if (Live().Any(g => g.name == "InputBlocker"))
                return "the field takes no input now";
            var start = (Vector2)target.transform.position;
            // Pointer down at the object's position, then one jump of 300 px in the chosen
            // direction, with delta set, before begin drag. A single drag event carries the whole
            // move, followed by pointer up and end drag.
            var data = new PointerEventData(EventSystem.current) { position = start, pressPosition = start };
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerDownHandler);
            data.position = start + Directions[direction] * DragDistance;
            data.delta = data.position - start;
            ExecuteEvents.Execute(target, data, ExecuteEvents.beginDragHandler);
            ExecuteEvents.Execute(target, data, ExecuteEvents.dragHandler);
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.Execute(target, data, ExecuteEvents.endDragHandler);
            return null;
        }

        /// <summary>Taps an object at its place, or at a screen position; on the field the position is a cell X Y.</summary>
        public static string Tap(string name, Vector2? at)
        {
            var target = Find(name, g => true);
            if (target == null)
                return "nothing called " + name;
            var grid = FieldGrid();
            // On the field grid the two numbers are a cell, so (2, 3) becomes the grid-local
            // centre (200, 280) before it is turned into a world position.
            if (at.HasValue && grid != null && target == grid.gameObject)
                at = grid.TransformPoint(new Vector3((at.Value.x + 0.5f) * Scenes.CellSize, (at.Value.y + 0.5f) * Scenes.CellSize, 0f));
            Press(target, at ?? (Vector2)target.transform.position);
            return null;
        }

        private static void Press(GameObject target, Vector2 position)
        {
            // Down, up and click all at one point with no movement, so handlers see a tap rather
            // than a drag.
            var data = new PointerEventData(EventSystem.current) { position = position, pressPosition = position };
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerClickHandler);
        }

        private static bool Number(string word, out float value)
        {
            // The invariant culture makes "0.5" parse the same on every machine.
            return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>Every live object in hierarchy order (active ones only).</summary>
        private static IEnumerable<GameObject> Live()
        {
            // Roots are pushed in reverse and children from last to first, so pops come out
            // depth-first in hierarchy order. An inactive child is never pushed, so its whole
            // subtree is skipped.
            var stack = new Stack<GameObject>(EngineLoop.RootObjects.Where(r => r.activeInHierarchy).Reverse());
            while (stack.Count > 0)
            {
                var go = stack.Pop();
                yield return go;
                for (var i = go.transform.childCount - 1; i >= 0; i--)
                    if (go.transform.GetChild(i).gameObject.activeSelf)
                        stack.Push(go.transform.GetChild(i).gameObject);
            }
        }

        private static bool OnScreen(GameObject go)
        {
            var p = go.transform.position;
            // Only the object's own position is tested, with the screen edges included; its size
            // is ignored.
            return p.x >= 0f && p.x <= Screen.width && p.y >= 0f && p.y <= Screen.height;
        }

        private static bool IsPressable(GameObject go)
        {
            return go.GetComponent<Button>() != null || go.GetComponent<IPointerClickHandler>() != null || go.GetComponent<IPointerDownHandler>() != null;
        }

        /// <summary>A name unique on screen: the object's own, else parent/name, else name#n.</summary>
        private static Dictionary<GameObject, string> PressableNames()
        {
            var names = new Dictionary<GameObject, string>();
            foreach (var group in Live().Where(IsPressable).GroupBy(g => g.name))
                foreach (var go in group)
                {
                    var path = go.transform.parent == null ? go.name : go.transform.parent.name + "/" + go.name;
                    // A name used once stays bare. Two "Exit" buttons under "Lobby" and "Menu"
                    // become "Lobby/Exit" and "Menu/Exit". If both parents share a name, they
                    // become "Exit#1" and "Exit#2" by their order in Live.
                    names[go] = group.Count() == 1 ? go.name
                        : group.Count(g => g.transform.parent != null && g.transform.parent.name + "/" + g.name == path) == 1 ? path
                        : go.name + "#" + (group.TakeWhile(g => g != go).Count() + 1);
                }
            return names;
        }

        /// <summary>The live object so named ("NAME", "PARENT/NAME" or "NAME#n") that passes the test.</summary>
        private static GameObject Find(string name, Func<GameObject, bool> test)
        {
            var index = 1;
            var hash = name.LastIndexOf('#');
            // The "#n" suffix is taken only when the hash is not the first character and the rest
            // is an integer; otherwise the whole text is the name and the first match is used.
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out index))
                name = name.Substring(0, hash);
            else
                index = 1;
            var slash = name.LastIndexOf('/');
            // A slash at the very start leaves no parent, and the text after it is the name.
            var parent = slash > 0 ? name.Substring(0, slash) : null;
            var own = name.Substring(slash + 1);
            // n counts only objects that match the name, the parent and the test, in Live order.
            return Live().Where(g => g.name == own && (parent == null || g.transform.parent != null && g.transform.parent.name == parent) && test(g))
                .Skip(index - 1).FirstOrDefault();
        }

        /// <summary>The window's texts, buttons and toggles in one line; a viewer inside it (a shop card) gets
        /// a line of its own.</summary>
        private static string Collect(GameObject window, Dictionary<GameObject, string> names, List<string> lines)
        {
            var items = new List<string>();
            var locked = new List<string>();
            Collect(window, window, names, items, locked, lines);
            // Up to three locked buttons are listed by name; with five, the line reads "(5 more
            // locked)".
            items.AddRange(locked.Count <= 3 ? locked.Select(n => "(" + n + " locked)") : new[] { "(" + locked.Count + " more locked)" });
            return string.Join("  ", items);
        }

        private static void Collect(GameObject go, GameObject window, Dictionary<GameObject, string> names, List<string> items, List<string> locked, List<string> lines)
        {
            // An object off screen may hold children that are on it (the map's grid scrolls past the edge).
            var shown = OnScreen(go);
            // A toggle is printed with its state, and its children, such as a checkmark or a
            // label, are not walked.
            var toggle = shown ? go.GetComponent<Toggle>() : null;
            if (toggle != null)
            {
                items.Add((toggle.isOn ? "[x] " : "[ ] ") + go.name);
                return;
            }
            string name;
            // A named pressable is shown with the visible texts under it as its label. A label
            // equal to the name is dropped, and the walk does not go below it.
            if (shown && names.TryGetValue(go, out name))
            {
                // Only enabled, non-empty texts whose own position is on screen are joined, in
                // hierarchy order.
                var label = string.Join(" ", go.GetComponentsInChildren<Text>().Where(t => t.enabled && t.text != string.Empty && OnScreen(t.gameObject)).Select(t => t.text));
                var selectable = go.GetComponent<Selectable>();
                if (selectable != null && !selectable.interactable)
                    locked.Add(name);
                else
                    items.Add("(" + name + (label == string.Empty || label == name ? ")" : ": " + label + ")"));
                return;
            }
            // A nested viewer goes through the outer Collect with its own locked list, so its
            // buttons appear on a separate indented line instead of in the window's line.
            if (shown && go != window && go.GetComponent<UnityLibrary.View.Viewer>() != null)
            {
                var own = Collect(go, names, lines);
                if (own.Length > 0)
                    lines.Add(go.name + ": " + own);
                return;
            }
            var text = shown ? go.GetComponent<Text>() : null;
            if (text != null && text.enabled && text.text != string.Empty)
                items.Add(go.name == "Label" ? text.text : go.name + ": " + text.text);
            for (var i = 0; i < go.transform.childCount; i++)
                if (go.transform.GetChild(i).gameObject.activeSelf)
                    Collect(go.transform.GetChild(i).gameObject, window, names, items, locked, lines);
        }

        /// <summary>The grid of the scene's level initializer, if the scene has a field.</summary>
        private static Transform FieldGrid()
        {
            var initializer = Live().Select(g => g.GetComponent<BaseLevelInitializer>()).FirstOrDefault(i => i != null);
            // SceneKit.Get reads the initializer's "grid" field; scenes without an initializer
            // have no field.
            var grid = initializer == null ? null : SceneKit.Get(initializer, "grid") as Component;
            return grid == null ? null : grid.transform;
        }

        private static (int x, int y)? CellOf(Transform grid, Vector3 position)
        {
            var local = grid.InverseTransformPoint(position);
            // Floor keeps positions left of or below the grid negative, so they fall outside:
            // grid-local (200, 280) gives (2, 3), while (-10, 5) gives (-1, 0) and no cell.
            int x = (int)Math.Floor(local.x / Scenes.CellSize), y = (int)Math.Floor(local.y / Scenes.CellSize);
            return x >= 0 && x < LevelLayout.Columns && y >= 0 && y < LevelLayout.Rows ? (x, y) : ((int, int)?)null;
        }

        private static GameObject GoopAt(string cell)
        {
            var grid = FieldGrid();
            var parts = cell.Split(',');
            int x, y;
            if (grid == null || parts.Length != 2 || !int.TryParse(parts[0], out x) || !int.TryParse(parts[1], out y))
                return null;
            // The first goop in Live order whose position falls in that cell is chosen.
            return Live().FirstOrDefault(g => g.GetComponent<Goop>() != null && CellOf(grid, g.transform.position) == (x, y));
        }

        /// <summary>The field as rows of cells (row 8 on top): goops R G B Y D, exits r g b y, # obstacle,
        /// X trap, T teleport, O black hole; then where each goop stands.</summary>
        private static void ShowField(StringBuilder text)
        {
            var grid = FieldGrid();
            if (grid == null)
                return;
            var cells = new char[LevelLayout.Columns, LevelLayout.Rows];
            var goops = new List<string>();
            foreach (var placeable in Live().SelectMany(g => g.GetComponents<Placeable>()))
            {
                var cell = CellOf(grid, placeable.transform.position);
                if (cell == null)
                    continue;
                var goop = placeable as IGoop;
                var exit = placeable.GetComponentInChildren<Exit>();
                // Goops use their colour's upper-case letter and exits the lower-case one; any
                // other placeable that is not a trap, teleport or black hole prints as '#'.
                var symbol = goop != null ? "RGBYD"[(int)goop.Color]
                    : exit != null ? "rgby"[(int)exit.Color]
                    : placeable is Trap ? 'X' : placeable is Teleport ? 'T' : placeable is BlackHole ? 'O' : '#';
                if (goop != null)
                    goops.Add(placeable.name + " " + cell.Value.x + "," + cell.Value.y);
                // A goop overwrites whatever is under it. Other pieces fill only an empty cell, so
                // the first one in Live order is shown.
                if (goop != null || cells[cell.Value.x, cell.Value.y] == '\0')
                    cells[cell.Value.x, cell.Value.y] = symbol;
            }
            text.Append("Field (column 0 on the left, row 0 at the bottom):\n   01234567\n");
            for (var y = LevelLayout.Rows - 1; y >= 0; y--)
            {
                // Each row starts with its number, then one character per column from 0 to 7.
                text.Append(' ').Append(y).Append(' ');
                for (var x = 0; x < LevelLayout.Columns; x++)
                    text.Append(cells[x, y] == '\0' ? '.' : cells[x, y]);
                text.Append('\n');
            }
            text.Append("Goops: " + (goops.Count > 0 ? string.Join(", ", goops) : "none") + "\n");
        }
    }
}
