// Stand-in for Microsoft.Xna.Framework.GamerServices (XNA 4.0 sign-in and marketplace), which
// MonoGame does not have. Only the members the game calls. It answers unpaid: the game stays in
// trial mode, the marketplace sells nothing and sign-in shows nothing; only a test's own call
// may set IsTrialMode.
using System;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        public static bool IsTrialMode { get; internal set; } = true;

        public static bool IsVisible
        {
            get { return false; }
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
        }
    }

    public class GamerPrivilegeException : Exception
    {
    }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }
}
