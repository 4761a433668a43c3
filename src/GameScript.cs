/*
 * Holds the in-level game state and routes events between the player, the world UI and the tile
 * sprites. WorldScript calls Init first, which spawns the background and the player at the object
 * named StartTile and hands the player to PlayerMovementScript; TriggerScript then reports holes,
 * goals and show zones back here. Timed wizard effects set WizardTimeScale and WizardVisibility
 * through coroutines and are read back through WizardActive and AreItemsVisible. Reaching the goal
 * and game over both freeze Time.timeScale before WorldScript's panels appear.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class GameScript : MonoBehaviour
{
    GameObject Player;
    public GameObject PrefabPlayer;
    public GameObject PrefabBackground;
    public Sprite[] GroundSpriteSheet;
    public Sprite[] CornerSpriteSheet1;
    public Sprite[] WallSpriteSheet1;
    GameObject StartTile;

    WorldScript ScriptWorld;
    PlayerScript ScriptPlayer;    
    PlayerMovementScript ScriptPlayerMovement;

    bool ItemsVisible = false;
    bool GridVisible = false;

    /// <summary>
    /// Stays 1 normally and drops to 0.2 during slow motion; WizardActive treats any value other
    /// than 1 as an active effect.
    /// </summary>
    float WizardTimeScale;
    bool WizardVisibility = false;
    float WizardCountdown = 0;

    public void Init(WorldScript script)
    {
        WizardTimeScale = 1;
        WizardVisibility = false;
        this.ScriptWorld = script;
        this.ScriptPlayerMovement = GetComponent<PlayerMovementScript>();        
        StartTile = GameObject.Find("StartTile");
        InitBackground();
        InitPlayer();
        // The player must exist before this call, since PlayerMovementScript.Init immediately
        // calls SetMovement on the PlayerScript.
        this.ScriptPlayerMovement.Init(ScriptPlayer);
        SetItemsVisible(false);
        SetGridVisible(false);
    }
    private void InitBackground()
    {
        Instantiate(PrefabBackground);        
    }
    void InitPlayer()
    {
        Player = Instantiate(PrefabPlayer);        
        Player.transform.position = StartTile.transform.position;
        ScriptPlayer = Player.GetComponent<PlayerScript>();
        ScriptPlayer.InitPlayer(this);        
    }    
    public Sprite GetGroundSprite()
    {
        int AmountSprites = GroundSpriteSheet.Length;
        // The int overload of Random.Range excludes the upper bound, so with 4 sprites the index
        // is 0 to 3; the sheet needs at least one sprite.
        return GroundSpriteSheet[Random.Range(0, AmountSprites)];
    }
    public Sprite GetCornerSprite()
    {
        int AmountSprites = CornerSpriteSheet1.Length;
        return CornerSpriteSheet1[Random.Range(0, AmountSprites)];
    }
    public Sprite GetWallSprite()
    {
        int AmountSprites = WallSpriteSheet1.Length;
        return WallSpriteSheet1[Random.Range(0, AmountSprites)];
    }
 
    public void PlayerArrivedZiel(GameObject Ziel)
    {
        SetItemsVisible(true);
        // Freezing scaled time stops physics, so the end panel is delayed with a realtime wait; a
        // scaled wait would never finish while timeScale is 0.
        Time.timeScale = 0;
        this.ScriptWorld.HidePartial();
        StartCoroutine(ShowEnd());
    }
    IEnumerator ShowEnd()
    {
        yield return new WaitForSecondsRealtime(0.5f);
        this.ScriptWorld.ShowEnd(true);
        
    }
    public void GameOver() 
    {
        SetItemsVisible(true);
        Time.timeScale = 0;
        this.ScriptWorld.HidePartial();
        StartCoroutine(ShowGameOver());
    }
    IEnumerator ShowGameOver()
    {
        yield return new WaitForSecondsRealtime(0.8f);
        this.ScriptWorld.ShowGameOver(true);

    }
    public void CollectPickup(PickupScript script) 
    {
        int value = script.value;
        // Goes through WorldScript so the coins also count toward the run's collected total, play
        // the coin sound and refresh the display.
        this.ScriptWorld.AddCoins(value);
    }
    //Wizards    
    public void StartSlowMotion(float Seconds)
    {
        WizardTimeScale = 0.2f;
        // The wait uses scaled time, so a pause with timeScale 0 also pauses the effect; 5 seconds
        // of slow motion last 5 seconds of unpaused play.
        StartCoroutine(ExitSlowMotion(Seconds));
    }
    IEnumerator ExitSlowMotion(float Seconds)
    {
        yield return new WaitForSeconds(Seconds);
        WizardTimeScale = 1; 
    }
    public void StartVisibility(float Seconds)
    {
        WizardVisibility = true;
        StartCoroutine(ExitVisibility(Seconds));
    }
    IEnumerator ExitVisibility(float Seconds)
    {
        yield return new WaitForSeconds(Seconds);
        WizardVisibility = false;
    }

    //Menu    
    public void SetItemsVisible(bool b)
    {
        this.ItemsVisible = b;
    }
    bool GetItemsVisible()
    {
        return this.ItemsVisible;
    }
    void SetGridVisible(bool b)
    {
        this.GridVisible = b;
    }
    public bool GetGridVisible()
    {
        return this.GridVisible;
    }

    public float GetWizardTimeScale()
    {
        return this.WizardTimeScale;
    }
    public bool WizardActive()
    {
        if (this.WizardTimeScale != 1) { return true; }
        if (this.WizardVisibility==true) { return true; }
        return false;
    }
    public bool AreItemsVisible()
    {
        if (this.ItemsVisible == true) { return true; }
        if (this.WizardVisibility == true) { return true; }
        return false;
    }
}
