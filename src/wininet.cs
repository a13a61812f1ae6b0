/*
 * Reports true when any non-loopback interface is up, so a connected local network with no
 * internet route still counts as connected.
 */
using System.Linq;
using System.Net.NetworkInformation;

namespace AlbeTro
{
    /// <summary>
    /// 网络连接状态。
    /// </summary>
    public static class wininet
    {
        /// <summary>
        /// 本机是否有已连接的网络接口（回环接口除外）。不访问任何网址。
        /// </summary>
        public static bool IsConnectedToInternet()
        {
            return NetworkInterface.GetAllNetworkInterfaces().Any(n =>
                n.OperationalStatus == OperationalStatus.Up &&
                n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
        }
    }
}
