/*
 * Saves the player's level, coin and bonus progress as flat text in the form
 * "key:value#key:value". The text is written to PlayerPrefs or to bytes, and read back through the
 * same parser. Reading clamps invalid levels and version to 1 and tells the UI to refresh.
 */
using System;
using UnityEngine;

public class GameSaveEntity
{
    public int versionId;
    public int currentLevel = 1;
    public int maxLevel;
    public int coinCount;
    public int wheelFreezeBonusCount;
    public long lastFree5CoinTimeInMs;

    public String convertToString()
    {
        // Example output:
        // "versionId:1#currentLevel:3#maxLevel:5#coinCount:20#wheelFreezeBonusCount:2#lastFree5CoinTimeInMs:0".
        String str = "versionId" + GlobalConstants.DOUBLE_DOT + versionId;
        str += GlobalConstants.SQUARE + "currentLevel" + GlobalConstants.DOUBLE_DOT + currentLevel;
        str += GlobalConstants.SQUARE + "maxLevel" + GlobalConstants.DOUBLE_DOT + maxLevel;
        str += GlobalConstants.SQUARE + "coinCount" + GlobalConstants.DOUBLE_DOT + coinCount;
        str += GlobalConstants.SQUARE + "wheelFreezeBonusCount" + GlobalConstants.DOUBLE_DOT + wheelFreezeBonusCount;
        str += GlobalConstants.SQUARE + "lastFree5CoinTimeInMs" + GlobalConstants.DOUBLE_DOT + lastFree5CoinTimeInMs;

        return str;
    }

    public void fillObjectFromStringData(String strData)
    {
        try
        {
            // Keys that are not recognised are ignored. An empty string matches no key, so the
            // defaults are kept.
            String[] lineList = strData.Split(GlobalConstants.SQUARE_CHAR);
            foreach (String line in lineList)
            {
                // Index 1 is only read when a key matches. A matching key with no value or a bad
                // number throws, and the catch ends parsing there, keeping any fields already set.
                String[] params_list = line.Split(GlobalConstants.DOUBLE_DOT_CHAR);
                if (params_list[0].Equals("versionId"))
                    versionId = Convert.ToInt32(params_list[1]);
                else if (params_list[0].Equals("currentLevel"))
                    currentLevel = Convert.ToInt32(params_list[1]);
                else if (params_list[0].Equals("maxLevel"))
                    maxLevel = Convert.ToInt32(params_list[1]);
                else if (params_list[0].Equals("coinCount"))
                    coinCount = Convert.ToInt32(params_list[1]);
                else if (params_list[0].Equals("wheelFreezeBonusCount"))
                    wheelFreezeBonusCount = Convert.ToInt32(params_list[1]);
                else if (params_list[0].Equals("lastFree5CoinTimeInMs"))
                    lastFree5CoinTimeInMs = Convert.ToInt64(params_list[1]);

            }
        }
        catch (Exception)
        {
        }

        // Zero or negative values, including fields the text never set, are raised to 1.
        if (versionId <= 0)
            versionId = 1;
        if (maxLevel <= 0)
            maxLevel = 1;

        if (currentLevel <= 0)
            currentLevel = 1;

        
        // These static flags tell other screens to redraw with the loaded values.
        UIManager.requireUIReplace = true;
        WinLoseManager.requireUIUpdate = true;
    }

    public void saveToDisk()
    {
        String str = convertToString();
        PlayerPrefs.SetString(GlobalConstants.GAME_PREF_NAME, str);
        PlayerPrefs.Save();
    }


    public void loadFromDisk()
    {

        String str = PlayerPrefs.GetString(GlobalConstants.GAME_PREF_NAME);
        fillObjectFromStringData(str);

        // The loaded balances are copied into IAPUtils, so purchase logic starts from the saved
        // counts.
        IAPUtils.Instance.setCoinBalance(coinCount);
        IAPUtils.Instance.setWheelSlowBalance(wheelFreezeBonusCount);
    }

    public byte[] ToBytes()
    {
        String str = convertToString();
        // Both directions use Encoding.Default, so ToBytes and FillFromBytes produce matching
        // text.
        return System.Text.Encoding.Default.GetBytes(str);
    }

    public void FillFromBytes(byte[] b)
    {
        String str = System.Text.Encoding.Default.GetString(b);
        fillObjectFromStringData(str);
    }
}
