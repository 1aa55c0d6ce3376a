// Stands in for PUN 1.x's PhotonStream and PhotonMessageInfo: the values a view's OnPhotonSerializeView
// writes or reads, in order.
using System.Collections.Generic;
using UnityEngine;

public class PhotonStream
{
    readonly List<object> data;
    int next;

    public PhotonStream(bool write, object[] incomingData)
    {
        isWriting = write;
        data = incomingData == null ? new List<object>() : new List<object>(incomingData);
    }

    public bool isWriting { get; }
    public bool isReading => !isWriting;

    public void SendNext(object obj)
    {
        if (!isWriting)
        {
            Debug.LogError("Error: you cannot write/send to a stream that is in read mode. Not written: " + obj);
            return;
        }
        data.Add(obj);
    }

    public object ReceiveNext()
    {
        if (isWriting)
        {
            Debug.LogError("Error: you cannot read this stream that you are writing!");
            return null;
        }
        return data[next++];
    }

    public object[] ToArray() => data.ToArray();
}

public struct PhotonMessageInfo
{
    public readonly PhotonPlayer sender;
    public readonly PhotonView photonView;

    public PhotonMessageInfo(PhotonPlayer player, PhotonView view)
    {
        sender = player;
        photonView = view;
    }
}
