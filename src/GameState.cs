/*
 * Plain data holder for one game's state: a name, six untyped ArrayList collections of tokens and
 * cards, several integer counters, an index array and a start time.
 */
using UnityEngine;
using System.Collections;

public class GameState
{
    public string Name;
    public System.Collections.ArrayList PTokens;
    public System.Collections.ArrayList ETokens;
    public System.Collections.ArrayList Hand;
    public System.Collections.ArrayList Deck;
    public System.Collections.ArrayList Discard1;
    public System.Collections.ArrayList Discard2;

    public int Totalcards;
    public int Grid;
    public int Type;
    public int Turn;
    public int[] Indices;
    public System.DateTime TimeStarted;

    /// <summary>
    /// Each list and the name start empty, so callers can add to them at once; Indices stays null
    /// and TimeStarted stays at DateTime's default value.
    /// </summary>
    public GameState()
    {
        Name = string.Empty;
        PTokens = new System.Collections.ArrayList();
        ETokens = new System.Collections.ArrayList();
        Hand = new System.Collections.ArrayList();
        Deck = new System.Collections.ArrayList();
        Discard1 = new System.Collections.ArrayList();
        Discard2 = new System.Collections.ArrayList();
        TimeStarted = new System.DateTime();
    }
}
