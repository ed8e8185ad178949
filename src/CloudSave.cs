/*
 * Mirrors the player's PlayerPrefs to one Google Play Games saved game named "Cloud" as a single
 * underscore-separated ASCII string. SaveData and LoadData open the save with manual conflict
 * resolution and share OnSavedGameOpened, which either writes a fresh snapshot from
 * PrepareDataForStorage or reads the stored one. A read copy replaces local data only when it is
 * ahead on total coins, or tied on coins and ahead on distance; OverwriteData then reloads scene
 * 0. ResolveConflict applies a similar test between two server copies, and DeleteData opens the
 * same save and deletes it.
 */
using UnityEngine;

using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

using System.Text;
using UnityEngine.SceneManagement;

public class CloudSave : MonoBehaviour {
    private const string SAVE_NAME = "Cloud";
    /// <summary>
    /// Read by OnSavedGameOpened to choose between reading and writing once an open completes.
    /// </summary>
    private bool isSaving;

    public void DeleteData() {
        ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithManualConflictResolution(SAVE_NAME,
            DataSource.ReadCacheOrNetwork,
            true,
            ResolveConflict,
            OnSavedGameOpenedToDelete);
    }

    public void LoadData() {
        if (Social.localUser.authenticated) {
            // The same open callback serves load and save, so this flag picks the branch; each
            // request sets it when its own open completes, so a load and a save in flight together
            // each keep their own branch.
            ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithManualConflictResolution(SAVE_NAME,
                DataSource.ReadCacheOrNetwork,
                true,
                ResolveConflict,
                (status, game) => { isSaving = false; OnSavedGameOpened(status, game); });
        }
    }

    void CallbackFunc(SelectUIStatus status, ISavedGameMetadata game) { }

    public void SaveData() {
        if (Social.localUser.authenticated) {
            ((PlayGamesPlatform)Social.Active).SavedGame.OpenWithManualConflictResolution(SAVE_NAME,
                DataSource.ReadCacheOrNetwork,
                true,
                ResolveConflict,
                (status, game) => { isSaving = true; OnSavedGameOpened(status, game); });
        }
    }

    private void ResolveConflict(IConflictResolver resolver, ISavedGameMetadata original, byte[] originalData, ISavedGameMetadata unmerged, byte[] unmergedData) {
        // A copy with no data loses to the other. With both present, the original wins when
        // CompareData favours it, which includes a full tie.
        if (originalData == null) {
            resolver.ChooseMetadata(unmerged);
        } else if (unmergedData == null) {
            resolver.ChooseMetadata(original);
        } else {
            // Both copies are turned back into text with the same ASCII encoding SaveGame uses to
            // write them.
            string originalText = Encoding.ASCII.GetString(originalData);
            string unmergedText = Encoding.ASCII.GetString(unmergedData);

            if (CompareData(originalText, unmergedText)) {
                resolver.ChooseMetadata(original);
            } else {
                resolver.ChooseMetadata(unmerged);
            }
        }
    }

    void OnSavedGameOpened(SavedGameRequestStatus status, ISavedGameMetadata game) {
        if (status == SavedGameRequestStatus.Success) {
            if (!isSaving) {
                LoadGame(game);
            } else {
                SaveGame(game);
            }
        }
    }

    void OnSavedGameOpenedToDelete(SavedGameRequestStatus status, ISavedGameMetadata game) {
        if (status == SavedGameRequestStatus.Success) {
            ((PlayGamesPlatform)Social.Active).SavedGame.Delete(game);
        }
    }

    void LoadGame(ISavedGameMetadata game) {
        ((PlayGamesPlatform)Social.Active).SavedGame.ReadBinaryData(game, OnSavedGameDataRead);
    }

