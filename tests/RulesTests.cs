// Rules that the game rests on: the saved values' encoding, coins, number formatting, translation
// and the cloud save's data format.
using UnityEngine;
using Xunit;

public class RulesTests
{
    [Fact]
    public void EncryptionRoundTripsAndHidesTheValue()
    {
        // Twenty digits is more than long.MaxValue holds, so the round trip is checked on a value
        // that only fits as a string.
        string encoded = Encryption.Encode("12345678901234567890", Encryption.key);
        Assert.NotEqual("12345678901234567890", encoded);
        Assert.Equal("12345678901234567890", Encryption.Decode(encoded, Encryption.key));
        // Input that is not base64 makes Decode throw FormatException instead of returning a
        // value.
        Assert.Throws<System.FormatException>(() => Encryption.Decode("not base64!", Encryption.key));
    }

    [Fact]
    public void CoinsStartAt250AndASpendLargerThanTheBalanceChangesNothing()
    {
        Game.Start(8);
        // A new save holds 250 coins, and getCoins returns the balance as a decimal string.
        Assert.Equal("250", XonixCoins.getCoins());
        // decCoins takes the amount already encoded. When the amount exceeds the balance, it
        // returns false and leaves the balance as it was.
        Assert.False(XonixCoins.decCoins(Encryption.Encode("251", Encryption.key)));
        Assert.Equal("250", XonixCoins.getCoins());
        Assert.True(XonixCoins.decCoins(Encryption.Encode("50", Encryption.key)));
        // The balance is 250 − 50 + 10 = 210. The total-coins counter reads 260, the starting 250
        // plus the 10 earned, so a spend lowers only the balance.
        XonixCoins.incCoins(10);
        Assert.Equal("210", XonixCoins.getCoins());
        Assert.Equal("260", Encryption.Decode(PlayerPrefs.GetString("S total coins"), Encryption.key));
    }

    [Fact]
    public void NumbersAreGroupedInThrees()
    {
        // Digits are grouped in threes from the right with single spaces, for both the int and the
        // string overloads. So 999 has no separator and 1000 gets one.
        Assert.Equal("1 234 567", ScoreManager.numToString(1234567));
        Assert.Equal("999", ScoreManager.numToString("999"));
        Assert.Equal("1 000", ScoreManager.numToString("1000"));
    }

    [Fact]
    public void TranslatorReplacesLongerPhrasesFirstAndRemembersTheLanguage()
    {
        Game.Start(0);
        Translator translator = Game.Get<Translator>("Canvas");
        // Russian maps to English by default, and a phrase inside a longer text is replaced while
        // the number after it is kept.
        Assert.Equal("Levels", translator.translateText("Уровни"));
        Assert.Equal("Level 5", translator.translateText("Уровень 5"));
        // changeLanguage switches to Russian and stores "RU" under "Language"; translation then
        // runs from English to Russian.
        translator.changeLanguage();
        Assert.Equal("RU", PlayerPrefs.GetString("Language"));
        Assert.Equal("Уровни", translator.translateText("Levels"));
    }

    [Fact]
    public void CloudDataRoundTripsThroughOverwrite()
    {
        Game.Start(0);
        XonixCoins.incCoins(500);
        PlayerPrefs.SetInt("LevelsComplete", 7);
        PlayerPrefs.SetInt("StarsOfLevel40", 3);
        PlayerPrefs.SetInt("Best score 5", 1234);
        PlayerPrefs.SetFloat("SE max multiplier", 1.7f);
        CloudSave cloud = Game.Get<CloudSave>("Canvas");
        // The string must come out the same after DeleteAll and OverwriteData, so every key set
        // above is carried in the cloud data and written back.
        string data = cloud.PrepareDataForStorage();
        PlayerPrefs.DeleteAll();
        cloud.OverwriteData(data);
        Assert.Equal(data, cloud.PrepareDataForStorage());
        Assert.Equal(7, PlayerPrefs.GetInt("LevelsComplete"));
        Assert.Equal(3, PlayerPrefs.GetInt("StarsOfLevel40"));
        Assert.Equal(1.7f, PlayerPrefs.GetFloat("SE max multiplier"));
    }
}
