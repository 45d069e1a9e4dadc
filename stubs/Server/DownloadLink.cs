// Part of the in-process stand-in of the game's KBEngine server: where to download the game.
// reqAppDownLoadLink(systype, vertype) (systype 0 unknown, 1 Android, 2 iOS; vertype 0 the resource pack
// (dlc), 1 a new package) -> onAppDownLoadLink(url), the link settings.json "downloadLinks" lists under
// "<systype>" then "<vertype>" (an unknown system falls back to "0"); "" when there is none.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace StandIn.Server
{
    public sealed partial class GameServer
    {
        [Request("reqAppDownLoadLink")]
        void ReqAppDownLoadLink(Session s, Args a)
        {
            string system = a.Int(0).ToString(CultureInfo.InvariantCulture);
            string version = a.Int(1).ToString(CultureInfo.InvariantCulture);
            Dictionary<string, object> links = Section("downloadLinks");
            Dictionary<string, object> forSystem = links.ContainsKey(system) ? DictOf(links, system) : DictOf(links, "0");
            string url = StrOf(forSystem, version, "");
            if (url == "") Debug.Log("[server] reqAppDownLoadLink(" + system + ", " + version + "): no link");
            s.Call("onAppDownLoadLink", url);
        }
    }
}