    void SaveGame(ISavedGameMetadata game) {
        string localData = PrepareDataForStorage();

        byte[] savedData = Encoding.ASCII.GetBytes(localData);

        SavedGameMetadataUpdate updatedMetadata;
        // The builder is given no changes, so the commit carries the new data with an empty
        // metadata update.
        SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();

        updatedMetadata = builder.Build();

        ((PlayGamesPlatform)Social.Active).SavedGame.CommitUpdate(game, updatedMetadata, savedData, OnSavedGameDataWritten);
    }

    void OnSavedGameDataRead(SavedGameRequestStatus status, byte[] savedData) {
        if (status == SavedGameRequestStatus.Success) {
            string cloudData;

            // An empty save becomes "0", which the one-argument CompareData treats as "keep local
            // data", so an empty cloud save leaves the device's data as it is.
            if (savedData.Length == 0) {
                cloudData = "0";
            } else {
                cloudData = Encoding.ASCII.GetString(savedData);
            }

            // OverwriteData runs only when the cloud copy is ahead of this device.
            if (CompareData(cloudData)) {
                OverwriteData(cloudData);
            }
        }
    }

    void OnSavedGameDataWritten(SavedGameRequestStatus status, ISavedGameMetadata game) { }

    public string PrepareDataForStorage() {
        // OverwriteData and CompareData index by the field positions below, so adding, removing or
        // reordering a field means changing those indices too. String keys missing locally are
        // written as "?", which OverwriteData skips and SplitForCompare treats as an encoded 250.
        string res = string.Empty;

        res += PlayerPrefs.GetString("S total coins", "?") + "_";           //0   
        res += PlayerPrefs.GetInt("S total balls", 1) + "_";                //1
        res += PlayerPrefs.GetString("S bonuses pick up", "?") + "_";       //2
        res += PlayerPrefs.GetString("S cut off", "?") + "_";               //3
        res += PlayerPrefs.GetString("S lost lifes", "?") + "_";            //4
        res += PlayerPrefs.GetString("S distance", "?") + "_";              //5

        res += PlayerPrefs.GetFloat("SE max multiplier", 1f) + "_";         //6
        res += PlayerPrefs.GetString("SE max coins", "?") + "_";            //7
        res += PlayerPrefs.GetInt("SE max cut off", 0) + "_";               //8
        res += PlayerPrefs.GetString("SE max time bonus", "?") + "_";       //9
        res += PlayerPrefs.GetInt("SE max bonuses", 0) + "_";               //10

        res += PlayerPrefs.GetInt("Tutorial swipe", 0) + "_";               //11
        res += PlayerPrefs.GetInt("Tutorial bonus", 0) + "_";               //12
        res += PlayerPrefs.GetInt("Tutorial joystick", 0) + "_";            //13

        res += PlayerPrefs.GetString("Xonix coins", "?") + "_";             //14

        // The ten per-ball flags take one field each, filling positions 15–24.
        for (int i = 1; i <= 10; i++) {
            res += PlayerPrefs.GetInt("Ball"+i+"isEnabled", 0) + "_";       //15-24
        }

        res += PlayerPrefs.GetInt("Choosen ball", 0) + "_";                 //25
        res += PlayerPrefs.GetInt("Unlocked ball", 0) + "_";                //26
        res += PlayerPrefs.GetInt("Lifes", 2) + "_";                        //27
        res += PlayerPrefs.GetInt("Speed", 2) + "_";                        //28
        res += PlayerPrefs.GetInt("Duration", 1) + "_";                     //29
        res += PlayerPrefs.GetInt("Luck", 1) + "_";                         //30
        res += PlayerPrefs.GetInt("Accel rate", 1) + "_";                   //31
        res += PlayerPrefs.GetInt("Slow rate", 1) + "_";                    //32
        res += PlayerPrefs.GetInt("Life rate", 1) + "_";                    //33
        res += PlayerPrefs.GetInt("VideoOnThisDay", 3) + "_";               //34
        res += PlayerPrefs.GetString("Curr date", "?") + "_";               //35
        res += PlayerPrefs.GetString("Language", "?") + "_";                //36
        res += PlayerPrefs.GetString("ControlType", "Swipe") + "_";         //37
        res += PlayerPrefs.GetInt("Rate reminder", 0) + "_";                //38

        // Each endless level adds two fields, best score then its K value, from position 39
        // onward.
        for (int i = 1; i <= LevelSelect.endlessLevelsNum; i++) {
            res += PlayerPrefs.GetInt("Best score " + i, 0) + "_";
            res += PlayerPrefs.GetInt("K" + i, 0) + "_";
        }

        res += PlayerPrefs.GetInt("LevelsComplete", 0) + "_";

        // The last star count is appended outside the loop so the string has no trailing
        // underscore and Split yields no empty final field.
        for (int i = 1; i < LevelSelect.normalLevelsNum; i++) {
            res += PlayerPrefs.GetInt("StarsOfLevel" + i, 0) + "_";
        }
        res += PlayerPrefs.GetInt("StarsOfLevel" + LevelSelect.normalLevelsNum, 0);

        return res;
    }

