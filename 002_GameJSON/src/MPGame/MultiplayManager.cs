using System.Runtime.InteropServices;

namespace MPGame
{
    #region Network messages
    /// <summary>
    /// Network messages.
    /// </summary>
    public enum Msg : byte
    {
        /// <summary>
        /// Lobby messages.
        /// </summary>
        Lobby_ChatMessage = 10,

        /// <summary>
        /// Check whether players are ready. Being used to handle when the master leave the game in the middle
        /// of the loading progress.
        /// </summary>
        Lobby_ConfirmPlayerIsReady = 11,

        /// <summary>
        /// The player response that he is ready(loading is completed).
        /// </summary>
        Lobby_ConfirmPlayerIsReady_Reply = 12,

        /// <summary>
        /// The master kick out a player.
        /// </summary>
        Lobby_KickPlayer = 13,

        /// <summary>
        /// The in-game messages.
        /// </summary>
        Game_SyncPlayerAttackData = 14,

        /// <summary>
        /// The UNUSED_ entries keep their numbers so those codes are not given a different meaning.
        /// </summary>
        UNUSED_Game_GameVictory = 15,

        Game_SyncPlayerRandomSkillTriggered = 16,

        UNUSED_Game_PlayerDead = 17,
        UNUSED_Game_PlayerRetry = 18,

        Game_SyncPlayerCoopSkillEnd = 19,

        Game_CoopPlayerGameState = 20,

        Game_CoopPlayerMonsterLocked = 21,

        Game_CoopPlayerAtkValue = 22,

        Game_CoopPlayerUseSkill = 23,

        Game_CoopHostPlayerInfo = 24,

        Game_CoopPlayerHealAmount = 25,

        Game_CoopPlayerFinalHealAmount = 26,

        Game_EmojiIcon = 27,

        Game_CoopPlayerStatus = 28,

        Game_CoopPlayerRoundStartUseSkill = 29,

        Game_CoopPlayerRoundStartEvent = 30,

        Game_PlayerGameState = 31,

        /// <summary>
        /// Set this to the last code plus one whenever a message is added.
        /// </summary>
        COUNT = 32
    }

