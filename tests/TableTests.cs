/*
 * Plays the table through the example scene. Each test points the data folder at its own temporary
 * folder, writes or deletes the save, seeds the random numbers and loads the scene. It then
 * presses commands or calls the table's methods directly, and reads hands, labels, money and the
 * save. Deals with the wanted cards are found by trying seed after seed. Hands are read as rank
 * letters and scored with blackjack totals.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using Random = UnityEngine.Random;

/// <summary>One test a job of the table, through the example's scene "Main" and its commands.</summary>
public class TableTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own folder, deleted again by
    /// Dispose.
    /// </summary>
    readonly string folder = Directory.CreateTempSubdirectory("blackjack").FullName;
    string SaveFile => Path.Combine(folder, "SaveFile1.0");
    static BlackjackBehaviour Table => MainScene.Table;

    public TableTests() => Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", folder);

    public void Dispose() => Directory.Delete(folder, true);

    void Start(int seed, string save = null)
    {
        // The old save is deleted first, so with no save given the scene writes its default, shown
        // by the first test to be 1000 and 0.
        File.Delete(SaveFile);
        if (save != null)
        {
            File.WriteAllText(SaveFile, save);
        }
        Random.InitState(seed);
        MainScene.Start();
    }

    static void Press(params string[] commands)
    {
        foreach (var command in commands)
        {
            MainScene.Execute(command);
        }
    }

    /// <summary>Starts from seed after seed, bets and deals, until the round dealt meets the condition.</summary>
    void DealUntil(Func<bool> wanted, string save = null, int bet = 100)
    {
        // The check may press commands itself; the test then goes on from the state those presses
        // left on the first seed that passed.
        for (int seed = 0; seed < 5000; seed++)
        {
            Start(seed, save);
            Press("bet " + bet, "deal");
            if (wanted())
            {
                return;
            }
        }
        Assert.Fail("no seed deals the wanted round");
    }

    static string Hand(int seat)
    {
        var cards = Table.Players.transform.GetChild(seat);
        // Reads each card's FlyToLocation.Image, the face it is given, not the sprite shown, so a
        // card still face down is read too; the first letter of a name such as "QH" is the rank.
        return string.Concat(Enumerable.Range(0, cards.childCount).Select(i => cards.GetChild(i).GetComponent<FlyToLocation>().Image.name[0]));
    }

    static int Total(string hand)
    {
        // Aces count 11 at first, digits their value, and T, J, Q and K count 10; then 10 comes
        // off per ace while over 21, so "AA9" goes from 31 to 21.
        int total = hand.Sum(c => c == 'A' ? 11 : char.IsDigit(c) ? c - '0' : 10);
        for (int aces = hand.Count(c => c == 'A'); total > 21 && aces > 0; aces--)
        {
            total -= 10;
        }
        return total;
    }

    /// <summary>Whether a hand drew until it reached its number, or busted trying, and no further.</summary>
    static bool StoppedAt(string hand, int stop) =>
        Total(hand) >= stop && (hand.Length == 2 || Total(hand.Substring(0, hand.Length - 1)) < stop);

    static bool Natural(int seat) => Hand(seat).Length == 2 && Total(Hand(seat)) == 21;
    static bool YourTurn => Table.Status.text == "Your turn";
    /// <summary>
    /// True when the user's seat comes just before the last entry, the dealer's seat 7, so a stay
    /// passes the turn straight to the dealer.
    /// </summary>
    static bool UserIsLast => Table.PlayerIndices[Table.PlayerIndices.Count - 2] == 3;

    [Fact]
    public void SetupReadsOrWritesTheSaveAndPicksSeatsAndDecks()
    {
        Start(1);
        Assert.Equal("1000\n0", File.ReadAllText(SaveFile));
        Assert.Equal("$1000", Table.MoneyText.text);
        Start(1, "300\n0");
        Assert.Equal(300, Table.Money);
        Assert.Equal("$150", Table.MoneyBetText.text);
        Start(1, "0\n0");
        Assert.Equal("You Lose. Get out", Table.Status.text);
        // Over 60 seeds, the active seats must match PlayerIndices in order, and the number of
        // computer seats must take every value from 0 to 5.
        var counts = new HashSet<int>();
        for (int seed = 0; seed < 60; seed++)
        {
            Start(seed);
            var active = Enumerable.Range(0, 8).Where(i => Table.Players.transform.GetChild(i).gameObject.activeSelf);
            Assert.Equal(Table.PlayerIndices.Select(i => (int)i), active);
            counts.Add(active.Count() - 2);
            Assert.Equal(Table.NumDecks + (Table.NumDecks == 1 ? " deck" : " decks"), Table.NumDecksText.text);
        }
        Assert.Equal(Enumerable.Range(0, 6), counts.OrderBy(c => c));
    }

    [Fact]
    public void SliderBetIsRoundedAndCappedAtTheBankroll()
    {
        Start(1, "300\n0");
        // 123.6 rounds to 124; 5000 is past the bankroll, and the bet stays at the 300 held.
        Press("bet 123.6");
        Assert.Equal(124, Table.MoneyBet);
        Press("bet 5000");
        Assert.Equal("$300", Table.MoneyBetText.text);
    }

    [Fact]
    public void DealTakesTheStakeAndGivesEverySeatTwoCards()
    {
        Start(1, "0\n0");
        Press("deal");
        Assert.Equal("Get out", Table.Status.text);
        Start(1);
        Press("bet 500", "chip 100", "chip 500");
        // 500 from the slider plus the chip of 100 makes 600; the chip of 500 is not added, which
        // would have made 1100, more than the 1000 held.
        Assert.Equal(1000, Table.Money);
        Assert.Equal(600, Table.MoneyBet);
        // Called directly, with no frames run, the stake is already taken: 1000 − 600 = 400.
        Table.Deal();
        Assert.Equal(400, Table.Money);
        DealUntil(() => YourTurn);
        Assert.Equal(900, Table.Money);
        Assert.Equal("900", File.ReadAllLines(SaveFile)[0]);
        Assert.Equal(2, Hand(3).Length);
        Assert.All(Table.PlayerIndices, seat => Assert.True(Hand(seat).Length >= 2));
    }

    [Fact]
    public void ComputerSeatsPlayTheirOwnRulesAndAreLabelled()
    {
        DealUntil(() => YourTurn && Table.NumPlayers == 5 && !Natural(7));
        Press("stay");
        int dealer = Total(Hand(7));
        foreach (int seat in Table.PlayerIndices.Where(s => s != 3 && s != 7))
        {
            string hand = Hand(seat);
            // Each computer seat's stop number by index; seat 5 stops at 15 against a dealer
            // second card under 7, else at 12. Index 3 is the user's seat and is not used.
            int stop = new[] { 17, 14, 20, 0, 12, Total(Hand(7).Substring(1, 1)) < 7 ? 15 : 12, 15 }[seat];
            Assert.True(StoppedAt(hand, stop), seat + ": " + hand);
            int total = Total(hand);
            // For example, a seat at 18 against a dealer at 17 shows "win", and 17 against 17
            // shows "push".
            string label = total <= 21 && (dealer > 21 || total > dealer) ? "win" : total == dealer ? "push" : "Lose";
            Assert.Equal(label, Table.PlayerStatuses[seat].text);
        }
        // Against a dealer blackjack, a seat's own natural pushes and every other hand loses.
        DealUntil(() =>
        {
            var seats = Table.PlayerIndices.Where(s => s != 3 && s != 7).ToList();
            int natural = seats.FindIndex(s => Natural(s));
            // The natural must come before a seat without one, so one round checks a push and,
            // after it, a loss.
            return Natural(7) && natural >= 0 && seats.Skip(natural + 1).Any(s => !Natural(s));
        });
        Press("stay");
        Assert.All(Table.PlayerIndices.Where(s => s != 3 && s != 7), seat => Assert.Equal(Natural(seat) ? "push" : "Lose", Table.PlayerStatuses[seat].text));
    }

    [Fact]
    public void HitDealsOneCardAndABustEndsTheTurn()
    {
        DealUntil(() =>
        {
            // Needs a computer seat after the user, so a turn passed twice would show as two
            // steps, and a total of at least 13, so one hit can bust.
            if (!YourTurn || UserIsLast || Total(Hand(3)) < 13)
            {
                return false;
            }
            Table.HitMe();
            Assert.Equal(3, Hand(3).Length);
            // A stay pressed while the hit is pending doesn't pass the turn a second time.
            Table.Stay();
            Simulation.Run(1.1f);
            return Total(Hand(3)) > 21;
        });
        Assert.Equal("Bust!", Table.PlayerStatuses[3].text);
        Assert.Equal(Table.PlayerIndices.IndexOf(3) + 1, Table.CurrentPlayerTurn);
    }

    [Fact]
    public void StayLetsTheDealerDrawToSeventeenAndSettleTheBet()
    {
        var outcomes = new HashSet<string>();
        // Tries seeds until a win, a push and a loss have each been seen, using only rounds where
        // the stay passes straight to the dealer.
        for (int seed = 0; outcomes.Count < 3; seed++)
        {
            Start(seed);
            Press("bet 100", "deal");
            if (!YourTurn || !UserIsLast)
            {
                continue;
            }
            Table.Stay();
            int user = Total(Hand(3)), dealer = Total(Hand(7));
            Assert.True(StoppedAt(Hand(7), 17), Hand(7));
            string outcome = dealer > 21 || user > dealer ? "win" : user == dealer ? "push" : "loss";
            // From 900 after the stake of 100, a win pays back 200, a push 100 and a loss nothing.
            Assert.Equal(900 + new Dictionary<string, int> { ["win"] = 200, ["push"] = 100, ["loss"] = 0 }[outcome], Table.Money);
            // The table returns to "Place bets" between 3.9 and 4.1 seconds after the stay, and
            // the save then holds the money.
            Simulation.Run(3.9f);
            Assert.NotEqual("Place bets", Table.Status.text);
            Simulation.Run(0.2f);
            Assert.Equal("Place bets", Table.Status.text);
            Assert.Equal(Table.Money.ToString(), File.ReadAllLines(SaveFile)[0]);
            outcomes.Add(outcome);
        }
    }

    [Fact]
    public void DoubleDealsOneCardForADoubledStake()
    {
        DealUntil(() => YourTurn);
        Table.Double();
        Assert.Equal(3, Hand(3).Length);
        // The stake doubles from 100 to 200, and 1000 − 200 leaves 800.
        Assert.Equal(200, Table.MoneyBet);
        Assert.Equal(800, Table.Money);
        DealUntil(() =>
        {
            if (!YourTurn || !UserIsLast)
            {
                return false;
            }
            Press("double");
            return Total(Hand(3)) > 21 && Total(Hand(7)) <= 21;
        });
        Assert.Equal(800, Table.Money);
        Assert.Equal("I lost", Table.PlayerStatuses[3].text);
        // With 150, the stake of 100 leaves 50, too little to match it.
        DealUntil(() => YourTurn, "150\n0");
        Press("double");
        Assert.Equal("Can't double", Table.Status.text);
    }

    [Fact]
    public void SplitPlaysTwoHandsForTwoStakes()
    {
        DealUntil(() =>
        {
            // A pair needs the same rank letter, so T with J is not a pair.
            if (!YourTurn || Hand(3)[0] != Hand(3)[1])
            {
                return false;
            }
            Press("split");
            return Table.SplitHandValues.Cast<string>().All(h => h.Length == 2 && Total(h) < 21);
        });
        Assert.Equal(800, Table.Money);
        Assert.Equal(4, Hand(3).Length);
        // The third card went to the first hand and the fourth to the second.
        Assert.Equal(Hand(3)[0] + Hand(3).Substring(2, 1), Table.SplitHandValues[0, 0]);
        Assert.Equal(Hand(3)[1] + Hand(3).Substring(3, 1), Table.SplitHandValues[1, 0]);
        Press("stay");
        Assert.Equal("Next", Table.PlayerStatuses[3].text);
        Press("hit");
        Assert.Equal(3, Table.SplitHandValues[1, 0].Length);
        Press("stay");
        var hands = Table.SplitHandValues.Cast<string>().ToArray();
        int dealer = Total(Hand(7));
        // Each split hand is paid on its own: 200 on a win, 100 on a push, nothing on a loss or a
        // bust.
        int Paid(string h) => Total(h) > 21 ? 0 : dealer > 21 || Total(h) > dealer ? 200 : Total(h) == dealer ? 100 : 0;
        Assert.Equal(800 + Paid(hands[0]) + Paid(hands[1]), Table.Money);
        Assert.Matches("^ (win|push|lose)/(win|push|lose)$", Table.PlayerStatuses[3].text);
    }

    [Fact]
    public void InsuranceIsSoldOnADealerAceAndPaidOnItsBlackjack()
    {
        DealUntil(() => YourTurn && Hand(7)[1] != 'A');
        Press("insurance");
        Assert.Equal(900, Table.Money);
        Assert.False(Table.InsuranceTaken);
        DealUntil(() => YourTurn && Hand(7)[1] == 'A' && Natural(7));
        Press("insurance");
        // Insurance costs half the stake, so 900 − 50 = 850; against the blackjack it returns 150,
        // so 850 + 150 = 1000 while the hand's stake is lost.
        Assert.Equal(850, Table.Money);
        Assert.Equal("Insurance Taken", Table.Status.text);
        Press("stay");
        Assert.Equal(1000, Table.Money);
        // After a split, the insurance is still paid once.
        DealUntil(() =>
        {
            if (!YourTurn || Hand(3)[0] != Hand(3)[1] || Hand(7)[1] != 'A' || !Natural(7))
            {
                return false;
            }
            Press("insurance", "split");
            return Table.SplitHandValues.Cast<string>().All(h => Total(h) < 21);
        });
        Press("stay", "stay");
        // 1000 − 100 − 50 − 100 for the split leaves 750; one payment of 150 gives 900, where two
        // payments would give 1050.
        Assert.Equal(900, Table.Money);
    }

    [Fact]
    public void NaturalBlackjackPaysThreeToTwo()
    {
        DealUntil(() => Natural(3) && !Natural(7));
        // 900 after the stake, plus the 100 back and 150 at three to two, gives 1150.
        Assert.Equal(1150, Table.Money);
        Assert.Equal("Blackjack!", Table.PlayerStatuses[3].text);
    }

    [Fact]
    public void EmptyShoeTakesBackTheDiscardsAndShowsTheBridge()
    {
        // Table is null until the first Start in this run; the loop looks for one deck, no
        // computer seats and ShuffleAfterRound false.
        for (int seed = 0; Table == null || Table.ShuffleAfterRound || Table.NumDecks != 1 || Table.NumPlayers != 0; seed++)
        {
            Start(seed);
        }
        double bridged = -1, restored = -1;
        int discards = 0;
        for (int round = 0; round < 30 && bridged < 0; round++)
        {
            Table.Deal();
            // Runs one frame at a time, for at most 1000 frames (20 seconds) a round, and stays
            // whenever it is the user's turn.
            for (int frame = 0; frame < 1000 && Table.Status.text != "Place bets"; frame++)
            {
                discards = Table.DiscardPile.Count;
                Simulation.Run(Simulation.FrameTime);
                if (YourTurn)
                {
                    Table.Stay();
                }
                if (Table.DeckImage.sprite == Table.BridgeSprite && bridged < 0)
                {
                    bridged = Simulation.time;
                    Assert.Empty(Table.DiscardPile);
                    // When the bridge shows, the discard pile is empty and the shoe holds 1 to 5
                    // fewer cards than the discards held a frame before.
                    Assert.InRange(Table.NumCards, discards - 5, discards - 1);
                }
                else if (Table.DeckImage.sprite == Table.DeckSprite && bridged >= 0 && restored < 0)
                {
                    restored = Simulation.time;
                }
            }
        }
        Assert.True(bridged >= 0);
        // The bridge stays up for 2 seconds, compared to one decimal place.
        Assert.Equal(2, restored - bridged, 1);
    }

    [Fact]
    public void AnAdIsShownOnTheSeventhRound()
    {
        Start(1);
        // The ad counter is static and not reset between tests, so counts are taken from here.
        int shown = Advertisement.shownCount;
        for (int round = 1; round <= 7; round++)
        {
            Press("bet 10", "deal", "stay");
            Assert.Equal(round == 7 ? shown + 1 : shown, Advertisement.shownCount);
        }
        // A save whose second line is 6 makes the very next round the seventh.
        Start(1, "1000\n6");
        Press("bet 10", "deal", "stay");
        Assert.Equal(shown + 2, Advertisement.shownCount);
    }

    [Fact]
    public void ShakeSavesAThousandAndReloadsTheScene()
    {
        Start(1, "40\n3");
        var before = Table;
        // The shake rebuilds the scene, so Table is a new behaviour, and the save holds 1000 where
        // it held 40.
        Press("shake");
        Assert.Equal("1000", File.ReadAllLines(SaveFile)[0]);
        Assert.NotSame(before, Table);
        Assert.Equal("$1000", Table.MoneyText.text);
    }
}
