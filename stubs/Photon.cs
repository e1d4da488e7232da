// Stand-in for Photon PUN (PhotonNetwork, PhotonView, PhotonPlayer, the score extensions):
// one in-process room and no network. Connection messages arrive a frame later through the
// engine's tick; RPCs to this client run at once, RPCs to the others are printed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        // PlayersManager searches this text for the changed keys.
        public override string ToString()
        {
            return "{" + string.Join(", ", this.Select(p => p.Key + "=" + p.Value)) + "}";
        }
    }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView
        {
            get { return GetComponent<PhotonView>(); }
        }
    }
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered }

public enum ViewSynchronization { Off, UnreliableOnChange }

public enum CloudRegionCode { eu = 0, us = 1, asia = 2, none = 4 }

public class PhotonPlayer
{
    public readonly int ID;
    public string name;
    public readonly ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable();

    internal PhotonPlayer(int id, string name)
    {
        ID = id;
        this.name = name;
    }

    public void SetCustomProperties(ExitGames.Client.Photon.Hashtable propertiesToSet)
    {
        ExitGames.Client.Photon.Hashtable changed = new ExitGames.Client.Photon.Hashtable();
        foreach (KeyValuePair<object, object> p in propertiesToSet)
        {
            customProperties[p.Key] = p.Value;
            changed[p.Key] = p.Value;
        }
        Engine.SendToAll("OnPhotonPlayerPropertiesChanged", (object)new object[] { this, changed });
    }
}

public static class ScoreExtensions
{
    public const string PlayerScoreProp = "score";

    public static void SetScore(this PhotonPlayer player, int newScore)
    {
        ExitGames.Client.Photon.Hashtable score = new ExitGames.Client.Photon.Hashtable();
        score[PlayerScoreProp] = newScore;
        player.SetCustomProperties(score);
    }

    public static void AddScore(this PhotonPlayer player, int scoreToAdd)
    {
        player.SetScore(player.GetScore() + scoreToAdd);
    }

    public static int GetScore(this PhotonPlayer player)
    {
        object score;
        return player.customProperties.TryGetValue(PlayerScoreProp, out score) ? (int)score : 0;
    }
}

public class Room
{
    public bool open = true;
    public bool visible = true;
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
}

public class NetworkingPeer
{
    public CloudRegionCode CloudRegion { get; internal set; } = CloudRegionCode.none;
}

public class PhotonView : UnityEngine.MonoBehaviour
{
    // 0 for a view placed in a scene: such a view belongs to the master client.
    public int ownerId;
    public int viewID;
    public List<Component> ObservedComponents;
    public ViewSynchronization synchronization;

    public bool isMine
    {
        get { return ownerId == 0 ? PhotonNetwork.isMasterClient : ownerId == PhotonNetwork.player.ID; }
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        bool toMe = target == PhotonTargets.All || target == PhotonTargets.AllBuffered
            || (target == PhotonTargets.MasterClient && PhotonNetwork.isMasterClient);
        if (!toMe)
        {
            string to = target == PhotonTargets.MasterClient ? "master client" : "others";
            Engine.Log("RPC to " + to + ": " + methodName + "("
                + string.Join(", ", parameters.Select(a => Convert.ToString(a, CultureInfo.InvariantCulture))) + ")");
            return;
        }
        bool found = false;
        foreach (UnityEngine.MonoBehaviour mb in gameObject.GetComponents<UnityEngine.MonoBehaviour>())
        {
            found |= PhotonNetwork.CallRpc(mb, methodName, parameters);
        }
        if (!found)
        {
            Debug.LogError("PhotonView " + viewID + " has no [PunRPC] method " + methodName);
        }
    }
}

public static class PhotonNetwork
{
    // Host setting: false makes a connection attempt never answer.
    public static bool ServerReachable = true;

    public static PhotonPlayer player { get; private set; }
    public static Room room { get; private set; }
    public static NetworkingPeer networkingPeer { get; private set; }

    static bool connected;
    static int lastViewId;
    static PhotonPlayer peer;
    // Messages queued this frame move to ready at the tick and are sent at the next one.
    static List<Action> queued = new List<Action>();
    static List<Action> ready = new List<Action>();

    static PhotonNetwork()
    {
        Clear();
        Engine.Resetting += Clear;
    }

    static void Clear()
    {
        ServerReachable = true;
        player = new PhotonPlayer(1, "");
        room = null;
        networkingPeer = new NetworkingPeer();
        connected = false;
        lastViewId = 0;
        peer = null;
        queued.Clear();
        ready.Clear();
    }

    // The local player creates the one room, so it is its master while inside.
    public static bool isMasterClient
    {
        get { return room != null; }
    }

    public static PhotonPlayer[] playerList
    {
        get { return room == null ? new PhotonPlayer[0] : room.players.ToArray(); }
    }

    public static string playerName
    {
        get { return player.name; }
        set { player.name = value; }
    }

    /// <summary>
    /// This stub returns the local Time.time, while PUN's PhotonNetwork.time is the server's
    /// timestamp shared by every client in the room, so times compared across clients here are only
    /// local game time.
    /// </summary>
    public static double time
    {
        get { return Time.time; }
    }

