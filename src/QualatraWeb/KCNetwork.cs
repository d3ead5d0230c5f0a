using UnityEngine;

namespace QualatraWeb
{
    public static class KCNetwork
    {
        /// <summary>
        /// True unless the device reports no network at all.
        /// </summary>
        public static bool KCOnline()
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }
    }
}
