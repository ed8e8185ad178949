/*
 * Drives an upgrade shop for three bonus kinds. Levels 1 to 5 are loaded from PlayerPrefs in
 * Start, shown as five coloured segments by setUpgradeRate, and priced by setCost from an encoded
 * cost list indexed by the current level. upgradeClick spends coins through XonixCoins, raises the
 * level, saves it under the same key the Bonus pickups read, and redraws both the scale and the
 * price. Indices 0, 1 and 2 mean acceleration, slowing and life throughout upgradeRate, bonuses
 * and bonusNum.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class BonusUpgrades : MonoBehaviour {

    /// <summary>
    /// Encoded price of the next upgrade, indexed by the current level: at level 1 the next upgrade
    /// costs 500, at level 4 it costs 4000.
    /// </summary>
    private ArrayList upgradeCost;
    /// <summary>
    /// Boxed ints, one per bonus kind in the 0/1/2 order, filled in Start; a missing key starts at
    /// level 1.
    /// </summary>
    private ArrayList upgradeRate;
    private GameObject[] bonuses;

    public AudioClip buySound;
    private Sounds sounds;
    private GameObject listener;
    public Color green;
    public Color lightGrey;

    public BonusUpgrades() {
        upgradeCost = new ArrayList();
        upgradeCost.Add(Encryption.Encode("0", Encryption.key));
        upgradeCost.Add(Encryption.Encode("500", Encryption.key));
        upgradeCost.Add(Encryption.Encode("1000", Encryption.key));
        upgradeCost.Add(Encryption.Encode("2000", Encryption.key));
        upgradeCost.Add(Encryption.Encode("4000", Encryption.key));

        upgradeRate = new ArrayList();
        bonuses = new GameObject[3];
    }

    void Start() {
        // The Sounds component must sit on this object's grandparent in the hierarchy.
        sounds = gameObject.transform.parent.parent.GetComponent<Sounds>();
        listener = GameObject.Find("Main Camera");

        if (PlayerPrefs.HasKey("Accel rate")) {
            upgradeRate.Add(PlayerPrefs.GetInt("Accel rate"));
        } else {
            upgradeRate.Add(1);
        }

        if (PlayerPrefs.HasKey("Slow rate")) {
            upgradeRate.Add(PlayerPrefs.GetInt("Slow rate"));
        } else {
            upgradeRate.Add(1);
        }

        if (PlayerPrefs.HasKey("Life rate")) {
            upgradeRate.Add(PlayerPrefs.GetInt("Life rate"));
        } else {
            upgradeRate.Add(1);
        }

        // The three child panels must carry exactly these names, and their order fixes the meaning
        // of bonusNum.
        bonuses[0] = transform.Find("Acceleration bonus").gameObject;
        bonuses[1] = transform.Find("Slowing bonus").gameObject;
        bonuses[2] = transform.Find("Life bonus").gameObject;

        setUpgradeRate();
        setCost();
    }

    public void setCost() {
        Text[] costs = new Text[]{ 
            bonuses[0].transform.Find("Upgrade button").Find("Coin pic").Find( "Value" ).GetComponent<Text>(), 
            bonuses[1].transform.Find("Upgrade button").Find("Coin pic").Find( "Value" ).GetComponent<Text>(), 
            bonuses[2].transform.Find("Upgrade button").Find("Coin pic").Find( "Value" ).GetComponent<Text>() 
        };

        for (int i = 0; i < 3; i++) {
            // Below level 5 the button is live and shows the price of the next level; at level 5
            // it is disabled and shows its "Big text" child in place of the price.
            if ((int)upgradeRate[i] < 5) {
                bonuses[i].transform.Find("Upgrade button").GetComponent<Button>().interactable = true;
                bonuses[i].transform.Find("Upgrade button").Find("Big text").gameObject.SetActive(false);
                bonuses[i].transform.Find("Upgrade button").Find("Text").gameObject.SetActive(true);
                bonuses[i].transform.Find("Upgrade button").Find("Coin pic").gameObject.SetActive(true);
                costs[i].text = ScoreManager.numToString(Encryption.Decode((string)upgradeCost[(int)upgradeRate[i]], Encryption.key));
            } else {
                bonuses[i].transform.Find("Upgrade button").GetComponent<Button>().interactable = false;
                bonuses[i].transform.Find("Upgrade button").Find("Big text").gameObject.SetActive(true);
                bonuses[i].transform.Find("Upgrade button").Find("Text").gameObject.SetActive(false);
                bonuses[i].transform.Find("Upgrade button").Find("Coin pic").gameObject.SetActive(false);
            }
        }
    }

    public void setUpgradeRate() {
        Transform[] scale = new Transform[]{ 
            bonuses[0].transform.Find("Scale"),
            bonuses[1].transform.Find("Scale"), 
            bonuses[2].transform.Find("Scale")
        };

        for (int j = 0; j < 3; j++) {
            for (int i = 0; i < 5; i++) {
                // A level of 3 colours segments 0–2 green and 3–4 light grey; each Scale needs at
                // least five children.
                if ((int)upgradeRate[j] > i) {
                    scale[j].GetChild(i).GetComponent<Image>().color = green;
                } else {
                    scale[j].GetChild(i).GetComponent<Image>().color = lightGrey;
                }
            }
        }
    }

    public void upgradeClick(int bonusNum) {
        // The upgrade happens only if decCoins accepts the encoded price. setCost disables the
        // button at level 5, which keeps upgradeRate[bonusNum] inside the five-entry cost list
        // here.
        if (XonixCoins.decCoins((string)upgradeCost[(int)upgradeRate[bonusNum]])) {
            upgradeRate[bonusNum] = (int)upgradeRate[bonusNum] + 1;

            switch(bonusNum) {
                case 0:
                    PlayerPrefs.SetInt("Accel rate", (int)upgradeRate[bonusNum]);
                    break;
                case 1:
                    PlayerPrefs.SetInt("Slow rate", (int)upgradeRate[bonusNum]);
                    break;
                case 2:
                    PlayerPrefs.SetInt("Life rate", (int)upgradeRate[bonusNum]);
                    break;
            }

            setUpgradeRate();
            setCost();

            if (!sounds.isMute()) {
                AudioSource.PlayClipAtPoint(buySound, listener.transform.position, 1f);
            }

            // Tells the parent ShopAndUpgrades to refresh its coin display after the purchase.
            gameObject.transform.parent.GetComponent<ShopAndUpgrades>().updateCoins();
        }
    }
}
