// Stand-in for Photon PUN 1 PhotonView and Photon.MonoBehaviour: network identity, ownership and RPC sending.
using System.Linq;

namespace Photon {
    /// <summary>
    /// A view's owner is its id divided by MaxViewIds, and every id change re-registers the view
    /// with PhotonServer.
    /// </summary>
    public class MonoBehaviour : UnityEngine.MonoBehaviour {
        public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
    }
}

public class PhotonView : Photon.MonoBehaviour {
    int id;
    public int ownerId;
    public object[] instantiationData;

    public int viewID {
        get { return id; }
        set {
            PhotonServer.Unregister(this);
            id = value;
            ownerId = value / PhotonServer.MaxViewIds;
            PhotonServer.Register(this);
        }
    }

    public bool isMine {
        get { return ownerId == PhotonNetwork.player.ID || (ownerId == 0 && PhotonNetwork.isMasterClient); }
    }

    public PhotonPlayer owner {
        get { return PhotonNetwork.inRoom ? PhotonNetwork.playerList.FirstOrDefault(p => p.ID == ownerId) : null; }
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters) {
        PhotonServer.SendRpc(this, methodName, target, parameters ?? new object[0]);
    }

    void OnDestroy() { PhotonServer.Unregister(this); }
}
