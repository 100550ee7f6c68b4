/*
 * Holds one friend's name, win and loss counts, and an acceptance flag; counts default to zero and
 * acceptance to false.
 */
using UnityEngine;

public class Friend
{
    public Friend(string szName, int wins = 0, int losses = 0, bool bAccept = false)
    {
        Name = szName;
        Wins = wins;
        Losses = losses;
        Accepted = bAccept;
    }

    public string Name { get; set; }
    public int Wins { get; set; }
    public int Losses { get; set; }
    public bool Accepted { get; set; }
}