    public static void ConnectUsingSettings(string gameVersion)
    {
        // The region is fixed to eu here, whereas PUN's ConnectUsingSettings takes its server and
        // region from the project's PhotonServerSettings. ServerReachable still decides whether
        // OnJoinedLobby ever arrives.
        ConnectToRegion(CloudRegionCode.eu, gameVersion);
    }

    public static void ConnectToRegion(CloudRegionCode region, string gameVersion)
    {
        networkingPeer.CloudRegion = region;
        if (ServerReachable)
        {
            Queue(() =>
            {
                connected = true;
                Engine.SendToAll("OnJoinedLobby");
            });
        }
    }

    public static void JoinRandomRoom()
    {
        // This call joins nothing in this stub. It reports OnJoinedRoom only when this client
        // already holds the one open room, and otherwise OnPhotonRandomJoinFailed, unlike PUN,
        // which asks the server to place the client in any open room.
        Queue(() => Engine.SendToAll(room != null && room.open ? "OnJoinedRoom" : "OnPhotonRandomJoinFailed"));
    }

    public static void CreateRoom(string roomName)
    {
        room = new Room();
        room.players.Add(player);
        Queue(() => Engine.SendToAll("OnJoinedRoom"));
    }

    public static void Disconnect()
    {
        bool wasConnected = connected;
        connected = false;
        room = null;
        peer = null;
        queued.Clear();
        ready.Clear();
        if (wasConnected)
        {
            Engine.SendToAll("OnDisconnectedFromPhoton");
        }
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
    {
        if (room == null)
        {
            Debug.LogError("PhotonNetwork.Instantiate " + prefabName + ": the client is not in a room");
            return null;
        }
        GameObject prefab = Resources.Load(prefabName) as GameObject;
        if (prefab == null)
        {
            // A missing prefab throws here, whereas PUN logs an error and returns null, so a
            // caller that null-checks the result gets an exception in this stub.
            throw new ArgumentException("PhotonNetwork.Instantiate: no prefab Resources/" + prefabName);
        }
        GameObject go = UnityEngine.Object.Instantiate(prefab, position, rotation) as GameObject;
        PhotonView[] views = go.GetComponentsInChildren<PhotonView>();
        if (views.Length == 0)
        {
            // PUN also logs and returns null for a prefab without a PhotonView, checking before it
            // instantiates. This stub throws after the copy is already in the scene and leaves it
            // there.
            throw new ArgumentException("PhotonNetwork.Instantiate: prefab " + prefabName + " has no PhotonView");
        }
        foreach (PhotonView v in views)
        {
            v.ownerId = player.ID;
            v.viewID = player.ID * 1000 + ++lastViewId;
        }
        return go;
    }

    // ---- The host's side: the opponent, a second player of the room (not game members) ----

    public static void PeerJoin(string nickName)
    {
        if (room == null || !room.open || peer != null)
        {
            throw new InvalidOperationException("PeerJoin: " + (room == null ? "no room" : peer != null ? "the peer is already in the room" : "the room is closed"));
        }
        peer = new PhotonPlayer(2, nickName);
        // The opponent's own InitPhotonPlayer would set this property; it comes with the join.
        peer.customProperties["nickName"] = nickName;
        room.players.Add(peer);
        Engine.SendToAll("OnPhotonPlayerConnected", peer);
    }

    public static void PeerScore(int score)
    {
        Peer("PeerScore").SetScore(score);
    }

    public static void PeerRpc(string method, params object[] args)
    {
        Peer("PeerRpc");
        foreach (PhotonView view in UnityEngine.Object.FindObjectsOfType<PhotonView>())
        {
            foreach (UnityEngine.MonoBehaviour mb in view.gameObject.GetComponents<UnityEngine.MonoBehaviour>())
            {
                if (CallRpc(mb, method, args))
                {
                    return;
                }
            }
        }
        throw new InvalidOperationException("PeerRpc: no active PhotonView has a [PunRPC] method " + method);
    }

    public static void PeerLeave()
    {
        PhotonPlayer left = Peer("PeerLeave");
        room.players.Remove(left);
        peer = null;
        Engine.SendToAll("OnPhotonPlayerDisconnected", left);
    }

    static PhotonPlayer Peer(string call)
    {
        if (peer == null)
        {
            throw new InvalidOperationException(call + ": the peer is not in a room");
        }
        return peer;
    }

    // ---- Internals ----

    static void Queue(Action message)
    {
        queued.Add(message);
        Engine.Ticked -= Tick;
        Engine.Ticked += Tick;
    }

    static void Tick(float deltaTime)
    {
        List<Action> due = ready;
        ready = queued;
        queued = new List<Action>();
        foreach (Action message in due)
        {
            message();
        }
    }

    // Calls target's [PunRPC] method of that name (any access), converting the arguments
    // to the parameter types; false if it has none.
    internal static bool CallRpc(UnityEngine.MonoBehaviour target, string method, object[] args)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(flags))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (m.Name != method || ps.Length != args.Length || !m.IsDefined(typeof(PunRPC), true))
                {
                    continue;
                }
                object[] call = new object[args.Length];
                for (int i = 0; i < args.Length; i++)
                {
                    Type pt = ps[i].ParameterType;
                    call[i] = args[i] == null || pt.IsInstanceOfType(args[i]) ? args[i] : Convert.ChangeType(args[i], pt, CultureInfo.InvariantCulture);
                }
                m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, call, null);
                return true;
            }
        }
        return false;
    }
}
