/*
 * Tracks the two extra goals of each numbered level, shows their progress on the HUD and turns the
 * result into stars and saved records. Start reads the level's pair from the tasks table,
 * positions any yellow or red zone markers and fills the task panels. After that, other code
 * reports events through incLostLifes, incBonuses, incAttempts, setOnceCaptured and
 * checkSelectedZone, while Update drives the timer task. Each of these refreshes the panels
 * through shared counters. When the level is won, checkTasks scores both goals, stores the best
 * star count in PlayerPrefs, grants coins for newly earned stars and starts the star animation.
 */
using UnityEngine;
using System.Collections;

public class TaskSystem : MonoBehaviour {
	/// <summary>
	/// Each zone is a pair of grid cells, the minimum corner then the maximum corner, both
	/// inclusive; showSelectedZone and FieldManager.checkSelectedPart read them in that order.
	/// </summary>
	private static ArrayList coords2 = new ArrayList { new Vector2 (15, 12), new Vector2 (22, 20) };
	private static ArrayList coords3 = new ArrayList { new Vector2 (2, 14), new Vector2 (7, 18) };
	private static ArrayList coords5 = new ArrayList { new Vector2 (1, 12), new Vector2 (5, 20) };
	private static ArrayList coords7 = new ArrayList { new Vector2 (9, 9), new Vector2 (13, 21) }; 
	private static ArrayList coords8 = new ArrayList { new Vector2(0, 0), new Vector2(0, 32) };
	private static ArrayList coords12 = new ArrayList { new Vector2(10, 4), new Vector2(15, 28) };
	private static ArrayList coords15 = new ArrayList { new Vector2(4, 15), new Vector2(18, 17) };
	private static ArrayList coords17 = new ArrayList { new Vector2(0, 12), new Vector2(22, 20) };
	private static ArrayList coords20_1 = new ArrayList { new Vector2(15, 17), new Vector2(22, 32) };
	private static ArrayList coords20_2 = new ArrayList { new Vector2(0, 31), new Vector2(14, 32) };
	private static ArrayList coords24 = new ArrayList { new Vector2(7, 25), new Vector2(15, 32) };
	private static ArrayList coords25 = new ArrayList { new Vector2(14, 0), new Vector2(22, 8) };
	private static ArrayList coords27 = new ArrayList { new Vector2(0, 25), new Vector2(10, 32) };
	private static ArrayList coords28 = new ArrayList { new Vector2(0, 17), new Vector2(10, 32) };
	private static ArrayList coords30 = new ArrayList { new Vector2(8, 13), new Vector2(14, 19) };
	private static ArrayList coords31 = new ArrayList { new Vector2(3, 4), new Vector2(7, 28) };
	private static ArrayList coords34 = new ArrayList { new Vector2(11, 0), new Vector2(11, 32) };
	private static ArrayList coords36 = new ArrayList { new Vector2(8, 9), new Vector2(14, 23) };
	private static ArrayList coords39 = new ArrayList { new Vector2(0, 0), new Vector2(15, 32) };
	private static ArrayList coords40 = new ArrayList { new Vector2(9, 12), new Vector2(13, 20) };
	private static ArrayList testCoords = new ArrayList { new Vector2(0, 0), new Vector2(6, 6) };
	// сами задания <тип задания, значение>
	private ArrayList currentTasks;
	/// <summary>
	/// The first and second entries of currentTasks, each a two-item list: the task type (1 to 7)
	/// and its int limit or zone coordinate list.
	/// </summary>
	private ArrayList firstTask;
	private ArrayList secondTask;
	// в каком сейчас уровне
	private int level;
	public LevelSelect ls;
	public FieldManager fm;
	private int stars;
	public Sprite fullStar;
	// таймер для первого задания
	private float timer;
	/// <summary>
	/// Starts at 1 so the first Update already refreshes the timer display instead of waiting a
	/// full second.
	/// </summary>
	private float oneSec = 1.0f;
	private int lostLifes; // для второго
	private int bonuses; // для третьего
	private bool seized; // для четвертого
	/// <summary>
	/// Starts true because no cell of the red zone is captured at the start, and checkSelectedZone
	/// only touches it when the result changes.
	/// </summary>
	private bool untouched = true; // для пятого
	/// <summary>
	/// Largest share captured in one move so far; setOnceCaptured only lets it grow.
	/// </summary>
	private int onceCaptured; // для шестого
	private int attempts; // для седьмого
	// игровые обьекты для отображения заданий, менеджер, yellow и red area
	private GameObject taskOne;
	private Transform taskProgress1;
	private Transform taskStatus1;
	private Transform zone1;
	private GameObject taskTwo;
	private Transform taskProgress2;
	private Transform taskStatus2;
	private Transform zone2;
	public Sprite completed; 
	public Sprite failed;
	public Sprite warning;
	public Sprite yellowZone;
	public Sprite redZone;
	public Translator translator;
	/// <summary>
	/// The colours are also compared against the current text colour to tell whether a panel has
	/// already been switched, so the sprite is set only once.
	/// </summary>
	private Color yellow = new Color(1.0f, 0.91f, 0.24f);
	private Color red = new Color(1.0f, 0.18f, 0.18f);
	private Color green = new Color(0.36f, 1.0f, 0.25f);

