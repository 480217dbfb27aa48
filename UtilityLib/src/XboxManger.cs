using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using System.IO;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;


namespace UtilityLib
{
    /// <summary>
    /// Game component that drives storage device selection from Update and wraps Guide dialogs. All
    /// state is static, so every instance shares one storage device, one container and one pending
    /// dialog result of each kind.
    /// </summary>
    public sealed class XboxManger : GameComponent
    {
        //static variables
        //Strings for the string literals that are used in the MessageBox Text Box
         
        static string containerName;
        static string buttonOKText = "OK";
        static string writeErrorTitle = "Write Error";
        static string wirteErrorText = "Error writing data. Maybe a Memory Unit was disconnected.";
        static string muDisconnectTitle = "Memory Unit disconnected";
        static string muDisconnectText = "Please reinsert Memory Unit and press OK or directly press " + 
                                         "OK to use the Hard Drive.\n\nBe careful!\n\nChanging the " +
                                         "storage device after leaving the title screen will overwrite" +
                                         " the original game progress and highscore data with the currently" +
                                         " available data.";
        static string purchaseErrorTitle = "Purchase Error";
        static string purchaseErrorText = "Your profile is not allowed to purchase this game.";
        static string emptyGamerTag = "Guest";
        static string wrongProfileTitle = "No suitable gamer profile";
        static string wrongProfileText = "You must sign in a suitable gamer profile in order to access this functionality";

        #region storagedevice
        //Variables and Methods for storage
        public static StorageDevice StorageDevice;
        static StorageContainer container;
        public static bool BeginShowStorageDeviceSelector = true;
        
        
       

        #endregion 

        
        #region Devices
        //storage 
        //guide methods used to show the selector 
       
        static IAsyncResult storageResult;

        #endregion
        
        #region GuideMethods
       
        //guide messagebox

        static IAsyncResult messageResult;

        #endregion
        
        #region keyboard
        static IAsyncResult keyboardResult;
        public static bool EndShowStorageDeviceSelector;

        static int maximumTextLengthFromKeyboard = 16;
        static string keyboardText;
        #endregion



        public static bool playerIndexChoosen = false;
        public static PlayerIndex controllingPlayerIndex;





        /// <summary>
        /// Stores the container name in a static field, so creating a second instance replaces the
        /// name used by all later loads and saves.
        /// </summary>
        public XboxManger(Game game, string containerName)
            : base(game)
        {
            XboxManger.containerName = containerName;
        }

        /// <summary>
        /// Nothing storage related runs until SetControllingPlayerIndex has been called, and
        /// nothing runs in trial mode. The selector is begun on one frame and its result is
        /// collected on a later frame, once the async result has completed.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (playerIndexChoosen)
            {
                if (!Guide.IsTrialMode)
                {
                    if (BeginShowStorageDeviceSelector)
                    {
                        // Only opens the selector when the Guide is hidden. If the Guide is
                        // visible, the flag stays set and the call is retried on the next frame.
                        RequestStorageDevice(controllingPlayerIndex);
                    }

                    if (EndShowStorageDeviceSelector)
                    {
                        // GetStorageDevice returns null while the selector is still open, so
                        // StorageDevice is reset to null on every frame until the user picks a
                        // device.
                        StorageDevice = GetStorageDevice();
                    }
                }
            }
        }

        
        #region Setting Player Index
        //***********************************************************
        //Method to set the player index choosen value from the guide
        //when the game is first started the dialog should be set to 
        //infinitely show.
        //***********************************************************
        public static void SetControllingPlayerIndex(PlayerIndex playerIndex)
        {
            // The index is overwritten on every call. The flag is cleared again when the
            // controlling player signs out (MenuSystem), which stops storage handling until then.
            controllingPlayerIndex = playerIndex;
            if (!playerIndexChoosen)
            {
                playerIndexChoosen = true;
            }
        }

