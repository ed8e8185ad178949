/*
 * Switches interface text between English and Russian by plain substring replacement. A static
 * table of 96 phrase pairs is indexed by the EN and RU constants. Awake settles the language from
 * the saved preference or the system language. Start gathers a few text meshes on level scenes and
 * rewrites every registered text, and changeLanguage flips the language, saves it and rewrites
 * them again. translateText swaps phrases of prevLanguage for those of currLanguage, so the two
 * fields must name the language the texts are shown in and the one wanted.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Translator : MonoBehaviour
{
    /// <summary>
    /// UI texts assigned in the inspector. Their text is rewritten in place, so each pass reads
    /// what the previous one left.
    /// </summary>
    public UnityEngine.UI.Text[] staticText;
    /// <summary>
    /// Text meshes assigned in the inspector. On level scenes Start overwrites the first four
    /// slots, so the array needs at least four entries there.
    /// </summary>
    public TextMesh[] staticTextMesh;
    
    /// <summary>
    /// Column indices into each dictionary pair: item 0 is the English phrase and item 1 the
    /// Russian one.
    /// </summary>
    public const int EN = 0;
    public const int RU = 1;
    
    /// <summary>
    /// Language the texts are currently shown in, which translateText searches for.
    /// </summary>
    private int prevLanguage = RU;
    /// <summary>
    /// Language the texts are turned into. It starts at 0, which is EN, so with no saved or
    /// Russian-family setting the texts become English.
    /// </summary>
    private int currLanguage;
    /// <summary>
    /// Shared by all instances and filled once by the static constructor. Every one of the 96 slots
    /// must hold a two-item list, because translateText reads each slot without a null check.
    /// </summary>
    private static ArrayList[] dictionary= new ArrayList[96];
    
    
    /// <summary>
    /// Entry order matters. translateText works from index 0 upward, so a longer phrase placed
    /// before a shorter one it contains is converted whole before the shorter one can split it.
    /// </summary>
    static Translator()
    {
        dictionary[0] = new ArrayList();
        dictionary[0].Add("Swipe up the screen by your finger");
        dictionary[0].Add("Проведите пальцем вверх");
                
        dictionary[1] = new ArrayList();
        dictionary[1].Add("Swipe left the screen by your finger");
        dictionary[1].Add("Проведите пальцем влево");
        
        dictionary[2] = new ArrayList();
        dictionary[2].Add("This is a sea");
        dictionary[2].Add("Это море");
        
        dictionary[3] = new ArrayList();
        dictionary[3].Add("This is a land");
        dictionary[3].Add("Это суша");

        dictionary[4] = new ArrayList();
        dictionary[4].Add("Capture needed quantity of the territory of sea for win");
        dictionary[4].Add("Захватите нужное количество моря для победы");

        dictionary[5] = new ArrayList();
        dictionary[5].Add("Tap on the screen for stop");
        dictionary[5].Add("Нажмите на экран, чтобы остановиться");
        
        dictionary[6] = new ArrayList();
        dictionary[6].Add("You can stop only by the land");
        dictionary[6].Add("Остановиться можно лишь на суше");

        dictionary[7] = new ArrayList();
        dictionary[7].Add("This is the sea enemy");
        dictionary[7].Add("Это морской враг");

        dictionary[8] = new ArrayList();
        dictionary[8].Add("He can only move by sea");
        dictionary[8].Add("Он может перемещаться только по морю");

        dictionary[9] = new ArrayList();
        dictionary[9].Add("Beware of him or you will lost your life");
        dictionary[9].Add("Остерегайтесь его, иначе вы потеряете жизнь");

        dictionary[10] = new ArrayList();
        dictionary[10].Add("Now finish this level to the end");
        dictionary[10].Add("А теперь пройдите этот уровень до конца");

        dictionary[11] = new ArrayList();
        dictionary[11].Add("This is a bonus");
        dictionary[11].Add("Это бонус");

        dictionary[12] = new ArrayList();
        dictionary[12].Add("Get to it to pick up");
        dictionary[12].Add("Доберитесь до него, чтобы подобрать");

        dictionary[13] = new ArrayList();
        dictionary[13].Add("Remember, if the enemy will take it more early than you, it will be destroyed");
        dictionary[13].Add("Помните, что если враги доберутся до него раньше, то он будет уничтожен");

        dictionary[14] = new ArrayList();
        dictionary[14].Add("Bonuses can give more speed for you, slow the enemy and gift one more life");
        dictionary[14].Add("Бонусы могут ускорять игрока, замедлять врагов и давать дополнительную жизнь");

        dictionary[15] = new ArrayList();
        dictionary[15].Add("Bonuse's time of action depends from the DURATION characteristic");
        dictionary[15].Add("Время действия бонуса зависит от характеристики ДЛИТЕЛЬНОСТЬ");

        dictionary[16] = new ArrayList();
        dictionary[16].Add("frequency of their spawning - from the LUCK characteristic");
        dictionary[16].Add("частота их выпадения - от характеристики УДАЧА");

        dictionary[17] = new ArrayList();
        dictionary[17].Add("Now pick up it fast");
        dictionary[17].Add("А теперь подберите его поскорее");

        dictionary[18] = new ArrayList();
        dictionary[18].Add("You can take back the type of control in any moment");
        dictionary[18].Add("Вы можете сменить тип управления обратно в любой момент");

        dictionary[19] = new ArrayList();
        dictionary[19].Add("You can switch control by the type");
        dictionary[19].Add("Вы можете сменить тип управления");

        dictionary[20] = new ArrayList();
        dictionary[20].Add("Push on the pause button and chose the needed item of menu");
        dictionary[20].Add("Нажмите на паузу и выберите нужный пункт меню");

        dictionary[21] = new ArrayList();
        dictionary[21].Add("Use a joystick to control your move");
        dictionary[21].Add("Используйте джойстик для управления");

        dictionary[22] = new ArrayList();
        dictionary[22].Add("Good luck");
        dictionary[22].Add("Удачи");

        dictionary[23] = new ArrayList();
        dictionary[23].Add("Select the type of control");
        dictionary[23].Add("Выберите тип управления");

        dictionary[24] = new ArrayList();
        dictionary[24].Add("Drag the joystick to a convenient location for you");
        dictionary[24].Add("Перетяните джойстик в удобное для вас место");

        dictionary[25] = new ArrayList();
        dictionary[25].Add("Set the desired size");
        dictionary[25].Add("Установите необходимый размер");

        dictionary[26] = new ArrayList();
        dictionary[26].Add("General statistics");
        dictionary[26].Add("Общая статистика");

        dictionary[27] = new ArrayList();
        dictionary[27].Add("Endless mode statistics");
        dictionary[27].Add("Статистика бесконечного режима");

        dictionary[28] = new ArrayList();
        dictionary[28].Add("Collected stars");
        dictionary[28].Add("Набрано звёзд");

        // This phrase is replaced whole before entry 85 runs, so by then the word coins inside it
        // is already gone and is not converted a second time.
        dictionary[29] = new ArrayList();
        dictionary[29].Add("Collected coins for all time");
        dictionary[29].Add("Набрано монет за всё время");

        dictionary[30] = new ArrayList();
        dictionary[30].Add("Number of balls");
        dictionary[30].Add("Количество шаров");

        dictionary[31] = new ArrayList();
        dictionary[31].Add("Picked up bonuses");
        dictionary[31].Add("Бонусов подобрано");

        dictionary[32] = new ArrayList();
        dictionary[32].Add("Cut off parts of the sea");
        dictionary[32].Add("Отсечено частей моря");

        dictionary[33] = new ArrayList();
        dictionary[33].Add("Lost lives");
        dictionary[33].Add("Потеряно жизней");

        dictionary[34] = new ArrayList();
        dictionary[34].Add("Distance traveled by sea");
        dictionary[34].Add("Пройденное по морю расстояние");

        dictionary[35] = new ArrayList();
        dictionary[35].Add("Max.");
        dictionary[35].Add("Макс.");

        dictionary[36] = new ArrayList();
        dictionary[36].Add("score multiplier");
        dictionary[36].Add("множитель очков");

        dictionary[37] = new ArrayList();
        dictionary[37].Add("of collected coins for 1 game");
        dictionary[37].Add("собранных монет за 1 игру");

        dictionary[38] = new ArrayList();
        dictionary[38].Add("The largest cut off part of the sea");
        dictionary[38].Add("Наибольшая отсечённая часть моря");

        dictionary[39] = new ArrayList();
        dictionary[39].Add("time bonus");
        dictionary[39].Add("бонус за время");

        // This pair is the same as entry 68. Whichever comes first does the replacement, and the
        // later one finds nothing left to match.
        dictionary[40] = new ArrayList();
        dictionary[40].Add("picked up bonuses for 1 game");
        dictionary[40].Add("подобранных бонусов за 1 игру");

        // Worked example: "Finish the level in no more than 30 seconds" becomes "Пройдите уровень
        // за 30 секунд" through entries 41 and 42. Entry 63, a prefix of this phrase, runs later
        // and no longer matches.
        dictionary[41] = new ArrayList();
        dictionary[41].Add("Finish the level in no more than");
        dictionary[41].Add("Пройдите уровень за");

        dictionary[42] = new ArrayList();
        dictionary[42].Add("seconds");
        dictionary[42].Add("секунд");

        dictionary[43] = new ArrayList();
        dictionary[43].Add("Lose no more than");
        dictionary[43].Add("Потеряйте не более");

        // Entries 44 and 46 hold the plural hints as written. The number placed before them is not
        // part of any key and passes through untouched.
        dictionary[44] = new ArrayList();
        dictionary[44].Add("life(-ves)");
        dictionary[44].Add("жизни(-ей)");

        dictionary[45] = new ArrayList();
        dictionary[45].Add("Pick up no more than");
        dictionary[45].Add("Подберите не более");

        dictionary[46] = new ArrayList();
        dictionary[46].Add("bonus(-es)");
        dictionary[46].Add("бонуса(-ов)");

        dictionary[47] = new ArrayList();
        dictionary[47].Add("Capture the selected area totally");
        dictionary[47].Add("Полностью захватите выделенную область");

        dictionary[48] = new ArrayList();
        dictionary[48].Add("Leave the selected area fully unoccupied");
        dictionary[48].Add("Оставьте выделенную область не захваченной");

        dictionary[49] = new ArrayList();
        dictionary[49].Add("Capture");
        dictionary[49].Add("Захватите");

        // This key begins at the percent sign, so a number written directly before it is left as
        // is while the rest is translated.
        dictionary[50] = new ArrayList();
        dictionary[50].Add("% or more of the territory for the one time");
        dictionary[50].Add("% или более территории за один раз");

        dictionary[51] = new ArrayList();
        dictionary[51].Add("Cut off the territory no more than");
        dictionary[51].Add("Отсеките территорию не более");

        dictionary[52] = new ArrayList();
        dictionary[52].Add("Try again");
        dictionary[52].Add("Попробуйте ещё раз");

        dictionary[53] = new ArrayList();
        dictionary[53].Add("Rate our game!");
        dictionary[53].Add("Оцените нашу игру!");

        dictionary[54] = new ArrayList();
        dictionary[54].Add("RATE");
        dictionary[54].Add("ОЦЕНИТЬ");

        dictionary[55] = new ArrayList();
        dictionary[55].Add("No, thanks");
        dictionary[55].Add("Нет, спасибо");

        dictionary[56] = new ArrayList();
        dictionary[56].Add("Maybe later");
        dictionary[56].Add("Может быть, позже");

        dictionary[57] = new ArrayList();
        dictionary[57].Add("Privacy policy");
        dictionary[57].Add("Политика конфиденциальности");

        dictionary[58] = new ArrayList();
        dictionary[58].Add("READ");
        dictionary[58].Add("ЧИТАТЬ");

        // Entries 59 and 60 hold two halves of one prompt, and each half is replaced on its own.
        // Text that shows them must therefore contain each half as this exact substring.
        dictionary[59] = new ArrayList();
        dictionary[59].Add("For exit press");
        dictionary[59].Add("Нажмите снова,");

        dictionary[60] = new ArrayList();
        dictionary[60].Add("Back button again");
        dictionary[60].Add("чтобы выйти");

        dictionary[61] = new ArrayList();
        dictionary[61].Add("Show video");
        dictionary[61].Add("Посмотрите видео,");

        dictionary[62] = new ArrayList();
        dictionary[62].Add("to get last chance");
        dictionary[62].Add("чтобы получить жизнь");

        dictionary[63] = new ArrayList();
        dictionary[63].Add("Finish the level");
        dictionary[63].Add("Пройдите уровень");

        dictionary[64] = new ArrayList();
        dictionary[64].Add("Get total");
        dictionary[64].Add("Наберите в общем");

        dictionary[65] = new ArrayList();
        dictionary[65].Add("to unlock");
        dictionary[65].Add("для открытия");

        dictionary[66] = new ArrayList();
        dictionary[66].Add("New record");
        dictionary[66].Add("Новый рекорд");

        dictionary[67] = new ArrayList();
        dictionary[67].Add("times");
        dictionary[67].Add("раз");

        dictionary[68] = new ArrayList();
        dictionary[68].Add("time bonus");
        dictionary[68].Add("бонус за время");

        dictionary[69] = new ArrayList();
        dictionary[69].Add("Thanks for installing the game Taсtum");
        dictionary[69].Add("Спасибо за установку игры Тактум");

        dictionary[70] = new ArrayList();
        dictionary[70].Add("Get your reward");
        dictionary[70].Add("Вот ваша награда");

        dictionary[71] = new ArrayList();
        dictionary[71].Add("Try our new game and get");
        dictionary[71].Add("Попробуйте нашу новую игру и получите");

        dictionary[72] = new ArrayList();
        dictionary[72].Add("Thanks");
        dictionary[72].Add("Спасибо");

        dictionary[73] = new ArrayList();
        dictionary[73].Add("Levels");
        dictionary[73].Add("Уровни");

        dictionary[74] = new ArrayList();
        dictionary[74].Add("Choose");
        dictionary[74].Add("Выбрать");

        dictionary[75] = new ArrayList();
        dictionary[75].Add("Get");
        dictionary[75].Add("Получите");

        dictionary[76] = new ArrayList();
        dictionary[76].Add("Buy");
        dictionary[76].Add("Купить");

        dictionary[77] = new ArrayList();
        dictionary[77].Add("Unlock");
        dictionary[77].Add("Разблокировать");

        dictionary[78] = new ArrayList();
        dictionary[78].Add("Selected");
        dictionary[78].Add("Выбрано");

        dictionary[79] = new ArrayList();
        dictionary[79].Add("Lifes");
        dictionary[79].Add("Жизни");

        dictionary[80] = new ArrayList();
        dictionary[80].Add("Speed");
        dictionary[80].Add("Скорость");

        dictionary[81] = new ArrayList();
        dictionary[81].Add("Duration");
        dictionary[81].Add("Длительность");

        dictionary[82] = new ArrayList();
        dictionary[82].Add("Luck");
        dictionary[82].Add("Удача");

        dictionary[83] = new ArrayList();
        dictionary[83].Add("Upgrade");
        dictionary[83].Add("Улучшить");

        dictionary[84] = new ArrayList();
        dictionary[84].Add("Maxed");
        dictionary[84].Add("Максимум");

        dictionary[85] = new ArrayList();
        dictionary[85].Add("coins");
        dictionary[85].Add("монет");

        dictionary[86] = new ArrayList();
        dictionary[86].Add("Loading");
        dictionary[86].Add("Загрузка");

        dictionary[87] = new ArrayList();
        dictionary[87].Add("Total");
        dictionary[87].Add("Общий");

        dictionary[88] = new ArrayList();
        dictionary[88].Add("Best");
        dictionary[88].Add("Лучший");

        dictionary[89] = new ArrayList();
        dictionary[89].Add("Your");
        dictionary[89].Add("Ваш");

        dictionary[90] = new ArrayList();
        dictionary[90].Add("Current");
        dictionary[90].Add("Текущий");

        // Matching is case-sensitive, so entry 91 converts lowercase score and entry 95 the
        // capitalised Score; neither catches the other.
        dictionary[91] = new ArrayList();
        dictionary[91].Add("score");
        dictionary[91].Add("счёт");

        dictionary[92] = new ArrayList();
        dictionary[92].Add("Level");
        dictionary[92].Add("Уровень");

        dictionary[93] = new ArrayList();
        dictionary[93].Add("VICTORY");
        dictionary[93].Add("ПОБЕДА");

        dictionary[94] = new ArrayList();
        dictionary[94].Add("Game over");
        dictionary[94].Add("Вы проиграли");

        dictionary[95] = new ArrayList();
        dictionary[95].Add("Score");
        dictionary[95].Add("Счёт");
    }
    
    /// <summary>
    /// Runs before Start, so the language is settled before the first translation pass. A saved
    /// preference wins. A saved value other than EN or RU leaves the defaults: English as target,
    /// Russian as source.
    /// </summary>
    void Awake()
    {
        if (PlayerPrefs.HasKey("Language"))
        {
            if (PlayerPrefs.GetString("Language") == "EN")
            {
                currLanguage = EN;
                prevLanguage = RU;
            }
            else if (PlayerPrefs.GetString("Language") == "RU")
            {
                currLanguage = RU;
                prevLanguage = EN;
            }
        }
        else if (Application.systemLanguage == SystemLanguage.Russian || Application.systemLanguage == SystemLanguage.Belarusian
                || Application.systemLanguage == SystemLanguage.Estonian || Application.systemLanguage == SystemLanguage.Latvian
                || Application.systemLanguage == SystemLanguage.Ukrainian || Application.systemLanguage == SystemLanguage.Lithuanian)

        {
            // With no saved preference, Russian and the listed neighbouring system languages
            // select Russian and save it. Any other system language keeps the defaults and saves
            // nothing, so the check repeats on the next launch.
            currLanguage = RU;
            prevLanguage = EN;
            PlayerPrefs.SetString("Language", "RU");
        }
    }

    void Start()
    {
        // Requires a LevelSelect component on the same object.
        int level = gameObject.GetComponent<LevelSelect>().getLevelNum();
        // Level 0 keeps the inspector-assigned meshes. Any other level replaces the first four
        // with meshes found by child path. If a child on a path is missing, Find returns null and
        // the chained call throws.
        if (level != 0)
        {
            staticTextMesh[0] = transform.Find("Load window").Find("Menu border").Find("Title").GetComponent<TextMesh>();
            staticTextMesh[1] = transform.Find("Control settings").Find("Menu border").Find("Text").GetComponent<TextMesh>();
            staticTextMesh[2] = transform.Find("Joystick settings").Find("Text").GetComponent<TextMesh>();
            staticTextMesh[3] = transform.Find("Last chance window").Find("Menu border").Find("Title").GetComponent<TextMesh>();
        }
        // Runs once per scene load, turning the registered texts from prevLanguage into
        // currLanguage.
        translateStaticText();
    }

    /// <summary>
    /// Toggles between the two languages and saves the choice. After the swap, prevLanguage names
    /// the language the texts were just shown in, so the next pass converts them back the other
    /// way.
    /// </summary>
    public void changeLanguage()
    {
        if (currLanguage == EN)
        {
            PlayerPrefs.SetString("Language", "RU");
            currLanguage = RU;
            prevLanguage = EN;
        }
        else
        {
            PlayerPrefs.SetString("Language", "EN");
            currLanguage = EN;
            prevLanguage = RU;
        }
        translateStaticText();
    }
    
    /// <summary>
    /// Scans all 96 entries in index order, and each entry sees the output of the earlier ones.
    /// Text with no known phrase comes back unchanged, and a null text throws at the first
    /// Contains.
    /// </summary>
    public string translateText(string text)
    {
        for (int i = 0; i < dictionary.Length; i++)
        {
            // Each entry is an ArrayList of two boxed strings, so items are cast back to string
            // before use.
            ArrayList keyVal = dictionary[i];

            // This is an ordinal, case-sensitive test, and Replace then swaps every occurrence,
            // not just the first.
            if (text.Contains((string)keyVal[prevLanguage]))
            {
                text = text.Replace((string) keyVal[prevLanguage], (string) keyVal[currLanguage]);
            }
        }

        return text;
    }

    private void translateStaticText()
    {
        foreach (UnityEngine.UI.Text txt in staticText)
        {
            txt.text = translateText(txt.text);
        }
        
        // Covers the slots Start filled on level scenes as well as those set in the inspector.
        foreach (TextMesh txt in staticTextMesh)
        {
            txt.text = translateText(txt.text);
        }
    }
}
