/*
 * Runs a single blackjack table against AI seats and a dealer, keeping the user's bankroll in a
 * two-line save file between sessions. Start loads or creates that file and activates randomly
 * chosen seats. Deal takes the stake and starts the DealCards coroutine, which ends by calling
 * StartPlayerTurn. StartPlayerTurn walks PlayerIndices in order: it waits for the user's buttons,
 * starts an AI coroutine by name, or runs DealerAI. DealerAI hands off to Results or SplitResults,
 * which pay out, save, and schedule ShowAd and CleanUp to reopen betting. Every step shares
 * CardsExhausted, DiscardPile, the per-seat rank strings and the card counts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;
using UnityEngine.Advertisements;

/// <summary>
/// Stores all the  Necessary functions for the application of Blackjack
/// </summary>
public partial class BlackjackBehaviour : MonoBehaviour
{
    /// <summary>
    /// The number of decks in the game
    /// </summary>
    public int NumDecks;

    /// <summary>
    /// List of card images representing the full Deck
    /// </summary>
    public List<int> Deck = new List<int>();

    /// <summary>
    /// List of sprites representing card images
    /// </summary>
    public List<Sprite> CardSprites = new List<Sprite>();

    /// <summary>
    /// How many cards are left in the current Deck
    /// </summary>
    public int NumCards;

    /// <summary>
    /// The number of players in this round of blackjack
    /// </summary>
    public int NumPlayers;

    /// <summary>
    /// The GameObject variable that represents the Players GameObject
    /// </summary>
    public GameObject Players;

    /// <summary>
    /// Index of players in game
    /// </summary>
    public List<short> PlayerIndices = new List<short>();

    /// <summary>
    /// Dictionary value storing the number of cards per player
    /// </summary>
    private Dictionary<short, int> NumCardsPerPlayer = new Dictionary<short, int>();

    /// <summary>
    /// Dictionary storing the card values each player has
    /// </summary>
    private Dictionary<short, string> PlayerCardValues = new Dictionary<short, string>();

    /// <summary>
    /// List containing card indexes that were dealt in the round
    /// </summary>
    private List<int> CardsExhausted = new List<int>();

    /// <summary>
    /// List containing card indexes that have been dealt and shuffled
    /// </summary>
    public List<int> DiscardPile = new List<int>();

    /// <summary>
    /// List of GameObjects containing FlyToLocation components
    /// </summary>
    public List<GameObject> CardsExhaustedGO = new List<GameObject>();

    /// <summary>
    /// Current player turn index
    /// </summary>
    public short CurrentPlayerTurn;

    /// <summary>
    /// Player Coordinates on the BlackJack Screen
    /// </summary>
    public float[,] Coordinates = new float[8, 2];

    /// <summary>
    /// Text Object showing results relayed to the user
    /// </summary>
    public Text Status;

    /// <summary>
    /// List of firstCards
    /// </summary>
    public List<Image> FirstCards = new List<Image>();

    /// <summary>
    /// Texts relaying information of the players
    /// </summary>
    public List<Text> PlayerStatuses = new List<Text>();

    /// <summary>
    /// Card values of the user's two hands after a split
    /// </summary>
    public string[,] SplitHandValues = new string[2, 1];

    /// <summary>
    /// Seat index of the user
    /// </summary>
    private const int UserIndex = 3;

    /// <summary>
    /// Seat index of the dealer
    /// </summary>
    private const int DealerIndex = 7;

    /// <summary>
    /// Whether the user was dealt a blackjack this round
    /// </summary>
    private bool hasBlackjack;

    /// <summary>
    /// Whether the cards are shuffled after every round
    /// </summary>
    public bool ShuffleAfterRound;
    /// <summary>
    /// Set only by purchaseInsurance and cleared by CleanUp or by the first insurance payout in
    /// SplitResults, so insurance is paid at most once per round.
    /// </summary>
    public bool InsuranceTaken;
    public Text NumDecksText;
    /// <summary>
    /// Template image cloned for every dealt card; each clone starts at the template's position and
    /// flies to its seat through its FlyToLocation component.
    /// </summary>
    public Image CardToSpawn;
    /// <summary>
    /// Set when the user's own hand goes over 21 after a hit or a double. Results reads it so a
    /// busted hand cannot win or push on a higher or equal total.
    /// </summary>
    bool playerbusts = false;
    /// <summary>
    /// Set while a hit is waiting for its one-second Invoke check. HitMe and Stay ignore input
    /// until BustOrNot or SplitBustOrNot clears it.
    /// </summary>
    public bool HitCooldown = false;
    /// <summary>
    /// True between rounds. Deal and BetAmount act only while it is set, and the play buttons act
    /// only while it is clear.
    /// </summary>
    public bool isBettingPhase;
    public bool HasSplit;
    /// <summary>
    /// Bankroll in whole dollars. The stake is taken off at Deal, so every payout adds back the
    /// stake together with the winnings.
    /// </summary>
    public int Money;
    public Text MoneyText;
    /// <summary>
    /// Stake for one hand. After a split, each of the two hands is settled against this same
    /// amount.
    /// </summary>
    public int MoneyBet;
    public Text MoneyBetText;
    public AudioClip ShuffleSound;
    public AudioClip PlayerTurnAlertSound;
    public AudioClip ChipSound;
    public AudioClip HitMeSound;
    public AudioClip WinChipsSound;
    public AudioClip BustSound;
    public Slider BettingSlider;
    /// <summary>
    /// Rounds since the last ad, saved as the second line of the save file.
    /// </summary>
    public int AdCounter;
    public Image DeckImage;
    /// <summary>
    /// Shown on the deck while a shuffle sound plays. ReturnDeckImage puts DeckSprite back two
    /// seconds later.
    /// </summary>
    public Sprite BridgeSprite;
    public Sprite DeckSprite;

    /// <summary>
    /// Which of the split hands is being played
    /// </summary>
    private int SplitTurnIndex;

    /// <summary>
    /// Amount paid out if insurance pays
    /// </summary>
    private int insuranceAmount;


    /// <summary>
    /// At awake sets up citcumstances
    /// </summary>
    private void Awake()
    {
        // Each row holds the x and y target of the first card at one seat. Rows 0 to 6 are the
        // table seats and row 7 is the dealer, matching DealerIndex. Later cards at a seat shift
        // right by 2.75 per card already held.
        Coordinates[0, 0] = -366.2f; //btm left
        Coordinates[0, 1] = -225.2f;
        Coordinates[1, 0] = -355.5f; //middle left
        Coordinates[1, 1] = -260.7f;
        Coordinates[2, 0] = -343.0f; //top left
        Coordinates[2, 1] = -285.3f;
        Coordinates[3, 0] = -321.7f; //top
        Coordinates[3, 1] = -298.8f; 
        Coordinates[4, 0] = -302.5f; //top right
        Coordinates[4, 1] = -286.6f;
        Coordinates[5, 0] = -290.4f; //mid right
        Coordinates[5, 1] = -264.3f;
        Coordinates[6, 0] = -269.9f; //btm right
        Coordinates[6, 1] = -226.3f;
        Coordinates[7, 0] = -329.9f; //Dealer btm
        Coordinates[7, 1] = -354.9f;
        // The gyro has to be enabled here for Update to read userAcceleration, which drives the
        // shake-to-reset check.
        Input.gyro.enabled = true;

        // Picked once per scene load, so the whole session either reshuffles the full shoe before
        // every deal or plays down through the discards.
        ShuffleAfterRound = RandomBool();
    }

    /// <summary>
    /// Sets True or false based on a random variable of 0 or 1
    /// </summary>
    /// <returns>Whether we randomly get true or false</returns>
    bool RandomBool()
    {
        // Random.value lies in [0, 1], so values above 0.5 give true and everything else gives
        // false, roughly half each.
        float ran = UnityEngine.Random.value;
        if (ran > 0.5f)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Start is called before the first frame update
    /// </summary>
    private void Start()
    {
        isBettingPhase = true;

        // The same path is built in Update and SaveGame. All three must keep the same file name to
        // share the bankroll.
        string saveFile = Path.Combine(Application.persistentDataPath, "SaveFile1.0");

        Status.text = "Welcome, place bets friends";

        if (File.Exists(saveFile))
        {
            string[] words = File.ReadAllLines(saveFile);
            // The first line is parsed as the bankroll and the second as the ad counter. A missing
            // or non-numeric line throws here.
            Money = int.Parse(words[0]);
            AdCounter = int.Parse(words[1]);
            MoneyText.text = Money.ToString();
            // A saved bankroll of zero leaves the player unable to bet. The message shows, and
            // Deal rejects a zero stake.
            if(Money == 0)
            {
                Status.text = "You Lose. Get out";
                BettingSlider.minValue = 0;
            }
        }
        else
        {
            Money = 1000;
            AdCounter = 0;
            MoneyText.text = Money.ToString();
            // A new player starts with 1000 and an ad counter of 0, written in the same two-line
            // layout that SaveGame uses.
            File.WriteAllText(saveFile, "1000\n0");
        }

        // Overwrites the plain number set above with a dollar-prefixed one.
        MoneyText.text = "$" + Money.ToString();

        // The integer overload of Random.Range excludes its maximum, so this gives 0 to 5 AI
        // seats. Decks below come out as 1 to 3, giving a shoe of 52, 104 or 156 cards.
        NumPlayers = UnityEngine.Random.Range(0, 6);

        NumDecks = UnityEngine.Random.Range(1, 4);
        NumDecksText.text = NumDecks.ToString() + DeckNum(NumDecks);
        NumCards = 52 * NumDecks;
        
        // Draws seat numbers 0 to 6 until NumPlayers distinct ones are found. Duplicates are
        // redrawn without counting, and at most 5 of 7 seats are needed, so the loop ends.
        for (int i = NumPlayers; i > 0; )
        {
            short index = (short)UnityEngine.Random.Range(0, 7);
            if (!PlayerIndices.Contains(index))
            {
                PlayerIndices.Add(index);
                i--;
            }
        }

        // Turns run in list order, so sorting makes play go from the lowest seat number upward. A
        // seat numbered DealerIndex (7), when present, sorts last.
        PlayerIndices.Sort();
        
        for (int i = 0; i < PlayerIndices.Count; i++)
        {
            // Each seat index doubles as the child index under Players, so child order must match
            // seat numbering. Seats must also have dictionary entries before any card is dealt to
            // them.
            Players.transform.GetChild(PlayerIndices[i]).gameObject.SetActive(true);
            NumCardsPerPlayer.Add(PlayerIndices[i], 0);
            PlayerCardValues.Add(PlayerIndices[i], string.Empty);
        }

        // The slider can never ask for more than the bankroll, and it opens at half of it. For
        // example, 1000 gives a 500 bet.
        BettingSlider.maxValue = Money;
        MoneyBet = Money / 2;
        BettingSlider.value = MoneyBet;
        MoneyBetText.text = "$" + MoneyBet.ToString();
    }

    /// <summary>
    /// Returns the suffix for the deck count label. For example, 1 gives " deck", so the label
    /// reads "1 deck".
    /// </summary>
    string DeckNum(int n)
    {
        if (n == 1)
        {
            return " deck";
        }
        else
        {
            return " decks";
        }
    }

    /// <summary>
    /// Called from the deal button. Outside the betting phase it does nothing, so a round cannot
    /// start twice.
    /// </summary>
    public void Deal()
    {
        if(isBettingPhase)
        {
            // A zero stake keeps the table in the betting phase. Nothing is deducted and no cards
            // are dealt.
            if(MoneyBet == 0)
            {
                Status.text = "Get out";
            }
            else
            {
                AudioSource.PlayClipAtPoint(ChipSound, Camera.main.transform.position);
                isBettingPhase = false;
                BettingSlider.interactable = false;
                Money -= MoneyBet;
                MoneyText.text = "$" + Money.ToString();
                // The stake is written off on disk before the round plays out. Quitting mid-round
                // therefore keeps the bet lost.
                SaveGame();
                StartCoroutine(DealCards());
            }
        }
    }


    /// <summary>
    /// Deals two cards to each seat in seat order, one every 0.25 seconds, and then hands control
    /// to StartPlayerTurn for the first seat.
    /// </summary>
    private IEnumerator DealCards()
    {
        // Clears the last round's card objects and hands, and may shuffle, before any new card is
        // drawn.
        ResetHands();
        Status.text = "Shuffling...";
        // Both status texts are set in the same frame with no yield between, so only "Dealing..."
        // is ever displayed.
        Status.text = "Dealing...";

        hasBlackjack = false;
        playerbusts = false;
        //First pass
        for (int i = 0; i < 2; ++i)
        {
            for (int j = 0; j < PlayerIndices.Count; ++j)
            {
                // NumCards counts cards left in the shoe. At zero, the discards are made drawable
                // again before the draw.
                if (NumCards == 0)
                {
                    ReshuffleCards();
                }

                int CardIndex;
                // A card index runs from 0 to 52*NumDecks-1 and names one physical card in the
                // shoe. Indices still in CardsExhausted are on the table or unreturned, so the
                // draw retries until it hits a free one.
                do
                {
                    CardIndex = UnityEngine.Random.Range(0, 52 * NumDecks);
                } while (CardsExhausted.Contains(CardIndex));

                CardsExhausted.Add(CardIndex);

                Image Card = Instantiate(CardToSpawn);
                CardsExhaustedGO.Add(Card.gameObject);
                NumCards--;
                Card.transform.SetParent(Players.transform.GetChild(PlayerIndices[j]));
                Card.transform.position = CardToSpawn.transform.position;
                // The horizontal offset grows with the cards the seat already holds. For example,
                // a seat's second card lands 2.75 to the right of its first.
                Card.GetComponent<FlyToLocation>().x = Coordinates[PlayerIndices[j], 0] + NumCardsPerPlayer[PlayerIndices[j]] * 2.75f;
                Card.GetComponent<FlyToLocation>().y = Coordinates[PlayerIndices[j], 1];

                // Reduces the shoe index to one of the 52 faces. With two decks, index 70 becomes
                // 18, which is the same face as index 18 in the first deck.
                int SpriteIndex = CardIndex;
                while (SpriteIndex > 51)
                {
                    SpriteIndex -= 52;
                }
                Card.GetComponent<FlyToLocation>().Image = CardSprites[SpriteIndex];
                Card.GetComponent<FlyToLocation>().CardIndex = SpriteIndex;

                NumCardsPerPlayer[PlayerIndices[j]]++;
                // Appends one rank character, so the string length always equals the number of
                // cards at that seat.
                PlayerCardValues[PlayerIndices[j]] += CalculateCardValue(CardIndex);

                // Second-pass cards flip face up on arrival. First-pass cards stay hidden and are
                // collected in FirstCards, in seat order, so FirstCards[k] belongs to
                // PlayerIndices[k].
                if (i == 1)
                {
                    Card.GetComponent<FlyToLocation>().toFlipOver = true;
                }
                else
                {
                    FirstCards.Add(Card.GetComponent<Image>());
                }
                Card.gameObject.SetActive(true);

                yield return new WaitForSeconds(0.25f);
            }
        }
        yield return new WaitForSeconds(1);
        //start game
        CurrentPlayerTurn = 0;
        Status.text = "Game Start";
        StartPlayerTurn(CurrentPlayerTurn);
    }

    /// <summary>
    /// Starts the turn at position TurnIndex in PlayerIndices. Each finishing path increments
    /// CurrentPlayerTurn and calls back here, chaining all seats until the dealer's turn settles
    /// the round.
    /// </summary>
    private void StartPlayerTurn(short TurnIndex)
    {
        Status.text = "Player " + PlayerIndices[TurnIndex].ToString() + "'s turn";
        // Reveals this seat's hidden first card by copying the sprite its FlyToLocation was given
        // at deal time.
        FirstCards[TurnIndex].sprite = FirstCards[TurnIndex].GetComponent<FlyToLocation>().Image;
        if (PlayerIndices[TurnIndex] == UserIndex)
        {
            AudioSource.PlayClipAtPoint(PlayerTurnAlertSound, Camera.main.transform.position);
            Status.text = "Your turn";
            PlayerStatuses[UserIndex].text = "hmm...";
            // Only the two dealt cards exist at this point, so a total of 21 here is a natural
            // blackjack.
            if (CalculateHandvalue(PlayerIndices[CurrentPlayerTurn]) == 21)
            {
                PlayerStatuses[PlayerIndices[CurrentPlayerTurn]].text = "Blackjack!";
                hasBlackjack = true;
                // Character [1] is the dealer's second dealt card, the face-up one. Aces count 11
                // and faces count 10 here, so a value under 10 means the dealer cannot hold
                // blackjack and the hand is paid at once.
                if(CalculateCardValue(PlayerCardValues[DealerIndex][1]) < 10)
                {
                    Status.text = "Blackjack! Win 3 to 2!";
                    Money += MoneyBet;
                    // Returns the stake and adds one and a half times it, with the fraction
                    // dropped. A bet of 100 adds 250, and a bet of 5 adds 5 + 7 = 12.
                    Money += (int)(MoneyBet * 1.5f);
                    MoneyText.text = "$" + Money.ToString();
                    // A zero stake marks the hand as already paid. Results sees MoneyBet == 0 and
                    // only restores the bet display from the slider instead of paying twice.
                    MoneyBet = 0;
                    MoneyBetText.text = "$" + MoneyBet.ToString();
                    AudioSource.PlayClipAtPoint(WinChipsSound, Camera.main.transform.position);
                }
                // A blackjack ends the user's turn without waiting for a button press, whatever
                // the dealer shows.
                CurrentPlayerTurn++;
                StartPlayerTurn(CurrentPlayerTurn);
            }
        }
        else if (PlayerIndices[TurnIndex] == DealerIndex)
        {
            //DealerTurn
            Status.text = "Dealer's turn";
            DealerAI();
        }
        //Do AI call Here with corutine
        else
        {
            // The coroutine is found by name from the seat number. Seat 5, for example, runs AI5.
            // Seat 3 is the user and has no AI method, and the other seats 0 to 6 each have one
            // below.
            StartCoroutine("AI" + PlayerIndices[CurrentPlayerTurn].ToString());
        }
    }

    /// <summary>
    /// Maps a shoe index to a one-character rank. The index is reduced to 0 to 51 and then taken
    /// modulo 13. For example, 22 gives 9, which is "T", and 27 gives 1, which is "2".
    /// </summary>
    private string CalculateCardValue(int Index)
    {
        
        while (Index > 51)
        {
            Index -= 52;
        }

        if (Index % 13 == 0)
        {
            return "A";
        }
        else if (Index % 13 < 9)
        {
            return (Index % 13 + 1).ToString();
        }
        else if (Index % 13 == 9)
        {
            return "T";
        }
        else if (Index % 13 == 10)
        {
            return "J";
        }
        else if (Index % 13 == 11)
        {
            return "Q";
        }
        else
        {
            return "K";
        }
    }

    /// <summary>
    /// Scores one rank character: a digit gives its value, "A" gives 11, and any other letter (T,
    /// J, Q, K) gives 10.
    /// </summary>
    private int CalculateCardValue(char c)
    {
        string s = c.ToString();
        int i;

        if (int.TryParse(s, out i))
        {
            return i;
        }
        else if (s == "A")
        {
            return 11;
        }
        return 10;
    }

    /// <summary>
    /// Totals a seat's hand from its rank string, counting each ace as 11 first. The loop below
    /// then turns aces into 1s, one at a time, only while the total is over 21. For example, "AA9"
    /// is 31, then 21. An empty hand totals 0.
    /// </summary>
    private int CalculateHandvalue(short playerIndex)
    {
        int HandValue = 0;
        int numberOfAces = 0;
        string PlayerCards = PlayerCardValues[playerIndex];
        
        for (int i = 0; i < PlayerCards.Length; i++)
        {
            int value;
            if (int.TryParse(PlayerCards[i].ToString(), out value))
            {
                HandValue += value;
            }
            else if (PlayerCards[i] == 'A')
            {
                HandValue += 11;
                numberOfAces++;
            }
            else
            { 
                HandValue += 10;
            }
        }

        while (HandValue > 21 && numberOfAces > 0)
        {
            HandValue -= 10;
            numberOfAces--;
        }

        return HandValue;
    }

    /// <summary>
    /// Same scoring as the seat overload, applied directly to a rank string. It is used for the
    /// user's split hands, which are kept apart from the seat's combined string.
    /// </summary>
    private int CalculateHandvalue(string PlayerCards)
    {
        int HandValue = 0;
        int numberOfAces = 0;
        
        for (int i = 0; i < PlayerCards.Length; i++)
        {
            int value;
            if (int.TryParse(PlayerCards[i].ToString(), out value))
            {
                HandValue += value;
            }
            else if (PlayerCards[i] == 'A')
            {
                HandValue += 11;
                numberOfAces++;
            }
            else
            { 
                HandValue += 10;
            }
        }

        while (HandValue > 21 && numberOfAces > 0)
        {
            HandValue -= 10;
            numberOfAces--;
        }

        return HandValue;
    }

    /// <summary>
    /// This function will simplify the index into a smaller number to simplify the image
    /// converstion
    /// </summary>
    /// <param name="Index">The index value being simplified</param>
    /// <returns>The image numberto output</returns>
    private int CalculateSpriteIndex(int Index)
    {
        while (Index > 51)
        {
            Index -= 52;
        }
        return Index;
    }

    /// <summary>
    /// Deals one face-up card to a seat, using the same draw-until-unused loop as DealCards. The
    /// dealer's cards skip the hit sound.
    /// </summary>
    private void HitPlayer(short PlayerIndex)
    {
        if(PlayerIndex != DealerIndex)
        {
            AudioSource.PlayClipAtPoint(HitMeSound, Camera.main.transform.position);
        }
        if (NumCards == 0)
        {
            ReshuffleCards();
        }

        int CardIndex;
        do
        {
            CardIndex = UnityEngine.Random.Range(0, 52 * NumDecks);
        } while (CardsExhausted.Contains(CardIndex));
            

        CardsExhausted.Add(CardIndex);
        int SpriteIndex = CalculateSpriteIndex(CardIndex);

        Image Card = Instantiate(CardToSpawn);
        CardsExhaustedGO.Add(Card.gameObject);
        NumCards--;
        Card.transform.SetParent(Players.transform.GetChild(PlayerIndex));
        Card.transform.position = CardToSpawn.transform.position;
        Card.GetComponent<FlyToLocation>().x = Coordinates[PlayerIndex, 0] + NumCardsPerPlayer[PlayerIndex] * 2.75f;
        Card.GetComponent<FlyToLocation>().y = Coordinates[PlayerIndex, 1];
        Card.GetComponent<FlyToLocation>().Image = CardSprites[SpriteIndex];
        // Unlike DealCards, this stores the full shoe index rather than the reduced face index.
        Card.GetComponent<FlyToLocation>().CardIndex = CardIndex;

        NumCardsPerPlayer[PlayerIndex]++;
        PlayerCardValues[PlayerIndex] += CalculateCardValue(CardIndex);

        Card.GetComponent<FlyToLocation>().toFlipOver = true;
        Card.gameObject.SetActive(true);

    }
    /// <summary>
    /// Deals one card to the user's split hand and adds its rank to that hand
    /// </summary>
    private void HitSplitPlayer(int SplitIndex)
    {
        // HitPlayer appends to the user's combined rank string, which keeps every card from both
        // split hands. The new last character is copied into the hand being played.
        HitPlayer(UserIndex);
        SplitHandValues[SplitIndex, 0] += PlayerCardValues[UserIndex][PlayerCardValues[UserIndex].Length - 1];
    }
    /// <summary>
    /// This will reshugfie the cards 
    /// </summary>
    private void ReshuffleCards()
    {
        // Makes the discard pile drawable again. Cards still on the table stay in CardsExhausted,
        // so the shoe count becomes just the discard count.
        Invoke("ReturnDeckImage", 2);
        DeckImage.sprite = BridgeSprite;
        AudioSource.PlayClipAtPoint(ShuffleSound, Camera.main.transform.position);
        // The shoe count becomes the number of returned discards. For example, 30 discards gives
        // 30 cards to draw.
        NumCards = DiscardPile.Count;
        for(int i = 0; i < DiscardPile.Count; i++)
        {
            CardsExhausted.Remove(DiscardPile[i]);
        }
        DiscardPile.Clear();

    }
    /// <summary>
    /// Shuffles the Cards. 
    /// </summary>
    private void ShuffleCards()
    {
        Invoke("ReturnDeckImage", 2);
        DeckImage.sprite = BridgeSprite;
        AudioSource.PlayClipAtPoint(ShuffleSound, Camera.main.transform.position);
        NumCards = NumDecks * 52;
        for (int i = 0; i < DiscardPile.Count; i++)
        {
            CardsExhausted.Remove(DiscardPile[i]);
        }
        DiscardPile.Clear();
    }

    private void ReturnDeckImage()
    {
        DeckImage.sprite = DeckSprite;
    }


    /// <summary>
    /// Runs the dealer's whole turn in one frame, with no coroutine, and then settles the round.
    /// </summary>
    private void DealerAI()
    {   
        bool DealerBusts = false;
        bool DealerBlackjack = false;

        // Called right after the user and AIs finish, when the dealer still holds only two cards.
        // A total of 21 is therefore a dealer blackjack, and no card is drawn.
        if(CalculateHandvalue(DealerIndex) == 21)
        {
            Status.text = "Dealer has blackjack!";
            DealerBlackjack = true;
        }
        else
        {
            // Draws while below 17. Aces are scored high when that does not bust, so A and 6
            // totals 17 and stands.
            while (CalculateHandvalue(DealerIndex) < 17)
            {
                HitPlayer(DealerIndex);
            }

            if (CalculateHandvalue(DealerIndex) > 21)
            {
                Status.text = "Dealer Busts!";
                DealerBusts = true;
            }
            else
            {
                Status.text = "Dealer stands at " + CalculateHandvalue(DealerIndex) + "!";
            }
        }

        // A split round keeps two separate hand strings and is settled by its own method.
        if(!HasSplit)
        {
            Results(DealerBusts, DealerBlackjack);
        }
        else
        {
            SplitResults(DealerBusts, DealerBlackjack);
        }
        
    }
    /// <summary>
    /// Settles a round without a split. The branches are checked in order and the first match wins.
    /// The stake was already taken at Deal, so a win adds twice MoneyBet, a push adds it back, and
    /// a loss adds nothing.
    /// </summary>
    private void Results(bool DealerBusts, bool DealerBlackjack)
    {
        int UserHand = CalculateHandvalue(UserIndex);
        

        if (hasBlackjack && !DealerBlackjack) // if user has blackjack and dealer doesn't
        {
            // MoneyBet is still nonzero here only when the dealer showed a 10-value card or an
            // ace. Otherwise StartPlayerTurn already paid the hand and zeroed the bet.
            if(MoneyBet != 0)
            {
                Money += MoneyBet;
                Money += (int)(MoneyBet * 1.5f);
                MoneyText.text = "$" + Money.ToString();
                AudioSource.PlayClipAtPoint(WinChipsSound, Camera.main.transform.position);
                PlayerStatuses[UserIndex].text = "Blackjack!";
            }
            else
            {
                MoneyBet = (int)BettingSlider.value;
                MoneyBetText.text = "$" + MoneyBet.ToString();
            }
        }
        else if (DealerBusts && CalculateHandvalue(UserIndex) <= 21)
        {
            // The stake plus an equal win. A bet of 100 adds 200.
            Money += MoneyBet * 2;
            MoneyText.text = "$" + Money.ToString();
            PlayerStatuses[UserIndex].text = "YUS!";
            AudioSource.PlayClipAtPoint(WinChipsSound, Camera.main.transform.position);
        }
        else if (!playerbusts && (!DealerBusts && CalculateHandvalue(UserIndex) > CalculateHandvalue(DealerIndex)))
        {
            //User wins
            Money += MoneyBet * 2;
            MoneyText.text = "$" + Money.ToString();
            PlayerStatuses[UserIndex].text = "YUS!";
            AudioSource.PlayClipAtPoint(WinChipsSound, Camera.main.transform.position);
        }
        else if (CalculateHandvalue(UserIndex) == CalculateHandvalue(DealerIndex))
        {
            //Push, the bet is returned
            if (!DealerBusts && !playerbusts && !(hasBlackjack && DealerBlackjack))
            {
                Money += MoneyBet;
                MoneyText.text = "$" + Money.ToString();
                PlayerStatuses[UserIndex].text = "push";
                AudioSource.PlayClipAtPoint(ChipSound, Camera.main.transform.position);
            }
            else if (hasBlackjack && DealerBlackjack)
            {
                Money += MoneyBet;
                MoneyText.text = "$" + Money.ToString();
                PlayerStatuses[UserIndex].text = "push";
                Status.text = "Dealer has Blackjack!";
                AudioSource.PlayClipAtPoint(ChipSound, Camera.main.transform.position);
                if (InsuranceTaken)
                {
                    Status.text += "\nInsurance Paid";
                    // insuranceAmount is three times the half-bet premium. A 100 bet cost 50 and
                    // pays 150 here, the 50 back plus 2 to 1.
                    Money += insuranceAmount;
                    AudioSource.PlayClipAtPoint(ChipSound, Camera.main.transform.position);
                }
            }
        }
        else // in all other cases we lose
        {
            
            PlayerStatuses[UserIndex].text = "I lost";
            if (DealerBlackjack)
            {
                Status.text = "Dealer has Blackjack!";
                if (InsuranceTaken)
                {
                    Status.text += "\nInsurance Paid";
                    Money += insuranceAmount;
                    AudioSource.PlayClipAtPoint(WinChipsSound, Camera.main.transform.position);
                }
            }
        }
        // The AI results are text only and do not touch the bankroll. The save comes before
        // ShowAd, so the counter increment ShowAd makes is written at the next save.
        ShowAIResults(DealerBlackjack);
        SaveGame();
        Invoke("ShowAd", 2);
        // CleanUp runs two seconds after the ad check, which leaves the results on screen before
        // betting reopens.
        Invoke("CleanUp", 4);
    }
    /// <summary>
    /// Settles each of the two split hands against MoneyBet and builds a status such as "win/push",
    /// with the first hand before the slash.
    /// </summary>
    private void SplitResults(bool DealerBusts, bool DealerBlackjack)
    {
        Debug.Log("GO HERE");
        PlayerStatuses[UserIndex].text = " ";
        Debug.Log(PlayerStatuses[UserIndex].text);
        int dealerHand = CalculateHandvalue(DealerIndex);

        for (int j = 0; j < 2; j++)
        {
            // An emptied hand string marks a hand already paid as blackjack at split time. It is
            // only labelled here, so it is not paid again.
            if(SplitHandValues[j, 0] == string.Empty)
            {
                PlayerStatuses[UserIndex].text += "WIN";
                if(j == 0)
                {
                    PlayerStatuses[UserIndex].text += "/";
                }
                continue;
            }
            int HandValue = CalculateHandvalue(SplitHandValues[j, 0]);
            int NumCardsInHand = SplitHandValues[j, 0].Length;
            bool busted = false;
            if(HandValue > 21)
            {
                busted = true;
            }

            // Only a two-card hand can count as blackjack here. For example, 7,7,7 totals 21 with
            // three cards and falls through to the ordinary comparisons.
            if (NumCardsInHand == 2 && HandValue == 21 && DealerBlackjack)
            {
                Money += MoneyBet;
                MoneyText.text = "$" + Money.ToString();
                PlayerStatuses[UserIndex].text += "push";
                AudioSource.PlayClipAtPoint(ChipSound, Camera.main.transform.position);
                if (InsuranceTaken)
                {
                    Status.text += "\nInsurance Paid";
                    Money += insuranceAmount;
                    // Clearing the flag keeps the second hand from collecting the same insurance
                    // again.
                    InsuranceTaken = false;
                    MoneyText.text = "$" + Money.ToString();
                }
            }
            else if (NumCardsInHand == 2 && HandValue == 21 && !DealerBlackjack)
            {
                Money += MoneyBet;
                Money += (int)(MoneyBet * 1.5f);
                MoneyText.text = "$" + Money.ToString();
                PlayerStatuses[UserIndex].text += "WIN";
                AudioSource.PlayClipAtPoint(WinChipsSound, Camera.main.transform.position);
            }
            else if (HandValue > dealerHand && !busted && !DealerBusts)
            {
                //User wins
                Money += MoneyBet;
                Money += MoneyBet;
                MoneyText.text = "$" + Money.ToString();
                PlayerStatuses[UserIndex].text += "win";
                AudioSource.PlayClipAtPoint(WinChipsSound, Camera.main.transform.position);
            }
            else if (DealerBusts && !busted)
            {
                //User wins
                Money += MoneyBet;
                Money += MoneyBet;
                MoneyText.text = "$" + Money.ToString();
                PlayerStatuses[UserIndex].text += "win";
                AudioSource.PlayClipAtPoint(WinChipsSound, Camera.main.transform.position);
            }
            else if (!DealerBusts && !busted && HandValue == dealerHand)
            {
                Money += MoneyBet;
                MoneyText.text = "$" + Money.ToString();
                PlayerStatuses[UserIndex].text += "push";
                AudioSource.PlayClipAtPoint(ChipSound, Camera.main.transform.position);
            }
            else
            {
                
                PlayerStatuses[UserIndex].text += "lose";
                if (InsuranceTaken && DealerBlackjack)
                {
                    Status.text += "\nInsurance Paid";
                    Money += insuranceAmount;
                    InsuranceTaken = false;
                    MoneyText.text = "$" + Money.ToString();
                    AudioSource.PlayClipAtPoint(ChipSound, Camera.main.transform.position);
                }
            }
            if(j == 0)
            {
                PlayerStatuses[UserIndex].text += "/";
            }
        }
        ShowAIResults(DealerBlackjack);
        SaveGame();
        Invoke("ShowAd", 2);
        Invoke("CleanUp", 4);
    }

    /// <summary>
    /// Sets each AI seat's status text against the dealer's final hand. Money is never involved.
    /// </summary>
    void ShowAIResults(bool dealerblackjack)
    {
        int dealerHand = CalculateHandvalue(DealerIndex);
        bool dealerbusts = false;
        if(dealerHand > 21)
        {
            dealerbusts = true;
        }
        // The loop stops one short of the list's end. When the dealer's seat 7 is in the sorted
        // list, that is the entry skipped.
        for (int i = 0; i < PlayerIndices.Count - 1; i++)
        {
            if (PlayerIndices[i] == UserIndex)
                continue;
            int AIHand = CalculateHandvalue(PlayerIndices[i]);
            // A two-card 21 counts as blackjack for the push check against a dealer blackjack.
            bool playerblackjack = AIHand == 21 && NumCardsPerPlayer[PlayerIndices[i]] == 2;
            if(AIHand > dealerHand && AIHand <= 21)
            {
                PlayerStatuses[PlayerIndices[i]].text = "win";
            }
            else if(CalculateHandvalue(PlayerIndices[i]) <= 21 && dealerbusts)
            {
                PlayerStatuses[PlayerIndices[i]].text = "win";
            }
            else if(playerblackjack && dealerblackjack) 
            {
                PlayerStatuses[PlayerIndices[i]].text = "push";
            }
            else if(CalculateHandvalue(PlayerIndices[i]) == 21 && dealerblackjack)
            {
                PlayerStatuses[PlayerIndices[i]].text = "Lose";
            }
            else if(AIHand == dealerHand)
            {
                PlayerStatuses[PlayerIndices[i]].text = "push";
            }
            else
            {
                PlayerStatuses[PlayerIndices[i]].text = "Lose";
            }
        }
    }
    /// <summary>
    /// Reopens betting after a round and resets the per-round flags.
    /// </summary>
    void CleanUp()
    {
        Status.text = "Place bets";
        isBettingPhase = true;
        InsuranceTaken = false;
        playerbusts = false;
        HasSplit = false;
        MoneyText.text = "$" + Money.ToString();
        BettingSlider.maxValue = Money;
        if (Money == 0)
        {
            Status.text = "You Lose. Get out";
            BettingSlider.minValue = 0;
        }
        else if(MoneyBet > Money)
        {
            MoneyBet = Money / 2;
            BettingSlider.value = MoneyBet;
            MoneyBetText.text = "$" + MoneyBet.ToString();
        }
        BettingSlider.interactable = true;
    }

    /// <summary>
    /// CASE 0
    /// Will always hit till 17
    /// </summary>
    /// <returns></returns>
    private IEnumerator AI0()
    {
        PlayerStatuses[PlayerIndices[CurrentPlayerTurn]].text = "err...";
        yield return new WaitForSeconds(2);
        // The hand is rescored after every card. A card that pushes the total to 17 or more,
        // including a bust, ends the loop.
        while (CalculateHandvalue(PlayerIndices[CurrentPlayerTurn]) < 17)
        {
            PlayerStatuses[PlayerIndices[CurrentPlayerTurn]].text = "Hit me";
            HitPlayer(PlayerIndices[CurrentPlayerTurn]);
            yield return new WaitForSeconds(0.75f);
            PlayerStatuses[PlayerIndices[CurrentPlayerTurn]].text = "Hmm...";
        }
        PlayerStatuses[PlayerIndices[CurrentPlayerTurn]].text = "Stay";
        if (CalculateHandvalue(PlayerIndices[CurrentPlayerTurn]) == 21)
        {
            PlayerStatuses[PlayerIndices[CurrentPlayerTurn]].text = "Yahoo!";
        }
        else if (CalculateHandvalue(PlayerIndices[CurrentPlayerTurn]) > 21)
        {
            AudioSource.PlayClipAtPoint(BustSound, Camera.main.transform.position);
            PlayerStatuses[PlayerIndices[CurrentPlayerTurn]].text = "Doh!";
        }
        yield return new WaitForSeconds(0.4f);
        CurrentPlayerTurn++;
        StartPlayerTurn(CurrentPlayerTurn);
    }

    /// <summary>
    /// CASE 1
    /// Hits till 14
    /// </summary>
    /// <returns></returns>
    private IEnumerator AI1()
    {
        PlayerStatuses[PlayerIndices[CurrentPlayerTurn]].text = "Hmm...";
        yield return new WaitForSeconds(2);
        while (CalculateHandvalue(PlayerIndices[CurrentPlayerTurn]) < 14)
        {
            PlayerStatuses[PlayerIndices[CurrentPlayerTurn]].text = "Hit me";
            HitPlayer(PlayerIndices[CurrentPlayerTurn]);
            yield return new WaitForSeconds(1);
            PlayerStatuses[PlayerIndices[CurrentPlayerTurn]].text = "Hmm...";
        }
        PlayerStatuses[PlayerIndices[CurrentPlayerTurn]].text = "Done";
        if (CalculateHandvalue(PlayerIndices[CurrentPlayerTurn]) == 21)
        {
            PlayerStatuses[PlayerIndices[CurrentPlayerTurn]].text = "Nice";
        }
        else if (CalculateHandvalue(PlayerIndices[CurrentPlayerTurn]) > 21)
        {
            AudioSource.PlayClipAtPoint(BustSound, Camera.main.transform.position);
            PlayerStatuses[PlayerIndices[CurrentPlayerTurn]].text = "Dang";
        }
        yield return new WaitForSeconds(0.5f);
        CurrentPlayerTurn++;
        StartPlayerTurn(CurrentPlayerTurn);
    }

    /// <summary>
    /// CASE 2
    /// Hits till 20
    /// </summary>
    /// <returns></returns>
    private IEnumerator AI2()
    {
        PlayerStatuses[PlayerIndices[CurrentPlayerTurn]].text = "Hmm...";
        yield return new WaitForSeconds(0.1f);
        while (CalculateHandvalue(PlayerIndices[CurrentPlayerTurn]) < 20)
        {
            PlayerStatuses[PlayerIndices[CurrentPlayerTurn]].text = "Hit me";
            HitPlayer(PlayerIndices[CurrentPlayerTurn]);
            yield return new WaitForSeconds(0.25f);
            PlayerStatuses[PlayerIndices[CurrentPlayerTurn]].text = "Hmm...";
        }
        PlayerStatuses[PlayerIndices[CurrentPlayerTurn]].text = "Stay!";
        if (CalculateHandvalue(PlayerIndices[CurrentPlayerTurn]) == 21)
        {
            PlayerStatuses[PlayerIndices[CurrentPlayerTurn]].text = "SWEET!!";
        }
        else if (CalculateHandvalue(PlayerIndices[CurrentPlayerTurn]) > 21)
        {
            AudioSource.PlayClipAtPoint(BustSound, Camera.main.transform.position);
            PlayerStatuses[PlayerIndices[CurrentPlayerTurn]].text = "Dang";
        }
        yield return new WaitForSeconds(0.1f);
        CurrentPlayerTurn++;
        StartPlayerTurn(CurrentPlayerTurn);
    }

    /// <summary>
    /// CASE 4
    /// Hits till 12
    /// </summary>
    /// <returns></returns>
    private IEnumerator AI4()
    {
        PlayerStatuses[PlayerIndices[CurrentPlayerTurn]].text = "Hmm...";
        yield return new WaitForSeconds(2);
        while (CalculateHandvalue(PlayerIndices[CurrentPlayerTurn]) < 12)
        {
            PlayerStatuses[PlayerIndices[CurrentPlayerTurn]].text = "Hit me";
            HitPlayer(PlayerIndices[CurrentPlayerTurn]);
            yield return new WaitForSeconds(1);
            PlayerStatuses[PlayerIndices[CurrentPlayerTurn]].text = "Hmm...";
        }
        PlayerStatuses[PlayerIndices[CurrentPlayerTurn]].text = "Stay!";
        if (CalculateHandvalue(PlayerIndices[CurrentPlayerTurn]) == 21)
        {
            PlayerStatuses[PlayerIndices[CurrentPlayerTurn]].text = "Excellent!";
        }
        else if (CalculateHandvalue(PlayerIndices[CurrentPlayerTurn]) > 21)
        {
            AudioSource.PlayClipAtPoint(BustSound, Camera.main.transform.position);
            PlayerStatuses[PlayerIndices[CurrentPlayerTurn]].text = ":\'(";
        }
        yield return new WaitForSeconds(1);
        CurrentPlayerTurn++;
        StartPlayerTurn(CurrentPlayerTurn);
    }

    /// <summary>
    /// CASE 5
    /// Hits till 12, unless dealers show card is <7, then hits till 15
    /// </summary>
    /// <returns></returns>
    private IEnumerator AI5()
    {
        PlayerStatuses[PlayerIndices[CurrentPlayerTurn]].text = "Hmm...";
        yield return new WaitForSeconds(2);
        // The dealer's face-up card is checked on every pass. For example, against a 5 the seat
        // keeps hitting while under 15, and against a 9 it keeps hitting only while under 12.
        while (CalculateHandvalue(PlayerIndices[CurrentPlayerTurn]) < 12 || ( CalculateCardValue(PlayerCardValues[DealerIndex][1]) < 7 && CalculateHandvalue(PlayerIndices[CurrentPlayerTurn]) < 15 ))
        {
            PlayerStatuses[PlayerIndices[CurrentPlayerTurn]].text = "Hit me";
            HitPlayer(PlayerIndices[CurrentPlayerTurn]);
            yield return new WaitForSeconds(1);
            PlayerStatuses[PlayerIndices[CurrentPlayerTurn]].text = "Hmm...";
        }
        PlayerStatuses[PlayerIndices[CurrentPlayerTurn]].text = "Stay!";
        if (CalculateHandvalue(PlayerIndices[CurrentPlayerTurn]) == 21)
        {
            PlayerStatuses[PlayerIndices[CurrentPlayerTurn]].text = "Awesome!";
        }
        else if (CalculateHandvalue(PlayerIndices[CurrentPlayerTurn]) > 21)
        {
            AudioSource.PlayClipAtPoint(BustSound, Camera.main.transform.position);
            PlayerStatuses[PlayerIndices[CurrentPlayerTurn]].text = "Argh!!";
        }
        yield return new WaitForSeconds(1);
        CurrentPlayerTurn++;
        StartPlayerTurn(CurrentPlayerTurn);
    }

    /// <summary>
    /// CASE 6
    /// Hits till 15
    /// </summary>
    /// <returns></returns>
    private IEnumerator AI6()
    {
        PlayerStatuses[PlayerIndices[CurrentPlayerTurn]].text = "Hmm...";
        yield return new WaitForSeconds(0.25f);
        while (CalculateHandvalue(PlayerIndices[CurrentPlayerTurn]) < 15)
        {
            PlayerStatuses[PlayerIndices[CurrentPlayerTurn]].text = "Hit me";
            HitPlayer(PlayerIndices[CurrentPlayerTurn]);
            yield return new WaitForSeconds(0.5f);
            PlayerStatuses[PlayerIndices[CurrentPlayerTurn]].text = "Hmm...";
        }
        PlayerStatuses[PlayerIndices[CurrentPlayerTurn]].text = "All good";
        // This seat's message is the same whether it stands, reaches 21 or busts. Only the bust
        // sound tells a bust apart.
        if (CalculateHandvalue(PlayerIndices[CurrentPlayerTurn]) == 21)
        {
            PlayerStatuses[PlayerIndices[CurrentPlayerTurn]].text = "All good!";
        }
        else if (CalculateHandvalue(PlayerIndices[CurrentPlayerTurn]) > 21)
        {
            AudioSource.PlayClipAtPoint(BustSound, Camera.main.transform.position);
            PlayerStatuses[PlayerIndices[CurrentPlayerTurn]].text = "All good";
        }
        yield return new WaitForSeconds(1);
        CurrentPlayerTurn++;
        StartPlayerTurn(CurrentPlayerTurn);
    }

    /// <summary>
    /// Doubles the user's bet and deals one last card
    /// </summary>
    public void Double()
    {
        // Doubling is allowed only on the user's own turn with exactly the two dealt cards.
        if(isBettingPhase == false && PlayerIndices[CurrentPlayerTurn] == UserIndex && NumCardsPerPlayer[UserIndex] == 2)
        {
            if (Money >= MoneyBet)
            {
                Money -= MoneyBet;
                // The bankroll must cover a second stake equal to the first. For example, bet 100
                // with 400 left leaves 300 and a 200 bet.
                MoneyBet += MoneyBet;
                MoneyText.text = "$" + Money.ToString();
                MoneyBetText.text = "$" + MoneyBet.ToString();
                BettingSlider.value = MoneyBet;
                // Exactly one card is dealt, and the bust check runs before the turn passes.
                HitPlayer(PlayerIndices[CurrentPlayerTurn]);
                PlayerStatuses[UserIndex].text = "Double!";
                BustOrNotDouble();
                CurrentPlayerTurn++;
                StartPlayerTurn(CurrentPlayerTurn);
            }
            else
            {
                Status.text = "Can't double";
            }
        }
    }
    /// <summary>
    /// Marks a bust after a double. Unlike BustOrNot, it does not advance the turn, because Double
    /// does that itself.
    /// </summary>
    public void BustOrNotDouble()
    {
        if (CalculateHandvalue(UserIndex) > 21)
        {
            AudioSource.PlayClipAtPoint(BustSound, Camera.main.transform.position);
            PlayerStatuses[UserIndex].text = "Bust!";
            playerbusts = true;
        }
    }
    /// <summary>
    /// A call to the Player to haave them hit a card
    /// </summary>
    public void HitMe()
    {
        // HitCooldown blocks repeated hits until the one-second check has run.
        if(isBettingPhase == false && PlayerIndices[CurrentPlayerTurn] == UserIndex && HitCooldown == false)
        {
            if (!HasSplit)
            {
                // A hand already at 21 cannot take another card. The turn then ends only through
                // Stay or the automatic advance in BustOrNot.
                if (CalculateHandvalue(UserIndex) < 21)
                {
                    PlayerStatuses[UserIndex].text = "Hit me!";
                    HitPlayer(UserIndex);
                    HitCooldown = true;
                    Invoke("BustOrNot", 1);
                }
            }
            else
            {
                if(CalculateHandvalue(SplitHandValues[SplitTurnIndex, 0]) < 21)
                {
                    HitCooldown = true;
                    PlayerStatuses[UserIndex].text = "Hit me!";
                    HitSplitPlayer(SplitTurnIndex);
                    Invoke("SplitBustOrNot", 1);
                }
            }
        }
    }

    public void Split()
    {
        if(isBettingPhase == false && PlayerIndices[CurrentPlayerTurn] == UserIndex)
        {
            // This is the user's hand. A split needs the first two ranks to be equal, so "T" and
            // "K" do not count as a pair.
            string UserCards = PlayerCardValues[UserIndex];
            if(UserCards[0] == UserCards[1] && !HasSplit)
            {
                // The second stake comes from the bankroll, and the bankroll must strictly exceed
                // the bet. For example, bet 100 with exactly 100 left is refused.
                if(Money > MoneyBet)
                {
                    Money -= MoneyBet;
                    MoneyText.text = Money.ToString();
                    HasSplit = true;
                    PlayerStatuses[UserIndex].text = "Split!";
                    // Each split hand starts from one of the pair's ranks and then gets one new
                    // card.
                    SplitHandValues[0, 0] = UserCards[0].ToString();
                    SplitHandValues[1, 0] = UserCards[1].ToString();

                    HitSplitPlayer(0);
                    HitSplitPlayer(1);

                    SplitTurnIndex = 0;

                    // A split hand that reaches 21 on its first two cards is treated as blackjack.
                    // Against a dealer up-card worth under 10 it is paid at once, and the hand
                    // string is emptied so SplitResults does not pay it again.
                    if(CalculateHandvalue(SplitHandValues[SplitTurnIndex, 0]) == 21)
                    {
                        PlayerStatuses[UserIndex].text = "Blackjack!";
                        if (CalculateCardValue(PlayerCardValues[DealerIndex][1]) < 10)
                        {
                            Status.text = "Blackjack! Win 3 to 2!";
                            Money += MoneyBet;
                            Money += (int)(MoneyBet * 1.5f);
                            MoneyText.text = "$" + Money.ToString();
                            AudioSource.PlayClipAtPoint(WinChipsSound, Camera.main.transform.position);
                            SplitHandValues[SplitTurnIndex, 0] = string.Empty;
                        }
                        SplitTurnIndex++;
                        // The second hand is checked the same way. Only when both hands are 21
                        // does the user's turn end here. Otherwise play continues on whichever
                        // hand SplitTurnIndex now points at.
                        if(CalculateHandvalue(SplitHandValues[SplitTurnIndex, 0]) == 21)
                        {
                            if (CalculateCardValue(PlayerCardValues[DealerIndex][1]) < 10)
                            {
                                Status.text = "Blackjack! Win 3 to 2!";
                                Money += MoneyBet;
                                Money += (int)(MoneyBet * 1.5f);
                                MoneyText.text = "$" + Money.ToString();
                                AudioSource.PlayClipAtPoint(WinChipsSound, Camera.main.transform.position);
                                SplitHandValues[SplitTurnIndex, 0] = string.Empty;
                            }
                            SplitTurnIndex++;
                            CurrentPlayerTurn++;
                            StartPlayerTurn(CurrentPlayerTurn);
                        }
                    }
                }
                else
                {
                    Status.text = "Can't Afford";
                }
            }
        }
    }
    /// <summary>
    /// Purchases Insurance for the player
    /// </summary>
    public void purchaseInsurance()
    {
        // Insurance is offered only on the user's turn, before any hit, and when the dealer's
        // face-up card is an ace.
        if (NumCardsPerPlayer[PlayerIndices[CurrentPlayerTurn]] == 2 && PlayerIndices[CurrentPlayerTurn] == UserIndex && PlayerCardValues[DealerIndex][1] == 'A')
        {
            if(MoneyBet > 1)
            {
                if(Money > MoneyBet)
                {
                    if (!InsuranceTaken)
                    {
                        // The premium is half the bet, rounded down. For example, bet 101 costs 50
                        // and sets a payout of 150.
                        Money -= (MoneyBet / 2);
                        insuranceAmount = (MoneyBet / 2) * 3;
                        MoneyText.text = "$" + Money.ToString();
                        Status.text = "Insurance Taken";
                        InsuranceTaken = true;
                    }
                    else
                    {
                        Status.text = "Insurance already Taken";
                    }
                }
                else
                {
                    Status.text = "Can't afford insurance";
                }
            }
            else
            {
                Status.text = "Must bet more than $1 cheapo";
            }
        }
    }
    /// <summary>
    /// Runs one second after a hit. It ends the user's turn on a bust or on exactly 21, and always
    /// releases the hit cooldown.
    /// </summary>
    public void BustOrNot()
    {
        if (CalculateHandvalue(UserIndex) > 21)
        {
            AudioSource.PlayClipAtPoint(BustSound, Camera.main.transform.position);
            PlayerStatuses[UserIndex].text = "Bust!";
            playerbusts = true;
            CurrentPlayerTurn++;
            StartPlayerTurn(CurrentPlayerTurn);
            HitCooldown = false;
        }
        else if (CalculateHandvalue(UserIndex) == 21)
        {
            PlayerStatuses[UserIndex].text = 21 + "!";
            CurrentPlayerTurn++;
            StartPlayerTurn(CurrentPlayerTurn);
            HitCooldown = false;
        }
        else
        {
            HitCooldown = false;
        }
    }
    /// <summary>
    /// Split counterpart of BustOrNot, run one second after a hit on a split hand. A bust or a 21
    /// moves play to the next hand, and a second hand that already totals 21 is handled as
    /// blackjack and skipped. Once both hands are done, the turn passes on.
    /// </summary>
    public void SplitBustOrNot()
    {
        if(CalculateHandvalue(SplitHandValues[SplitTurnIndex, 0]) > 21)
        {
            AudioSource.PlayClipAtPoint(BustSound, Camera.main.transform.position);
            PlayerStatuses[UserIndex].text = "Bust!";
            SplitTurnIndex++;
            HitCooldown = false;
            if(SplitTurnIndex == 1 && CalculateHandvalue(SplitHandValues[SplitTurnIndex, 0]) == 21)
            {
                PlayerStatuses[PlayerIndices[CurrentPlayerTurn]].text = "Blackjack!";
                if (CalculateCardValue(PlayerCardValues[DealerIndex][1]) < 10)
                {
                    Status.text = "Blackjack! Win 3 to 2!";
                    Money += MoneyBet;
                    Money += (int)(MoneyBet * 1.5f);
                    MoneyText.text = "$" + Money.ToString();
                    BettingSlider.maxValue = Money;
                    SplitHandValues[SplitTurnIndex, 0] = string.Empty;
                }
                SplitTurnIndex++;
            }
        }
        else if (CalculateHandvalue(SplitHandValues[SplitTurnIndex, 0]) == 21)
        {
            PlayerStatuses[UserIndex].text = 21 + "!";
            SplitTurnIndex++;
            HitCooldown = false;
            if (SplitTurnIndex == 1 && CalculateHandvalue(SplitHandValues[SplitTurnIndex, 0]) == 21)
            {
                PlayerStatuses[PlayerIndices[CurrentPlayerTurn]].text = "Blackjack!";
                if (CalculateCardValue(PlayerCardValues[DealerIndex][1]) < 10)
                {
                    Status.text = "Blackjack! Win 3 to 2!";
                    Money += MoneyBet;
                    Money += (int)(MoneyBet * 1.5f);
                    MoneyText.text = "$" + Money.ToString();
                    BettingSlider.maxValue = Money;
                    SplitHandValues[SplitTurnIndex, 0] = string.Empty;
                }
                SplitTurnIndex++;
            }
        }
        else
        {
            HitCooldown = false;
        }
        // SplitTurnIndex reaches 2 only after both hands are finished. Until then the turn stays
        // with the user.
        if(SplitTurnIndex == 2)
        {
            CurrentPlayerTurn++;
            StartPlayerTurn(CurrentPlayerTurn);
        }
    }


    /// <summary>
    /// Function to tell player to stay
    /// </summary>
    public void Stay()
    {
        if (isBettingPhase == false && PlayerIndices[CurrentPlayerTurn] == UserIndex && HitCooldown == false)
        {
            if (!HasSplit)
            {
                PlayerStatuses[UserIndex].text = "stay";
                CurrentPlayerTurn++;
                StartPlayerTurn(CurrentPlayerTurn);
                Debug.Log(PlayerStatuses[UserIndex].text);
            }
            else
            {
                // With a split, Stay finishes the current hand. The second hand gets the same
                // immediate blackjack check as in Split.
                SplitTurnIndex++;
                if (SplitTurnIndex == 1 && CalculateHandvalue(SplitHandValues[SplitTurnIndex, 0]) == 21)
                {
                    PlayerStatuses[PlayerIndices[CurrentPlayerTurn]].text = "Blackjack!";
                    if (CalculateCardValue(PlayerCardValues[DealerIndex][1]) < 10)
                    {
                        Status.text = "Blackjack! Win 3 to 2!";
                        Money += MoneyBet;
                        Money += (int)(MoneyBet * 1.5f);
                        MoneyText.text = "$" + Money.ToString();
                        SplitHandValues[SplitTurnIndex, 0] = string.Empty;
                    }
                    SplitTurnIndex++;
                }
                if (SplitTurnIndex == 2)
                {
                    PlayerStatuses[UserIndex].text = "Stay";
                    CurrentPlayerTurn++;
                    StartPlayerTurn(CurrentPlayerTurn);
                }
                else
                {
                    PlayerStatuses[UserIndex].text = "Next";
                }
            }
        }
    }

    public void BetAmount(int amount)
    {
        // Chips added with this call raise the bet while the bankroll still covers it; Deal takes
        // the money.
        if (isBettingPhase && Money >= MoneyBet + amount)
        {
            // For example, with 500 in the bankroll and 400 bet, adding 100 is accepted because
            // the bankroll still covers 500. Adding 101 would be refused.
            MoneyBet+=amount;
            MoneyText.text = "$" + Money.ToString();
            MoneyBetText.text = "$" + MoneyBet.ToString();
        }
    }

    /// <summary>
    /// Reads the slider as a whole-dollar bet. It rounds to the nearest dollar and caps the result
    /// at the bankroll.
    /// </summary>
    public void BetSliderChange()
    {
        MoneyBet = (int)Mathf.Round(BettingSlider.value);
        if(MoneyBet > Money)
        {
            MoneyBet = Money;
        }
        MoneyBetText.text = "$" + MoneyBet.ToString();
    }

    /// <summary>
    /// This reinitializes all parts of the program
    /// </summary>
    private void ResetHands()
    {
        // Every card object dealt last round is removed from the scene. Their indices stay in
        // CardsExhausted until a shuffle returns them.
        for (int i = 0; i < CardsExhaustedGO.Count; i++)
        {
            Destroy(CardsExhaustedGO[i]);
        }
        // CardsExhausted is never cleared each round, so it also holds cards already in the pile.
        // Removing duplicates keeps each shoe index in the discard pile once.
        DiscardPile.AddRange(CardsExhausted);
        DiscardPile = RemoveDupes(DiscardPile);
        CardsExhaustedGO.Clear();
        // When ShuffleAfterRound is set, the shoe is counted as full before every deal that has any
        // discards.
        if(ShuffleAfterRound && DiscardPile.Count != 0)
        {
            ShuffleCards();
        }
        for (int i = 0; i < PlayerIndices.Count; i++)
        {
            NumCardsPerPlayer[PlayerIndices[i]] = 0;
            PlayerCardValues[PlayerIndices[i]] = string.Empty;
        }
        FirstCards.Clear();
        for (int i = 0; i < PlayerStatuses.Count; i++)
        {
            PlayerStatuses[i].text = string.Empty;
        }
    }

    /// <summary>
    /// Function to remove card indices that are repeated. 
    /// This will assist int reinitializing them into the Decks they once were
    /// </summary>
    /// <param name="list"></param>
    /// <returns></returns>
    private List<int> RemoveDupes(List<int> list)
    {
        // Sorts the list in place and removes adjacent repeats, then returns that same list. For
        // example, [5, 3, 5] becomes [3, 5, 5], then [3, 5].
        list.Sort();
        for (int i = 0; i < list.Count - 1;)
        {
            if (list[i] == list[i + 1])
            {
                list.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }
        return list;
    }

    public void ShowAd()
    {
        // Counts every settled round. An ad is shown only when the counter has reached 7 and the
        // ad service reports one ready. If none is ready, the count keeps rising and the ad shows
        // at the next ready round.
        AdCounter++;
        if (Advertisement.IsReady() && AdCounter >= 7)
        {
            Status.text = "A word from our sponsor!";
            Advertisement.Show();
            AdCounter = 0;
        }
    }

    void Update()
    {
        // A hard shake resets the bankroll on disk to 1000, keeps the ad counter, and reloads the
        // scene, which makes Start read the fresh file.
        if(Input.gyro.userAcceleration.magnitude > 5)
        {
            string saveFile = Path.Combine(Application.persistentDataPath, "SaveFile1.0");
            File.WriteAllLines(saveFile, new string[] { "1000", AdCounter.ToString() });
            SceneManager.LoadScene("Main");
        }
    }

    /// <summary>
    /// Called after the stake is taken in Deal and after every settlement, so the file matches the
    /// bankroll between rounds.
    /// </summary>
    private void SaveGame()
    {
        string saveFile = Path.Combine(Application.persistentDataPath, "SaveFile1.0");
        // The save file holds two lines: the bankroll, then the ad counter. Start reads both.
        File.WriteAllLines(saveFile, new string[] { Money.ToString(), AdCounter.ToString() });
    }
   
}