        #endregion
        #region Profile Methods
        //Method to count the number of signed in gamers if any for the game
        public static int NumberOfSignedInGamers()
        {
            return Gamer.SignedInGamers.Count;
        }

        //Method to determine the int index of a signed in gamer from the player index
        public static int IntegerIndexOfSignedInGamer(PlayerIndex playerIndex)
        {
            // Indexing SignedInGamers by PlayerIndex returns null when that pad is not signed in,
            // which makes IndexOf search for null. Check IsPlayerIndexSignedIn first.
            return Gamer.SignedInGamers.IndexOf(Gamer.SignedInGamers[playerIndex]);
        }

        //Method to determine the player index from an the index of the selected player
        public static PlayerIndex PlayerIndexOfSignedInGamer(int signedInGamerIndex)
        {
            // Takes a position in the signed-in list, not a pad number. With only pad Three signed
            // in, position 0 returns PlayerIndex.Three.
            return Gamer.SignedInGamers[signedInGamerIndex].PlayerIndex;
        }

        //Method to see if a PlayerIndex is in use
        public static bool PlayerIndexInUse(PlayerIndex playerIndex)
        {

            for (int i = 0; i < Gamer.SignedInGamers.Count; i++)
            {
                if (Gamer.SignedInGamers[i].PlayerIndex == playerIndex)
                {
                    return true;
                }
            }

            return false;
        }

        //Method to determine if the player index is signed in
        public static bool IsPlayerIndexSignedIn(PlayerIndex playerIndex)
        {
            // The count test short-circuits the indexer when nobody is signed in. A non-null entry
            // means that pad has a signed-in gamer.
            return ((Gamer.SignedInGamers.Count != 0) &&
                     Gamer.SignedInGamers[playerIndex] != null);
        }

        //Method to determine if a gamer is live capable
        public static bool IsPlayerIndexLIVECapable(PlayerIndex playerIndex)
        {

            return IsPlayerIndexSignedIn(playerIndex) &&
                (Gamer.SignedInGamers[playerIndex].IsSignedInToLive == true);
        }

        //Method to get the gamertag for a signed in player
        public static String GetGamerTag(PlayerIndex playerIndex)
        {
            if (IsPlayerIndexSignedIn(playerIndex))
            {
                return Gamer.SignedInGamers[playerIndex].Gamertag;
            }
            // A pad with no signed-in gamer gets the placeholder tag, never null.
            return emptyGamerTag;
        }


        //Method to get the gamer picture for a signed in player
        public static Texture2D GetGamerPicture(PlayerIndex playerIndex)
        {
            Texture2D gamerPictire;

            if (IsPlayerIndexSignedIn(playerIndex))
            {
                // GetProfile may fail, for example when the profile cannot be fetched. The picture
                // then falls back to null, the same as for a pad that is not signed in.
                try
                {
                    gamerPictire = Gamer.SignedInGamers[playerIndex].GetProfile().GamerPicture;
                }
                catch
                {
                    gamerPictire = null;
                }
            }
            else
            {
                return null;
            }
            return gamerPictire;
        }



        //Method to get the gamer motto for a signed in player
        public static String GetGamerMotto(PlayerIndex playerIndex)
        {
            String motto;

            if (IsPlayerIndexSignedIn(playerIndex))
            {
                // A failed profile fetch yields an empty motto instead of an exception, matching
                // the result for a pad that is not signed in.
                try
                {
                    motto = Gamer.SignedInGamers[playerIndex].GetProfile().Motto;
                }
                catch
                {
                    motto = String.Empty;
                }
            }
            else
            {
                return String.Empty;
            }
            return motto;
        }


        //Method to show the signin dialog to log in gamers.
        public static void ShowSignInDialog(int numberOfPanes, bool XboxLiveProfilesOnly)
        {
            // The Guide can show only one dialog at a time. When it is already visible, this
            // request is silently dropped rather than queued.
            if (!Guide.IsVisible)
            {
                try
                {
                    Guide.ShowSignIn(numberOfPanes, XboxLiveProfilesOnly);
                }
                catch
                {
                    //object has already been disposed.
                }
            }
        }


