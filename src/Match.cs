/*
 * Holds one match entry: opponent name, acceptance, whose turn it is, both players' messages and a
 * turn counter.
 */
using UnityEngine;

public class Match
{
    public Match(string szName, bool bTurn = false, bool bAccept = false)
    {
        Name = szName;
        MyTurn = bTurn;
        Accepted = bAccept;
        MyMessage = string.Empty;
        OppMessage = string.Empty;
        Turn = 0;
    }

    public string Name { get; set; }
    public bool Accepted { get; set; }
    public bool MyTurn { get; set; }
    /// <summary>
    /// The constructor does not set PlayerOne, so it stays false until assigned.
    /// </summary>
    public bool PlayerOne { get; set; }
    public string MyMessage { get; set; }
    public string OppMessage { get; set; }
    public int Turn { get; set; }
}
