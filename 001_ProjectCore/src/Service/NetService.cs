/*
 * Tracks network availability in static fields. Init, through CheckNet, reads the current
 * availability and interface type. After that, NetworkAvailabilityChanged, which the singleton's
 * constructor subscribes, keeps both fields current and calls PopupUtil.Instance.ShowTip with
 * CoreConfig.NETWORKERROR whenever the network is lost.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Net.NetworkInformation;
using ProjectCore.Config;
using ProjectBase.Util;
using ProjectCore.Util;

namespace ProjectCore.Service
{
    /// <summary>
    /// 网络服务监测
    /// </summary>
    public class NetService
    {
        /// <summary>
        /// 是否有网络
        /// </summary>
        public static bool IsNetworkAvailable;
        /// <summary>
        /// 网络连接方式
        /// </summary>
        public static NetworkInterfaceType NetworkInterfaceType;

        /// <summary>
        /// Built by the static field initializer, so the constructor's subscription happens once,
        /// when this field is initialized.
        /// </summary>
        public static NetService Instance = new NetService();
        
        private NetService()
        {
            // The subscription is made through AppUtil.ExecuteOnUI rather than directly in the
            // constructor.
            AppUtil.ExecuteOnUI(() =>
            {
                //判断网络状态改变
                DeviceNetworkInformation.NetworkAvailabilityChanged += new EventHandler<NetworkNotificationEventArgs>(NetworkAvailabilityChanged);
            });
        }

        void NetworkChange_NetworkAddressChanged(object sender, EventArgs e)
        {
            if (!DeviceNetworkInformation.IsNetworkAvailable)
            {
                PopupUtil.Instance.ShowTip(CoreConfig.NETWORKERROR, 0.9, 3000);
                IsNetworkAvailable = false;
                return;
            }
            IsNetworkAvailable = true;
        }

        /// <summary>
        /// 该方法由服务中心自己调用
        /// </summary>
        public void Init()
        {
            CheckNet();
            NetworkInterfaceType = NetworkInterface.NetworkInterfaceType;
        }

        /// <summary>
        /// 判断是否有网络
        /// </summary>
        /// <returns></returns>
        public static bool CheckNet()
        {
            // The assignment both caches the result in IsNetworkAvailable and returns it.
            return (IsNetworkAvailable = DeviceNetworkInformation.IsNetworkAvailable); 
        }

        /// <summary>
        /// 判断是网络状态是否改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void NetworkAvailabilityChanged(object sender, NetworkNotificationEventArgs e)
        {
            // Availability is read again from DeviceNetworkInformation rather than from e, while
            // the interface type comes from e and is updated on both branches.
            if (!DeviceNetworkInformation.IsNetworkAvailable)
            {
                PopupUtil.Instance.ShowTip(CoreConfig.NETWORKERROR, 0.9, 3000);
                IsNetworkAvailable = false;
            }
            else
            {
                IsNetworkAvailable = true;
            }
            NetworkInterfaceType = e.NetworkInterface.InterfaceType;
        }
    }
}
