// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices (the Xbox sign-in, guide and
// marketplace services), which MonoGame does not have. It is not a rebuild of those services:
// nobody is signed in at start, the game stays a trial (only a test's own call may change it),
// the marketplace sells nothing, and messages are written to the console instead of being sent.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Selnozo.Tests")]

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum GamerPrivilegeSetting
    {
        Blocked,
        FriendsOnly,
        Everyone
    }

    public enum GamerPresenceMode
    {
        None,
        AtMenu,
        ArcadeMode,
        SurvivalMode,
        CampaignMode
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get; internal set; }

        public GamerPrivilegeSetting AllowCommunication { get; internal set; }
    }

    public class GamerPresence
    {
        public GamerPresenceMode PresenceMode { get; set; }
    }

    public class Gamer
    {
        private static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        public string Gamertag { get; internal set; }

        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }
    }

    /// <summary>
    /// The gamer signed in on each of the four player slots; null for an empty slot.
    /// </summary>
    public class SignedInGamerCollection
    {
        private readonly SignedInGamer[] gamers = new SignedInGamer[4];

        public SignedInGamer this[PlayerIndex index]
        {
            get { return this.gamers[(int)index]; }
            internal set { this.gamers[(int)index] = value; }
        }
    }

    public class SignedInGamer : Gamer
    {
        public PlayerIndex PlayerIndex { get; internal set; }

        public bool IsSignedInToLive { get; internal set; }

        public bool IsGuest { get; internal set; }

        public GamerPrivileges Privileges { get; } = new GamerPrivileges();

        public GamerPresence Presence { get; } = new GamerPresence();

        public static event EventHandler<SignedInEventArgs> SignedIn;

        public static event EventHandler<SignedOutEventArgs> SignedOut;

        internal static void SignIn(SignedInGamer gamer)
        {
            Gamer.SignedInGamers[gamer.PlayerIndex] = gamer;
            SignedIn?.Invoke(null, new SignedInEventArgs(gamer));
        }

        internal static void SignOut(PlayerIndex index)
        {
            SignedInGamer gamer = Gamer.SignedInGamers[index];
            Gamer.SignedInGamers[index] = null;
            SignedOut?.Invoke(null, new SignedOutEventArgs(gamer));
        }
    }

    public class SignedInEventArgs : EventArgs
    {
        public SignedInEventArgs(SignedInGamer gamer)
        {
            this.Gamer = gamer;
        }

        public SignedInGamer Gamer { get; private set; }
    }

    public class SignedOutEventArgs : EventArgs
    {
        public SignedOutEventArgs(SignedInGamer gamer)
        {
            this.Gamer = gamer;
        }

        public SignedInGamer Gamer { get; private set; }
    }

    public static class Guide
    {
        /// <summary>
        /// The purchase check: the stand-in always answers trial; only a test may set it.
        /// </summary>
        public static bool IsTrialMode { get; internal set; } = true;

        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// Signs a local profile in for player one, with the gamertag that the
        /// SELNOZO_GAMERTAG environment variable names ("Player" when unset).
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            SignedInGamer gamer = new SignedInGamer
            {
                Gamertag = Environment.GetEnvironmentVariable("SELNOZO_GAMERTAG") ?? "Player",
                PlayerIndex = PlayerIndex.One,
                IsSignedInToLive = onlineOnly
            };
            gamer.Privileges.AllowCommunication = GamerPrivilegeSetting.Everyone;
            gamer.Privileges.AllowPurchaseContent = onlineOnly;
            SignedInGamer.SignIn(gamer);
        }

        /// <summary>
        /// Buys nothing: the game stays a trial.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("Marketplace asked for by player {0}: nothing can be bought here.", player);
        }

        /// <summary>
        /// Sends nothing: the message is written to the console.
        /// </summary>
        public static void ShowComposeMessage(PlayerIndex player, string text, IEnumerable<Gamer> recipients)
        {
            Console.WriteLine("Message from player {0}: {1}", player, text);
        }
    }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }
}
