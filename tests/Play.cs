using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>Drives the example as a player types its commands.</summary>
static class Play
{
    /// <summary>Runs the commands and gives back what the game printed meanwhile.</summary>
    public static string Run(params string[] commands)
    {
        return Printed(() => Array.ForEach(commands, command => Game.Run(command)));
    }

    public static string Start() { return Printed(Game.Start); }

    public static string ToMainGame()
    {
        return Start() + Run("click Start", "wait 0.1", "click Play", "wait 0.1");
    }

    static string Printed(Action action)
    {
        var printed = new StringWriter();
        var console = Console.Out;
        Console.SetOut(printed);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return printed.ToString();
    }

    public static GameManager Manager { get { return SingletonBehaviour<GameManager>.Instance; } }

    public static string Text(string name) { return Game.Live<UnityEngine.UI.Text>().Single(text => text.name == name).text; }

    public static string[] Faces() { return Game.Live<Item>().Select(card => Game.Face(card).Trim()).ToArray(); }

    /// <summary>Taps the card of the first candy once it can be touched; false when there is none.</summary>
    public static bool TapFirst()
    {
        var first = Manager.GetTheFirstMovableItem();
        var card = first == null ? null : Game.Live<Item>().FirstOrDefault(c => c.ItemType == first.ItemType && c.CanTouch());
        if (card == null)
        {
            return false;
        }
        Run("tap " + card.X + " " + card.Y);
        return true;
    }
}