	/// <summary>
	/// One entry per numbered level, indexed from zero by getTasksOfLevel. Type meanings follow
	/// generateTaskText: 1 time limit in seconds, 2 max lives lost, 3 max bonuses picked, 4 capture
	/// the whole zone, 5 leave the zone uncaptured, 6 capture at least this percent in one move, 7
	/// at most this many cuts. Types 4 and 5 carry a coordinate list instead of a number, so
	/// readers must check the type before casting the value.
	/// </summary>
	ArrayList[] tasks = new ArrayList[40] {
		new ArrayList() {
			new ArrayList() { 1, 75 },
			new ArrayList() { 6, 10 }
		},
		new ArrayList() {
			new ArrayList() { 3, 1 },
			new ArrayList() { 4, coords2 }
		},
		new ArrayList() {
			new ArrayList() { 2, 1 },
			new ArrayList() { 5, coords3 }
		},
		new ArrayList() {
			new ArrayList() { 6, 8 },
			new ArrayList() { 7, 25 }
		},
		new ArrayList() {
			new ArrayList() { 1, 45 },
			new ArrayList() { 5, coords5 }
		},
		new ArrayList() {
			new ArrayList() { 3, 0 },
			new ArrayList() { 3, 1 }
		},
		new ArrayList() {
			new ArrayList() { 2, 1 },
			new ArrayList() { 4, coords7 }
		},
		new ArrayList() {
			new ArrayList() { 5, coords8 },
			new ArrayList() { 7, 18 }
		},
		new ArrayList() {
			new ArrayList() { 1, 55 },
			new ArrayList() { 3, 1 }
		},
		new ArrayList() {
			new ArrayList() { 6, 20 },
			new ArrayList() { 6, 40 }
		},
		new ArrayList() {
			new ArrayList() { 1, 60 },
			new ArrayList() { 2, 0 }
		},
		new ArrayList() {
			new ArrayList() { 4, coords12 },
			new ArrayList() { 6, 35 }
		},
		new ArrayList() {
			new ArrayList() { 3, 1 },
			new ArrayList() { 7, 8 }
		},
		new ArrayList() {
			new ArrayList() { 1, 60 },
			new ArrayList() { 1, 40 }
		},
		new ArrayList() {
			new ArrayList() { 5, coords15 },
			new ArrayList() { 6, 35 }
		},
		new ArrayList() {
			new ArrayList() { 2, 1 },
			new ArrayList() { 6, 38 }
		},
		new ArrayList() {
			new ArrayList() { 1, 10 },
			new ArrayList() { 4, coords17 }
		},
		new ArrayList() {
			new ArrayList() { 7, 15 },
			new ArrayList() { 7, 8 }
		},
		new ArrayList() {
			new ArrayList() { 2, 1 },
			new ArrayList() { 3, 0 }
		},
		new ArrayList() {
			new ArrayList() { 4, coords20_1 },
			new ArrayList() { 5, coords20_2 }			
		},
		new ArrayList() {
			new ArrayList() { 3, 1 },
			new ArrayList() { 6, 55 }
		},
		new ArrayList() {
			new ArrayList() { 1, 60 },
			new ArrayList() { 7, 12 }
		},
		new ArrayList() {
			new ArrayList() { 2, 1 },
			new ArrayList() { 7, 16 }
		},
		new ArrayList() {
			new ArrayList() { 3, 0 },
			new ArrayList() { 5, coords24 }
		},
		new ArrayList() {
			new ArrayList() { 4, coords25 },
			new ArrayList() { 7, 6 }
		},
		new ArrayList() {
			new ArrayList() { 2, 0 },
			new ArrayList() { 2, 1 }
		},
		new ArrayList() {
			new ArrayList() { 1, 90 },
			new ArrayList() { 5, coords27 }
		},
		new ArrayList() {
			new ArrayList() { 4, coords28 },
			new ArrayList() { 6, 55 }
		},
		new ArrayList() {
			new ArrayList() { 1, 25 },
			new ArrayList() { 7, 8 }
		},
		new ArrayList() {
			new ArrayList() { 5, coords30 },
			new ArrayList() { 6, 45 }
		},
		new ArrayList() {
			new ArrayList() { 2, 1 },
			new ArrayList() { 4, coords31 }
		},
		new ArrayList() {
			new ArrayList() { 3, 2 },
			new ArrayList() { 7, 10 }
		},
		new ArrayList() {
			new ArrayList() { 1, 35 },
			new ArrayList() { 6, 28 }
		},
		new ArrayList() {
			new ArrayList() { 3, 0 },
			new ArrayList() { 5, coords34 }
		},
		new ArrayList() {
			new ArrayList() { 7, 8 },
			new ArrayList() { 7, 3 }
		},
		new ArrayList() {
			new ArrayList() { 3, 1 },
			new ArrayList() { 4, coords36 }
		},
		new ArrayList() {
			new ArrayList() { 1, 80 },
			new ArrayList() { 1, 50 }
		},
		new ArrayList() {
			new ArrayList() { 6, 45 },
			new ArrayList() { 6, 60 }
		},
		new ArrayList() {
			new ArrayList() { 4, coords39 },
			new ArrayList() { 7, 15 }
		},
		new ArrayList() {
			new ArrayList() { 5, coords40 },
			new ArrayList() { 7, 3 }
		}
	};
	
