// Stand-in for Photon PUN, the game's networking: offline play only, so every view is this machine's
// own. A host or test may set InRoom and IsMasterClient to follow a client's path through the code.
namespace Photon.Pun
{
    public static class PhotonNetwork
    {
        public static bool OfflineMode = true;
        public static bool InRoom = false;
        public static bool IsMasterClient = true;
    }

    public class PhotonView : UnityEngine.MonoBehaviour
    {
        public bool IsMine => true;
    }
}