        #endregion
        #region Message Box
        //Method to show the message box
        public static void ShowMessageBox(PlayerIndex playerIndex, String title, String description, MessageBoxIcon icon, int focusButton, params string[] buttonNames)
        {
            // As with every Guide call here, a visible Guide means the message box is not shown at
            // all and the caller is not told.
            if (!Guide.IsVisible)
            {
                {
                    try
                    {
                        // Only one pending message box is tracked. A later call overwrites
                        // messageResult before the earlier callback has run.
                        messageResult = Guide.BeginShowMessageBox(playerIndex, title, description, buttonNames, focusButton, icon,
                                                    new AsyncCallback(CloseMessageBox), null);
                    }
                    catch
                    {
                        //object has already been disposed.
                    }
                }
            }
        }

        //Message box method for shutting down after the name box has been selected.
        public static void CloseMessageBox(IAsyncResult result)
        {
            // Ends the stored result, not the result argument passed to the callback. The two are
            // the same only while a single message box is pending.
            if (messageResult.IsCompleted)
            {
                try
                {
                    Guide.EndShowMessageBox(messageResult);
                }
                catch
                {
                    //object has already been disposed.
                }
            }
        }


        #endregion
        #region Keyboard
        //Method to be used to create the keyboard dialog without maximum text length
        public static void ShowXboxKeyboard(PlayerIndex playerIndex, String title, String description, String defaultText)
        {
            if (!Guide.IsVisible)
            {
                try
                {
                    keyboardResult = Guide.BeginShowKeyboardInput(playerIndex, title, description, defaultText, new AsyncCallback(XboxManger.GetText), null);
                }
                catch
                {
                    //object has already been disposed.
                }
            }
        }

        //Method to be used to create the keyboard dialog with maximum length
        public static void ShowXboxKeyboard(PlayerIndex playerIndex, String title, String description,
                                            String defaultText, int maxSize)
        {
            // The limit is stored even when the Guide is visible and no keyboard opens, so it also
            // applies to the next capped keyboard shown.
            maximumTextLengthFromKeyboard = maxSize;
            if (!Guide.IsVisible)
            {
                try
                {
                    keyboardResult = Guide.BeginShowKeyboardInput(playerIndex, title, description, defaultText, new AsyncCallback(XboxManger.GetTextMaxSize), null);
                }
                catch
                {
                    //object has already been disposed.
                }
            }
        }

        /// <summary>
        /// Leaves text unchanged until the keyboard has completed, so callers can poll it every
        /// frame with their current value. After that it returns the last accepted text on every
        /// call.
        /// </summary>
        public static void ReturnTextFromKeyboard(ref String text)
        {
            
            if (keyboardResult != null)
            {

            
                if (keyboardResult.IsCompleted)
                {
                    text = keyboardText;
                }
            }
        }





        /// <summary>
        /// Runs on the Guide's callback. A cancelled keyboard returns null and keeps the previous
        /// keyboardText.
        /// </summary>
        static void GetText(IAsyncResult result)
        {
            try
            {
                String text = Guide.EndShowKeyboardInput(result);
                if (text != null)
                {
                    keyboardText = text;
                }
            }
            catch
            {
                //object has already been disposed.
            }
        }

        static void GetTextMaxSize(IAsyncResult result)
        {
            try
            {
                    String text = Guide.EndShowKeyboardInput(result);
                    if (text != null)
                    {
                        if (text.Length > maximumTextLengthFromKeyboard)
                        {
                            // Trims to the stored limit: with a limit of 16, a 20 character entry
                            // drops 4 characters and keeps the first 16.
                            text = text.Remove(maximumTextLengthFromKeyboard, text.Length - maximumTextLengthFromKeyboard);
                        }
                        keyboardText = text;
                    }
            }
            catch
            {
                //object has already been disposed.
            }

        }


