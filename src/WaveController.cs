/*
 * Drives the wave cycle. Each wave gets a budget of ten times the wave number, spent on randomly
 * chosen enemy prefabs that spawn one at a time at random spawn points, spaced evenly over the
 * wave duration. A wave ends once its timer has run out and no object tagged enemy remains; the
 * wave counter then advances and GameController enters its break. After StartWaveCountDown sets
 * the countdown, the next wave begins when it reaches zero, and game state is saved at the start
 * of every wave.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaveController : MonoBehaviour
{
    [SerializeField] Transform[] spawnArea;
    public int WaveValue;
    public List<Enemy> enemies=new List<Enemy>();
    public List<GameObject> EnemiesToSpawn=new List<GameObject>();

    int SpawnPoint;
    /// <summary>
    /// Static, so Start resets it for a fresh scene.
    /// </summary>
    public static float NextWave=0;

    float WaveTimer;
    public float WaveDuration=20;
    float WaveInterval=5;

    float SpawnInterval;
    float SpawnTimer;

    bool InWaveInterval;
    public static bool InWave;

    int MobsAlive;

    public static WaveController instance;

    private void Start() {
        if(instance==null){
            instance=this;
        }
        NextWave=0;
        InWave=true;
        GameController.instance.InBrake=false;
        InWaveInterval=false;
        NewWave(GameController.instance.wave);
    }
    private void FixedUpdate() {

        if(!GameController.gameOver && !PauseController.gamePause)
        {
            if(InWave)
            {

                // Recounted every tick by tag, so enemy-tagged objects from any source also keep
                // the wave open.
                MobsAlive=GameObject.FindGameObjectsWithTag("enemy").Length;
                
                if(SpawnTimer <=0 && EnemiesToSpawn.Count>0)
                {
                    SpawnTimer=SpawnInterval;
                    Summon();
                }
                else
                {
                    // Timers advance only on ticks without a spawn, so each spawn adds one fixed
                    // step to the wave's length.
                    SpawnTimer-=Time.fixedDeltaTime;
                    WaveTimer-=Time.fixedDeltaTime;
                }

                if(WaveTimer<=0 && MobsAlive==0)
                {
                    GameController.instance.wave++;
                    InWave=false;
                    GameController.instance.InBrake=true;
                    GameController.instance.Braked=false;
                }
                
            }
            if(NextWave>0)
            {
                InWaveInterval=true;
                NextWave-=Time.fixedDeltaTime;
            }
            else if(NextWave<1 && InWaveInterval )
            {
                // Reached once the countdown is at or below zero; the InWaveInterval flag makes
                // this fire once per countdown.
                InWaveInterval=false;
                InWave=true;
                NewWave(GameController.instance.wave);
            }

        }
    }
    public void StartWaveCountDown()
    {
        NextWave=WaveInterval;
    }

    void NewWave(int wave)
    {
        this.WaveValue=wave*10;
        DataPersistenceManager.instance.SaveGame();
        GenerateEnemies();
        // For example, wave 3 gives a budget of 30; if that buys 10 enemies, they arrive every
        // 20/10 = 2 s.
        SpawnInterval=WaveDuration/EnemiesToSpawn.Count;
        this.WaveTimer=this.WaveDuration;
    }
    void GenerateEnemies()
    {
        List<GameObject> generatedEnemies=new List<GameObject>();
        // Draws random enemies until the budget is spent; an enemy costing more than what remains
        // is redrawn, and drawing stops once no enemy fits the remainder.
        while(WaveValue>0)
        {
            int rand=Random.Range(0,enemies.Count);
            int enemyCost=enemies[rand].cost;

            if(WaveValue-enemyCost>=0)
            {
                generatedEnemies.Add(enemies[rand].EnemyPrefab);
                WaveValue-=enemyCost;
            }
            else if(enemies.TrueForAll(e=>e.cost>WaveValue))
            {
                break;
            }  
        }
        EnemiesToSpawn.Clear();
        EnemiesToSpawn=generatedEnemies;
    }

    void Summon()
    {
        SpawnPoint=Random.Range(0,spawnArea.Length);
        // Spawns the oldest queued prefab using the controller's own rotation.
        Instantiate(EnemiesToSpawn[0],spawnArea[SpawnPoint].position,this.transform.rotation);
        EnemiesToSpawn.RemoveAt(0);
    }
    /// <summary>
    /// Pairs an enemy prefab with the budget cost that GenerateEnemies deducts.
    /// </summary>
    [System.Serializable]
    public class  Enemy{
        public GameObject EnemyPrefab;
        public int cost;

    }
}