    /// <summary>
    /// Pack = 1 lays the fields out with no padding, so the byte layout is the fields in
    /// declaration order. Reordering or retyping a field changes what a receiver reads.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PlayerAttackMessage
    {
        public float progress;          // Attack progress. Damage will gradually increase from 0 to 100%.
        public float avgCombo;
        public int moveGemRound;        // The consecutive move turns.
        public int combo;
        public float time;              // total time used for this floor
        public float hpPercentage;      // remaining hp
        public float realTime;
        public int timeFlag;
        public int waveCombo;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct GameCompletedMessage
    {
        public float completeTime;      // Complete time of the floor.
        public float combo;             // Max combo, mainly used for Pearl Mode.
        public long maxDamage;          // Max damage, mainly used for Pearl Mode.
        public int moveGemRound;        // The consecutive move turns.
        public float hpPercentage;      // remaining hp ot this player
        public float realTime;
        public int timeFlag;
    }

    /// <summary>
    /// Unlike GameCompletedMessage, this message also carries gameId, playerState and waveCombo.
    /// playerState is a byte so that it can hold a PlayerGameState value.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct GamePlayerStateMessage
    {
        public int gameId;              // gameId, message with gameId != recorded gameId will be ignored,
        public float completeTime;      // Complete time of the floor.
        public float combo;             // Max combo, mainly used for Pearl Mode.
        public long maxDamage;          // Max damage, mainly used for Pearl Mode.
        public int moveGemRound;        // The consecutive move turns.
        public float hpPercentage;      // remaining hp ot this player
        public float realTime;
        public int timeFlag;
        public byte playerState;
        public int waveCombo;
    }

    /// <summary>
    /// Minimal update that carries only gameId and state, 5 bytes when packed.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct GamePlayerStateShortMessage
    {
        public int gameId;  
        public byte playerState;
    }
    #endregion

    #region Types
    /// <summary>
    /// Player status.
    /// </summary>
    public enum PlayerStatus : byte
    {
        /// <summary>
        /// The values follow the order of readiness from the lobby to the game. Only the first and
        /// last values are pinned, so inserting a member in between renumbers everything after it.
        /// </summary>
        NotReady = 0,
        CoopTeamSubmitted,
        IsReady,
        LoadingGame,
        WaitingFloorData,
        GettingFloorData,
        WaitingToStart,
        Started = 7,
        NoGame
    }

    /// <summary>
    /// Coop player status.
    /// </summary>
    public enum CoopPlayerStatus : byte
    {
        /// <summary>
        /// Steps of one co-op round, listed in order, followed by Ready and Disconnected. The value
        /// is sent as a byte.
        /// </summary>
        NotReady,
        SkillThinking,
        WaitSkillFinish,
        SkillEnded,
        MoveGemStart,
        MoveGemFinish,
        AttackSynced,
        ShowFinalDamage,
        EnemyAttackFinish,
        EndWholeRound,
        Ready,
        Disconnected,
    }

    /// <summary>
    /// Game mode.
    /// </summary>
    public enum GameMode : byte
    {
        /// <summary>
        /// The numbers are explicit because the value is stored in room properties that every
        /// client shares.
        /// </summary>
        Normal = 0,
        Ranking = 1,
        Arena = 2,
        Coop2Players = 3,
        Coop3Players = 4,
    }

    /// <summary>
    /// Team mode.
    /// </summary>
    public enum TeamMode : byte
    {
        SelfTeam,
        HostTeam,
        SuggestTeam,
        CoopSplit,
        /// <summary>
        /// COUNT is the number of team modes, not a mode of its own.
        /// </summary>
        COUNT,
        // Other names callers use for a mode: each player brings his own team.
        FreeToJoin = SelfTeam,
        Fields = SelfTeam,
    }

    /// <summary>
    /// Player game state, to determine if the player is still alive if being kicked out during the game.
    /// </summary>
    public enum PlayerGameState : byte
    {
        Alive,
        Dead,
        Victory
    }

    public enum StaminaOption : byte
    {
        /// <summary>
        /// The numbering begins at 1, so the default value 0 is not a valid option.
        /// </summary>
        Normal = 1, // everyone spend
        Casual = 2, // host spend
        CoopShare = 3 //shared
    }

    public enum Room
    {
        WaitingRoom,
        GameRoom
    }

    public enum HandicapMode : byte
    {
        NORMAL,
        HP_1_5,
        HP_2,
        /// <summary>
        /// End is one past the last handicap, for bounds checks. It is not a mode.
        /// </summary>
        End
    }

    public enum FailReason
    {
        SomeoneIsNotReady,
        SomeoneIsInvalid,
        LocalPlayerIsInvalid,
        RoomMasterDisconnected,
        NotEnoughPlayersToStartGame,
        LocalPlayerDisconnected,
        // Another name callers use: a player in the room is not ready.
        AnotherPlayerNotReady = SomeoneIsNotReady,
    }
    #endregion

    #region Monitoring and Synchronizing
    /// <summary>
    /// Room properties.
    /// </summary>
    public enum RoomProperty
    {
        /// <summary>
        /// Max players, mutable during the game.
        /// </summary>
        MaxPlayers = 0x1,

        /// <summary>
        /// Team mode.
        /// </summary>
        TeamMode = 0x2,

        /// <summary>
        /// Floor id being played.
        /// </summary>
        FloorId = 0x4,

        /// <summary>
        /// Game mode.
        /// </summary>
        GameMode = 0x8,

        /// <summary>
        /// Room code.
        /// </summary>
        Code = 0x10,

        /// <summary>
        /// SuggestedTeam, only add this in if non-empty.
        /// </summary>
        SuggestedTeam = 0x20,

        StaminaOption = 0x40,

        IsPrivate = 0x80,

        CoopTeam = 0x100,
        CoopPlayerSlot = 0x200,
        IsDetailedDisplay = 0x400
    }

    /// <summary>
    /// Player properties.
    /// </summary>
    public enum PlayerProperty
    {
        /// <summary>
        /// Single-bit flags that follow the same rule as RoomProperty. The next free bit is 0x8.
        /// </summary>
        Status = 0x1,
        HandicapMode = 0x2,
        CoopPlayerIndex = 0x4
    }
    #endregion
}