        #endregion



        #region ShowMarket Place
        //This method will show the marketplace to the used only if
        //the gamer has those privlidges...
        //so we need to check to make sure we have a valid gamer.
        //if we don't then we need to show the login dialog.


        public static void ShowMarketPlace(Int32 playerIndex)
        {
            // Casts without a range check. 0 to 3 map to pads One to Four.
            ShowMarketPlace((PlayerIndex)playerIndex);
        }

        public static void ShowMarketPlace(PlayerIndex playerIndex)
        {

            // A pad that is not signed in gets a one-pane sign-in dialog instead of the
            // marketplace. A gamer without purchase rights gets a warning box instead.
            if (IsPlayerIndexSignedIn(playerIndex))
            {
                if (Gamer.SignedInGamers[playerIndex].Privileges.AllowPurchaseContent)
                {
                    if (!Guide.IsVisible)
                    {
                        try
                        {
                            Guide.ShowMarketplace(playerIndex);
                        }
                        catch
                        {
                            //object has already been disposed.
                        }
                    }
                }
                else
                {
                    ShowMessageBox(playerIndex, purchaseErrorTitle, purchaseErrorText, MessageBoxIcon.Warning, 0, buttonOKText);

                    return;
                }
            }
            else
            {
                ShowSignInDialog(1, false);
            }
        }
        #endregion
        #region Invitations

        //Invite a gamer to play the game
        public static void ShowGameInviteDialog(PlayerIndex playerIndex)
        {
            if (!Guide.IsVisible)
            {
                try
                {
                    Guide.ShowGameInvite(playerIndex, null);
                }
                catch
                {
                    //object has already been disposed.
                }
            }
        }

        public static void ComposeMessage(PlayerIndex playerIndex, String message)
        {

            // Composing a message needs a LIVE signed-in profile. Anyone else sees the
            // unsuitable-profile message box.
            if (IsPlayerIndexLIVECapable(playerIndex))
            {
                if (!Guide.IsVisible)
                {
                    try
                    {
                        Guide.ShowComposeMessage(playerIndex, message, null);
                    }
                    catch
                    {
                        //object has already been disposed.
                    }
                }
            }
            else
            {
                ShowMessageBox(playerIndex, wrongProfileTitle, wrongProfileText, MessageBoxIcon.Warning, 0, buttonOKText);
            }
        }

        public static void ShowXboxLivePartyDialog(PlayerIndex playerIndex)
        {
            if (!Guide.IsVisible)
            {
                try
                {
                    Guide.ShowParty(playerIndex);
                }
                catch
                {
                    //object has already been disposed.
                }
            }
        }

        #endregion

        #region Storage Methods
        
        /// <summary>
        /// A device counts as ready only while it is both chosen and still connected. Every load
        /// and save checks this first.
        /// </summary>
        public static bool IsStorageDeviceReady()
        {
            return (StorageDevice != null) && (StorageDevice.IsConnected);
        }

        public void RequestStorageDevice(PlayerIndex playerIndex)
        {
            if (!Guide.IsVisible)
            {
                if (BeginShowStorageDeviceSelector)
                {
                    try
                    {
                        // The flags flip only when the Guide call returns without throwing. On
                        // failure the Begin flag stays set, so Update tries again next frame.
                        storageResult = Guide.BeginShowStorageDeviceSelector(playerIndex, null, null);
                        BeginShowStorageDeviceSelector = false;
                        EndShowStorageDeviceSelector = true;
                    }
                    catch
                    {
                        //object has already  been disposed.
                    }
                }
            }
        }

        public void RequestStorageDevice()
        {
            if (!Guide.IsVisible)
            {
                if (BeginShowStorageDeviceSelector)
                {
                    try
                    {
                        storageResult = Guide.BeginShowStorageDeviceSelector(null, null);
                        BeginShowStorageDeviceSelector = false;
                        EndShowStorageDeviceSelector = true;
                    }
                    catch
                    {
                        //object has already been disposed.
                    }
                }
            }
        }

