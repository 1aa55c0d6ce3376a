using UnityEngine;

/// <summary>
/// Remote copies glide toward the last position received from the owner; the owner only sends.
/// </summary>
public class networkCharacter : Photon.MonoBehaviour {

    Vector3 realposition = Vector3.zero;
    Quaternion realrotation = Quaternion.identity;

    // Use this for initialization
    void Start()
    {
        if (photonView.isMine)
        {
           
        }
        else
        {
            // Before any update arrives these are zero and identity, so a remote copy starts at
            // the origin.
            transform.position = realposition;
            transform.rotation = realrotation;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (photonView.isMine)
        {

        }
        else
        {
            // Moves and turns 15% of the remaining gap each frame, so the speed of the catch-up
            // depends on frame rate.
            transform.position = Vector3.Lerp(transform.position, realposition, 0.15f);
            transform.rotation = Quaternion.Lerp(transform.rotation, realrotation, 0.15f);
        }
    }
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // Write and read order must match: position first, then rotation.
        if (stream.isWriting)
        {
            stream.SendNext(transform.position);
            stream.SendNext(transform.rotation);

        }
        else
        {
            realposition = (Vector3)stream.ReceiveNext();
            realrotation = (Quaternion)stream.ReceiveNext();
        }
    }
}