	/// <summary>
	/// Level numbers after the endless ones map to table entries starting at 1; for example the
	/// first such level gets tasks[0], a 75 second limit plus a 10% single capture.
	/// </summary>
	void Start () {
		level = ls.getLevelNum ();
		currentTasks = getTasksOfLevel (level - LevelSelect.endlessLevelsNum);
		firstTask = (ArrayList) currentTasks [0];
		secondTask = (ArrayList) currentTasks [1];

		GameObject zone;
		// There is one yellow and one red marker in the scene, so each is placed by whichever task
		// has type 4 or type 5.
		switch ((int) firstTask[0]) {
		case 4:
			zone = GameObject.Find ("Yellow selected area");
			showSelectedZone (zone, (ArrayList)firstTask [1]);
			break;
		case 5:
			zone = GameObject.Find ("Red selected area");
			showSelectedZone (zone, (ArrayList)firstTask [1]);
			break;
		}
		switch ((int) secondTask[0]) {
		case 4:
			zone = GameObject.Find ("Yellow selected area");
			showSelectedZone (zone, (ArrayList)secondTask [1]);
			break;
		case 5:
			zone = GameObject.Find ("Red selected area");
			showSelectedZone (zone, (ArrayList)secondTask [1]);
			break;
		}

		// ищем обьекты заданий
		taskOne = GameObject.Find ("First task");
		// FindChild looks only at direct children, so the panel prefab must keep these names one
		// level below "First task" and "Second task".
		taskProgress1 = taskOne.transform.FindChild ("Task progress");
		taskStatus1 = taskOne.transform.FindChild ("Task status");
		zone1 = taskOne.transform.FindChild ("Zone");
		taskTwo = GameObject.Find ("Second task");
		taskProgress2 = taskTwo.transform.FindChild ("Task progress");
		taskStatus2 = taskTwo.transform.FindChild ("Task status");
		zone2 = taskTwo.transform.FindChild ("Zone");
		GameObject infoAboutTasks = GameObject.Find ("Info about tasks");
		infoAboutTasks.transform.FindChild ("Main").FindChild ("Text").GetComponent<TextMesh> ().text = translator.translateText("Пройдите уровень.");
		string tempString = translator.translateText(generateTaskText (1));
		// The translated text is wrapped once at 25 characters before it goes into the TextMesh,
		// which does not wrap on its own.
		tempString = editString (tempString, 25);
		infoAboutTasks.transform.FindChild ("First").FindChild ("Text").GetComponent<TextMesh> ().text = tempString;
		tempString = translator.translateText(generateTaskText (2));
		tempString = editString (tempString, 25);
		infoAboutTasks.transform.FindChild ("Second").FindChild ("Text").GetComponent<TextMesh> ().text = tempString;

		// Needs the panel transforms found above, so it must stay after them.
		showInfoOfTasks ();
	}

