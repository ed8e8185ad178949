/*
 * Fills the statistics screen's text fields from saved data each time updateStatistics is called.
 * Each value falls back to a default when its PlayerPrefs key is absent, such as 250 total coins,
 * 1 skin, x1 multiplier and 0% cut off. Most values are stored as strings, run through
 * Encryption.Decode with Encryption.key and formatted by ScoreManager.numToString, while total
 * skins, max multiplier, max cut off and max bonuses are read as plain ints or a float. Totals use
 * keys starting "S ", maximums keys starting "SE ".
 */
using UnityEngine;
using UnityEngine.UI;
public class Statistics : MonoBehaviour
{
    public Text totalStars;
    public Text totalCoins;
    public Text totalSkins;
    public Text bonusesPickUp;
    public Text cutOffTerritory;
    public Text lostLifes;
    public Text totalDistance;

    public Text maxMultiplier; 
    public Text maxCoins;
    public Text maxCutOffTerritory;
    public Text maxTimeBonus;
    public Text maxBonusesPickUp;

    public void updateStatistics()
    {
        // LevelSelect has to sit on the parent object; with 20 normal levels the text reads like
        // "12/60", without the "x " prefix the shop panel adds.
        totalStars.text = Encryption.Decode(transform.parent.GetComponent<LevelSelect>().getAmountOfStars(), Encryption.key) + "/" + (LevelSelect.normalLevelsNum * 3);
        if (!PlayerPrefs.HasKey("S total coins"))
        {
            totalCoins.text = "250";
        }
        else
        {
            totalCoins.text = ScoreManager.numToString(Encryption.Decode(PlayerPrefs.GetString("S total coins"), Encryption.key));
        }
        if (!PlayerPrefs.HasKey("S total balls"))
        {
            totalSkins.text = "1";
        }
        else
        {
            // Stored as a plain int, unlike the decoded totals around it, so it skips numToString
            // formatting.
            totalSkins.text = PlayerPrefs.GetInt("S total balls").ToString(); 
        }
        if (!PlayerPrefs.HasKey("S bonuses pick up"))
        {
            bonusesPickUp.text = "0";
        }
        else
        {
            bonusesPickUp.text = ScoreManager.numToString(Encryption.Decode(PlayerPrefs.GetString("S bonuses pick up"), Encryption.key));
        }
        if (!PlayerPrefs.HasKey("S cut off"))
        {
            cutOffTerritory.text = "0";
        }
        else
        {
            cutOffTerritory.text = ScoreManager.numToString(Encryption.Decode(PlayerPrefs.GetString("S cut off"), Encryption.key));
        }
        if (!PlayerPrefs.HasKey("S lost lifes"))
        {
            lostLifes.text = "0";
        }
        else
        {
            lostLifes.text = ScoreManager.numToString(Encryption.Decode(PlayerPrefs.GetString("S lost lifes"), Encryption.key));
        }
        if (!PlayerPrefs.HasKey("S distance"))
        {
            totalDistance.text = "0";
        }
        else
        {
            totalDistance.text = ScoreManager.numToString(Encryption.Decode(PlayerPrefs.GetString("S distance"), Encryption.key));
        }


        if (!PlayerPrefs.HasKey("SE max multiplier"))
        {
            maxMultiplier.text = "x1";
        }
        else
        {
            // The float prints in the current culture's default format, so a saved 2.5 shows as
            // "x2.5".
            maxMultiplier.text = "x" + PlayerPrefs.GetFloat("SE max multiplier");
        }
        if (!PlayerPrefs.HasKey("SE max coins"))
        {
            maxCoins.text = "0";
        }
        else
        {
            maxCoins.text = ScoreManager.numToString(Encryption.Decode(PlayerPrefs.GetString("SE max coins"), Encryption.key));
        }
        if (!PlayerPrefs.HasKey("SE max cut off"))
        {
            maxCutOffTerritory.text = "0%";
        }
        else
        {
            // Shown as a whole percentage, so a saved 73 becomes "73%".
            maxCutOffTerritory.text = PlayerPrefs.GetInt("SE max cut off") + "%";
        }
        if(!PlayerPrefs.HasKey("SE max time bonus"))
        {
            maxTimeBonus.text = "0";
        }
        else
        {
            maxTimeBonus.text = ScoreManager.numToString(Encryption.Decode(PlayerPrefs.GetString("SE max time bonus"), Encryption.key));
        }
        if (!PlayerPrefs.HasKey("SE max bonuses"))
        {
            maxBonusesPickUp.text = "0";
        }
        else
        {
            maxBonusesPickUp.text = PlayerPrefs.GetInt("SE max bonuses")+"";
        }
    }
}
