// Stands in for PUN 1.x's PhotonView, PhotonTargets, the PunRPC attribute, Photon.MonoBehaviour and
// GameObject.GetPhotonView(): network ids for objects and RPCs between the clients in a room.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public enum PhotonTargets { All, AllBuffered, OthersBuffered }

public class PunRPC : System.Attribute { }

public class PhotonView : UnityEngine.MonoBehaviour
{
    static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
    static int allocated;

    public int viewID;
    /// <summary>The owner's actor number; 0 is a scene view, which the master client controls.</summary>
    public int ownerId;

    public bool isMine => ownerId == PhotonNetwork.player.ID || ownerId == 0 && PhotonNetwork.isMasterClient;

    public static PhotonView Find(int viewID)
    {
        PhotonView view;
        views.TryGetValue(viewID, out view);
        return view;
    }

    /// <summary>A view destroyed without OnDestroy (a new run of the program) gives up its id.</summary>
    void Awake()
    {
        PhotonView holder;
        while (viewID == 0 || views.TryGetValue(viewID, out holder) && holder.gameObject) viewID = 1000 + ++allocated;
        views[viewID] = this;
    }

    void OnDestroy()
    {
        PhotonView view;
        if (views.TryGetValue(viewID, out view) && ReferenceEquals(view, this)) views.Remove(viewID);
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (!PhotonNetwork.offlineMode && !PhotonNetwork.inRoom)
        {
            Debug.LogError("RPC " + methodName + " was not sent: the client is neither in a room nor in offline mode.");
            return;
        }
        Room room = PhotonNetwork.room;
        string call = viewID + " " + methodName + "(" + string.Join(", ", parameters) + ")";
        if (room != null && target != PhotonTargets.All) room.buffered.Add(call);
        PhotonPeerClient.Receive(room, call);
        if (target != PhotonTargets.OthersBuffered) Execute(methodName, parameters);
    }

    /// <summary>Runs the method on every script of this object that marks it [PunRPC] or [RPC] and takes these arguments.</summary>
    void Execute(string methodName, object[] parameters)
    {
        bool named = false, ran = false;
        foreach (UnityEngine.MonoBehaviour script in GetComponents<UnityEngine.MonoBehaviour>())
            foreach (MethodInfo m in Engine.Methods(script.GetType(), methodName))
            {
                if (!m.IsDefined(typeof(PunRPC)) && !m.IsDefined(typeof(RPC))) continue;
                named = true;
                object[] args = Fit(m.GetParameters(), parameters);
                if (args == null) continue;
                ran = true;
                PhotonNetwork.Invoke(m, script, args);
            }
        if (!ran)
            Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\"" + (named
                ? " that takes " + parameters.Length + " argument(s): " + string.Join(", ", parameters.Select(p => p == null ? "null" : p.GetType().Name))
                : " marked with the [PunRPC] or [RPC] attribute!"));
    }

    object[] Fit(ParameterInfo[] wanted, object[] args)
    {
        if (wanted.Length != args.Length) return null;
        for (int i = 0; i < args.Length; i++)
            if (args[i] == null ? wanted[i].ParameterType.IsValueType : !wanted[i].ParameterType.IsInstanceOfType(args[i])) return null;
        return args;
    }
}

public static class GameObjectExtensions
{
    public static PhotonView GetPhotonView(this GameObject go) => go.GetComponent<PhotonView>();
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }
}
