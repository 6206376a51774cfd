/*
 * Loads a tab-separated language table into per-language dictionaries and returns text for the
 * current language. The table's header row gives the language codes, and each later row holds one
 * key with its translations. SetLanguege maps a SystemLanguage to one of those codes and then asks
 * every UI mediator to refresh its text. InitStringData starts the load and picks the device
 * language.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class StringUtil {

    public static SystemLanguage currentLanguage;

    public static string currentLanguageText = string.Empty;
    /// <summary>
    /// Outer key is a column header such as "EN"; inner dictionary maps text key to translated
    /// text.
    /// </summary>
    public static Dictionary<string, Dictionary<string, string>> languageTexts = new Dictionary<string, Dictionary<string, string>>();
    private static System.Action<string> callBack;

    //初始化语言数据表
    public static void InitStringData() {
        AssetsLoader.LoadTabelFromLocal("13languages",TabelLoaderOver);
        SetLanguege(Application.systemLanguage);
    }

    private static void TabelLoaderOver(string text) {
        // Rows must end with "\r\n"; a file with bare "\n" endings stays as one row.
        string[] texts = text.Split(new string[] { "\r\n" }, StringSplitOptions.None);
        string headText = texts[0];
        string[] heads = headText.Split(new string[] { "\t" },StringSplitOptions.None);
        for (int i = 0; i < heads.Length; i++) {
            string item = heads[i];
            // Each header column becomes a language. Column 0 is a header too, so its dictionary
            // maps each key to itself.
            languageTexts[item] = new Dictionary<string, string>();
        }

        int len = texts.Length;
        for (int j = 1; j < len; j++) {

            string rowDatas = texts[j];
            // Blank rows, including the one after a trailing "\r\n", are skipped.
            if (rowDatas == string.Empty) {
                continue;
            }
            string[] everyDatas = rowDatas.Split(new string[] { "\t" }, StringSplitOptions.None);
            string key = everyDatas[0];
            // Field k goes to the language in header column k. A row needs no more fields than the
            // header has, or heads[k] is out of range.
            for (int k = 0; k < everyDatas.Length; k++) {
                string lang = heads[k];

                Dictionary<string, string> dict = languageTexts[lang];
                string title = everyDatas[k];
                dict[key] = title;
            }
        }

    }
    public static string GetText(string key) {
        // Throws if the table has no column for currentLanguageText. A key missing from the table
        // is returned as it is.
        Dictionary<string, string> texts = languageTexts[currentLanguageText];
        if (texts.ContainsKey(key)) {
            return texts[key];
        }
        return key;
    }

    public static void SetLanguege(SystemLanguage value) {
        currentLanguage = value;
        switch (value) {
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.Chinese://zh_cn;
                currentLanguageText = "CN";
                break;
            case SystemLanguage.ChineseTraditional:
                currentLanguageText = "TN";
                break;
            case SystemLanguage.Dutch:
                currentLanguageText = "NL";
                break;
            case SystemLanguage.German:
                currentLanguageText = "DE";
                break;
            case SystemLanguage.French:
                currentLanguageText = "FR";
                break;
            case SystemLanguage.Japanese:
                currentLanguageText = "JP";
                break;
            case SystemLanguage.Korean:
                currentLanguageText = "KR";
                break;
            case SystemLanguage.Portuguese:
                currentLanguageText = "PT";
                break;
            case SystemLanguage.Russian:
                currentLanguageText = "RU";
                break;
            case SystemLanguage.Spanish:
                currentLanguageText = "ES";
                break;
            case SystemLanguage.Italian:
                currentLanguageText = "IT";
                break;
            case SystemLanguage.Turkish:
                currentLanguageText = "TR";
                break;
            default:
                // Any language not listed falls back to the "EN" column.
                currentLanguageText = "EN";
                break;
        }
        UpdateLanguege();
    }

    static void UpdateLanguege() {
        // While settingMediator is null, the refresh is skipped. Otherwise all six mediators are
        // expected to exist.
        if (Main.instance.settingMediator == null) {
            return;
        }
        Main.instance.settingMediator.UpdateStringText();
        Main.instance.mainUIMediator.UpdateStringText();
        Main.instance.shopMediator.UpdateStringText();
        Main.instance.goldShopMediator.UpdateStringText();
        Main.instance.rewardMediator.UpdateStringText();
        Main.instance.gameOverMediator.UpdateStringText();
    }

}
