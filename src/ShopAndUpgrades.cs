/*
 * Drives the shop screen's top panel and tabs. Start caches the two tab button images, writes the
 * star tally and coin count, and takes the Sounds component from the LevelSelect object and the
 * main camera as the point where UI clips play. The tab handlers show one of the shop and upgrades
 * panels and hide the other, tinting the active button with pressedColor and the other white.
 * Every click handler plays its clip only when Sounds reports sound effects on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopAndUpgrades : MonoBehaviour
{
    public GameObject shop;
    public GameObject upgrades, coinsShop;
    public LevelSelect ls;
    public AudioClip smallButtonClick, coinDrop;
    private Sounds sounds;
    private GameObject listener;

    private Image shopButton, upgradesButton;
    public Color pressedColor;

    void Start()
    {
        shopButton = GameObject.Find("Buttons panel").transform.Find("Ball shop button").GetComponent<Image>();
        upgradesButton = GameObject.Find("Buttons panel").transform.Find("Upgrades button").GetComponent<Image>();

        //ищем кол-во звëзд
        Text stars = transform.Find("Top panel").Find("Stars").Find("Value").GetComponent<Text>();
        //обращаемся к LevelSelect, узнаем сколько звëзд получено, обрабатываем текст
        stars.text = "x " + (Encryption.Decode(ls.getAmountOfStars(), Encryption.key) + "/" + (LevelSelect.normalLevelsNum * 3));
        // updateCoins does not use sounds, so it can run before sounds is assigned below.
        updateCoins();
        sounds = ls.gameObject.GetComponent<Sounds>();
        listener = GameObject.Find("Main Camera");
    }

    public void shopClick()
    {
        if (!sounds.isMute())
        {
            AudioSource.PlayClipAtPoint(smallButtonClick, listener.transform.position);
        }
        shop.SetActive(true);
        upgrades.SetActive(false);

        shopButton.color = pressedColor;
        upgradesButton.color = Color.white;
    }

    public void upgradesClick()
    {
        if (!sounds.isMute())
        {
            AudioSource.PlayClipAtPoint(smallButtonClick, listener.transform.position);
        }
        upgrades.SetActive(true);
        shop.SetActive(false);

        shopButton.color = Color.white;
        upgradesButton.color = pressedColor;
    }

    public void updateCoins()
    {
        Text coins = transform.Find("Top panel").Find("Coins").Find("Value").GetComponent<Text>();
        // Reads the count from XonixCoins on each call, so calling it after any change refreshes
        // the label.
        coins.text = "x " + ScoreManager.numToString(XonixCoins.getCoins()); 
    }

    /// <summary>
    /// Coroutine, so it has to be run through StartCoroutine. It only appends "  + 100" to the
    /// label and restarts the "newCoins3" animation from its beginning; it changes no balance
    /// itself, and after the wait updateCoins replaces the text with whatever XonixCoins then
    /// holds.
    /// </summary>
    public IEnumerator coinAnim()
    {
        GameObject value = transform.Find("Top panel").Find("Coins").Find("Value").gameObject;
        value.GetComponent<Animator>().Play("newCoins3", -1, 0);
        Text coins = value.GetComponent<Text>();
        coins.text += "  + 100";
        // Realtime wait, so the label still updates when Time.timeScale is zero.
        yield return new WaitForSecondsRealtime(1f);
        updateCoins();
        if (!sounds.isMute())
        {
            AudioSource.PlayClipAtPoint(coinDrop, listener.transform.position);
        }
    }

    public void coinsShopClick()
    {
        if (!sounds.isMute())
        {
            AudioSource.PlayClipAtPoint(smallButtonClick, listener.transform.position);
        }
        // Opens the coin shop without touching the shop or upgrades panels, so closing it leaves
        // the same tab showing.
        coinsShop.SetActive(true);
    }

    public void coinsShopClose()
    {
        if (!sounds.isMute())
        {
            AudioSource.PlayClipAtPoint(smallButtonClick, listener.transform.position);
        }
        coinsShop.SetActive(false);
    }
}
