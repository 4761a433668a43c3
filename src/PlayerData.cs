/*
 * Serializable player save state holding a coin balance and a count of wizards used;
 * DataLoaderScript writes it to disk.
 */
using UnityEngine;

[System.Serializable]
public class PlayerData
{
    private int Coins;
    private int WizardsUsed;

    public PlayerData(int StartCoins)
    {
        Coins = StartCoins;
        WizardsUsed = 0;

    }

    // *************COINS******************

    public int GetCoins()
    {
        return Coins;
    }

    public void AddCoins(int i)
    {
        Coins = Coins + i;
    }

    public void RemoveCoins(int i)
    {
        Coins = Coins - i;
    }

    /// <summary>
    /// Cost equal to the balance is affordable, so 500 coins can pay a cost of 500.
    /// </summary>
    public bool CanAfford(int Cost)
    {
        if(Cost <= Coins)
        {
            return true;
        }
        return false;
    }

    //*********************WIZARD**************

    public void AddWizardUsed()
    {
        WizardsUsed++;
    }

    public int GetWizardsUsed()
    {
        return WizardsUsed;
    }
}
