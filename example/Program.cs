// The start: registers the game's three scenes, loads scene 0 and runs frames of 1/60 s on typed commands.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Turns typed commands into touches, key presses and button clicks, each followed by fixed engine
/// frames; screen prints what a player would see.
/// </summary>
public static class Program
{
    /// <summary>
    /// One frame of game time, about 0.0167 s. Every Step advances the engine by exactly this, so
    /// 60 steps make one second.
    /// </summary>
    public const float Frame = 1 / 60f;

    public static void Main()
    {
        // Saved data goes into a data folder under the working directory. It is set before any
        // scene loads, so the first scripts to run already see it.
        Application.persistentDataPath = Path.Combine(Directory.GetCurrentDirectory(), "data");
        // A phone always has a language; a machine without one plays as an English one.
        if (CultureInfo.CurrentUICulture.Name == "")
            CultureInfo.CurrentUICulture = new CultureInfo("en-US");
        // Scenes must be registered before LoadScene can find index 0, the intro.
        Scenes.Register();
        Engine.LoadScene(0);
        Console.WriteLine("commands: wait S | tap [X Y] | drag X1 X2 | click NAME | back | screen | quit");
        string line;
        // The loop stops when a script has started quitting the game, when input ends (ReadLine
        // gives null), or on quit.
        while (!Engine.Quitting && (line = Console.ReadLine()) != null)
        {
            // Splitting drops repeated spaces, so a blank or all-space line gives no words and is
            // skipped.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            if (words[0] == "quit")
                break;
            string said = Run(words);
            if (said.Length > 0)
                Console.WriteLine(said);
        }
        // Quits through Application as the game itself would, unless the game has already started
        // quitting.
        if (!Engine.Quitting)
            Application.Quit();
    }

    static float Number(string word)
    {
        // The invariant culture parses 0.5 the same way whatever the UI culture is. A word that is
        // not a number throws FormatException, and nothing here catches it.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// One command; returns what it has to say.
    /// </summary>
    public static string Run(params string[] words)
    {
        // A command with too few words throws IndexOutOfRangeException, except tap, which falls
        // back to the screen's centre.
        switch (words[0])
        {
            case "wait":
                Wait(Number(words[1]));
                return "";
            case "tap":
                // Without both coordinates the tap lands in the screen's centre, e.g. (540, 960)
                // on a 1080 by 1920 screen.
                if (words.Length >= 3)
                    Tap(Number(words[1]), Number(words[2]));
                else
                    Tap(Screen.width / 2f, Screen.height / 2f);
                return "";
            case "drag":
                Drag(Number(words[1]), Number(words[2]));
                return "";
            case "click":
                return Click(words[1]);
            case "back":
                // Escape is down for exactly one frame, so scripts that poll for a key press see
                // it once.
                Engine.KeysDown.Add(KeyCode.Escape);
                Step();
                Engine.KeysDown.Clear();
                return "";
            case "screen":
                return ScreenText();
            default:
                return "unknown command: " + words[0];
        }
    }

    public static void Step()
    {
        // Once the game is quitting, no more frames run, so later commands change nothing.
        if (!Engine.Quitting)
            Engine.Step(Frame);
    }

    public static void Wait(float seconds)
    {
        // The frame count is rounded: wait 1 runs 60 frames, wait 0.01 runs 1 (0.6 rounds up) and
        // wait 0.005 runs none (0.3 rounds down).
        for (int i = 0; i < Math.Round(seconds / Frame); i++)
            Step();
    }

    static void Touch(TouchPhase phase, float x, float y)
    {
        // The whole touch list is replaced, so exactly one finger is down in the frame that
        // follows. Positions are in screen pixels.
        Engine.Touches = new[] { new UnityEngine.Touch { phase = phase, position = new Vector2(x, y) } };
        Step();
    }

    /// <summary>
    /// One finger touches the screen and lifts a frame later; a frame with no touch follows.
    /// </summary>
    public static void Tap(float x, float y)
    {
        // A tap takes three frames: Began, Ended, then one with no touches so the Ended touch is
        // not seen twice.
        Touch(TouchPhase.Began, x, y);
        Touch(TouchPhase.Ended, x, y);
        Engine.Touches = new UnityEngine.Touch[0];
        Step();
    }

    /// <summary>
    /// One finger moves from x1 to x2 across the screen's middle, then lifts; a frame with no touch follows.
    /// </summary>
    public static void Drag(float x1, float x2)
    {
        float y = Screen.height / 2f;
        Touch(TouchPhase.Began, x1, y);
        // Ten Moved frames in equal steps: drag 100 300 passes 120, 140 and on to 300, so a drag
        // takes 13 frames in all.
        for (int i = 1; i <= 10; i++)
            Touch(TouchPhase.Moved, x1 + (x2 - x1) * i / 10, y);
        Touch(TouchPhase.Ended, x2, y);
        Engine.Touches = new UnityEngine.Touch[0];
        Step();
    }

    /// <summary>
    /// Presses the active, enabled button of that name, then runs a frame.
    /// </summary>
    public static string Click(string name)
    {
        // When several buttons share the name, the first one found is pressed.
        Button button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name);
        if (button == null || !button.enabled)
            return "no button " + name + " to press";
        // Listeners are called directly, in the order they were added, with no touch involved. The
        // frame after lets scripts react to the click.
        button.onClick.Invoke();
        Step();
        return "";
    }

