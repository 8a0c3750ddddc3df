// Stand-in for Photon PUN, the game's networking: offline play only. Every view is this machine's own.
namespace Photon.Pun
{
    public static class PhotonNetwork
    {
        public static bool OfflineMode = true;
        public static bool InRoom => false;
        public static bool IsMasterClient => true;
    }

    public class PhotonView : UnityEngine.MonoBehaviour
    {
        public bool IsMine => true;
    }
}