        /// <summary>
        /// Returns null until the selector finishes. The Begin and End flags make sure the result
        /// is ended only once per request.
        /// </summary>
        public StorageDevice GetStorageDevice()
        {
            if (EndShowStorageDeviceSelector)
            {
                if (storageResult.IsCompleted)
                {
                    EndShowStorageDeviceSelector = false;
                    // DeviceChanged is static, so this subscribes through the type, whatever the
                    // StorageDevice field still holds.
                    StorageDevice.DeviceChanged += new EventHandler<EventArgs>(StorageDevice_DeviceChanged);
                    return Guide.EndShowStorageDeviceSelector(storageResult);
                }
            }
            return null;
        }

        public void RemoveStorageDeviceChangedEvent()
        {
            // Unsubscribes with a new delegate. Removal matches on the same target and method, so
            // this detaches the handler added in GetStorageDevice.
            StorageDevice.DeviceChanged -= new EventHandler<EventArgs>(StorageDevice_DeviceChanged);
        }

        void StorageDevice_DeviceChanged(object sender, EventArgs e)
        {
            
            // Ignores device changes while the chosen device is still connected. Otherwise it
            // warns the controlling player and rearms the selector, so Update shows it again.
            if (!IsStorageDeviceReady())
            {
                XboxManger.ShowMessageBox(controllingPlayerIndex, muDisconnectTitle, muDisconnectText, MessageBoxIcon.Warning, 0, buttonOKText);
                BeginShowStorageDeviceSelector = true;
            }
        }

        #endregion

        #region Load Save...File Methods
        /// <summary>
        /// Returns true only when the file exists, has content and deserializes. On success
        /// objectData is replaced; in every false case it keeps the value passed in.
        /// </summary>
        public static bool LoadDataFromProfile<T>(ref T objectData, String fileName )
        {
            if (IsStorageDeviceReady())
            {
                // The container is opened lazily and shared by every load and save. It is disposed
                // after each successful read, so each load opens it again.
                if (container == null || container.IsDisposed)
                {
                    try
                    {
                        container = StorageDevice.OpenContainer(containerName);
                    }
                    catch
                    {
                        return false;
                    }
                }
                if (container != null && !container.IsDisposed)
                {

                    //load data
                    string filePath = Path.Combine(container.Path, fileName);


                    //get file length of the file
                    long fileLength = 0;
                    FileStream fs;
                    try
                    {

                        fs = File.Open(filePath, FileMode.Open, FileAccess.Read);

                        fileLength = fs.Length;


                    }
                    catch (FileNotFoundException) 
                    {
                        // Only a missing file is caught here. Any other IO exception propagates to
                        // the caller.
                        return false;
                    }

                    // An empty file counts as no data. It returns false without deserializing.
                    if (fileLength > 0)
                    {
                        try
                        {
                            //create XML master document
                            XmlSerializer serializer = new XmlSerializer(typeof(T));

                            objectData = (T)serializer.Deserialize(fs);
                            return true;
                        }
                        catch
                        {
                            fs.Close();
                            return false;
                        }
                        finally
                        {
                            fs.Close();
                            // The finally block disposes the container after every deserialize
                            // attempt, whether it succeeded or failed.
                            container.Dispose();
                            container = null;

                        }
                    }
                    fs.Close();
                    return false;
                }
                return false;
            }
            return false; 
        }