    private static bool CompareData(string cloudData) {
        if (cloudData == "0") {
            return false;
        }

        string[] cloud = SplitForCompare(cloudData);

        // A missing local total-coins key counts as an encoded 250. Cloud data wins when its
        // decoded coin total is higher, for example cloud 900 against local 600. On equal coins
        // the cloud distance must be strictly higher, so a full tie keeps local data.
        if (int.Parse(Encryption.Decode(cloud[0], Encryption.key)) > int.Parse(Encryption.Decode(PlayerPrefs.GetString("S total coins", Encryption.Encode("250", Encryption.key)), Encryption.key))) {
            return true;
        } else if (int.Parse(Encryption.Decode(cloud[0], Encryption.key)) == int.Parse(Encryption.Decode(PlayerPrefs.GetString("S total coins", Encryption.Encode("250", Encryption.key)), Encryption.key))) {
            if (int.Parse(Encryption.Decode(cloud[5], Encryption.key)) > int.Parse(Encryption.Decode(PlayerPrefs.GetString("S distance", Encryption.Encode("250", Encryption.key)), Encryption.key))) {
                return true;
            } else {
                return false;
            }
        } else {
            return false;
        }
    }

    private static bool CompareData(string originalData, string unmergedData) {
        string[] original = SplitForCompare(originalData);
        string[] unmerged = SplitForCompare(unmergedData);

        // Returns true when the original copy has more decoded coins, or equal coins and at least
        // as much distance; unlike the one-argument version, a tie favours the original.
        if (int.Parse(Encryption.Decode(original[0], Encryption.key)) > int.Parse(Encryption.Decode(unmerged[0], Encryption.key))) {
            return true;
        } else if (int.Parse(Encryption.Decode(original[0], Encryption.key)) == int.Parse(Encryption.Decode(unmerged[0], Encryption.key))) {
            if (int.Parse(Encryption.Decode(original[5], Encryption.key)) >= int.Parse(Encryption.Decode(unmerged[5], Encryption.key))) {
                return true;
            } else {
                return false;
            }
        } else {
            return false;
        }
    }

    /// <summary>
    /// The fields of a copy. Fields 0 and 5 are encoded strings; a "?" (no key when the copy was
    /// saved) counts as a missing local key does, an encoded 250.
    /// </summary>
    private static string[] SplitForCompare(string data) {
        string[] fields = data.Split(new char[] { '_' });
        if (fields[0] == "?") { fields[0] = Encryption.Encode("250", Encryption.key); }
        if (fields[5] == "?") { fields[5] = Encryption.Encode("250", Encryption.key); }
        return fields;
    }

