// Stand-in for XNA Framework 3.1: the Guide. Dialogs print one line and answer on the next frame; the game stays a trial.
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon
    {
        Warning = 1,
    }

    /// <summary>
    /// The IAsyncResult of every Guide dialog and network operation of the stand-in. Complete
    /// stores the answer, sets IsCompleted and then calls the callback.
    /// </summary>
    internal sealed class HostAsyncResult : IAsyncResult
    {
        #region Fields
        readonly AsyncCallback callback;
        readonly ManualResetEvent waitHandle = new ManualResetEvent(false);
        volatile bool isCompleted;
        #endregion

        public HostAsyncResult(AsyncCallback callback, object asyncState)
        {
            this.callback = callback;
            AsyncState = asyncState;
        }

        #region Properties
        public object AsyncState { get; private set; }

        public WaitHandle AsyncWaitHandle { get { return waitHandle; } }

        public bool CompletedSynchronously { get; private set; }

        public bool IsCompleted { get { return isCompleted; } }

        /// <summary>What the End method returns.</summary>
        public object Result { get; private set; }

        /// <summary>Thrown by the End method instead of returning Result.</summary>
        public Exception Error { get; private set; }

        /// <summary>Runs when a dialog closes, before Result is stored (signs gamers in).</summary>
        public Func<object> Answer { get; set; }
        #endregion

        public void Complete(object result, Exception error, bool synchronously)
        {
            Result = result;
            Error = error;
            CompletedSynchronously = synchronously;
            isCompleted = true;
            waitHandle.Set();
            if (callback != null)
            {
                callback(this);
            }
        }

        /// <summary>Returns Result, or throws the stored error.</summary>
        public object End()
        {
            if (Error != null)
            {
                throw Error;
            }
            return Result;
        }
    }

    public static class Guide
    {
        #region Fields
        static readonly object sync = new object();
        /// <summary>Dialogs opened and not answered yet; NextFrame answers them.</summary>
        static readonly List<HostAsyncResult> openDialogs = new List<HostAsyncResult>();
        static bool isPurchased;
        #endregion

        #region Properties
        /// <summary>
        /// The game is a trial until a test calls SetPurchased; nothing the game does changes it.
        /// </summary>
        public static bool IsTrialMode
        {
            get { return !isPurchased; }
        }

        /// <summary>Kept; the stand-in is a trial whatever it says.</summary>
        public static bool SimulateTrialMode { get; set; }

        public static bool IsVisible
        {
            get
            {
                lock (sync)
                {
                    return openDialogs.Count > 0;
                }
            }
        }
        #endregion

        #region Dialogs
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            HostAsyncResult result = Open("guide: sign in", null, null);
            result.Answer = delegate
            {
                int signedIn = 0;
                // The pad whose press opened the sign-in comes first.
                PlayerIndex? pressed = TypedInput.LastPressedPad;
                if (pressed != null && paneCount > 0 && Gamer.SignedInGamers[pressed.Value] == null)
                {
                    SignedInGamer.HostSignIn(pressed.Value);
                    signedIn++;
                }
                for (PlayerIndex playerIndex = PlayerIndex.One; playerIndex <= PlayerIndex.Four && signedIn < paneCount; playerIndex++)
                {
                    if (TypedInput.IsConnected(playerIndex) && Gamer.SignedInGamers[playerIndex] == null)
                    {
                        SignedInGamer.HostSignIn(playerIndex);
                        signedIn++;
                    }
                }
                return null;
            };
        }

        public static IAsyncResult BeginShowMessageBox(PlayerIndex player, string title, string text, IEnumerable<string> buttons,
            int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            HostAsyncResult result = Open("guide: message box " + Quote(title) + " " + Quote(text) + " [" + string.Join(", ", buttons) + "]",
                callback, state);
            result.Answer = delegate { return (int?)focusButton; };
            return result;
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return (int?)End(result);
        }

        /// <summary>Answers with the default text, as if the player accepted it.</summary>
        public static IAsyncResult BeginShowKeyboardInput(PlayerIndex player, string title, string description, string defaultText,
            AsyncCallback callback, object state)
        {
            HostAsyncResult result = Open("guide: keyboard input " + Quote(title) + " " + Quote(description) + " " + Quote(defaultText),
                callback, state);
            result.Answer = delegate { return defaultText; };
            return result;
        }

        public static string EndShowKeyboardInput(IAsyncResult result)
        {
            return (string)End(result);
        }

        /// <summary>There is one storage device, so the selector completes at once and shows nothing.</summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            return BeginShowStorageDeviceSelector(callback, state);
        }

        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            HostAsyncResult result = new HostAsyncResult(callback, state);
            result.Complete(new StorageDevice(), null, true);
            return result;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return (StorageDevice)End(result);
        }

        /// <summary>Prints and buys nothing: the game stays a trial.</summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
            Open("guide: marketplace", null, null);
        }

        public static void ShowGameInvite(PlayerIndex player, IEnumerable<Gamer> recipients)
        {
            Open("guide: game invite", null, null);
        }

        public static void ShowComposeMessage(PlayerIndex player, string text, IEnumerable<Gamer> recipients)
        {
            Open("guide: compose message " + Quote(text), null, null);
        }

        public static void ShowParty(PlayerIndex player)
        {
            Open("guide: party", null, null);
        }
        #endregion

        #region Host
        /// <summary>
        /// Called by Game.Tick at the start of each frame: answers the dialogs opened before it,
        /// then raises the queued SignedIn/SignedOut events on the game thread.
        /// </summary>
        internal static void NextFrame()
        {
            HostAsyncResult[] due;
            lock (sync)
            {
                due = openDialogs.ToArray();
            }
            foreach (HostAsyncResult result in due)
            {
                Close(result);
            }
            SignedInGamer.RaiseQueuedEvents();
        }

        /// <summary>The only way out of trial mode; only tests call it.</summary>
        internal static void SetPurchased()
        {
            isPurchased = true;
        }

        internal static void ResetHost()
        {
            lock (sync)
            {
                openDialogs.Clear();
            }
            isPurchased = false;
            SimulateTrialMode = false;
            SignedInGamer.ResetHost();
            StorageDevice.ResetHost();
        }

        static HostAsyncResult Open(string line, AsyncCallback callback, object state)
        {
            HostAsyncResult result = new HostAsyncResult(callback, state);
            lock (sync)
            {
                openDialogs.Add(result);
            }
            HostOutput.WriteLine(line);
            return result;
        }

        static void Close(HostAsyncResult result)
        {
            lock (sync)
            {
                if (!openDialogs.Remove(result))
                {
                    return;
                }
            }
            result.Complete(result.Answer == null ? null : result.Answer(), null, false);
        }

        /// <summary>An End call before the next frame answers the dialog at once instead of blocking the game thread.</summary>
        static object End(IAsyncResult asyncResult)
        {
            HostAsyncResult result = (HostAsyncResult)asyncResult;
            if (!result.IsCompleted)
            {
                Close(result);
            }
            return result.End();
        }

        static string Quote(string text)
        {
            return "\"" + (text ?? "").Replace("\r", "").Replace("\n", "\\n") + "\"";
        }
        #endregion
    }
}