	/// <summary>
	/// Only type 1 tasks react to the timer display; showTaskGreenRed ignores every other task.
	/// </summary>
	void Update () {
		oneSec += Time.deltaTime;
		timer += Time.deltaTime;
		// The display refreshes about once a second. Resetting oneSec to the fractional part of
		// timer keeps ticks aligned to whole seconds: at timer 2.03 it shows 2 and sets oneSec to
		// 0.03.
		if (oneSec >= 1) {
			showTaskGreenRed (1, Mathf.FloorToInt (timer));
			oneSec = timer - Mathf.FloorToInt (timer);
		}
	}

	/// <summary>
	/// Centres the marker on the zone and stretches its particle box and plane to cover it. For
	/// coords2, (15,12) to (22,20), the centre is (18.5,16), which getWorldCoords turns into world
	/// (20, 7.5).
	/// </summary>
	void showSelectedZone(GameObject sZone, ArrayList coords) {
		ParticleSystem particles = sZone.transform.Find ("Particles").GetComponent<ParticleSystem>();
		GameObject plane = sZone.transform.Find ("Plane").gameObject;
		Vector2 min = (Vector2)coords [0];
		Vector2 max = (Vector2)coords [1];
		Vector2 sized = max - min;
		sized /= 2;
		sized += (Vector2)coords [0];
		Vector2 temp = getWorldCoords (sized);
		sZone.transform.position = new Vector3 (temp.x, 0, temp.y);
		ParticleSystem.ShapeModule p = particles.shape;
		// Grid y runs along world x and grid x along world z, so the spans are swapped. The +1
		// counts both edge cells: 20 - 12 + 1 = 9 by 22 - 15 + 1 = 8.
		Vector3 tempVect = new Vector3 (max.y - min.y + 1, max.x - min.x + 1, 0);
		p.box = tempVect;
		plane.transform.localScale = new Vector3 (max.y - min.y + 1, 0.0001f, max.x - min.x + 1);
	}

