/*
 * Builds each scene of the game in code and registers it with EngineLoop under its scene name.
 * Every builder follows the same order: make a switched-off Canvas and often a Prefabs root, add
 * windows and their scripts, fill the scripts' serialized fields through SceneKit's Add and Set,
 * and finish with Open. Open adds the ViewersController and switches the canvas on, so all scripts
 * wake at once with their references in place. Level scenes place pieces from LevelLayout.Standard
 * on an 8 x 9 field whose cell size and origin Player also uses to read the board.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Logic.View;
using Assets.Scripts.Logic;
using DG.Tweening;
using GoopEscape.Helpers;
using GoopEscape.Logic;
using GoopEscape.Logic.GameField;
using GoopEscape.Logic.Goops;
using GoopEscape.Logic.LevelGenerator;
using GoopEscape.Logic.StarRating;
using GoopEscape.View;
using GoopEscape.View.GameField;
using GoopEscape.View.Goops;
using GoopEscape.View.Gui;
using UnityEngine;
using UnityEngine.UI;
using UnityLibrary.View;
using static GoopEscape.Example.SceneKit;

namespace GoopEscape.Example
{
    /// <summary>
    /// The scenes the game loads, built the way the engine would build them from scene files: each builder
    /// makes the objects and serialized references its scripts use, under one canvas whose ViewersController
    /// registers the viewers. Objects wake up together when the canvas is switched on at the end.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Levels are registered as "Level 1" to "Level 180", and all of them place the same
        /// layout.
        /// </summary>
        public const int LevelCount = 180;
        public const string MainMenu = "Main menu";
        public const string Map = "Map";
        public const string MultiplayerLevel = "Multiplayer level";
        public const string TestGenerator = "Test generator";

        /// <summary>Field cells are 80 units; the grid's lower left corner sits here on the 1080 x 1920 screen.</summary>
        public const float CellSize = 80f;
        /// <summary>
        /// With 80-unit cells the 8 x 9 field spans 640 x 720, so cell columns run from x 220 to
        /// 860 and rows from y 600 to 1320.
        /// </summary>
        public static readonly Vector2 FieldOrigin = new Vector2(220f, 600f);

        /// <summary>
        /// Walls and every Solid body (goops, obstacles and exit bodies) go on this layer; gates,
        /// traps and teleports are only Boxes and stay off it.
        /// </summary>
        private const int ObstacleLayer = 8;

        /// <summary>
        /// Tutorial looks the page texts up by type, so every type passed to it needs an entry
        /// here; each string becomes one page.
        /// </summary>
        private static readonly Dictionary<TutorialType, string[]> tutorialPages = new Dictionary<TutorialType, string[]>
        {
            { TutorialType.SinglePlayer, new[] { "Drag a goop: it slides until something stops it.", "Bring every goop to the exit of its colour.", "Keep off the traps; a teleport sends a goop to its twin." } },
            { TutorialType.Multiplayer, new[] { "Pick an arena and a team.", "Race a rival on the same field.", "The first to free every goop wins." } },
            { TutorialType.Goop, new[] { "Tap the destroyer button, then a cell, to drop a destroyer goop.", "A destroyer goop breaks the first obstacle or trap it hits." } },
            { TutorialType.Brackeble, new[] { "Some obstacles can be broken.", "Send a destroyer goop into them." } },
        };

        /// <summary>Registers every scene in build order: 0 splash, 1..180 levels, menu, map, multiplayer, test generator.</summary>
        public static void RegisterAll()
        {
            // Registration order is the build order, so the splash screen is scene 0 and level n
            // is scene n.
            EngineLoop.RegisterScene("Splash screen", BuildSplashScreen);
            for (var i = 1; i <= LevelCount; i++)
            {
                // Each lambda needs its own copy; a for loop's variable is shared across passes,
                // and every scene would otherwise build with the value it holds after the loop.
                var level = i;
                EngineLoop.RegisterScene("Level " + level, () => BuildLevel(level));
            }
            EngineLoop.RegisterScene(MainMenu, BuildMainMenu);
            EngineLoop.RegisterScene(Map, BuildMap);
            EngineLoop.RegisterScene(MultiplayerLevel, BuildMultiplayerLevel);
            EngineLoop.RegisterScene(TestGenerator, BuildTestGenerator);
        }

        public static void BuildSplashScreen()
        {
            var canvas = Canvas();
            var window = Window(canvas, "Splash");
            var viewer = window.AddComponent<SplashscreenViewer>();
            // The no-connection panel is built with an Exit button and handed to the viewer, which
            // decides when it shows.
            var noConnection = Panel(window.transform, "NoConnection", "No connection to the server.");
            Button(noConnection.transform, "Exit", viewer.Exit);
            Set(viewer, "infoLabel", Label(window.transform, "Loading..."));
            Set(viewer, "noConnectionWindow", noConnection);
            // The initialization script lives on its own node beside the window.
            Node(canvas.transform, "Initialization").AddComponent<SplashscreenInitialization>();
            Energy(canvas);
            Open(canvas);
        }

        public static void BuildMainMenu()
        {
            var canvas = Canvas();
            var prefabs = Prefabs();
            var window = Window(canvas, "Menu");
            // The strings after the object name the serialized fields that the arguments following
            // them fill; the menu gets separate music and tap AudioSources.
            var menu = Add<MainMenu>(window, "hideOnAwake", false, "mainMusic", window.AddComponent<AudioSource>(), "tapSound", window.AddComponent<AudioSource>());
            var buttons = Node(window.transform, "MenuButtons").transform;
            Button(buttons, "Play", menu.OnPlaylButton);
            // The scene hides the menu buttons while the lobby is open; the lobby's close button brings them back.
            Button(buttons, "Multiplayer", () => { buttons.gameObject.SetActive(false); menu.OnMultiplayerButton(); });
            Button(buttons, "Shop", menu.OnShopButton);
            Button(buttons, "Leaderboards", menu.OnLedearboardsButton);
            Button(buttons, "Facebook", menu.OnFacebookButton);
            Button(buttons, "Options", menu.OnOptionsShow);
            Button(buttons, "Quit", menu.OnQuitGame);
            var options = Node(window.transform, "OptionsPanel", active: false);
            // The handlers ignore the value passed in and only call the menu's change methods.
            var music = Toggle(options.transform, "Music", on => menu.OnMusicChange());
            var sound = Toggle(options.transform, "Sound", on => menu.OnSoundChange());
            Button(options.transform, "CloseOptions", () => options.SetActive(false));
            Set(menu, "optionsPanel", options);
            Set(menu, "musicToggle", music);
            Set(menu, "soundToggle", sound);
            // Each toggle gets a Checkmark child, which the menu also keeps.
            Set(menu, "checkMarkMusic", Node(music.transform, "Checkmark"));
            Set(menu, "checkMarkSound", Node(sound.transform, "Checkmark"));
            Set(menu, "profileChoiseWindow", Node(window.transform, "ProfileChoice", active: false));
            Set(menu, "loginBlocker", Node(window.transform, "LoginBlocker", active: false));

            // The lobby gets the menu button holder so its close button can show the buttons
            // again.
            Lobby(canvas, prefabs, buttons.gameObject);
            Energy(canvas);
            Tutorial(canvas, TutorialType.Multiplayer);
            Shop(canvas, prefabs);
            Open(canvas);
        }

        public static void BuildMap()
        {
            var canvas = Canvas();
            var prefabs = Prefabs();
            var window = Window(canvas, "Map");
            var tap = window.AddComponent<AudioSource>();
            var coins = Add<CoinsViewer>(window, "coinsText", Label(window.transform, "0", "Coins", 0f, 900f));
            // The levels run up the screen, 94 units apart; the viewer scrolls the grid to the player's level.
            var grid = Node(window.transform, "Levels", 0f, -660f);
            var buttons = new MapButton[LevelCount];
            for (var i = 0; i < LevelCount; i++)
            {
                // Level i + 1 sits i * 94 units up the grid, so Level 1 is at y 0 and Level 180 at
                // 16826, far above the screen until the grid is scrolled.
                var node = Node(grid.transform, "Level" + (i + 1), 0f, i * 94f);
                node.AddComponent<Image>();
                node.AddComponent<Button>();
                // levelIndex is 1-based, and every map button shares the one tap AudioSource.
                buttons[i] = Add<MapButton>(node, "levelText", Label(node.transform, ""), "levelIndex", i + 1, "tap", tap,
                    "bronza", Label(node.transform, "*", "Bronze").gameObject, "silver", Label(node.transform, "*", "Silver").gameObject,
                    "gold", Label(node.transform, "*", "Gold").gameObject);
            }
            // The marker is built once under the grid and passed as the viewer's player-on-map
            // template.
            var marker = Node(grid.transform, "PlayerOnMap");
            Label(marker.transform, "<- you");
            Add<MapLevelsViewer>(window, "hideOnAwake", false, "playerOnMapPrefab", marker, "avatar", Node(marker.transform, "Avatar").AddComponent<Image>(),
                "grid", grid, "tapSound", tap, "mainSound", window.AddComponent<AudioSource>(), "coinsViewer", coins, "mapButtons", buttons);

            var shop = Shop(canvas, prefabs);
            var form = Node(canvas.transform, "Prepare", 540f, 960f);
            var panel = Node(form.transform, "PreparePanel", active: false);
            // The prepare form gets three star labels and the shop viewer built just above it.
            var prepare = Add<PrepareForm>(form, "panel", panel, "infoText", Label(panel.transform, "", "Level"), "tap", tap, "shopViewer", shop,
                "stars", Enumerable.Range(1, 3).Select(i => Label(panel.transform, "*", "Star").gameObject).ToArray());
            var goops = Node(panel.transform, "DestroyerGoops");
            Set(prepare, "goopObject", goops);
            Set(prepare, "goopsCount", Label(goops.transform, "0", "Destroyer goops"));
            Set(prepare, "undoCount", Label(panel.transform, "0", "Undo"));
            Set(prepare, "hintsCount", Label(panel.transform, "0", "Hints"));
            Button(panel.transform, "PlayLevel", prepare.OnPlayLevel);
            Button(panel.transform, "PrepareShop", prepare.OnShopButton);
            Button(panel.transform, "ClosePrepare", prepare.OnClose);
            OutOf(canvas);
            Energy(canvas);
            Open(canvas);
        }

        /// <summary>Level 1..180: the one layout of level.txt placed on the field, with the level's windows.</summary>
        public static void BuildLevel(int level)
        {
            var canvas = Canvas();
            var prefabs = Prefabs();
            // Every level places the same layout; the level number only picks the tutorial.
            var layout = LevelLayout.Standard;
            var root = Node(canvas.transform, "Level");
            // Starts off. Player.Drag refuses input while this or any other object named
            // InputBlocker is live.
            var blocker = Node(canvas.transform, "InputBlocker", active: false);
            var field = Field(canvas);
            // Pieces shares the Field's origin, so a piece at local ((x + 0.5) * 80, (y + 0.5) *
            // 80) sits on the centre of cell (x, y): cell (2, 3) is local (200, 280), or (420,
            // 880) on screen.
            var pieces = Node(canvas.transform, "Pieces", FieldOrigin.x, FieldOrigin.y).transform;
            var hints = root.AddComponent<HintsService>();
            // The destroyer template is a GoopDestroyer built under the inactive Prefabs root, and
            // new destroyer goops go under Pieces.
            var creator = Add<DestroyerGoopCreator>(field, "gameFieldTransform", pieces, "goopDestroyerPrefab", (GoopDestroyer)Goop(prefabs.transform, "Destroyer", GoopColor.Destroyer, true));
            Add<CustomLevelInitializer>(root, "grid", field.GetComponent<GridLayoutGroup>(), "inputBlocker", blocker, "fieldGORoot", pieces,
                "hintsService", hints, "destroyerGoopCreator", creator,
                "starController", Add<ManualStarController>(root, "stepsForThreeStars", layout.ThreeStarSteps, "stepsForTwoStars", layout.TwoStarSteps));
            root.AddComponent<AdvertisementViwer>();

            var teleports = new List<Teleport>();
            // Cells are read top row first and left to right, so teleports are counted in reading
            // order.
            for (var y = LevelLayout.Rows - 1; y >= 0; y--)
                for (var x = 0; x < LevelLayout.Columns; x++)
                {
                    // teleports.Count numbers each teleport's name: the first T becomes Teleport1,
                    // the second Teleport2.
                    var piece = Piece(pieces, layout.Cells[x, y], teleports.Count);
                    if (piece == null)
                        continue;
                    piece.transform.localPosition = new Vector3((x + 0.5f) * CellSize, (y + 0.5f) * CellSize, 0f);
                    string side;
                    // Any cell character with an exit entry is turned so its x axis points that
                    // way; all others keep the default facing, which is right.
                    if (layout.ExitSides.TryGetValue(layout.Cells[x, y], out side))
                        piece.transform.right = Player.Directions[side];
                    if (piece is Teleport)
                        teleports.Add((Teleport)piece);
                }
            // Teleports pair in reading order, 1 with 2 and 3 with 4; an odd last one stays
            // unlinked.
            for (var i = 0; i + 1 < teleports.Count; i += 2)
            {
                Set(teleports[i], "linkedTeleport", teleports[i + 1]);
                Set(teleports[i + 1], "linkedTeleport", teleports[i]);
            }
            Set(hints, "hintsData", HintsData(layout));

            var handlers = Handlers(canvas);
            var controls = Hud(canvas, handlers);
            // The Hint button's label is handed to HintsButtonViewer as its button text.
            Button(controls, "Hint", hints.ShowHints, "").gameObject.AddComponent<HintsButtonViewer>().SetLabel();
            var destroyer = Node(controls, "Destroyer");
            destroyer.AddComponent<Image>();
            // The destroyer counter shares the creator used by the level initializer.
            Add<DestroyerGoopCtreatorViewer>(destroyer, "goopsCountText", Label(destroyer.transform, "0"), "destroyerGoopCreator", creator);
            Results(canvas, handlers, false);
            var hintWindow = Window(canvas, "Hints");
            var hintViewer = Add<HintsViewer>(hintWindow, "hintText", Label(hintWindow.transform, "", "Hint"));
            Button(hintWindow.transform, "PreviousHint", hintViewer.Previous);
            Button(hintWindow.transform, "NextHint", hintViewer.Next);
            Button(hintWindow.transform, "CloseHints", hintViewer.Close);
            // Level 20 gets the destroyer tutorial, level 161 the breakable obstacle one, and
            // every other level the single-player one.
            Tutorial(canvas, level == 20 ? TutorialType.Goop : level == 161 ? TutorialType.Brackeble : TutorialType.SinglePlayer);
            Shop(canvas, prefabs);
            OutOf(canvas);
            Energy(canvas);
            Sounds(canvas);
            Open(canvas);
        }

        public static void BuildMultiplayerLevel()
        {
            var canvas = Canvas();
            var prefabs = Prefabs();
            var field = Field(canvas);
            var countdown = Node(canvas.transform, "Countdown", 540f, 1500f);
            Label(countdown.transform, "Get ready...");
            // The countdown's overlay takes the touches until the match starts.
            Node(countdown.transform, "InputBlocker");
            var root = Node(canvas.transform, "Level");
            // This scene's own InputBlocker starts off, but the one under Countdown is active from
            // the start.
            Add<MultiplayerLevelInitializer>(root, "grid", field.GetComponent<GridLayoutGroup>(), "inputBlocker", Node(canvas.transform, "InputBlocker", active: false),
                "fieldGameObjsCreator", Creator(field, canvas, prefabs), "fieldBackground", field.AddComponent<Image>(),
                "fbIcon", Node(canvas.transform, "Avatar").AddComponent<Image>(), "fbPlayerName", Label(Window(canvas, "Player").transform, "", "Player"),
                "counting", Node(countdown.transform, "Counting").AddComponent<Image>(),
                "countingSprites", new[] { "3", "2", "1" }.Select(s => Resources.Load<Sprite>("Countdown/" + s)).ToList());
            var handlers = Handlers(canvas);
            // No Restart button here; the HUD keeps Undo, Pause and Exit.
            Hud(canvas, handlers, false);
            // The multiplayer win window gets score labels, and there is no Lose window; the
            // Defeat and TimeUp windows below cover losing.
            Results(canvas, handlers, true);
            var lose = Window(canvas, "Defeat");
            Node(lose.transform, "InputBlocker");
            Add<MultiplayerLoseWindow>(lose, "nameText", Label(lose.transform, "", "Winner"), "score", Label(lose.transform, ""),
                "avatar", Node(lose.transform, "Avatar").AddComponent<Image>());
            Button(lose.transform, "Leave", handlers.GetComponent<OnExitHandler>().OnExit);
            var timeUp = Window(canvas, "TimeUp");
            Node(timeUp.transform, "InputBlocker");
            Add<MultiplayerLoseScreen>(timeUp, "scoreText", Label(timeUp.transform, ""));
            Button(timeUp.transform, "Leave", handlers.GetComponent<OnExitHandler>().OnExit);
            Energy(canvas);
            Sounds(canvas);
            Open(canvas);
        }

        /// <summary>The generator test scene: toggles pick the generator, Restart makes a new field.</summary>
        public static void BuildTestGenerator()
        {
            var canvas = Canvas();
            var prefabs = Prefabs();
            var field = Field(canvas);
            var window = Window(canvas, "Generator");
            // Placed near the top of the 1920-unit screen, above the field.
            window.transform.localPosition = new Vector3(540f, 1700f, 0f);
            var root = Node(canvas.transform, "Level");
            var generator = Add<TestLevelGeneratorInitializer>(root, "grid", field.GetComponent<GridLayoutGroup>(),
                "inputBlocker", Node(canvas.transform, "InputBlocker", active: false), "fieldGameObjsCreator", Creator(field, canvas, prefabs));
            // Each toggle calls the generator when it changes and is also stored in the
            // generator's field.
            Set(generator, "severalGoopToggle", Toggle(window.transform, "SeveralGoops", generator.OnSwitchSeveralGoopsToggle));
            Set(generator, "collisionToggle", Toggle(window.transform, "Collisions", generator.OnSwitchCollisionToogle));
            Set(generator, "teleportToggle", Toggle(window.transform, "Teleports", generator.OnSwitchTeleportToggle));
            var handlers = Handlers(canvas);
            Hud(canvas, handlers);
            Results(canvas, handlers, false);
            OutOf(canvas);
            Energy(canvas);
            Sounds(canvas);
            Open(canvas);
        }

        /// <summary>The scene's root, built switched off so nothing wakes before every reference is set.</summary>
        private static GameObject Canvas()
        {
            // Built inactive and parented to nothing, so no script under it runs Awake until Open
            // switches it on.
            return Node(null, "Canvas", active: false);
        }

        /// <summary>Templates for Instantiate, kept under a root that stays off (like prefab assets).</summary>
        private static GameObject Prefabs()
        {
            // Never opened, so the templates under it never wake themselves; only their instances
            // do.
            return Node(null, "Prefabs", active: false);
        }

        private static void Open(GameObject canvas)
        {
            // Added while the canvas is still off, so it wakes together with the rest when
            // SetActive(true) runs; each builder must call Open last.
            canvas.AddComponent<ViewersController>();
            canvas.SetActive(true);
        }

        private static GameObject Window(GameObject canvas, string name)
        {
            // Windows centre on (540, 960), the middle of the 1080 x 1920 screen.
            return Node(canvas.transform, name, 540f, 960f);
        }

        private static void Energy(GameObject canvas)
        {
            var window = Window(canvas, "Energy");
            Add<EnergyViewer>(window, "countText", Label(window.transform, "", "Energy"), "timeText", Label(window.transform, "", "Next energy in"));
        }

        private static void Sounds(GameObject canvas)
        {
            var sounds = Node(canvas.transform, "Sounds").AddComponent<GameSoundController>();
            // Each name is a field of the sound controller, and each gets its own AudioSource on
            // the Sounds node.
            foreach (var name in new[] { "TapSound", "FallingSound", "GateSound", "TeleportEnterSound", "TeleportExitSound", "MainMusic", "Die", "LoseSound", "WinSound", "StopSound" })
                Set(sounds, name, sounds.gameObject.AddComponent<AudioSource>());
        }

        private static GameObject Handlers(GameObject canvas)
        {
            var handlers = Node(canvas.transform, "Handlers");
            handlers.AddComponent<OnExitHandler>();
            handlers.AddComponent<OnReastartHandler>();
            return handlers;
        }

        /// <summary>Steps, time and the level's controls (undo, pause, restart, exit).</summary>
        private static Transform Hud(GameObject canvas, GameObject handlers, bool restart = true)
        {
            var steps = Window(canvas, "Steps");
            Add<StepCounterViewer>(steps, "counterText", Label(steps.transform, "0", "Steps"));
            var time = Window(canvas, "Time");
            Add<TimerViwer>(time, "secondsText", Label(time.transform, "", "Time left"));
            var window = Window(canvas, "Controls");
            var viewer = Add<LevelControllerViewer>(window, "hideOnAwake", false);
            Button(window.transform, "Undo", viewer.Undo, "").gameObject.AddComponent<UndoButtonViewer>().SetLabel();
            Toggle(window.transform, "Pause", viewer.Pause);
            if (restart)
                Button(window.transform, "Restart", handlers.GetComponent<OnReastartHandler>().OnRestart);
            Button(window.transform, "Exit", handlers.GetComponent<OnExitHandler>().OnExit);
            return window.transform;
        }

        /// <summary>The win and lose windows; the multiplayer win window shows scores instead of stars.</summary>
        private static void Results(GameObject canvas, GameObject handlers, bool multiplayer)
        {
            var window = Window(canvas, "Win");
            // One WinWindow serves both modes; what changes is which fields are filled.
            var win = window.AddComponent<WinWindow>();
            // The win and lose windows cover the field: their overlays take the touches behind them.
            Node(window.transform, "InputBlocker");
            Set(win, "rewardCoinsText", Label(Node(window.transform, "Reward").transform, "", "Reward"));
            if (multiplayer)
            {
                Set(win, "currentScore", Label(window.transform, ""));
                Set(win, "overallScore", Label(window.transform, ""));
            }
            else
            {
                // Three star labels, each with a DOTweenAnimation that the win window keeps as its
                // stars.
                Set(win, "stars", Enumerable.Range(1, 3).Select(i => Label(window.transform, "*").gameObject.AddComponent<DOTweenAnimation>()).ToArray());
                Button(window.transform, "Next", win.OnNext);
                Button(window.transform, "Replay", handlers.GetComponent<OnReastartHandler>().OnRestart);
            }
            Button(window.transform, "Leaderboard", win.ShowLeaderBoard);
            Button(window.transform, "ToMap", handlers.GetComponent<OnExitHandler>().OnExit);
            if (multiplayer)
                return;
            var lose = Window(canvas, "Lose");
            lose.AddComponent<LoseWindow>();
            Node(lose.transform, "InputBlocker");
            Label(lose.transform, "A goop is lost.");
            Button(lose.transform, "Retry", handlers.GetComponent<OnReastartHandler>().OnRestart);
            Button(lose.transform, "ToMap", handlers.GetComponent<OnExitHandler>().OnExit);
        }

        /// <summary>The 8 x 9 grid with its cell viewers (row by row, as Field lists its cells) and walls round it.</summary>
        private static GameObject Field(GameObject canvas)
        {
            var field = Node(canvas.transform, "Field", FieldOrigin.x, FieldOrigin.y);
            var grid = field.AddComponent<GridLayoutGroup>();
            // Cells are added bottom row first and left to right, so cell (x, y) is child y * 8 +
            // x: cell (2, 3) is child 26, and the four walls follow as children 72 to 75.
            for (var y = 0; y < LevelLayout.Rows; y++)
                for (var x = 0; x < LevelLayout.Columns; x++)
                    Add<CellViewer>(Node(field.transform, "Cell", (x + 0.5f) * CellSize, (y + 0.5f) * CellSize), "hideOnAwake", false);
            Add<CellViewerFinder>(field, "grid", grid, "hideOnAwake", false);
            // Walls are a cell thick and sit just outside the grid. The side walls reach a cell
            // past the top and bottom, and the top and bottom walls a cell past each side, so the
            // corners close: the left wall is centred at (-40, 360) and measures 80 x 880.
            float width = LevelLayout.Columns * CellSize, height = LevelLayout.Rows * CellSize;
            Wall(field, -CellSize / 2, height / 2, CellSize, height + 2 * CellSize);
            Wall(field, width + CellSize / 2, height / 2, CellSize, height + 2 * CellSize);
            Wall(field, width / 2, -CellSize / 2, width + 2 * CellSize, CellSize);
            Wall(field, width / 2, height + CellSize / 2, width + 2 * CellSize, CellSize);
            return field;
        }

        private static void Wall(GameObject field, float x, float y, float width, float height)
        {
            var wall = Node(field.transform, "Wall", x, y);
            wall.layer = ObstacleLayer;
            wall.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
        }

        /// <summary>The creator of generated fields with its templates: goop, exit per colour, obstacle, trap, teleport.</summary>
        private static FieldGameObjsCreator Creator(GameObject field, GameObject canvas, GameObject prefabs)
        {
            // Generated pieces get their own Pieces node at the field's origin, separate from the
            // Field's children.
            var pieces = Node(canvas.transform, "Pieces", FieldOrigin.x, FieldOrigin.y);
            // The green exit template is used for both exitPrefab and greenExitPrefab.
            var green = Exit(prefabs.transform, GoopColor.Green);
            // The goop template is an ordinary green goop; the trap, obstacle and teleport
            // templates come from Piece with teleport index 0.
            return Add<FieldGameObjsCreator>(field, "fieldObjectsParent", pieces.transform, "goopPrefab", Goop(prefabs.transform, "Goop", GoopColor.Green, false),
                "exitPrefab", green, "redExitPrefab", Exit(prefabs.transform, GoopColor.Red),
                "greenExitPrefab", green, "blueExitPrefab", Exit(prefabs.transform, GoopColor.Blue),
                "yellowEitPrefab", Exit(prefabs.transform, GoopColor.Yellow), "obstaclePrefab", Piece(prefabs.transform, '#', 0),
                "trapPrefab", Piece(prefabs.transform, 'X', 0), "teleportPrefab", Piece(prefabs.transform, 'T', 0));
        }

        /// <summary>The field piece for a layout character, or null for an empty cell.</summary>
        private static Placeable Piece(Transform parent, char cell, int teleportIndex)
        {
            // Upper-case R, G, B or Y makes a goop named after its colour, and lower case makes an
            // exit of that colour. Characters other than those, #, X, T and . throw.
            if ("RGBY".IndexOf(char.ToUpperInvariant(cell)) >= 0)
                return char.IsUpper(cell) ? Goop(parent, Colour(cell).ToString(), Colour(cell), false) : (Placeable)Exit(parent, Colour(cell));
            if (cell == '#')
                return Solid(Node(parent, "Obstacle"), CellSize).AddComponent<Obstacle>();
            if (cell == 'X')
                return Box(Node(parent, "Trap"), CellSize / 2).AddComponent<Trap>().With("probability", 0f);
            if (cell == 'T')
                return Box(Node(parent, "Teleport" + (teleportIndex + 1)), CellSize / 2).AddComponent<Teleport>().With("teleportColor", TeleportColors.Cyan);
            if (cell == '.')
                return null;
            throw new FormatException("level layout: unknown cell '" + cell + "'");
        }

        /// <summary>The goop colour of a layout letter (R, G, B, Y; upper or lower case).</summary>
        private static GoopColor Colour(char letter)
        {
            // The position in "RGBY" is cast straight to GoopColor: R gives 0, G 1, B 2, Y 3.
            // Player.ShowField maps colours back to letters in the same order.
            return (GoopColor)"RGBY".IndexOf(char.ToUpperInvariant(letter));
        }

        public static Goop Goop(Transform parent, string name, GoopColor colour, bool destroyer)
        {
            // The goop body is 60 units (0.75 of a cell), so it fits inside one cell.
            var go = Solid(Node(parent, name), CellSize * 0.75f);
            // Both kinds get the same body; the destroyer flag only picks the component type.
            var goop = destroyer ? go.AddComponent<GoopDestroyer>() : go.AddComponent<Goop>();
            Set(goop, "color", colour);
            // The GoopViewer is given the Animator that Box has just added.
            Add<GoopViewer>(go, "animator", go.GetComponent<Animator>(), "hideOnAwake", false);
            return goop;
        }

        /// <summary>An exit is an obstacle to the other colours, with the gate that takes its own colour out on the
        /// half of the cell it faces (its x axis), so a goop coming from another side stops at it.</summary>
        private static Obstacle Exit(Transform parent, GoopColor colour)
        {
            // The exit body fills the whole cell on the obstacle layer; the gate child sits a
            // quarter cell (20 units) along x with a 40-unit box, covering the 0 to 40 half that
            // faces the exit's x axis.
            var go = Solid(Node(parent, colour + "Exit"), CellSize);
            var exit = go.AddComponent<Obstacle>();
            Add<ExitViewer>(go, "hideOnAwake", false);
            Add<Exit>(Box(Node(go.transform, "Gate", CellSize / 4), CellSize / 2), "color", colour);
            return exit;
        }

        /// <summary>A box on the obstacle layer: what a moving goop stops at.</summary>
        private static GameObject Solid(GameObject go, float size)
        {
            // The layer is set before Box so the whole body is built on the obstacle layer.
            go.layer = ObstacleLayer;
            return Box(go, size);
        }

        private static GameObject Box(GameObject go, float size)
        {
            go.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
            go.AddComponent<Image>();
            go.AddComponent<Animator>();
            return go;
        }

        /// <summary>
        /// Sets one field and returns the component, so a piece can be made and configured in one
        /// expression.
        /// </summary>
        private static T With<T>(this T component, string field, object value)
        {
            Set(component, field, value);
            return component;
        }

        private static void SetLabel(this Viewer viewer)
        {
            // The first Text under the viewer, inactive ones included, becomes its button text;
            // with none, the index throws.
            Set(viewer, "buttonText", viewer.GetComponentsInChildren<Text>(true)[0]);
        }

        /// <summary>HintsService's hint steps (its HintData is internal to the game, so it is made by reflection).</summary>
        private static Array HintsData(LevelLayout layout)
        {
            // Both types are looked up by full name in the assembly that holds HintsService.
            var assembly = typeof(HintsService).Assembly;
            Type hintType = assembly.GetType("GoopEscape.Logic.HintData"), positionType = assembly.GetType("GoopEscape.Logic.HintColorPosition");
            var hints = Array.CreateInstance(hintType, layout.Hints.Count);
            for (var i = 0; i < hints.Length; i++)
            {
                // One position array per hint step, filled in the same order as the hint's goops.
                var positions = Array.CreateInstance(positionType, layout.Hints[i].Goops.Count);
                for (var j = 0; j < positions.Length; j++)
                {
                    var goop = layout.Hints[i].Goops[j];
                    var position = Activator.CreateInstance(positionType);
                    // The goop letter goes through Colour, so 'R' gives colour 0; the cell becomes
                    // an IntVector2, and no obstacles are hidden.
                    Set(position, "goopColor", Colour(goop.Item1));
                    Set(position, "position", new IntVector2(goop.Item2, goop.Item3));
                    Set(position, "obstaclesToHide", new GameObject[0]);
                    positions.SetValue(position, j);
                }
                var hint = Activator.CreateInstance(hintType);
                // Each finished hint is stored at its index, so the hint order matches the hint
                // lines of the layout.
                Set(hint, "text", layout.Hints[i].Text);
                Set(hint, "colorPosition", positions);
                hints.SetValue(hint, i);
            }
            return hints;
        }

        /// <summary>The multiplayer lobby (arena and team choice, waiting panel), under the menu.</summary>
        private static void Lobby(GameObject canvas, GameObject prefabs, GameObject menuButtons)
        {
            var window = Window(canvas, "Multiplayer");
            // The lobby node starts off; the viewer holds it as the object to hide.
            var lobby = Node(window.transform, "Lobby", active: false);
            var viewer = window.AddComponent<MultiplayerViewer>();
            var choice = Node(lobby.transform, "Choice");
            Button(choice.transform, "Arena", viewer.ShowGameFieldChoise);
            Button(choice.transform, "Team", viewer.ShowTeamChoise);
            Button(choice.transform, "Play", viewer.OnConfirm);
            var arenas = Panel(lobby.transform, "Arenas", "Choose an arena:");
            var teams = Panel(lobby.transform, "Teams", "Choose a team:");
            // The item and room templates sit under the inactive Prefabs root, for the viewer to
            // copy.
            var item = Node(prefabs.transform, "Item");
            Add<ItemButtonViewer>(item, "mainImage", item.AddComponent<Image>(), "lockObject", Panel(item.transform, "Lock", "locked"), "hideOnAwake", false);
            var room = Node(prefabs.transform, "Room");
            Add<RoomItemViewer>(room, "nameText", Label(room.transform, ""), "avatar", room.AddComponent<Image>(), "participationToogle", Toggle(room.transform, "Participation", null));
            Set(viewer, "hideOnAwake", false);
            Set(viewer, "objectToHide", lobby);
            Set(viewer, "panel", choice);
            Set(viewer, "viewerPrefab", room.GetComponent<RoomItemViewer>());
            Set(viewer, "grid", Node(lobby.transform, "Rooms").AddComponent<GridLayoutGroup>());
            Set(viewer, "gridItemPrefab", item.GetComponent<ItemButtonViewer>());
            Set(viewer, "chooseField", arenas);
            Set(viewer, "chooseTeam", teams);
            Set(viewer, "chooseFieldGrid", Node(arenas.transform, "ArenaGrid").AddComponent<GridLayoutGroup>());
            Set(viewer, "chooseTeamGrid", Node(teams.transform, "TeamGrid").AddComponent<GridLayoutGroup>());
            Set(viewer, "lostConnectionPannel", Panel(lobby.transform, "LostConnection", "No connection."));
            Set(viewer, "waitingPannel", Panel(lobby.transform, "Waiting", "Looking for a rival..."));
            Set(viewer, "tapSound", window.AddComponent<AudioSource>());
            Set(viewer, "mainMenuButtonsHolder", menuButtons);
            Set(viewer, "playerName", Label(lobby.transform, "", "You"));
            Set(viewer, "oponentName", Label(lobby.transform, "Waiting for other players...", "Rival"));
            // Closing hides the viewer and shows the menu buttons again, undoing what the
            // Multiplayer button did.
            Button(lobby.transform, "CloseLobby", () => { viewer.Hide(); menuButtons.SetActive(true); });
        }

        /// <summary>The paged tutorial: pages sit right of the screen until swiped to the centre.</summary>
        private static void Tutorial(GameObject canvas, TutorialType type)
        {
            var window = Window(canvas, "Tutorial");
            var panel = Node(window.transform, "TutorialPanel", active: false);
            // Left and right sit one screen width (1080) either side of the centre.
            var tutorial = Add<TutorialWindow>(window, "objectToHide", panel, "hideOnAwake", false, "type", type,
                "centerPosition", Node(panel.transform, "Center").transform, "leftPosition", Node(panel.transform, "Left", -1080f).transform,
                "rightPosition", Node(panel.transform, "Right", 1080f).transform);
            var pages = tutorialPages[type];
            var items = new List<TutorialItem>();
            for (var i = 0; i < pages.Length; i++)
            {
                // The first page starts at the centre (0) and every later page at 1080, off the
                // right edge.
                var page = Node(panel.transform, "Page" + (i + 1), i == 0 ? 0f : 1080f);
                Label(page.transform, pages[i]);
                items.Add(Add<TutorialItem>(page, "itemIndex", i));
            }
            Set(tutorial, "tutorialItems", items);
            // One header per page, reading "Page 1 of 3" and so on, plus one dot per page.
            Set(tutorial, "headers", pages.Select((p, i) => Label(panel.transform, "Page " + (i + 1) + " of " + pages.Length).gameObject).ToArray());
            Set(tutorial, "tutorialPointsOn", pages.Select((p, i) => Node(panel.transform, "Dot")).ToArray());
            Button(panel.transform, "CloseTutorial", tutorial.Hide);
        }

        /// <summary>The shop with its product card templates, the confirm window and the info panel.</summary>
        private static ShopViewer Shop(GameObject canvas, GameObject prefabs)
        {
            var window = Window(canvas, "Shop");
            // The shop panel starts off, and the coin pack list starts off as well, so the items
            // list is what shows first.
            var panel = Node(window.transform, "ShopPanel", active: false);
            var shop = window.AddComponent<ShopViewer>();
            var items = Node(panel.transform, "Items");
            var packs = Node(panel.transform, "CoinPacks", active: false);
            Add<ShopCoinViewer>(window, "coinsText", Label(panel.transform, "0", "Coins"));
            Set(shop, "hideOnAwake", false);
            Set(shop, "objectToHide", panel);
            // Both card templates are built under the inactive Prefabs root.
            Set(shop, "viewerPrefab", Card(prefabs, "Product"));
            Set(shop, "freeCoinsPrefab", Card(prefabs, "FreeCoins"));
            Set(shop, "grid", Node(items.transform, "ItemsGrid").AddComponent<GridLayoutGroup>());
            Set(shop, "grid2", Node(packs.transform, "CoinPacksGrid").AddComponent<GridLayoutGroup>());
            Set(shop, "scroll1", items.AddComponent<ScrollRect>());
            Set(shop, "scroll2", packs.AddComponent<ScrollRect>());
            Set(shop, "bar", Panel(panel.transform, "Loading", "Loading..."));
            // The two tab buttons switch which list is active; they are also stored in the shop's
            // button fields.
            Set(shop, "button1", Button(panel.transform, "ItemsTab", () => { items.SetActive(true); packs.SetActive(false); }).gameObject);
            Set(shop, "button2", Button(panel.transform, "CoinPacksTab", () => { packs.SetActive(true); items.SetActive(false); }).gameObject);
            Button(panel.transform, "CloseShop", shop.Hide);

            var confirm = Window(canvas, "Confirm");
            var confirmWindow = Add<ConfirmWindow>(confirm, "messageText", Label(confirm.transform, ""));
            Button(confirm.transform, "Yes", confirmWindow.OnYesButton);
            Button(confirm.transform, "No", confirmWindow.OnNoButton);
            var info = Window(canvas, "Info");
            // The info panel is built with a null text; its text comes from the label given to
            // InfoPanel.
            var infoPanel = Panel(info.transform, "InfoPanel", null);
            var infoViewer = Add<InfoPanel>(info, "panel", infoPanel, "infoText", Label(infoPanel.transform, ""));
            Button(infoPanel.transform, "CloseInfo", infoViewer.OnClose);
            return shop;
        }

        /// <summary>A shop card: title, description, price, buy (money) and coins buttons, sold mark.</summary>
        private static ProductDataView Card(GameObject prefabs, string name)
        {
            var card = Node(prefabs.transform, name);
            var view = Add<ProductDataView>(card, "Icon", card.AddComponent<Image>(), "title", Label(card.transform, "", "Title"),
                "description", Label(card.transform, "", "Description"), "price", Label(card.transform, "", "Price"),
                "soldImage", Panel(card.transform, "Sold", "sold"));
            // The free coins card gets a watch-video button with a cooldown label in place of the
            // buy buttons, and returns before buyButton and coinButton are set.
            if (name == "FreeCoins")
            {
                Label(card.transform, "50 coins for a video");
                var watch = Button(card.transform, "WatchVideo", view.ShowAdForCoins);
                var cooldown = Label(card.transform, "", "Cooldown");
                Add<VideoButtonTimerView>(watch.gameObject, "timerText", cooldown, "objectToHide", cooldown.gameObject);
                // The card's own controller registers its cooldown view when the shop makes the card.
                Set(view, "hideOnAwake", false);
                // Added to the card template, so each card made from it carries its own
                // controller.
                card.AddComponent<ViewersController>();
                return view;
            }
            Set(view, "buyButton", Button(card.transform, "Buy", view.OnButtonClick));
            // The coins button starts with an empty label.
            Set(view, "coinButton", Button(card.transform, "BuyForCoins", view.OnCoinButtonClick, ""));
            return view;
        }

        /// <summary>The panel offered when hints, undos, destroyer goops or energy run out.</summary>
        private static void OutOf(GameObject canvas)
        {
            var window = Window(canvas, "OutOf");
            var panel = Panel(window.transform, "OutOfPanel", null);
            var outOf = window.AddComponent<OutOfPanel>();
            var hints = Panel(panel.transform, "NoHints", "No hints left.");
            var undo = Panel(panel.transform, "NoUndo", "No undos left.");
            // The hint panel passes 0 to ShowAd and the undo panel passes 1.
            Button(hints.transform, "VideoForHint", () => outOf.ShowAd(0));
            Button(undo.transform, "VideoForUndo", () => outOf.ShowAd(1));
            Set(outOf, "panel", panel);
            Set(outOf, "hintsObj", hints);
            Set(outOf, "undoObj", undo);
            // The destroyer goop and energy panels have no video button.
            Set(outOf, "goopObj", Panel(panel.transform, "NoGoops", "No destroyer goops left."));
            Set(outOf, "energyObj", Panel(panel.transform, "NoEnergy", "No energy left."));
            Button(panel.transform, "OutOfShop", outOf.ShowShop);
            // Closing hides only the panel; the OutOf window itself stays active.
            Button(panel.transform, "CloseOutOf", () => panel.SetActive(false));
        }
    }
}