    /// <summary>
    /// The scene, the visible texts and buttons, and in the main scene a top-down map around the ball.
    /// </summary>
    public static string ScreenText()
    {
        var s = new StringBuilder();
        s.AppendLine("scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        // A text counts as visible only if it is enabled, more than 1% opaque, not empty, not
        // moved a full screen height below the origin, and not scaled to zero width.
        var texts = UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled && t.Alpha > .01f && t.text.Length > 0 && t.transform.position.y > -Screen.height && t.transform.lossyScale.x != 0);
        // A fully transparent $ rich-text run is removed, since a player would not see it.
        s.AppendLine("texts: " + string.Join(" | ", texts.Select(t => t.text.Replace("<color=#00000000>$</color>", ""))));
        var buttons = UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.enabled);
        // A button whose Image has a sprite is printed with the sprite's name, e.g. Sound(sound
        // on).
        s.AppendLine("buttons: " + string.Join(", ", buttons.Select(b => b.GetComponent<Image>()?.sprite == null ? b.name : b.name + "(" + b.GetComponent<Image>().sprite.name + ")")));
        SphereController ball = UnityEngine.Object.FindObjectOfType<SphereController>();
        if (ball != null)
        {
            // The ball's position is rounded to the whole-unit grid that the map is drawn on.
            int bx = (int)Math.Round(ball.transform.position.x), bz = (int)Math.Round(ball.transform.position.z);
            var tiles = UnityEngine.Object.FindObjectsOfType<TileController>();
            var diamonds = UnityEngine.Object.FindObjectsOfType<DiamondController>();
            s.AppendLine("ball: " + ball.GetComponent<Renderer>().sharedMaterial.name);
            s.AppendLine("map (O ball, # tile, * diamond; forward is up):");
            // The map is 17 rows by 25 columns centred on the ball. z runs from high to low so
            // that forward (+z) prints at the top.
            for (int z = bz + 8; z >= bz - 8; z--)
            {
                for (int x = bx - 12; x <= bx + 12; x++)
                {
                    // The ball is drawn only while its y is not negative, so after it falls its
                    // cell shows what lies there. In a cell, a diamond wins over the tile beneath
                    // it.
                    if (x == bx && z == bz && ball.transform.position.y >= 0)
                        s.Append('O');
                    else if (diamonds.Any(d => Math.Round(d.transform.position.x) == x && Math.Round(d.transform.position.z) == z))
                        s.Append('*');
                    else
                        s.Append(tiles.Any(t => t.x == x && t.z == z) ? '#' : '.');
                }
                // Each row of the map ends its own line.
                s.AppendLine();
            }
        }
        ShopSelector selector = UnityEngine.Object.FindObjectOfType<ShopSelector>();
        // This line appears only in the balls scene, and only while the ShopSelector has a current
        // TileShop.
        if (selector != null && selector.activeTileShop != null)
            s.AppendLine("selected: " + selector.activeTileShop.ballID + (selector.activeTileShop.owned ? " (owned)" : " (locked)"));
        // TrimEnd removes the last line break so that WriteLine adds no blank line.
        return s.ToString().TrimEnd();
    }
}
