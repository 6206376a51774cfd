// Stand-in for Stan's Assets Google Play services: SA.Common.Pattern.Singleton<T>, GooglePlayManager.
using UnityEngine;

namespace SA.Common.Pattern
{
    public abstract class Singleton<T> where T : class, new()
    {
        static T _instance;
        public static T Instance { get { return _instance ?? (_instance = new T()); } }
    }
}

public class GooglePlayManager : SA.Common.Pattern.Singleton<GooglePlayManager>
{
    /// <summary>
    /// Only logs the name; no leaderboard screen opens, as the real call would show.
    /// </summary>
    public void ShowLeaderBoard(string leaderboardName) { Engine.Log("Google Play: show leaderboard " + leaderboardName); }
}
