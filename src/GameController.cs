using UnityEngine;

/// <summary>
/// Holds the coins, the wave number and the player's stats, and opens the shop once each break.
/// </summary>
public class GameController : MonoBehaviour
{
    public static GameController instance;
    public static bool gameOver;

    [SerializeField] private ShopController shop;
    public int money;
    public int wave=1;
    public bool InBrake;
    public bool Braked;
    public float damage;
    public float health;
    public float shootingRate;

    private void Awake(){
        instance=this;
    }

    private void Update()
    {
        if(InBrake && !Braked)
        {
            Braked=true;
            shop.Setup();
        }
    }
    public void modifyMoney(int amount)
    {
        money+=amount;
    }
    public void modifyDamage(float amount)
    {
        damage+=amount;
    }
    public void modifyHealth(float amount)
    {
        health+=amount;
        if(health<=0)
        {
            gameOver=true;
        }
    }
    public void modifyShootingRate(float amount)
    {
        shootingRate+=amount;
    }

    /// <summary>
    /// Time stands still while a break is on or the game is paused.
    /// </summary>
    public static void CheckResume()
    {
        if(instance.InBrake || PauseController.gamePause)
        {
            Time.timeScale=0;
        }
        else
        {
            Time.timeScale=1;
        }
    }

    /// <summary>
    /// The break's next-wave button: the next wave begins after the countdown.
    /// </summary>
    public void EndBrake()
    {
        InBrake=false;
        CheckResume();
        WaveController.instance.StartWaveCountDown();
    }
}