	/// <summary>
	/// Sets the starting look of both panels. Limit tasks (1, 2, 3, 7) begin green and completed
	/// because they hold until the limit is exceeded. Type 6 begins yellow with a warning until the
	/// threshold is reached. Zone tasks show the zone sprite instead of a counter.
	/// </summary>
	void showInfoOfTasks() {
		if (((int)firstTask [0] != 4) && ((int)firstTask [0] != 5)) {
			zone1.GetComponent<SpriteRenderer> ().sprite = null;
			taskProgress1.GetComponent<TextMesh> ().text = "0/" + (int)firstTask [1];
			switch ((int)firstTask [0]) {
			case 1:
				taskStatus1.GetComponent<SpriteRenderer> ().sprite = completed;
				taskProgress1.GetComponent<TextMesh> ().color = green;
				break;
			case 2:
				taskStatus1.GetComponent<SpriteRenderer> ().sprite = completed;
				taskProgress1.GetComponent<TextMesh> ().color = green;
				break;
			case 3:
				taskStatus1.GetComponent<SpriteRenderer> ().sprite = completed;
				taskProgress1.GetComponent<TextMesh> ().color = green;
				break;
			case 6:
				taskStatus1.GetComponent<SpriteRenderer> ().sprite = warning;
				taskProgress1.GetComponent<TextMesh> ().color = yellow;
				break;
			case 7:
				taskStatus1.GetComponent<SpriteRenderer> ().sprite = completed;
				taskProgress1.GetComponent<TextMesh> ().color = green;
				break;
			}
		} else {
			// Zone panels have no progress text, so the panel is moved to y = -12.
			taskOne.transform.localPosition = new Vector3(taskOne.transform.localPosition.x, -12, 0);
			taskProgress1.GetComponent<TextMesh> ().text = string.Empty;
			if ((int)firstTask [0] == 4) {
				zone1.GetComponent<SpriteRenderer> ().sprite = yellowZone;
				taskStatus1.GetComponent<SpriteRenderer> ().sprite = warning;
			} 
			if ((int)firstTask [0] == 5) {
				zone1.GetComponent<SpriteRenderer> ().sprite = redZone;
				// A red zone begins untouched, so it starts as completed, matching the initial
				// value of untouched.
				taskStatus1.GetComponent<SpriteRenderer> ().sprite = completed;
			}
		}

		if (((int)secondTask [0] != 4) && ((int)secondTask [0] != 5)) {
			zone2.GetComponent<SpriteRenderer> ().sprite = null;
			taskProgress2.GetComponent<TextMesh> ().text = "0/" + (int)secondTask [1];
			switch ((int)secondTask [0]) {
			case 1:
				taskStatus2.GetComponent<SpriteRenderer> ().sprite = completed;
				taskProgress2.GetComponent<TextMesh> ().color = green;
				break;
			case 2:
				taskStatus2.GetComponent<SpriteRenderer> ().sprite = completed;
				taskProgress2.GetComponent<TextMesh> ().color = green;
				break;
			case 3:
				taskStatus2.GetComponent<SpriteRenderer> ().sprite = completed;
				taskProgress2.GetComponent<TextMesh> ().color = green;
				break;
			case 6:
				taskStatus2.GetComponent<SpriteRenderer> ().sprite = warning;
				taskProgress2.GetComponent<TextMesh> ().color = yellow;
				break;
			case 7:
				taskStatus2.GetComponent<SpriteRenderer> ().sprite = completed;
				taskProgress2.GetComponent<TextMesh> ().color = green;
				break;
			}
		} else {
			taskTwo.transform.localPosition = new Vector3(taskTwo.transform.localPosition.x, -12, 0);
			taskProgress2.GetComponent<TextMesh> ().text = string.Empty;
			if ((int)secondTask [0] == 4) {
				zone2.GetComponent<SpriteRenderer> ().sprite = yellowZone;
				taskStatus2.GetComponent<SpriteRenderer> ().sprite = warning;
			}
			if ((int)secondTask [0] == 5) {
				zone2.GetComponent<SpriteRenderer> ().sprite = redZone;
				taskStatus2.GetComponent<SpriteRenderer> ().sprite = completed;
			}
		}
	}

