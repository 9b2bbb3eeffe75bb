/*
 * Runs an upgrade shop. At Awake it builds one UI card for each configured upgrade and wires that
 * card's button to buy it. Setup shows the shop and reprices every card for the current wave.
 * Update hides the shop whenever GameController is not in its break, shows the coin count and
 * flashes a not-enough-coins notice. Buying spends GameController money, raises the upgrade's
 * quantity and applies its stat boost by name, and quantities are loaded from and saved to
 * GameData by array position.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ShopController : MonoBehaviour, IDataPersistence
{
    [SerializeField] private Transform shopContent;
    [SerializeField] private TMP_Text title;

    [SerializeField] private GameObject itemPrefab;
    [SerializeField] private GameObject NoenoughCoins;
    /// <summary>
    /// Order matters: LoadData and SaveData map each entry to the same index of
    /// GameData.skillquantity.
    /// </summary>
    [SerializeField] private Upgrade[] upgrades;
    /// <summary>
    /// Unscaled time until which the not-enough-coins notice stays visible; zero keeps it hidden.
    /// </summary>
    private float showTime=0;

    /// <summary>
    /// One purchasable upgrade: its display data, its price and how many times it has been bought.
    /// </summary>
    [System.Serializable]
    public class Upgrade
        {
            public int quantity;
            public string Name;
            public int cost;
            public Sprite image;
            public string Description;
            /// <summary>
            /// Card created for this upgrade by GenerateCards; UpdateCards reads it, so the cards
            /// must exist before any repricing.
            /// </summary>
            [HideInInspector]public GameObject itemRef;
        }
       
        
    /// <summary>
    /// Cards are built here, before Setup can call UpdateCards, because UpdateCards relies on every
    /// itemRef being set.
    /// </summary>
    private void Awake(){
        
        GenerateCards();
    }

    /// <summary>
    /// Restores only the purchase counts; their stat effects are not applied again here.
    /// </summary>
    public void LoadData(GameData data)
    {
        int index=0;
        foreach(Upgrade u in upgrades)
        {
            Debug.Log("upgrade loaded"+data.skillquantity[index]+"\n");
            u.quantity=data.skillquantity[index];
            index++;

        }
    }

    public void SaveData(ref GameData data)
    {
        int index=0;
        foreach(Upgrade u in upgrades)
        {
            Debug.Log("upgrade saved"+u.quantity.ToString()+"\n");
            data.skillquantity[index]=u.quantity;
            index++;

        }
    }
    /// <summary>
    /// The check uses &gt;=, so coins exactly equal to the cost are enough. A failed purchase
    /// changes nothing except opening a 0.5 s notice window.
    /// </summary>
    void BuyUpgrade(Upgrade upgrade)
    {
        if(GameController.instance.money >= upgrade.cost)
        {
            GameController.instance.modifyMoney(-upgrade.cost);
            upgrade.quantity++;
            ApplyUpgrade(upgrade);
            
        }
        else
        {
            showTime=Time.unscaledTime+0.5f;
            
        }
        
    }
    /// <summary>
    /// Matches the exact Name string, so an entry with any other name falls through to the default
    /// and only logs.
    /// </summary>
    void ApplyUpgrade(Upgrade upgrade)
    {
        switch(upgrade.Name)
        {
            case "Damage":
                GameController.instance.modifyDamage(2f);
                break;
            case "Health":
                Debug.Log("hp");
                GameController.instance.modifyHealth(5f);
                break;
            case "War Flag":
                GameController.instance.modifyShootingRate(0.1f);
                break;
            default:
                Debug.Log("upgrade not exist");
                break;
        }
    }
    /// <summary>
    /// The shop is activated first so Update runs, then every card is repriced for the current
    /// wave.
    /// </summary>
    public void Setup()
    {
        gameObject.SetActive(true);
        UpdateCards();
        GameController.CheckResume();
        
    }

    public void Update()
    {
        // Closes the shop as soon as the break ends.
        if(!GameController.instance.InBrake)
        {
            gameObject.SetActive(false);
        }
        title.text="Coins: "+GameController.instance.money.ToString();
        // Unscaled time keeps the notice timing independent of Time.timeScale.
        if(Time.unscaledTime<=showTime)
        {
            NoenoughCoins.SetActive(true);
        }
        else
        {
            NoenoughCoins.SetActive(false);
        }
    }
    public void GenerateCards()
    {
        foreach(Upgrade upgrade in upgrades)
        {
            GameObject item=Instantiate(itemPrefab,shopContent);
            upgrade.itemRef=item;
            // Card children are matched by name; any child with another name is left untouched.
            foreach(Transform child in item.transform)
            {
                if(child.gameObject.name=="cost")
                {
                    child.gameObject.GetComponentInChildren<TMP_Text>().text=": "+upgrade.cost.ToString();
                }
                else if(child.gameObject.name=="Title")
                {
                    child.gameObject.GetComponent<TMP_Text>().text=upgrade.Name;
                }
                else if(child.gameObject.name=="Description")
                {
                    child.gameObject.GetComponent<TMP_Text>().text=upgrade.Description;
                }
                else if(child.gameObject.name=="Image")
                {
                    child.gameObject.GetComponent<Image>().sprite=upgrade.image;
                }

            }
            // Each foreach iteration has its own upgrade variable, so every listener buys its own
            // card's upgrade.
            item.GetComponent<Button>().onClick.AddListener(()=>{
                BuyUpgrade(upgrade);});
            
        }

    }
    public void UpdateCards()
    {
        foreach(Upgrade upgrade in upgrades)
        {

            GameObject item=upgrade.itemRef;
            // Every upgrade gets the same price, wave*(wave-1)/2 + 5: wave 1 costs 5, and wave 4
            // costs 4*3/2 + 5 = 11. The product of two consecutive integers is even, so the
            // integer division loses nothing.
            upgrade.cost=(GameController.instance.wave*(GameController.instance.wave-1))/2+5;
            foreach(Transform child in item.transform)
            {
                if(child.gameObject.name=="cost")
                {
                    child.gameObject.GetComponentInChildren<TMP_Text>().text=": "+upgrade.cost.ToString();
                }
                else if(child.gameObject.name=="Title")
                {
                    child.gameObject.GetComponent<TMP_Text>().text=upgrade.Name;
                }
                else if(child.gameObject.name=="Description")
                {
                    child.gameObject.GetComponent<TMP_Text>().text=upgrade.Description;
                }
                else if(child.gameObject.name=="Image")
                {
                    child.gameObject.GetComponent<Image>().sprite=upgrade.image;
                }

            }
            
        }

    }
}
