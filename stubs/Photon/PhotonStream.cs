// Stands in for PUN 1.x's PhotonStream and PhotonMessageInfo: the values a view's OnPhotonSerializeView
// writes or reads, in order.
using System.Collections.Generic;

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

    public void SendNext(object obj) { data.Add(obj); }

    public object ReceiveNext() => data[next++];

    public object[] ToArray() => data.ToArray();
}

public struct PhotonMessageInfo { }
