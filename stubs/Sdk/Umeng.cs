// Stand-in for the Umeng analytics SDK: Analytics, GA and their enums; each call prints the event.
using UnityEngine;

namespace Umeng
{
    /// <summary>
    /// Every call in both classes only logs its arguments; no event reaches the analytics service,
    /// as the real SDK's calls would send.
    /// </summary>
    public class Analytics
    {
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId) { Engine.Log("Umeng: start " + appKey + " channel " + channelId); }
        public static void SetLogEnabled(bool value) { Engine.Log("Umeng: log " + (value ? "on" : "off")); }
    }

    public class GA : Analytics
    {
        public enum PaySource { AppStore = 1, Source9 = 9 }
        public enum BonusSource { Source2 = 2, Source3, Source4 }

        public static void StartLevel(string level) { Engine.Log("Umeng: start level " + level); }
        public static void FinishLevel(string level) { Engine.Log("Umeng: finish level " + level); }
        public static void Pay(double cash, PaySource source, string item, int amount, double price) { Engine.Log("Umeng: pay " + cash + " via " + source + " for " + amount + " x " + item + " at " + price); }
        public static void Buy(string item, int amount, double price) { Engine.Log("Umeng: buy " + amount + " x " + item + " at " + price); }
        public static void Bonus(double coin, BonusSource source) { Engine.Log("Umeng: bonus " + coin + " coins from " + source); }
        public static void Bonus(string item, int amount, double price, BonusSource source) { Engine.Log("Umeng: bonus " + amount + " x " + item + " at " + price + " from " + source); }
    }
}
