/*
 * Runs a shop carousel of ball skins: it tracks which ball is shown, which is selected and which
 * are unlocked, and lets the player select an unlocked ball, buy one with coins or unlock one with
 * stars. The constructor builds the per-ball stats and prices, Awake fills the unlock list from
 * PlayerPrefs, and OnEnable restores the shown and selected balls before drawing the UI.
 * Navigation and purchases then call setSprites, initBuyButton and showCharacteristics (or some of
 * them) so the neighbour images, the buy button and the stat bars match numOfCurrBall. Selecting
 * writes the ball index and its four stats to PlayerPrefs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;


public class PlayerBalls : MonoBehaviour   {
	public Sprite[] ballsSprites;
	public Image currSprite;
	public Image leftSprite;
	public Image rightSprite;
	public GameObject buyButton;
	public GameObject charsImage;

	public AudioClip smallButtonClick;
	public AudioClip chooseSound;
	public AudioClip buySound;
	private Sounds sounds;//ссылка на звуки
	private GameObject listener;

	public LevelSelect ls;
	public Translator translator;

	/// <summary>
	/// One list per ball index with four ints in this order: lives, speed, duration, luck, each
	/// between 1 and 5 as filled below.
	/// </summary>
	private ArrayList[] characteristics;
	/// <summary>
	/// One two-element list per ball index: the encoded price string, then the currency name
	/// "coins" or "stars".
	/// </summary>
	private ArrayList ballCost;
	/// <summary>
	/// One bool per sprite telling whether that ball is unlocked; index 0 is always true.
	/// </summary>
	private ArrayList enabledBalls;
	/// <summary>
	/// numOfCurrBall is the ball shown in the centre; numOfChoosenBall is the ball saved as
	/// selected, and the button reads "Selected" only when they are equal.
	/// </summary>
	private int numOfCurrBall;
	private int numOfChoosenBall;
	/// <summary>
	/// Children of buyButton found in Awake: bigText shows Selected/Choose, while text and cost
	/// show the buy label and the price.
	/// </summary>
	private GameObject text, bigText, cost;
	public Sprite star,coin;
	/// <summary>
	/// green and lightGrey colour filled and empty stat segments; blocked tints the images of
	/// locked balls.
	/// </summary>
	public Color green,lightGrey,blocked;

	

	public PlayerBalls()  {
        // Eleven entries, indexed by ball number like ballsSprites, so ballsSprites must not hold
        // more than eleven sprites or navigation will index past these tables.
        characteristics = new ArrayList[11];
		//защитник
        characteristics[0] = new ArrayList();
		// The four values map, in order, to the Lifes, Speed, Duration and Luck keys in skinSelect
		// and to the four bars in showCharacteristics.
		characteristics[0].Add(2);//жизни
		characteristics[0].Add(2);//скорость
        characteristics[0].Add(1);//продолжительность
        characteristics[0].Add(1);//вероятность выпавшего бонуса


		characteristics[1] = new ArrayList();
		characteristics[1].Add(2);//жизни
		characteristics[1].Add(2);//скорость
        characteristics[1].Add(3);
        characteristics[1].Add(1);//вероятность выпавшего бонуса



        //танк
        characteristics[2] = new ArrayList();
        characteristics[2].Add(1);
        characteristics[2].Add(3);
        characteristics[2].Add(2);
        characteristics[2].Add(3);

        //стройный
        characteristics[3] = new ArrayList();
        characteristics[3].Add(4);
        characteristics[3].Add(2);
        characteristics[3].Add(2);
        characteristics[3].Add(2);

        characteristics[4] = new ArrayList();
        characteristics[4].Add(2);
        characteristics[4].Add(3);
        characteristics[4].Add(3);
        characteristics[4].Add(3);

        characteristics[5] = new ArrayList();
        characteristics[5].Add(3);
        characteristics[5].Add(3);
        characteristics[5].Add(2);
        characteristics[5].Add(4);

        characteristics[6] = new ArrayList();
        characteristics[6].Add(3);
        characteristics[6].Add(4);
        characteristics[6].Add(2);
        characteristics[6].Add(2);

        characteristics[7] = new ArrayList();
        characteristics[7].Add(4);
        characteristics[7].Add(3);
        characteristics[7].Add(3);
        characteristics[7].Add(4);

		characteristics[8] = new ArrayList();
        characteristics[8].Add(4);
        characteristics[8].Add(4);
        characteristics[8].Add(4);
        characteristics[8].Add(2);

		characteristics[9] = new ArrayList();
        characteristics[9].Add(5);
        characteristics[9].Add(4);
        characteristics[9].Add(3);
        characteristics[9].Add(4);

		characteristics[10] = new ArrayList();
        characteristics[10].Add(2);
        characteristics[10].Add(5);
        characteristics[10].Add(3);
        characteristics[10].Add(5);

		//цены шариков
		//первый стоит 0 - обычная цена
		ballCost = new ArrayList();
		ArrayList temp = new ArrayList();
		// Prices are stored encoded and decoded only when displayed or compared; the default ball
		// costs 0 coins.
		temp.Add(Encryption.Encode( "0",Encryption.key));//цена
	    temp.Add("coins");//валюта
		ballCost.Add(temp);//01 0

		temp = new ArrayList();
		temp.Add(Encryption.Encode( "300",Encryption.key));//цена
	    temp.Add("coins");//валюта
		ballCost.Add(temp);//змейка 1

		temp = new ArrayList();
		temp.Add(Encryption.Encode( "10",Encryption.key));//цена
	    temp.Add("stars");//валюта
		ballCost.Add(temp);//02 2 новый год

		temp = new ArrayList();
		temp.Add(Encryption.Encode( "750",Encryption.key));//цена
	    temp.Add("coins");//валюта
		ballCost.Add(temp);//03 3 гигант

		temp = new ArrayList();
		temp.Add(Encryption.Encode( "1500",Encryption.key));//цена
	    temp.Add("coins");//валюта
		ballCost.Add(temp);//змейка ошибки

		temp = new ArrayList();
		temp.Add(Encryption.Encode( "2000",Encryption.key));//цена
	    temp.Add("coins");//валюта
		ballCost.Add(temp);//шар4 4

		temp = new ArrayList();
		temp.Add(Encryption.Encode( "45",Encryption.key));//цена
	    temp.Add("stars");//валюта
		ballCost.Add(temp);//halloween 5

		temp = new ArrayList();
		temp.Add(Encryption.Encode( "3000",Encryption.key));//цена
	    temp.Add("coins");//валюта
		ballCost.Add(temp);//шар5 6

		temp = new ArrayList();
		temp.Add(Encryption.Encode( "4500",Encryption.key));//цена
	    temp.Add("coins");//валюта
		ballCost.Add(temp);//глаза 7

		temp = new ArrayList();
		temp.Add(Encryption.Encode( "75",Encryption.key));//цена
	    temp.Add("stars");//валюта
		ballCost.Add(temp);//humingbird 8

		temp = new ArrayList();
		temp.Add(Encryption.Encode( "10000",Encryption.key));//цена
	    temp.Add("coins");//валюта
		ballCost.Add(temp);//алмаз 9

		enabledBalls = new ArrayList();
		// Only the default ball is added here; Awake appends one entry for each remaining sprite.
		enabledBalls.Add(true);//обычный
	}

    void Awake() {
		// The buy button must have children named "Text", "Big text" and "Coin pic", or Find
		// returns null and these lines throw.
		text = buyButton.transform.Find("Text").gameObject;
		bigText = buyButton.transform.Find("Big text").gameObject;
		cost = buyButton.transform.Find("Coin pic").gameObject;
		text.SetActive(false);
		cost.SetActive(false);
        // The total is recounted from scratch on every Awake, starting at 1 for the
        // always-unlocked default ball; with balls 2 and 5 saved as enabled it ends at 3.
        PlayerPrefs.SetInt("S total balls", 1);
        // Starts at 1 because index 0 was already added, so enabledBalls ends with exactly one
        // entry per sprite; a missing key or any value other than 1 counts as locked.
        for (int i = 1; i < ballsSprites.Length; i++)
            if (PlayerPrefs.HasKey("Ball"+i+"isEnabled"))
                if (PlayerPrefs.GetInt("Ball" + i + "isEnabled") == 1)
                {
                    enabledBalls.Add(true);
                    PlayerPrefs.SetInt("S total balls", PlayerPrefs.GetInt("S total balls") + 1);
                }
                else
                    enabledBalls.Add(false);
            else
                enabledBalls.Add(false);
    }

	void Start() {
		// ls must be assigned in the Inspector and carry a Sounds component, since every button
		// handler calls sounds.isMute().
		sounds = ls.gameObject.GetComponent<Sounds>();
		listener = GameObject.Find("Main Camera");
	}

    void OnEnable() {
        // Without a saved choice numOfCurrBall keeps its current value, which is 0 on the first
        // enable.
        if (PlayerPrefs.HasKey("Choosen ball"))
            numOfCurrBall = PlayerPrefs.GetInt("Choosen ball");
        // The selected ball is recorded before the override below, so the button still reads
        // "Selected" for the real choice even when the carousel opens on another ball.
        numOfChoosenBall = numOfCurrBall;
        
        // A positive "Unlocked ball" makes the carousel open on that ball; the star unlock in
        // chooseSkin resets it to 0.
        if (PlayerPrefs.GetInt("Unlocked ball") > 0)
            numOfCurrBall = PlayerPrefs.GetInt("Unlocked ball");
        
        setSprites();
        initBuyButton();
        showCharacteristics();
    }

    public void toLeftBall(){
		if( !sounds.isMute() )
            AudioSource.PlayClipAtPoint(smallButtonClick,listener.transform.position, 1f);//left
        // Wraps around: moving left from ball 0 shows the last sprite.
        numOfCurrBall-=1;
        if (numOfCurrBall == -1)
            numOfCurrBall = ballsSprites.Length - 1;
        setSprites();
        initBuyButton();
        showCharacteristics();
    }

	public void toRightBall(){
		if( !sounds.isMute() )
            AudioSource.PlayClipAtPoint(smallButtonClick,listener.transform.position, 1f);//right
        // Wraps around: moving right from the last sprite shows ball 0.
        numOfCurrBall+=1;
        if (numOfCurrBall == ballsSprites.Length)
            numOfCurrBall=0;
        setSprites();
        initBuyButton();
        showCharacteristics();
    }


	public void chooseSkin(){
		// An unlocked ball is only selected; locked balls go to the unlock or purchase paths
		// below.
		if( (bool)enabledBalls[numOfCurrBall] ){
			skinSelect();
			if( !sounds.isMute() )
            AudioSource.PlayClipAtPoint(chooseSound,listener.transform.position, 1f);//choose ball
			initBuyButton();
		}
		else{
			ArrayList temp = (ArrayList)ballCost[numOfCurrBall];
			// No stars are spent here; the button is interactable for a star ball only when
			// initBuyButton found enough stars, so reaching this branch means the threshold is
			// met.
			if( (string)temp[1] == "stars" ){//ecли на звезды
                skinSelect();
                enabledBalls[numOfCurrBall] = true;
                PlayerPrefs.SetInt("Ball" + numOfCurrBall + "isEnabled", 1);
                PlayerPrefs.SetInt("Unlocked ball", 0);
                PlayerPrefs.SetInt("S total balls", PlayerPrefs.GetInt("S total balls") + 1);
                AchievementAndLeader.checkCollectorAchievements();
                // Hides the "Ball unlocked" marker on the Upgrades button, found two levels up the
                // hierarchy.
                transform.parent.parent.Find("Upgrades button").Find("Ball unlocked").gameObject.SetActive(false);
                if ( !sounds.isMute() )
				   AudioSource.PlayClipAtPoint(chooseSound,listener.transform.position, 1f);//choose ball
				initBuyButton();
				setSprites();
			}
			// decCoins receives the still-encoded price, and the purchase goes ahead only when it
			// returns true; otherwise nothing changes.
			if( (string)temp[1] == "coins" && XonixCoins.decCoins( (string)temp[0] ) ){//ecли на монеты и их хватает CoinScore
                skinSelect();
                enabledBalls[numOfCurrBall] = true;
                PlayerPrefs.SetInt("Ball" + numOfCurrBall + "isEnabled", 1);
                PlayerPrefs.SetInt("S total balls", PlayerPrefs.GetInt("S total balls") + 1);
                AchievementAndLeader.checkCollectorAchievements();
                if ( !sounds.isMute() )
					AudioSource.PlayClipAtPoint(buySound,listener.transform.position, 1f);
				initBuyButton();
				setSprites();
				// Refreshes the coin display of the parent ShopAndUpgrades after the purchase.
				gameObject.transform.parent.GetComponent<ShopAndUpgrades>().updateCoins();
			}
			else{
			}
		}
	}


	/// <summary>
	/// Saves the shown ball as the choice and copies its four stats into the Lifes, Speed, Duration
	/// and Luck keys.
	/// </summary>
	private void skinSelect(){
		PlayerPrefs.SetInt("Choosen ball",numOfCurrBall);
		ArrayList characs = characteristics[numOfCurrBall];
		PlayerPrefs.SetInt("Lifes",(int)characs[0]);
		PlayerPrefs.SetInt("Speed",(int)characs[1]);
		PlayerPrefs.SetInt("Duration",(int)characs[2]);
		PlayerPrefs.SetInt("Luck",(int)characs[3]);
		numOfChoosenBall = numOfCurrBall;
	}


	private void setSprites(){
		currSprite.sprite = ballsSprites[numOfCurrBall];
		if( !(bool)enabledBalls[numOfCurrBall] )
			currSprite.color = blocked;
		else
			currSprite.color = Color.white;

		// The side images keep the alpha of the left image, because setting a plain white or
		// blocked colour would otherwise reset it.
		float temp = leftSprite.color.a;
		// Example: with numOfCurrBall 0 the left image shows the last sprite and the right image
		// shows sprite 1.
		if(numOfCurrBall-1 < 0){
			leftSprite.sprite = ballsSprites[ballsSprites.Length-1];
			if( !(bool)enabledBalls[ballsSprites.Length-1] )
				leftSprite.color = blocked;
			else
				leftSprite.color = Color.white;
		}
		else{
			leftSprite.sprite = ballsSprites[numOfCurrBall-1];
			if( !(bool)enabledBalls[numOfCurrBall-1] )
				leftSprite.color = blocked;
			else
				leftSprite.color = Color.white;
		}
		// Reapplies the saved alpha to the tint just chosen.
		leftSprite.color = new Color(leftSprite.color.r,leftSprite.color.g,leftSprite.color.b,temp);


		if(numOfCurrBall+1 == ballsSprites.Length){
			rightSprite.sprite = ballsSprites[0];
			if( !(bool)enabledBalls[0] )
				rightSprite.color = blocked;
			else
				rightSprite.color = Color.white;
		}
		else{
			rightSprite.sprite = ballsSprites[numOfCurrBall+1];

			if( !(bool)enabledBalls[numOfCurrBall+1] )
				rightSprite.color = blocked;
			else
				rightSprite.color = Color.white;
		}
		rightSprite.color = new Color(rightSprite.color.r,rightSprite.color.g,rightSprite.color.b,temp);
	}


	private void initBuyButton(){
		if( (bool)enabledBalls[numOfCurrBall] ) {
			// An unlocked ball gets a disabled "Selected" label if it is the current choice,
			// otherwise an active "Choose" label.
			if (numOfChoosenBall == numOfCurrBall) {
				buyButton.GetComponent<Button>().interactable = false;//button uninteract
				bigText.SetActive(true);
				bigText.GetComponent<Text>().text = translator.translateText("Selected");
			} else {
				buyButton.GetComponent<Button>().interactable = true;
				bigText.SetActive(true);
				bigText.GetComponent<Text>().text = translator.translateText("Choose");
			}
			text.SetActive(false);
			cost.SetActive(false);
		} else{
			bigText.SetActive(false);
			text.SetActive(true);
			cost.SetActive(true);
			ArrayList temp = (ArrayList)ballCost[numOfCurrBall];
			if( (string)temp[1] == "coins" ){//ecли на монеты
				buyButton.GetComponent<Button>().interactable = true;
				cost.GetComponent<Image>().sprite = coin;
				// Coin prices are always purchasable from the button; whether coins suffice is
				// only checked by decCoins in chooseSkin.
				cost.transform.Find("Value").GetComponent<Text>().text = ScoreManager.numToString( Encryption.Decode((string)temp[0],Encryption.key) );
				text.GetComponent<Text>().text = translator.translateText("Buy");
			}
			if( (string)temp[1] == "stars" ){
                cost.GetComponent<Image>().sprite = star;
				// Shows owned stars against the price, for example "12/10".
				cost.transform.Find("Value").GetComponent<Text>().text = Encryption.Decode(ls.getAmountOfStars(),Encryption.key) + "/" + Encryption.Decode((string)temp[0],Encryption.key);
				// With 12 stars and a price of 10 the button is enabled with "Unlock"; with 8
				// stars it is disabled and reads "Get".
				if( int.Parse( Encryption.Decode(ls.getAmountOfStars(),Encryption.key) ) >= int.Parse(Encryption.Decode((string)temp[0],Encryption.key)) ){
					buyButton.GetComponent<Button>().interactable = true;
					text.GetComponent<Text>().text = translator.translateText("Unlock");
				}
				else{
					buyButton.GetComponent<Button>().interactable = false;
					text.GetComponent<Text>().text = translator.translateText("Get");
				}
			}
		}
	}


	private void showCharacteristics(){
		Transform[] scale = new Transform[4];
		scale[0] = charsImage.transform.Find("Lifes").Find("Scale");
		scale[1] = charsImage.transform.Find("Speed").Find("Scale");
		scale[2] = charsImage.transform.Find("Duration").Find("Scale");
		scale[3] = charsImage.transform.Find("Luck").Find("Scale");
		ArrayList temp = characteristics[numOfCurrBall];
		// Each of the four bars has five segments and the first value segments turn green; a speed
		// of 3 colours segments 0 to 2 green and 3 to 4 light grey.
		for( int i=0; i<4; i++ )
			for( int j=0; j<5; j++ ){
				if( (int)temp[i] > j ){
					scale[i].GetChild(j).GetComponent<Image>().color = green;
				}
				else{
					scale[i].GetChild(j).GetComponent<Image>().color = lightGrey;
				}
			}
	}
}
