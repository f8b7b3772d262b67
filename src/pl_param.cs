/*
 * Player stats: a name, three card letters, max health, and sword and shield levels with per-level
 * damage and defence tables.
 */
using UnityEngine;

public struct pl_param
{
    public string name;
    public char[] cards;

    public int mx_health;

    public int sword_lvl;
    public int[] sword_dmg;
    public int shield_lvl;
    public int[] shield_dfn;

    public pl_param(string _nm)
    {
        name = _nm;
        cards = new char[] { ' ', ' ', ' ' };

        mx_health = 10000;

        sword_lvl = 0;
        sword_dmg = new int[] { 4000, 3000, 2000 };

        shield_lvl = 0;
        shield_dfn = new int[] { 100, 80, 50 };
    }

    public int card(int _ci)
    {
        // Converts a card letter to a number: 'A' gives 1 and 'C' gives 3, while a blank ' ' gives
        // -32.
        return cards[_ci] - 'A' + 1;
    }
}
