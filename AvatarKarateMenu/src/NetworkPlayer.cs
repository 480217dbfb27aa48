/*
 * Holds one session player's network state. For a local avatar it sends position, rotation,
 * animation, hit points, hit regions and knockouts; for a remote avatar it reads the same layout
 * back. WriteState and ReadState must keep the same field order, and the useDiff flag on both
 * sides decides whether a boolean comes before the hit block. With smoothing on, ReadState stores
 * new poses in simulationState and each Update eases the shown pose toward them; with smoothing
 * off, poses go straight to the avatar. Gamer pictures and avatar descriptions use separate
 * length-prefixed read and write pairs, and the picture pair sets the initial-data flags.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using UtilityLib;
using AvatarKarateGame;

namespace AvatarKarateMenu
{
    /// <summary>
    /// A class to aggregate all the network operations relating to a single player
    /// </summary>
    sealed class NetworkPlayer
    {
        // Smoothing
        struct PlayerState
        {
            public Vector3 networkTranslation;
            public Quaternion networkQuaternion;
        }

        public Texture2D gamerPicture;
        public String gamerTag;

        public int networkIndex;
        public bool initialDataSent;
        public bool initialDataReceived;

        public Avatar avatar;

        private bool isLocal;

        /// <summary>
        /// Smoothing snapshots: simulationState is the newest pose, previousState is the pose that
        /// was showing when it arrived, and displayState is the blend pushed to the avatar.
        /// </summary>
        private PlayerState simulationState;
        private PlayerState previousState;
        private PlayerState displayState;
        /// <summary>
        /// Blend weight toward previousState: ReadState sets it to 1 when a packet arrives, and
        /// each remote update lowers it until it reaches 0, where the display equals
        /// simulationState.
        /// </summary>
        private float currentSmoothing = 0.0f;

        private Vector3 networkTranslation;
        private Quaternion networkQuaternion;
        private Int16 networkAnimationType;

        /// <summary>
        /// Four rows by four columns, allocated in the constructor with rows indexed by player
        /// slot; only columns 1 to 3 are written to or read from packets.
        /// </summary>
        private Int16[][] networkHitPoints = new Int16[4][];
        private bool[][] networkHitRegion = new bool[4][];
        /// <summary>
        /// Filled by GetHitRegions with true wherever the avatar's hit point differs from the last
        /// received value.
        /// </summary>
        public bool[][] calculatedNetworkHitRegion = new bool[4][];
        /// <summary>
        /// Bit buffers for the packed hit-region flags; writeRegionBitField keeps shifting across
        /// calls and only its low byte is written.
        /// </summary>
        private int readRegionBitField;
        private int writeRegionBitField;
        private Int16[][] previousNetworkHitPoints = new Int16[4][];
        private bool receivedHitData;
        /// <summary>
        /// When true, hits are written only if they changed since the last send, with a leading
        /// boolean; the reader must use the same setting to stay aligned.
        /// </summary>
        private bool useDiff;
        private byte[] networkKnockouts = new byte[4];
                  
        /// <summary>
        /// Constructor.
        /// </summary>
        public NetworkPlayer(string playerName, int networkIndex, bool isLocal, bool host, int numberOfPlayers)
        {
            // Local players are matched to a signed-in profile by gamertag and reuse that
            // profile's avatar and picture; remote players get a new avatar keyed by networkIndex.
            this.isLocal = isLocal;
            this.networkIndex = networkIndex;

            gamerTag = playerName;
            Gui.gamerTag[networkIndex] = gamerTag;

            // Find the corresponding player index for the player name
            if (isLocal)
            {
                // Falls back to PlayerIndex.One when no signed-in gamer has this gamertag; if
                // several match, the last one wins.
                PlayerIndex id = PlayerIndex.One;
                
                // Local players are listed in SignedInGamers,
                // So look that up and find the correct gamertag
                for (int i = 0; i < Gamer.SignedInGamers.Count; i++)
                    if (Gamer.SignedInGamers[i].Gamertag == playerName)
                        id = Gamer.SignedInGamers[i].PlayerIndex;

                gamerPicture = GlobalSettings.playerGamerPictures[(int)id];
                // A local player's picture and avatar are already on this machine, so it counts as
                // having received its initial data.
                initialDataReceived = true;
                GlobalSettings.AvatarKarate.AddLocalAvatar(id, (PlayerIndex)networkIndex, GlobalSettings.playerAvatars[(int)id], numberOfPlayers, true );
                avatar = GlobalSettings.playerAvatars[(int)id];
                GlobalSettings.AvatarKarate.gui.gamerPicture[networkIndex] = GlobalSettings.playerGamerPictures[(int)id];
            }
            else
            {
                // Remote avatars can just use the index in the NetworkSession,
                // because they aren't shared with any other game objects
                avatar = GlobalSettings.AvatarKarate.AddAvatar((PlayerIndex)networkIndex, true, numberOfPlayers);
            }
            // All three smoothing states start at the avatar's current pose, so the first blend
            // does not pull it from a zero position.
            simulationState.networkQuaternion = avatar.AvatarMovement.QuaternionNetwork;
            simulationState.networkTranslation = avatar.AvatarMovement.TranslationNetwork;
            displayState = simulationState;
            previousState = simulationState;
           
            //Setup the hit point and hit region arrays
            for (int i = 0; i < networkHitPoints.Length; ++i)
            {
                networkHitPoints[i] = new Int16[4];
                networkHitRegion[i] = new bool[4];
                previousNetworkHitPoints[i] = new Int16[4];
                calculatedNetworkHitRegion[i] = new bool[4];
            }
        }

        internal void RemoveAvatar()
        {
            GlobalSettings.AvatarKarate.RemoveAvatar(avatar);
        }

        /// <summary>
        /// Prepares for a new exchange by clearing the sent and received flags, smoothing, both bit
        /// buffers, knockouts, and received hit points and regions; a local player stays marked as
        /// received.
        /// </summary>
        public void ResetNetworkValues()
        {
            initialDataSent = false;
            initialDataReceived = false;
            if (isLocal)
                initialDataReceived = true;
            currentSmoothing = 0.0f;
            readRegionBitField = 0;
            writeRegionBitField = 0;

            for (int i = 0; i < networkKnockouts.Length; ++i)
            {
                networkKnockouts[i] = 0;
            }

            for (int i = 0; i < networkHitPoints.Length; ++i)
            {
                for (int j = 0; j < networkHitPoints[i].Length; ++j)
                {
                    networkHitPoints[i][j] = 0;
                }
            }
            for (int i = 0; i < networkHitRegion.Length; ++i)
            {
                for (int j = 0; j < networkHitRegion[i].Length; ++j)
                {
                    networkHitRegion[i][j] = false;
                }
            }
            
        }

        #region Updating
        public void Update()
        {
            // With smoothing off, Update does nothing, and ReadState writes received poses
            // straight to the avatar instead.
            if (NetworkSettings.enableSmoothing)
            {
                if (isLocal)
                    UpdateLocal();
                else
                    UpdateRemote();
            }
            
        }

        /// <summary>
        /// Copies the avatar's own pose into simulationState, which WriteState sends while
        /// smoothing is on.
        /// </summary>
        public void UpdateLocal()
        {
            simulationState.networkQuaternion = avatar.AvatarMovement.QuaternionNetwork;
            simulationState.networkTranslation = avatar.AvatarMovement.TranslationNetwork;
            displayState = simulationState;
        }

        public void UpdateRemote()
        {
            // Smoothing spans two packet intervals: with 4 frames between packets the increment is
            // 1/8, so the weight falls from 1 to 0 over eight updates.
            float coefficient = 2.0f * NetworkSettings.framesBetweenPackets;
            float increment = 1.0f / coefficient;

            currentSmoothing -= increment;
            if (currentSmoothing < 0.0f)
                currentSmoothing = 0.0f;

            // The && binds only the Idle test. Idle blends only while weight remains, while
            // punches, walking and strafing always take the blend path; at weight 0 that blend
            // equals simulationState.
            if (((currentSmoothing > 0.0f) && (networkAnimationType == (Int16)AnimationType.Idle)) ||
                                             (networkAnimationType == (Int16)AnimationType.PunchRight) || (networkAnimationType == (Int16)AnimationType.PunchLeft) ||
                                             (networkAnimationType == (Int16)AnimationType.Walk) ||
                                             (networkAnimationType == (Int16)AnimationType.StrafeLeft) || (networkAnimationType == (Int16)AnimationType.StrafeRight))
            {
                ApplySmoothing();
            }
            else
            {
                // Other animations snap straight to the newest received pose.
                displayState = simulationState;
            }
            avatar.AvatarMovement.TranslationNetwork = (displayState.networkTranslation);
            avatar.AvatarMovement.QuaternionNetwork = (displayState.networkQuaternion);
        }

        /// <summary>
        /// Interpolate between the simulated and previous states
        /// </summary>
        void ApplySmoothing()
        {
            // Blends from the simulation state toward the previous state by currentSmoothing:
            // weight 1 shows the previous pose, 0 shows the newest, and 0.5 shows the midpoint.
            Vector3.Lerp(ref simulationState.networkTranslation, ref previousState.networkTranslation, currentSmoothing, out displayState.networkTranslation);
            Quaternion.Lerp(ref simulationState.networkQuaternion, ref previousState.networkQuaternion, currentSmoothing, out displayState.networkQuaternion);
        }


        #endregion

        #region Reading

        /// <summary>
        /// Reads the state of a remote player.
        /// </summary>
        public void ReadState(PacketReader packetReader, bool useData)
        {
            // Does nothing when the packet has no bytes left.
            if (packetReader.Position < packetReader.Length)
            {
                if (NetworkSettings.enableSmoothing)
                {
                    // The blend starts from what is currently displayed, so a packet that arrives
                    // mid-blend does not make the avatar jump.
                    previousState = displayState;
                    currentSmoothing = 1.0f;
                }
                else
                    currentSmoothing = 0.0f;


                networkTranslation = packetReader.ReadVector3();
                networkQuaternion = packetReader.ReadQuaternion();
                // The animation type travels as one byte, matching the byte cast in WriteState.
                networkAnimationType = packetReader.ReadByte();
                // Mirrors WriteHits: with useDiff, a flag says whether a hit block follows;
                // without it, the block is always present.
                if (useDiff)
                    receivedHitData = packetReader.ReadBoolean();
                else
                    receivedHitData = true;
                if (receivedHitData)
                    ReadHits(packetReader);
                
                // Knockouts are optional trailing bytes, one for each entry of the avatar's Downs
                // array.
                if (packetReader.Position < packetReader.Length)
                {
                    for (int i = 0; i < avatar.AvatarPlayer.Downs.Length; ++i)
                    {
                        networkKnockouts[i] = packetReader.ReadByte();
                    }
                }
                // When useData is false, the fields are still read so the reader stays positioned,
                // but nothing is applied to the avatar.
                if (useData)
                {
                    // With smoothing, the new pose becomes the target that UpdateRemote eases
                    // toward; without it, the avatar moves at once.
                    if (NetworkSettings.enableSmoothing)
                    {
                        simulationState.networkTranslation = networkTranslation;
                        simulationState.networkQuaternion = networkQuaternion;
                    }
                    else
                    {
                        avatar.AvatarMovement.TranslationNetwork = networkTranslation;
                        avatar.AvatarMovement.QuaternionNetwork = networkQuaternion;
                    }

                    avatar.AvatarMovement.SetAnimationTypeNetwork((AnimationType)networkAnimationType);
                    if (receivedHitData)
                    {
                        avatar.AvatarPlayer.HitPoints = networkHitPoints;
                        avatar.AvatarPlayer.HitRegion = networkHitRegion;
                    }

                    avatar.AvatarPlayer.Downs = networkKnockouts;
                }
            }
        }

        

        /// <summary>
        /// Marks each hit point that is not equal to the network hit point, so that
        /// only the ones that are different are flagged.
        /// </summary>
        public void GetHitRegions()
        {
            // Compares every row, this player's own included, with the last received hit points.
            for (int i = 0; i < 4; ++i)
            {
                for (int j = 0; j < 4; ++j)
                {
                    if (avatar.AvatarPlayer.HitPoints[i][j] != networkHitPoints[i][j])
                    {
                        calculatedNetworkHitRegion[i][j] = true;
                    }
                    else
                    {
                        calculatedNetworkHitRegion[i][j] = false;
                    }
                }
            }
        }

        /// <summary>
        /// Compares the HitPoint array to the network array and returns if there are any differences
        /// </summary>
        public bool ArraysDiffernt()
        {
            //compare our hitpoints to the previous network hitpoints
            for (int i = 0; i < 4; ++i)
            {
                // This player's own row is skipped because WriteHits never sends data for it.
                if (i != networkIndex)
                {                    
                    
                        for (int j = 0; j < 4; ++j)
                        {
                            if (avatar.AvatarPlayer.HitPoints[i][j] != previousNetworkHitPoints[i][j])
                            {
                                // Stops at the first difference found.
                                return true;
                            }
                        }
                    
                }
            }
            return false;
        }

        /// <summary>
        /// Reads up to four player blocks. Each block is an index byte and, for other players,
        /// three Int16 hit points and one byte of region flags. Every read is guarded, so a short
        /// packet leaves the remaining values unchanged.
        /// </summary>
        public void ReadHits(PacketReader packetReader)
        {
            for (int playerCount = 0; playerCount < 4; ++playerCount)
            {
                if (packetReader.Position < packetReader.Length)
                {
                    Byte playerIndex = packetReader.ReadByte();
                    // The block for this player's own slot carries only the index byte, so nothing
                    // more is read for it.
                    if (networkIndex != playerIndex)
                    {
                        // Rows are filled by loop position, which matches the index byte because
                        // WriteHits sends players 0 to 3 in order.
                        for (int i = 1; i < 4; i++)
                        {
                            if (packetReader.Position < packetReader.Length)
                            {
                                networkHitPoints[playerCount][i] = packetReader.ReadInt16();
                            }
                        }
                        if (packetReader.Position < packetReader.Length)
                        {
                            readRegionBitField = packetReader.ReadByte();
                            // The last region written sits in the lowest bit
                            for (int i = 3; i >= 1; i--)
                            {
                                // If regions 1, 2 and 3 were written as 1, 0, 1, the bits are 101;
                                // taking the lowest bit first yields region 3 = 1, then region 2 =
                                // 0, then region 1 = 1.
                                networkHitRegion[playerCount][i] = (ReadFromBitfield(ref readRegionBitField, 1) == 0) ? false : true;
                            }
                        }

                    }
                }
            }
        }



        #endregion

        #region Writing

        /// <summary>
        /// Sends the state of the local player to the remote players.
        /// </summary>
        public void WriteState(PacketWriter packetWriter)
        {
            // Field order must match ReadState: translation, rotation, animation byte, hit block,
            // then knockouts.
            if (NetworkSettings.enableSmoothing)
            {
                packetWriter.Write(simulationState.networkTranslation);
                packetWriter.Write(simulationState.networkQuaternion);
            }
            else
            {
                packetWriter.Write(avatar.AvatarMovement.TranslationNetwork);
                packetWriter.Write(avatar.AvatarMovement.QuaternionNetwork);
            }
            packetWriter.Write((byte)avatar.AvatarMovement.GetAnimationTypeNetwork());
            WriteHits(packetWriter);
            for (int i = 0; i < avatar.AvatarPlayer.Downs.Length; ++i)
            {
                packetWriter.Write(avatar.AvatarPlayer.Downs[i]);
            }
        }

        public void WriteHits(PacketWriter packetWriter)
        {
            bool isDifferent;

            // Without useDiff, the hit block is always written and has no leading flag.
            if (useDiff)
                isDifferent = ArraysDiffernt();
            else
                isDifferent = true;

            if (isDifferent)
            {
                if (useDiff)
                    packetWriter.Write(true);
                for (int playerCount = 0; playerCount < 4; ++playerCount)
                {
                    // Each of the four players gets an index byte, but only other players' slots
                    // carry hit data.
                    packetWriter.Write((Byte)playerCount);                    
                    if (playerCount != networkIndex)
                    {
                        for (int i = 1; i < 4; ++i)
                        {
                            packetWriter.Write(avatar.AvatarPlayer.HitPoints[playerCount][i]);
                        }
                        for (int i = 1; i < 4; ++i)
                        {
                            // The three region flags are shifted in column order, so column 3 ends
                            // up in the lowest bit; the byte cast keeps the low eight bits, which
                            // include these three.
                            AddToBitfield(ref writeRegionBitField, 1, (avatar.AvatarPlayer.HitRegion[playerCount][i] == true)? 1:0);
                        }
                        packetWriter.Write((Byte)writeRegionBitField);
                    }
                }
            }
            else
            {
                if (useDiff)
                    packetWriter.Write(false);
            }

            if (useDiff)
            {
                // Records what was just sent as the baseline for the next ArraysDiffernt check.
                Array.Copy(avatar.AvatarPlayer.HitPoints, previousNetworkHitPoints, previousNetworkHitPoints.Length);
            }
            
        }

       

        /// <summary>
        /// Reads the gamer picture
        /// </summary>
        public void ReadGamerPicture(PacketReader packetReader, bool useData, int playerIndex)
        {
            // Layout is width, height and byte length as Int32 values, then the pixel bytes. A
            // length that is negative or longer than the rest of the packet returns before the
            // bytes are read.
            int width = packetReader.ReadInt32();
            int height = packetReader.ReadInt32();
            int len = packetReader.ReadInt32();
            if (len < 0 || len > packetReader.Length - packetReader.Position)
                return;
            Byte[] bytes = packetReader.ReadBytes(len);

            if (useData)
            {
                // Accepted only when the length equals width × height × 4 bytes per pixel, so
                // 64×64 gives 16384; the long product keeps large sizes from overflowing int.
                if (width > 0 && height > 0 && (long)width * height * 4 == len)
                {
                    gamerPicture = new Texture2D(Utility.GraphicsDevice, width, height);
                    gamerPicture.SetData(bytes);

                    // A valid picture marks this player's initial data as received and shows it in
                    // the GUI slot given by playerIndex.
                    initialDataReceived = true;
                    GlobalSettings.AvatarKarate.gui.gamerPicture[playerIndex] = gamerPicture;
                }
            }

        }

        /// <summary>
        /// Sends the gamer picture
        /// </summary>
        public void WriteGamerPicture(PacketWriter packetWriter)
        {
            // Nothing is written when there is no picture, so initialDataSent stays false.
            int width = 0;
            int height = 0;
            int len = 0;
            Byte[] bytes = new byte[len];

            if (gamerPicture != null)
            {
                width = gamerPicture.Width;
                height = gamerPicture.Height;
                // Four bytes per pixel, the same rule that ReadGamerPicture checks.
                len = width * height * 4; 
                bytes = new byte[len];

                gamerPicture.GetData(bytes);

                packetWriter.Write(width);
                packetWriter.Write(height);
                packetWriter.Write(len);
                packetWriter.Write(bytes);

                initialDataSent = true;
            }
        }

        /// <summary>
        /// Reads an avatar description
        /// </summary>
        public void ReadAvatarDescription(PacketReader packetReader, bool useData)
        {
            // Length-prefixed like the picture; a bad length returns before the bytes are read.
            int len = packetReader.ReadInt32();
            if (len < 0 || len > packetReader.Length - packetReader.Position)
                return;
            Byte[] bytes = packetReader.ReadBytes(len);

            // The nested if applies the size test only when useData is true; a payload of any
            // length other than 1021 bytes is read and dropped.
            if (useData)
            if (len == 1021)
            {
                avatar.LoadAvatarFromArray(bytes);
            }
        }

        /// <summary>
        /// Sends the avatar description
        /// </summary>
        public void WriteAvatarDescription(PacketWriter packetWriter)
        {
            // Writes the length and then the description bytes, the layout ReadAvatarDescription
            // expects; with no description, nothing is written.
            if (avatar.AvatarDescription != null)
            {
                packetWriter.Write(avatar.AvatarDescription.Description.Length);
                packetWriter.Write(avatar.AvatarDescription.Description);
            }
        }

        #endregion

        #region Private methods


        /// <summary>
        /// Shifts the field left by bitCount and ORs in value, which must fit in bitCount bits, so
        /// the newest value sits in the lowest bits.
        /// </summary>
        void AddToBitfield(ref int bitfield, int bitCount, int value)
        {
            bitfield = bitfield << bitCount;
            bitfield = bitfield | value;
        }
        /// <summary>
        /// Returns the lowest bitCount bits and shifts them out, so values come back in reverse of
        /// the order they were added; a bitCount of 1 uses mask 1.
        /// </summary>
        int ReadFromBitfield(ref int bitfield, int bitCount)
        {
            int value = bitfield & ((1 << bitCount) - 1); bitfield = bitfield >> bitCount; return value;
        }

        #endregion
    }
}
