// Stand-in for XNA Framework 3.1's Xbox LIVE gamer services (Microsoft.Xna.Framework.GamerServices).
// Nothing is rebuilt: no gamer is signed in, no Guide is ever shown, this copy is an unpaid trial
// that only a test's own call to the IsTrialMode setter can change, and the marketplace refuses.
// The storage device selector completes at once with the one storage device, a folder, and calls
// the callback that it was given.
using System;
using System.Threading;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerPrivilegeException : Exception
    {
        public GamerPrivilegeException(string message)
            : base(message)
        {
        }
    }

    public class GamerServicesComponent
    {
        public GamerServicesComponent(Game game)
        {
        }

        public bool Enabled { get; set; }

        public void Initialize()
        {
        }

        public void Update(GameTime gameTime)
        {
        }
    }

    public static class Guide
    {
        static bool isTrialMode = true;

        public static bool IsVisible
        {
            get { return false; }
        }

        public static bool IsTrialMode
        {
            get { return isTrialMode; }
            set { isTrialMode = value; }
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
            throw new GamerPrivilegeException("No gamer is signed in, so the marketplace cannot be shown.");
        }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
        }

        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            CompletedResult result = new CompletedResult(state);
            if (callback != null)
            {
                callback(result);
            }
            return result;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return new StorageDevice();
        }

        class CompletedResult : IAsyncResult
        {
            public CompletedResult(object state)
            {
                AsyncState = state;
            }

            public object AsyncState { get; private set; }
            public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }
}
