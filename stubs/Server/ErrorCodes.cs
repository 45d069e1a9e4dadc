// Part of the in-process stand-in of the game's KBEngine server: the error codes a login refusal or a kick
// carries (onLoginFailed(code), onKicked(code)). The numbers are the ones the game's UILogin.ShowErrorText
// explains to the player (1..19); the names here are readable labels written from those texts.
using System;

namespace StandIn.Server
{
    public static class ErrorCodes
    {
        public const UInt16 Success = 0;
        public const UInt16 ServerNotReady = 1;
        public const UInt16 ServerOverloaded = 2;
        public const UInt16 IllegalLogin = 3;
        public const UInt16 WrongNameOrPassword = 4;
        public const UInt16 WrongName = 5;
        public const UInt16 WrongPassword = 6;
        public const UInt16 AccountExists = 7;
        public const UInt16 TooBusy = 8;
        public const UInt16 LoggedInElsewhere = 9;
        public const UInt16 AlreadyLoggedIn = 10;
        public const UInt16 ProxyDestroyed = 11;
        public const UInt16 EntityDefsMismatch = 12;
        public const UInt16 ShuttingDown = 13;
        public const UInt16 WrongEmail = 14;
        public const UInt16 AccountFrozen = 15;
        public const UInt16 AccountExpired = 16;
        public const UInt16 AccountNotActivated = 17;
        public const UInt16 VersionMismatch = 18;
        public const UInt16 OperationFailed = 19;
        /// <summary>A refusal whose reason the server sends as text (serverdatas).</summary>
        public const UInt16 RefusedWithReason = 20;

        static readonly string[] s_Names =
        {
            "SUCCESS",
            "SERVER_NOT_READY",
            "SERVER_OVERLOADED",
            "ILLEGAL_LOGIN",
            "WRONG_NAME_OR_PASSWORD",
            "WRONG_NAME",
            "WRONG_PASSWORD",
            "ACCOUNT_EXISTS",
            "TOO_BUSY",
            "LOGGED_IN_ELSEWHERE",
            "ALREADY_LOGGED_IN",
            "PROXY_DESTROYED",
            "ENTITYDEFS_MISMATCH",
            "SHUTTING_DOWN",
            "WRONG_EMAIL",
            "ACCOUNT_FROZEN",
            "ACCOUNT_EXPIRED",
            "ACCOUNT_NOT_ACTIVATED",
            "VERSION_MISMATCH",
            "OPERATION_FAILED",
            "REFUSED_WITH_REASON",
        };

        /// <summary>"NAME(code)", or "UNKNOWN(code)".</summary>
        public static string Name(UInt16 code)
        {
            return (code < s_Names.Length ? s_Names[code] : "UNKNOWN") + "(" + code + ")";
        }
    }
}
