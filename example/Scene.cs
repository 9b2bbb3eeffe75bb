using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part: builds what the Unity scene holds, fills the inspector fields and runs frames.
/// </summary>
public class Scene
{
    public GameController game;
    public WaveController waves;
    public ShopController shop;
    public PauseController pause;
    public Transform shopContent;
    public TMP_Text shopTitle;
    public GameObject noCoins;
    /// <summary>
    /// The four points get x of 0, 10, 20 and 30, so each spawn position is distinct.
    /// </summary>
    public Transform[] spawnPoints=new Transform[4];
    public Image healthBar;
    public Text healthText;
    /// <summary>
    /// Only objects made with Make, in creation order, receive Start, FixedUpdate and Update;
    /// prefabs and children never do.
    /// </summary>
    private readonly List<GameObject> objects=new List<GameObject>();
    private bool started;

    public Scene()
    {
        // Statics outlive a Scene, so each new Scene in the same process, as in every test, must
        // clear them or it would see the last game's objects, pause or game over.
        GameObject.all.Clear();
        Time.timeScale=1;
        Time.unscaledTime=0;
        WaveController.instance=null;
        GameController.gameOver=false;
        PauseController.gamePause=false;

        // The card stays inactive and outside objects, so it gets no messages and no tag search
        // finds it; each card the shop shows is a copy of it.
        GameObject card=Prefab("Card",null);
        card.AddComponent<Button>();
        Child("Title",card).AddComponent<TMP_Text>();
        Child("Description",card).AddComponent<TMP_Text>();
        Child("Image",card).AddComponent<Image>();
        // The cost text sits one level deeper, under "cost", where Text reaches it through
        // GetComponentInChildren.
        Child("Text",Child("cost",card)).AddComponent<TMP_Text>();

        // Make returns an inactive object, so AddComponent does not wake the component here; its
        // Awake waits for the activation loop below.
        game=Make("GameController").AddComponent<GameController>();
        game.money=10;
        game.health=100;
        shop=Make("Shop").AddComponent<ShopController>();
        shopContent=Child("Content",shop.gameObject).transform;
        shopTitle=Child("Title",shop.gameObject).AddComponent<TMP_Text>();
        noCoins=Child("NoenoughCoins",shop.gameObject);
        // A field name with no matching private instance field makes GetField return null, and
        // SetValue then throws a NullReferenceException.
        Set(shop,"shopContent",shopContent);
        Set(shop,"title",shopTitle);
        Set(shop,"itemPrefab",card);
        Set(shop,"NoenoughCoins",noCoins);
        Set(shop,"upgrades",new[]
        {
            new ShopController.Upgrade{Name="Damage",Description="Hit harder"},
            new ShopController.Upgrade{Name="Health",Description="More health"},
            new ShopController.Upgrade{Name="War Flag",Description="Shoot faster"},
        });
        Set(game,"shop",shop);

        waves=Make("WaveController").AddComponent<WaveController>();
        for(int i=0;i<spawnPoints.Length;i++)
        {
            spawnPoints[i]=new GameObject("SpawnPoint").transform;
            spawnPoints[i].position=new Vector3{x=i*10};
        }
        Set(waves,"spawnArea",spawnPoints);
        // The costs of 1 and 3 are the figures the tests' Cost helper assumes by enemy name.
        waves.enemies.Add(new WaveController.Enemy{EnemyPrefab=Prefab("Goblin","enemy"),cost=1});
        waves.enemies.Add(new WaveController.Enemy{EnemyPrefab=Prefab("Ogre","enemy"),cost=3});

        pause=Make("Pause").AddComponent<PauseController>();
        healthBar=Make("HealthBar").AddComponent<Image>();
        healthBar.fillAmount=1;
        healthText=Make("HealthNumber").AddComponent<Text>();
        healthText.gameObject.AddComponent<FillValueNumber>().TargetImage=healthBar;
        // Made last, so when the loop below wakes it, every earlier object's Awake has already
        // run.
        Set(Make("DataPersistenceManager").AddComponent<DataPersistenceManager>(),"fileName","save.json");
        // Each object wakes once the scene is filled in, in order; the shop stays hidden.
        foreach(GameObject obj in objects)
        {
            // Keeping the shop inactive also keeps it out of every Send until something activates
            // it.
            obj.SetActive(obj!=shop.gameObject);
        }
    }

    public void Frame()
    {
        // Start goes out only once, on the first frame, so an object activated later never
        // receives it.
        if(!started)
        {
            started=true;
            Send("Start");
        }
        // A timeScale of zero, as during a pause or a break, skips FixedUpdate but still runs
        // Update.
        if(Time.timeScale>0)
        {
            Send("FixedUpdate");
        }
        Send("Update");
        // Unscaled time advances 0.02 s a frame even while time is stopped.
        Time.unscaledTime+=Time.fixedDeltaTime;
    }

    public void Wait(float seconds)
    {
        // The frame count is seconds divided by the 0.02 s step, rounded: Wait(4.8f) runs 240
        // frames and Wait(0.6f) runs 30.
        for(int i=0;i<System.Math.Round(seconds/Time.fixedDeltaTime);i++)
        {
            Frame();
        }
    }

    public void Kill()
    {
        // Only active objects tagged "enemy" are found, so the inactive enemy prefabs survive.
        foreach(GameObject enemy in GameObject.FindGameObjectsWithTag("enemy"))
        {
            Object.Destroy(enemy);
        }
    }

    /// <summary>
    /// Clicks that upgrade's card; false when the shop is closed or has no such card.
    /// </summary>
    public bool Buy(string upgrade)
    {
        foreach(Transform card in shopContent)
        {
            // A closed shop still holds its cards, so the activity check is what makes Buy return
            // false then.
            if(shop.gameObject.activeSelf && Text(card,"Title")==upgrade)
            {
                card.gameObject.GetComponent<Button>().onClick.Invoke();
                return true;
            }
        }
        return false;
    }

    public static string Text(Transform card,string child)
    {
        // First throws if the card has no child of that name; otherwise the first TMP_Text on that
        // child or below it is read.
        return card.Cast<Transform>().First(t=>t.gameObject.name==child).gameObject.GetComponentInChildren<TMP_Text>().text;
    }

    private void Send(string method)
    {
        foreach(GameObject obj in objects)
        {
            obj.SendMessage(method);
        }
    }

    // Inactive, so out of the scene's searches.
    private static GameObject Prefab(string name,string tag)
    {
        GameObject obj=new GameObject(name){tag=tag};
        obj.SetActive(false);
        return obj;
    }

    private GameObject Make(string name)
    {
        GameObject obj=Prefab(name,null);
        objects.Add(obj);
        return obj;
    }

    private static GameObject Child(string name,GameObject parent)
    {
        GameObject obj=new GameObject(name);
        obj.transform.SetParent(parent.transform);
        return obj;
    }

    private static void Set(object target,string field,object value)
    {
        // Only non-public instance fields are searched, so a public field with that name would not
        // be found.
        target.GetType().GetField(field,BindingFlags.Instance|BindingFlags.NonPublic).SetValue(target,value);
    }
}
