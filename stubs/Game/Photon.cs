// Stand-in for Photon PUN's PhotonView (Photon.Pun): one machine plays every player, so every
// view is this machine's own.
using UnityEngine;

namespace Photon.Pun
{
    public class PhotonView : MonoBehaviour
    {
        public bool IsMine => true;
    }
}
