// Stand-in for Google Play Games for Unity (GooglePlayGames, not available here): what
// src/GameManager.cs calls. Activate makes it the Social platform; its user is never signed in
// (Authenticate answers false), as no account service is reachable here.
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform s_instance;
        public static PlayGamesPlatform Instance { get { return s_instance ?? (s_instance = new PlayGamesPlatform()); } }
        public ILocalUser localUser { get; } = new LocalUser();

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }
    }
}