        public static bool LoadDataFromGameBinary<T>(ref T objectData, String path, String fileName)
        {

            // Plain string concatenation: path must carry its own separators relative to the title
            // folder.
            String filePath = Path.Combine((StorageContainer.TitleLocation + path), fileName);


            //get file length of the file
            long fileLength = 0;
            FileStream fs;
            try
            {


                // OpenOrCreate opens with read access only, and a missing file ends up as zero
                // length and returns false.
                fs = File.Open(filePath, FileMode.OpenOrCreate, FileAccess.Read);
                fileLength = fs.Length;


            }
            catch (FileNotFoundException)
            {
                //Saved file does not exist
                return false;
            }

            if (fileLength > 0)
            {
                try
                {
                    //create XML master document
                    XmlSerializer serializer = new XmlSerializer(typeof(T));

                    objectData = (T)serializer.Deserialize(fs);
                    return true;
                }
                catch
                {
                    fs.Close();
                    return false;
                }
                finally
                {
                    fs.Close();
                    // Also disposes the shared profile container if one happens to be open, so a
                    // later load or save has to reopen it.
                    if (container != null)
                    {
                        container.Dispose();
                        container = null;
                    }

                }
            }
            fs.Close();
            return false;
        }
        #endregion
        #region Save Methods
        //Generic Write Method that can be used to write the T object type to either 
        //Memory Unit or HDD device
        public static void SaveDataToDevice<T>(ref T objectData, string fileName)
        {
            if (IsStorageDeviceReady())
            {
                if (container == null || container.IsDisposed)
                {
                    try
                    {
                        container = StorageDevice.OpenContainer(containerName);
                    }
                    catch
                    {
                        return;
                    }
                }


                if (container != null && !container.IsDisposed)
                {
                    string filePath = Path.Combine(container.Path, fileName);



                    //We need to open a stream and send the ref var we passed 
                    //into this method over to the file.
                    //create new file for writing to
                    FileStream stream = File.Open(filePath, FileMode.Create);


                    try
                    {


                        //create XML serializer
                        XmlSerializer serializer = new XmlSerializer(typeof(T));

                        //save file to StorageDevice - that is how isolated storage is 

                        //implemented!
                        //write the passed object to the stream
                        serializer.Serialize(stream, objectData);

                    }
                    catch
                    {
                        XboxManger.ShowMessageBox(controllingPlayerIndex, writeErrorTitle, wirteErrorText, MessageBoxIcon.Warning,
                                                    0, buttonOKText);
                        stream.Close();

                    }
                    finally
                    {
                        //close the stream
                        stream.Close();

                    }

                    // The container is disposed after every save attempt. Disposing is the step
                    // that commits the write to the device.
                    container.Dispose();
                    container = null;
                }
            }
        }


        /// <summary>
        /// Same as the overload above, but writes into a separate container per gamer tag, named
        /// containerName_gamerTag.
        /// </summary>
        public static void SaveDataToDevice<T>(ref T objectData, string fileName, string gamerTag)
        {
            if (IsStorageDeviceReady())
            {
                // If a container is already open, it is reused as is, even when it was opened
                // under a different name.
                if (container == null || container.IsDisposed)
                {
                    try
                    {

                        container = StorageDevice.OpenContainer(containerName + "_" + gamerTag);
                    }
                    catch
                    {
                        return;
                    }
                }


                if (container != null && !container.IsDisposed)
                {
                    string filePath = Path.Combine(container.Path, fileName);



                    //We need to open a stream and send the ref var we passed 
                    //into this method over to the file.
                    //create new file for writing to
                    FileStream stream = File.Open(filePath, FileMode.Create);


                    try
                    {


                        //create XML serializer
                        XmlSerializer serializer = new XmlSerializer(typeof(T));

                        //save file to StorageDevice - that is how isolated storage is 

                        //implemented!
                        //write the passed object to the stream
                        serializer.Serialize(stream, objectData);

                    }
                    catch
                    {
                        XboxManger.ShowMessageBox(controllingPlayerIndex, writeErrorTitle, wirteErrorText, MessageBoxIcon.Warning,
                                                    0, buttonOKText);
                        stream.Close();

                    }
                    finally
                    {
                        //close the stream
                        stream.Close();

                    }

                    container.Dispose();
                    container = null;
                }
            }
        }
        #endregion 
    }
}