    public void OverwriteData(string cloudData) {
        string[] cloud = cloudData.Split(new char[] { '_' });

        // A "?" field keeps the device's current value for that key instead of writing the
        // placeholder.
        if (cloud[0] != "?") { PlayerPrefs.SetString("S total coins", cloud[0]); }
        // Fields saved from GetInt or GetFloat are parsed directly, without a "?" check.
        PlayerPrefs.SetInt("S total balls", int.Parse(cloud[1]));
        if (cloud[2] != "?") { PlayerPrefs.SetString("S bonuses pick up", cloud[2]); }
        if (cloud[3] != "?") { PlayerPrefs.SetString("S cut off", cloud[3]); }
        if (cloud[4] != "?") { PlayerPrefs.SetString("S lost lifes", cloud[4]); }
        if (cloud[5] != "?") { PlayerPrefs.SetString("S distance", cloud[5]); }

        PlayerPrefs.SetFloat("SE max multiplier", float.Parse(cloud[6]));
        if (cloud[7] != "?") { PlayerPrefs.SetString("SE max coins", cloud[7]); }
        if (cloud[8] != "?") { PlayerPrefs.SetInt("SE max cut off", int.Parse(cloud[8])); }
        if (cloud[9] != "?") { PlayerPrefs.SetString("SE max time bonus", cloud[9]); }
        if (cloud[10] != "?") { PlayerPrefs.SetInt("SE max bonuses", int.Parse(cloud[10])); }

        PlayerPrefs.SetInt("Tutorial swipe", int.Parse(cloud[11]));
        PlayerPrefs.SetInt("Tutorial bonus", int.Parse(cloud[12]));
        PlayerPrefs.SetInt("Tutorial joystick", int.Parse(cloud[13]));

        if (cloud[14] != "?") { PlayerPrefs.SetString("Xonix coins", cloud[14]); }
        
        for (int i = 1; i <= 10; i++) {
            PlayerPrefs.SetInt("Ball"+i+"isEnabled", int.Parse(cloud[i+14])); // 15-24
        }

        PlayerPrefs.SetInt("Choosen ball", int.Parse(cloud[25]));
        PlayerPrefs.SetInt("Unlocked ball", int.Parse(cloud[26]));
        PlayerPrefs.SetInt("Lifes", int.Parse(cloud[27]));
        PlayerPrefs.SetInt("Speed", int.Parse(cloud[28]));
        PlayerPrefs.SetInt("Duration", int.Parse(cloud[29]));
        PlayerPrefs.SetInt("Luck", int.Parse(cloud[30]));
        PlayerPrefs.SetInt("Accel rate", int.Parse(cloud[31]));
        PlayerPrefs.SetInt("Slow rate", int.Parse(cloud[32]));
        PlayerPrefs.SetInt("Life rate", int.Parse(cloud[33]));
        PlayerPrefs.SetInt("VideoOnThisDay", int.Parse(cloud[34]));
        if (cloud[35] != "?") { PlayerPrefs.SetString("Curr date", cloud[35]); }
        if (cloud[36] != "?") { PlayerPrefs.SetString("Language", cloud[36]); }
        if (cloud[37] != "?") { PlayerPrefs.SetString("ControlType", cloud[37]); }
        PlayerPrefs.SetInt("Rate reminder", int.Parse(cloud[38]));

        for (int i = 1; i <= LevelSelect.endlessLevelsNum; i++) {
            // For level i the best score sits at 2i+37 and K at 2i+38, so level 1 reads fields 39
            // and 40.
            PlayerPrefs.SetInt("Best score " + i, int.Parse(cloud[(i*2)+37]));
            PlayerPrefs.SetInt("K" + i, int.Parse(cloud[(i * 2) + 38]));
        }

        // Field 49 follows the endless pairs only when endlessLevelsNum is 5 (39 + 2×5 = 49); the
        // star count for level i then comes from field 49 + i.
        PlayerPrefs.SetInt("LevelsComplete", int.Parse(cloud[49]));

        for (int i = 1; i <= LevelSelect.normalLevelsNum; i++) {
            PlayerPrefs.SetInt("StarsOfLevel" + i, int.Parse(cloud[i + 49]));
        }

        // Reloading the first scene makes the game read the overwritten PlayerPrefs afresh.
        SceneManager.LoadScene(0);
    }
}
