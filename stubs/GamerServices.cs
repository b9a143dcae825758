// Stand-in for Xbox LIVE's GamerServices (Microsoft.Xna.Framework.GamerServices), which MonoGame
// does not have and no registry serves. It is not the sign-in or marketplace service: nobody is
// ever signed in, the Guide is never shown, and the game always answers as an unpaid trial.
// Only the members LaserCat calls are here.
namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        // Kept for the game's own setting; it does not unlock anything here.
        public static bool SimulateTrialMode { get; set; }

        // Unpaid: always a trial, whatever SimulateTrialMode says.
        public static bool IsTrialMode
        {
            get { return true; }
        }

        public static bool IsVisible
        {
            get { return false; }
        }

        // There is no marketplace to show.
        public static void ShowMarketplace(PlayerIndex player)
        {
        }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent
        {
            get { return false; }
        }
    }

    public class SignedInGamer
    {
        public GamerPrivileges Privileges { get; } = new GamerPrivileges();

        public bool IsSignedInToLive
        {
            get { return false; }
        }
    }

    public class SignedInGamerCollection
    {
        // Nobody is signed in on any controller.
        public SignedInGamer this[PlayerIndex index]
        {
            get { return null; }
        }
    }

    public abstract class Gamer
    {
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();
    }
}