	/// <summary>
	/// Builds the untranslated Russian sentence for task 1 or 2 by filling in its limit. It returns
	/// an empty string for any other num or an unknown type. Start passes the result to the
	/// translator, so the wording must match the translator's keys.
	/// </summary>
	string generateTaskText(int num) {
		if (num == 1) {
			switch ((int)firstTask [0]) {
			case 1:
				return "Пройдите уровень за " + (int)firstTask [1] + " секунд.";
			case 2:
				return "Потеряйте не более " + (int)firstTask[1] + " жизни(-ей).";
			case 3:
				return "Подберите не более " + (int)firstTask [1] + " бонуса(-ов).";
			case 4:
				return "Полностью захватите выделенную область.";
			case 5:
				return "Оставьте выделенную область не захваченной.";
			case 6:
				return "Захватите " + (int)firstTask [1] + "% или более территории за один раз.";
			case 7:
				return "Отсеките территорию не более " + (int)firstTask [1] + " раз.";
			}
		}
		if (num == 2) {
			switch ((int)secondTask [0]) {
			case 1:
				return "Пройдите уровень за " + (int)secondTask [1] + " секунд.";
			case 2:
				return "Потеряйте не более " + (int)secondTask [1] + " жизни(-ей).";
			case 3:
				return "Подберите не более " + (int)secondTask [1] + " бонуса(-ов).";
			case 4:
				return "Полностью захватите выделенную область.";
			case 5:
				return "Оставьте выделенную область не захваченной.";
			case 6:
				return "Захватите " + (int)secondTask [1] + "% или более территории за один раз.";
			case 7:
				return "Отсеките территорию не более " + (int)secondTask [1] + " раз.";
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Puts in at most one line break: the last space within the first lengthOfOne characters
	/// becomes a newline. For a 40 character string with spaces at positions 10 and 22 and limit
	/// 25, position 22 is replaced and the remaining 17 characters form the second line.
	/// </summary>
	string editString(string str, int lengthOfOne) {
		if (str.Length <= lengthOfOne) {
			return str;
		}
		int index = 0;
		for (int i = 0; i < lengthOfOne; i++) {
			if (str [i] == ' ')
				index = i;
		}
		str = str.Remove (index, 1).Insert (index, "\n");
		return str;
	}

	/// <summary>
	/// Called once the level is won. It adds one star per met goal plus one for finishing, giving 1
	/// to 3. The time check uses whole seconds, so 75.9 s still meets a 75 s limit. Type 6 needs
	/// the value at or above its threshold; the other counters must stay at or below their limits.
	/// </summary>
	public void checkTasks() {
		switch ((int)firstTask[0]) {
		case 1:
			if (Mathf.FloorToInt(timer) <= (int)firstTask[1])
				stars++;
			break;
		case 2:
			if (lostLifes <= (int)firstTask[1])
				stars++;
			break;
		case 3:
			if (bonuses <= (int)firstTask[1])
				stars++;
			break;
		case 4:
			if (seized)
				stars++;
			break;
		case 5:
			if (untouched)
				stars++;
			break;
		case 6:
			if (onceCaptured >= (int)firstTask[1])
				stars++;
			break;
		case 7:
			if (attempts <= (int)firstTask[1])
				stars++;
			break;
		}
		switch ((int)secondTask[0]) {
		case 1:
			if (Mathf.FloorToInt(timer) <= (int)secondTask[1])
				stars++;
			break;
		case 2:
			if (lostLifes <= (int)secondTask[1])
				stars++;
			break;
		case 3:
			if (bonuses <= (int)secondTask[1])
				stars++;
			break;
		case 4:
			if (seized)
				stars++;
			break;
		case 5:
			if (untouched)
				stars++;
			break;
		case 6:
			if (onceCaptured >= (int)secondTask[1])
				stars++;
			break;
		case 7:
			if (attempts <= (int)secondTask[1])
				stars++;
			break;
		}
		stars += 1; // за то что просто прошел
		int bestStars = 0; // лучший результат на этом уровне до этого раза
		// GetInt returns 0 when the key is missing, so a first win counts as no previous stars.
		bestStars = PlayerPrefs.GetInt("StarsOfLevel" + (level - LevelSelect.endlessLevelsNum));
		// Must run with the old best before it is overwritten, so coins are paid only for stars
		// beyond the previous record.
		addCoinsForStars (bestStars);
		// нужно проверить лучший результат и текущий, сохранить новый лучший
		if (PlayerPrefs.HasKey ("StarsOfLevel" + (level - LevelSelect.endlessLevelsNum))) {
			// лучший результат больше или меньше
			if (stars > PlayerPrefs.GetInt ("StarsOfLevel" + (level - LevelSelect.endlessLevelsNum))) {
				PlayerPrefs.SetInt ("StarsOfLevel" + (level - LevelSelect.endlessLevelsNum), stars);
			}
		} else {
			// рекордов нету
			PlayerPrefs.SetInt ("StarsOfLevel" + (level - LevelSelect.endlessLevelsNum), stars);
		}
		// выводим все на экран
		StartCoroutine(starsAppearence(bestStars));
	}

	/// <summary>
	/// The first star always shows, because stars is at least 1. Stars earned before play the
	/// "static" clip and new ones play "newStar" with their coin label. Real-time waits space the
	/// reveals even if the game is paused through timeScale. For example, with best 1 and stars 3:
	/// static first star, 0.4 s, new second, 0.5 s, new third.
	/// </summary>
	IEnumerator starsAppearence(int bestStars) {
		GameObject starSprite = GameObject.Find ("First star").transform.Find ("Star").gameObject;
		starSprite.SetActive (true);
		// если первая звезда открыта
		if (bestStars >= 1) {
			starSprite.GetComponent<Animator> ().Play ("static"); // активируем обычную звезду
		}
		else {
			starSprite.GetComponent<Animator> ().Play ("newStar"); // активируем появление первой звезды
			// активируем и выводим плюсик монет в призрачном варианте
			GameObject.Find("First star").transform.Find("Coins").gameObject.SetActive(true);
		}
		if (stars > 1) {
			starSprite = GameObject.Find ("Second star").transform.Find ("Star").gameObject;
			// если вторая звезда открыта
			if (bestStars >= 2) {
				starSprite.SetActive (true);
				starSprite.GetComponent<Animator> ().Play ("static");
				// With all three stars already earned, the second and third appear at once with no
				// pause.
				if (bestStars != 3) // если не открыто 3 звезды
					yield return new WaitForSecondsRealtime (0.4f); // то покажем вторую с небольшой паузой
			} 
			else {
				yield return new WaitForSecondsRealtime (0.4f);
				starSprite.SetActive (true);
				starSprite.GetComponent<Animator> ().Play ("newStar"); // активируем появление второй звезды
				// активируем и выводим плюсик монет в призрачном варианте
				GameObject.Find("Second star").transform.Find("Coins").gameObject.SetActive(true);
			}
			if (stars > 2) {
				starSprite = GameObject.Find ("Third star").transform.Find ("Star").gameObject;
				// если третья звезда открыта
				if (bestStars >= 3) {
					starSprite.SetActive (true);
					starSprite.GetComponent<Animator> ().Play ("static");
				} 
				else {
					yield return new WaitForSecondsRealtime (0.5f);
					starSprite.SetActive (true);
					starSprite.GetComponent<Animator> ().Play ("newStar"); // активируем появление третьей звезды
					// активируем и выводим плюсик монет в призрачном варианте
					GameObject.Find("Third star").transform.Find("Coins").gameObject.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// Walks from the current star count down to just above the old best. For stars 3 and best 1 it
	/// calls i = 3 and 2, grants the coins for each and writes "+amount" into the label of Stars
	/// child i - 1, so those children must stay ordered first to third.
	/// </summary>
	void addCoinsForStars(int bestStars) {
		if (stars > bestStars) {
			for (int i = stars; i > bestStars; i--) {
				GameObject.Find ("Stars").transform.GetChild (i - 1).Find ("Coins").Find ("Bonus coins").GetComponent<TextMesh> ().text = "+" + XonixCoins.addCoinsForStarOfLevel (level - LevelSelect.endlessLevelsNum, i);
			}
		}
	}

	/// <summary>
	/// Each of these counters only grows, so showTaskGreenRed can turn its panel red but never
	/// back.
	/// </summary>
	public void incLostLifes() {
		lostLifes++;
		showTaskGreenRed (2, lostLifes);
	}

	public void incBonuses() {
		bonuses++;
		showTaskGreenRed (3, bonuses);
	}

	/// <summary>
	/// Asks FieldManager whether a zone is fully captured (true) or untouched (false) and updates
	/// the status sprite only when the answer changes. A lost capture drops back to warning because
	/// it can be regained, while a touched red zone shows failed. seized and untouched are single
	/// flags, so the value checkCheck tasks later score is the last one stored here.
	/// </summary>
	public void checkSelectedZone() {
		bool seizedNow;
		if ((int)firstTask [0] == 4) {
			seizedNow = fm.checkSelectedPart((ArrayList)firstTask[1], true);
			if (seizedNow != seized) {
				if (seizedNow)
					taskStatus1.GetComponent<SpriteRenderer> ().sprite = completed;
				else
					taskStatus1.GetComponent<SpriteRenderer> ().sprite = warning;
				seized = seizedNow;
			}
		}
		if ((int)secondTask [0] == 4) {
			seizedNow = fm.checkSelectedPart((ArrayList)secondTask[1], true);
			if (seizedNow != seized) {
				if (seizedNow)
					taskStatus2.GetComponent<SpriteRenderer> ().sprite = completed;
				else
					taskStatus2.GetComponent<SpriteRenderer> ().sprite = warning;
				seized = seizedNow;
			}
		}
		if ((int)firstTask [0] == 5) {
			bool untouchedNow = fm.checkSelectedPart((ArrayList)firstTask [1], false);
			if (untouchedNow != untouched) {
				if (untouchedNow)
					taskStatus1.GetComponent<SpriteRenderer> ().sprite = completed;
				else
					taskStatus1.GetComponent<SpriteRenderer> ().sprite = failed;
				untouched = untouchedNow;
			}
		}
		if ((int)secondTask [0] == 5) {
			bool untouchedNow = fm.checkSelectedPart((ArrayList)secondTask [1], false);
			if (untouchedNow != untouched) {
				if (untouchedNow)
					taskStatus2.GetComponent<SpriteRenderer> ().sprite = completed;
				else
					taskStatus2.GetComponent<SpriteRenderer> ().sprite = failed;
				untouched = untouchedNow;
			}
		}
	}

	/// <summary>
	/// Calls that do not beat the stored best are ignored. Once the best reaches the threshold, the
	/// panel turns green and completed, and the colour check keeps this from repeating.
	/// </summary>
	public void setOnceCaptured(int value) {
		if (value > onceCaptured) {
			onceCaptured = value;
			if ((int)firstTask [0] == 6) {
				taskProgress1.GetComponent<TextMesh> ().text = onceCaptured + "/" + (int)firstTask [1];
				if ((onceCaptured >= (int)firstTask [1]) && (taskProgress1.GetComponent<TextMesh> ().color != green)) {
					taskProgress1.GetComponent<TextMesh> ().color = green;
					taskStatus1.GetComponent<SpriteRenderer> ().sprite = completed;
				}
			}
			if ((int)secondTask [0] == 6) {
				taskProgress2.GetComponent<TextMesh> ().text = onceCaptured + "/" + (int)secondTask [1];
				if ((onceCaptured >= (int)secondTask [1]) && (taskProgress2.GetComponent<TextMesh> ().color != green)) {
					taskProgress2.GetComponent<TextMesh> ().color = green;
					taskStatus2.GetComponent<SpriteRenderer> ().sprite = completed;
				}
			}
		}
	}

	public void incAttempts() {
		attempts++;
		showTaskGreenRed (7, attempts);
	}

	/// <summary>
	/// Updates every task whose type equals numOfTask to "value/limit". It turns the panel red with
	/// the failed sprite once value goes over the limit: with limit 8, a value of 8 stays green and
	/// 9 fails.
	/// </summary>
	void showTaskGreenRed(int numOfTask, int value) {
		if ((int)firstTask [0] == numOfTask) {
			taskProgress1.GetComponent<TextMesh> ().text = value + "/" + (int)firstTask [1];
			if ((value > (int)firstTask[1]) && (taskProgress1.GetComponent<TextMesh> ().color != red)) {
				taskProgress1.GetComponent<TextMesh> ().color = red;
				taskStatus1.GetComponent<SpriteRenderer> ().sprite = failed;
			}
		}
		if ((int)secondTask [0] == numOfTask) {
			taskProgress2.GetComponent<TextMesh> ().text = value + "/" + (int)secondTask [1];
			if ((value > (int)secondTask[1]) && (taskProgress2.GetComponent<TextMesh> ().color != red)) {
				taskProgress2.GetComponent<TextMesh> ().color = red;
				taskStatus2.GetComponent<SpriteRenderer> ().sprite = failed;
			}
		}
	}

	/// <summary>
	/// Grid cell (11,16) sits at world (20,15). Grid y is added to world x and grid x is subtracted
	/// from world y (later used as z). Example: grid (18.5,16) has offset (7.5,0), giving world
	/// (20, 7.5).
	/// </summary>
	public Vector2 getWorldCoords(Vector2 vect) {
		Vector2 world = new Vector2 (20, 15); // 0:0
		Vector2 gridCentre = new Vector2 (11, 16);
		Vector2 offset = vect - gridCentre;
		world.x += offset.y;
		world.y -= offset.x;
		return world;
	}

	/// <summary>
	/// level is 1-based; 0 or anything above 40 goes outside the array and throws
	/// IndexOutOfRangeException.
	/// </summary>
	public ArrayList getTasksOfLevel(int level) {return tasks[level - 1];}
}
