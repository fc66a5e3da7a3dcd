// The host's part of the game, as Unity plays it: builds the scene "Main" as its Inspector holds it,
// turns typed commands into the presses of the scene's controls, lets time pass and prints the table.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class MainScene
{
    public const string Commands = "Commands: deal, hit, stay, double, split, insurance, chip N, bet N, shake, wait S, quit";

    public static BlackjackBehaviour Table;

    static void Main()
    {
        Start();
        Console.WriteLine(Commands);
        string line;
        while ((line = Console.ReadLine()) != null && Execute(line)) { }
    }

    /// <summary>Registers the scene "Main" and loads it, as the player does at launch.</summary>
    public static void Start()
    {
        SceneManager.AddScene("Main", Build);
        SceneManager.LoadScene("Main");
        Settle("");
        PrintTable();
    }

    public static void Build()
    {
        var camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<aspect>();

        Table = new GameObject("Blackjack").AddComponent<BlackjackBehaviour>();
        Table.Players = new GameObject("Players");
        for (int i = 0; i < 8; i++)
        {
            var seat = new GameObject(i.ToString());
            seat.transform.SetParent(Table.Players.transform);
            seat.SetActive(i == 3 || i == 7);
            Table.PlayerStatuses.Add(NewText("PlayerStatus" + i));
        }
        Table.PlayerIndices.AddRange(new short[] { 3, 7 });
        Table.Status = NewText("Status");
        Table.NumDecksText = NewText("NumDecksText");
        Table.MoneyText = NewText("MoneyText");
        Table.MoneyBetText = NewText("MoneyBetText");
        Table.BettingSlider = new GameObject("BettingSlider").AddComponent<Slider>();
        Table.BettingSlider.minValue = 1;

        Table.DeckSprite = new Sprite { name = "deck" };
        Table.BridgeSprite = new Sprite { name = "bridge" };
        Table.DeckImage = new GameObject("DeckImage").AddComponent<Image>();
        Table.DeckImage.sprite = Table.DeckSprite;

        // The deck spot lies above every seat spot in Coordinates, so each card flies downward.
        var card = new GameObject("CardToSpawn");
        card.SetActive(false);
        card.transform.position = new Vector3(-318, -190, 0);
        Table.CardToSpawn = card.AddComponent<Image>();
        Table.CardToSpawn.sprite = new Sprite { name = "back" };
        card.AddComponent<FlyToLocation>();
        card.AddComponent<Rigidbody2D>();

        // Blank placeholder art, in the order CalculateCardValue reads it: index % 13 is the rank.
        foreach (char suit in "CDHS")
        {
            foreach (char rank in "A23456789TJQK")
            {
                Table.CardSprites.Add(new Sprite { name = rank.ToString() + suit });
            }
        }
        Table.ShuffleSound = new AudioClip { name = "shuffle" };
        Table.PlayerTurnAlertSound = new AudioClip { name = "turn" };
        Table.ChipSound = new AudioClip { name = "chip" };
        Table.HitMeSound = new AudioClip { name = "hit" };
        Table.WinChipsSound = new AudioClip { name = "win" };
        Table.BustSound = new AudioClip { name = "bust" };
    }

    static Text NewText(string name) => new GameObject(name).AddComponent<Text>();

    /// <summary>Presses the control that a command names, lets the table settle and prints it; false on quit.</summary>
    public static bool Execute(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        bool hasNumber = float.TryParse(words.ElementAtOrDefault(1), NumberStyles.Float, CultureInfo.InvariantCulture, out float number);
        string shown = Table.Status.text;
        switch (words.FirstOrDefault())
        {
            case "deal": Table.Deal(); break;
            case "hit": Table.HitMe(); break;
            case "stay": Table.Stay(); break;
            case "double": Table.Double(); break;
            case "split": Table.Split(); break;
            case "insurance": Table.purchaseInsurance(); break;
            case "chip" when hasNumber: Table.BetAmount((int)number); break;
            case "bet" when hasNumber:
                // A slider that isn't interactable can't be moved, so its event doesn't fire.
                if (Table.BettingSlider.interactable)
                {
                    Table.BettingSlider.value = number;
                    Table.BetSliderChange();
                }
                break;
            case "shake":
                Input.gyro.userAcceleration = new Vector3(0, 6, 0);
                Simulation.Run(Simulation.FrameTime);
                Input.gyro.userAcceleration = new Vector3(0, 0, 0);
                break;
            case "wait" when hasNumber: Simulation.Run(number); break;
            case "quit": return false;
            default:
                Console.WriteLine(Commands);
                return true;
        }
        Settle(shown);
        PrintTable();
        return true;
    }

    /// <summary>Lets time run, for at most a minute, until nothing is pending, printing each new status.</summary>
    static void Settle(string shown)
    {
        for (int frame = 0; frame < 60 / Simulation.FrameTime && !Simulation.Idle; frame++)
        {
            Simulation.Run(Simulation.FrameTime);
            if (Table.Status.text != shown)
            {
                Console.WriteLine(shown = Table.Status.text);
            }
        }
        if (Table.Status.text != shown)
        {
            Console.WriteLine(Table.Status.text);
        }
    }

    static void PrintTable()
    {
        Console.WriteLine("Money " + Table.MoneyText.text + "  Bet " + Table.MoneyBetText.text + "  " + Table.NumDecksText.text);
        for (int i = 0; i < 8; i++)
        {
            var seat = Table.Players.transform.GetChild(i);
            if (seat.gameObject.activeSelf)
            {
                var cards = Enumerable.Range(0, seat.childCount).Select(c => seat.GetChild(c).GetComponent<Image>().sprite.name);
                string who = i == 3 ? "You" : i == 7 ? "Dealer" : "Seat " + i;
                Console.WriteLine("  " + who.PadRight(7) + Table.PlayerStatuses[i].text.PadRight(12) + string.Join(" ", cards));
            }
        }
    }
}
