// The host's part that Unity's player does: loads SplashScreen, turns the typed commands into frames
// with the player's taps, clicks and keys, and prints the screen after each command.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives the game from standard input: each line is echoed after "&gt; " and run as one command,
/// and the screen is printed after each command that leaves the game running.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Game.Start();
        Console.Write(Game.Screen());
        string line;
        // Reading stops at end of input, where ReadLine returns null.
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            // A false result means the game has quit, so Main returns without printing another
            // screen.
            if (!Game.Run(line))
            {
                return;
            }
            Console.Write(Game.Screen());
        }
    }
}

public static class Game
{
    const string Usage = "commands: wait S | tap R C | click NAME | key escape";

    public static void Start()
    {
        // Player gets the scene builders, keyed by scene name, before the splash scene is loaded
        // by that name; one frame then runs before the first screen is printed.
        Player.Reset(Scenes.All);
        SceneManager.LoadScene(MyConstants.SPLASH_SCENE);
        Player.Frame();
    }

    /// <summary>Runs one command; false once the game has quit.</summary>
    public static bool Run(string command)
    {
        // Empty entries are dropped, so extra spaces do no harm; a blank line leaves no first
        // word, matches no case and prints the usage.
        var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words.FirstOrDefault())
            {
                case "wait":
                    // Seconds become a whole number of frames: with a frame time of 0.02, for
                    // example, "wait 0.5" runs 25 frames and "wait 0.01" rounds to 0.
                    var frames = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / Player.FrameTime);
                    // All stops at the first frame that reports the game has quit, so no later
                    // frame runs and false is returned; zero frames return true.
                    return Enumerable.Range(0, frames).All(frame => Player.Frame());
                case "tap":
                    // X is matched as the row and Y as the column, as Screen prints them; a word
                    // that is not an integer throws FormatException and a missing one
                    // IndexOutOfRangeException, and both end in the usage line.
                    var card = Live<Item>().FirstOrDefault(item => item.X == int.Parse(words[1]) && item.Y == int.Parse(words[2]));
                    // The tap is the card's centre in screen pixels, handed to a single frame.
                    return card == null ? Say("no card " + words[1] + " " + words[2]) : Player.Frame(ToScreen(card.transform.position));
                case "click":
                    // Names match without regard to case, and a button under a hidden panel is
                    // passed over, so a name shared with a visible button still finds the visible
                    // one.
                    var button = Live<Button>().FirstOrDefault(b => b.name.Equals(words[1], StringComparison.OrdinalIgnoreCase) && Clickable(b));
                    if (button == null)
                    {
                        return Say("no button " + words[1] + " to click");
                    }
                    // The listeners run straight away, outside any frame.
                    button.onClick.Invoke();
                    // A second frame starts what a scene load made, so its buttons take the next click.
                    return Player.Frame() && Player.Frame();
                // Only the escape key is known; any other key, or none, ends in the usage line.
                case "key" when words[1] == "escape":
                    return Player.Frame(escape: true);
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
        }
        // Reached by an unknown command or by a caught parse or index error; Say returns true, so
        // the game keeps running.
        return Say(Usage);
    }

    /// <summary>The scene, texts, shown panels, fade, board, candies and hint.</summary>
    public static string Screen()
    {
        // The header names the active scene and adds "(paused)" while timeScale is zero.
        var screen = new StringBuilder("== " + SceneManager.GetActiveScene().name + (Time.timeScale == 0f ? " (paused)" : "") + "\n");
        foreach (var text in Live<Text>())
        {
            screen.Append(text.name + ": " + text.text + "\n");
        }
        // A CanvasGroup counts as shown once its alpha is above zero; the panels Scenes builds
        // start at zero.
        var panels = Live<CanvasGroup>().Where(group => group.alpha > 0f).Select(group => group.name).ToList();
        if (panels.Count > 0)
        {
            screen.Append("panels: " + string.Join(", ", panels) + "\n");
        }
        // Only the first Fader found is read; with none, FirstOrDefault gives 0 and no fade line
        // is printed.
        var fade = Live<Fader>().Select(fader => fader.GetComponentInChildren<Image>().color.a).FirstOrDefault();
        if (fade > 0f)
        {
            screen.Append("fade: " + fade.ToString("0.00", CultureInfo.InvariantCulture) + "\n");
        }
        var cards = Live<Item>();
        // Up to five rows, 0 to 4, one line each with its cards sorted by Y; with no cards the
        // board is left out.
        for (int row = 0; row < 5 && cards.Count > 0; row++)
        {
            screen.Append(string.Join(" ", cards.Where(card => card.X == row).OrderBy(card => card.Y).Select(Face)) + "\n");
        }
        // Candies marked IsDestroy are left out even while their objects still exist.
        var candies = Live<MovableItem>().Where(candy => !candy.IsDestroy).ToList();
        if (candies.Count > 0)
        {
            screen.Append("candies: " + string.Join(" ", candies.Select(candy => candy.ItemType + At(candy.transform.position))) + "\n");
        }
        // A hint counts only while its sprite is enabled, and it is reported as the card nearest
        // to it.
        var hint = Live<TutorialController>().FirstOrDefault(tutorial => tutorial.GetComponent<SpriteRenderer>().enabled);
        if (hint != null)
        {
            var card = cards.OrderBy(c => Distance(c.transform.position, hint.transform.position)).First();
            screen.Append("hint: card " + card.X + " " + card.Y + "\n");
        }
        return screen.ToString();
    }

    /// <summary>
    /// A fresh list on each call, holding whatever FindObjectsOfType finds for T, cast to T.
    /// </summary>
    public static List<T> Live<T>()
    {
        return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().ToList();
    }

    /// <summary>
    /// A card with no sprite shows as ".."; a name is padded to two characters, so sprite "7"
    /// prints " 7" and the columns stay aligned.
    /// </summary>
    public static string Face(Item card)
    {
        var sprite = card.GetComponent<SpriteRenderer>().sprite;
        return sprite == null ? ".." : sprite.name.PadLeft(2);
    }

    /// <summary>A button under a CanvasGroup that does not block raycasts takes no click.</summary>
    static bool Clickable(Button button)
    {
        // Walks from the button itself up through every parent; a single CanvasGroup with
        // blocksRaycasts off anywhere on that chain blocks it.
        for (var node = button.transform; node != null; node = node.parent)
        {
            var group = node.GetComponent<CanvasGroup>();
            if (group != null && !group.blocksRaycasts)
            {
                return false;
            }
        }
        return true;
    }

    static Vector3 ToScreen(Vector3 world)
    {
        var camera = Camera.main;
        // Maps world units onto a 720 by 1280 pixel screen centred on the camera: with the
        // orthographicSize of 10.5 set in Scenes, a pixel is 21/1280 = 0.0164 units, so a point at
        // (1, -4) under a camera at the origin lands near (421, 396).
        var unitsPerPixel = 2f * camera.orthographicSize / 1280f;
        var center = camera.transform.position;
        return new Vector3(360f + (world.x - center.x) / unitsPerPixel, 640f + (world.y - center.y) / unitsPerPixel);
    }

    static string At(Vector3 position)
    {
        // The invariant culture keeps the decimal point a dot, so (1.24, -4) prints as (1.2,-4.0).
        return string.Format(CultureInfo.InvariantCulture, "({0:0.0},{1:0.0})", position.x, position.y);
    }

    static float Distance(Vector3 a, Vector3 b)
    {
        // Manhattan distance; z is ignored.
        return Math.Abs(a.x - b.x) + Math.Abs(a.y - b.y);
    }

    static bool Say(string message)
    {
        // Returns true, so a message never ends the game.
        Console.WriteLine(message);
        return true;
    }
}
