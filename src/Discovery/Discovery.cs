/*
 * Starts device discovery over several channels from one entry point, Discovery.DoScan, which
 * calls the direct receiver-card, XServer, Mars and UServer scanners in that order. The Mars and
 * UServer scans each run on a background thread owned by MarsService or UService, and starting
 * either one aborts a thread of that service that is still running. Scan completion is announced
 * through CustomEventCenter: UService raises SystemScanFinshed and MarsService raises
 * ScanMarsFinshed. Callers subscribe to these events through Discovery.AddEventListener.
 */
using System;
using System.Threading;
using Nova.SILayer.FourthGenerationNetworkLayer;
using Singleton;
using SI.ControllerMode;
using SI.ControllerMode.Enum;
using SI.ControllerMode.Event;
using SI.ControllerNetworkLayer;
using SI.MarsProxy.Mars;

namespace Discovery
{
    /// <summary>
    /// 搜索设备
    /// </summary>
    public class Discovery : AbstractService<Discovery>
    {
        /// <summary>
        /// 搜索设备
        /// </summary>
        public void DoScan(string marsDeviceName = null)
        {
            // The direct and XServer calls run first. Mars and UServer only start their background
            // threads, so this method returns before those two scans finish.
            NormalSingleton<DiscoveryDirect>.Instance.DoScan();
            NormalSingleton<DiscoveryXserver>.Instance.DoScan();
            NormalSingleton<DiscoveryMars>.Instance.DoScan(marsDeviceName);
            // The same marsDeviceName string is passed to the UServer scan, where it arrives as
            // the ip parameter.
            NormalSingleton<DiscoveryUServer>.Instance.DoScan(marsDeviceName);
        }
        //LCT修改网口的时候不能扫描所有设备，只能指定设备刷新更新网口信息
        public void DoScanLCT(string marsDeviceName = null)
        {
            // Only the Mars scanner is restarted here, so direct, XServer and UServer results are
            // left untouched.
            NormalSingleton<DiscoveryMars>.Instance.DoScan(marsDeviceName);
        }

        /// <summary>
        /// 添加事件监听
        /// </summary>
        public bool AddEventListener(CustomEventEnum eventType, CustomEventHandler handler)
        {
            // Returns whatever CustomEventCenter reports, so the meaning of false comes from that
            // service.
            return NormalSingleton<CustomEventCenter>.Instance.AddEventListener(eventType, handler);
        }
        /// <summary>
        /// 清除事件
        /// </summary>
        public bool RemoveEventListener(CustomEventEnum eventType, CustomEventHandler handler)
        {
            return NormalSingleton<CustomEventCenter>.Instance.RemoveEventListener(eventType, handler);
        }
    }

    /// <summary>
    /// 直连接收卡
    /// </summary>
    public class DiscoveryDirect : AbstractService<DiscoveryDirect>
    {
        /// <summary>
        /// 开始扫描
        /// </summary>
        public void DoScan()
        {
            Nova.SampleFrameWork.Common.NormalSingleton<ReceiverCardScanService>.Instance.StartScan();
        }
        /// <summary>
        /// 停止扫描
        /// </summary>
        public void StopScan()
        {
            Nova.SampleFrameWork.Common.NormalSingleton<ReceiverCardScanService>.Instance.StopScan();
        }
    }

    /// <summary>
    /// UServer服务器
    /// </summary>
    public class DiscoveryUServer : AbstractService<DiscoveryUServer>
    {
        /// <summary>
        /// 开始扫描
        /// </summary>
        /// <param name="ip"></param>
        public void DoScan(string ip)
        {
            NormalSingleton<UService>.Instance.StartService(ip);
        }
    }

    public class UService : AbstractService<UService>
    {
        public void StartService(string ip)
        {
            //停止之前的扫描
            this.StopService();
            // ParameterizedThreadStart passes ip as an object. DoScan converts it back with
            // Convert.ToString, which turns a null ip into an empty string.
            this._deviceInfoThread = new Thread(new ParameterizedThreadStart(this.DoScan));
            // As a background thread, a scan still running does not keep the process alive at
            // shutdown.
            this._deviceInfoThread.IsBackground = true;
            this._deviceInfoThread.Start(ip);
        }

        public void StopService()
        {
            //停止线程
            if (this._deviceInfoThread != null && this._deviceInfoThread.IsAlive)
            {
                //线程终止
                this._deviceInfoThread.Abort();
                // The reference is cleared only when the thread was alive. A finished thread stays
                // referenced until the next StartService replaces it.
                this._deviceInfoThread = null;
            }
        }

        private Thread _deviceInfoThread = null;
        /// <summary>
        /// Runs on the thread created by StartService. There is no try/finally here, so
        /// SystemScanFinshed is raised only when the connect call returns without throwing.
        /// </summary>
        public void DoScan(object ip)//param为传入的参数对象
        {
            //获取所有的UServer设备
            NormalSingleton<XxControllerInfoService>.Instance.ComplateConnectAllUServerController(
                           NormalSingleton<UServerService>.Instance.GetControllerList(), Convert.ToString(ip));
            //发送扫描结束
            CustomEvent eventArgs = new CustomEvent();
            eventArgs.EventType = CustomEventEnum.SystemScanFinshed;
            NormalSingleton<CustomEventCenter>.Instance.TriggerEvent(eventArgs);
        }
    }

    /// <summary>
    /// XServer
    /// </summary>
    public class DiscoveryXserver : AbstractService<DiscoveryXserver>
    {
        /// <summary>
        /// 开始扫描
        /// </summary>
        public void DoScan()
        {
            // When the scan service is not yet started, it is stopped and then started so it
            // begins from a known state, and the info service is left alone.
            if (!NormalSingleton<XxControllerScanService>.Instance.IsServiceStarted)
            {
                NormalSingleton<XxControllerScanService>.Instance.StopScan();
                NormalSingleton<XxControllerScanService>.Instance.StartScan();
                return;
            }

            // When scanning is already running, only the controller info service is restarted,
            // which refreshes controller details without restarting discovery.
            NormalSingleton<XxControllerInfoService>.Instance.StopService();
            NormalSingleton<XxControllerInfoService>.Instance.StartService();
        }

        /// <summary>
        /// 停止扫描
        /// </summary>
        public void StopScan()
        {
            NormalSingleton<XxControllerScanService>.Instance.StopScan();
        }
    }

    /// <summary>
    /// Mars
    /// </summary>
    public class DiscoveryMars : AbstractService<DiscoveryMars>
    {
        /// <summary>
        /// 开始扫描
        /// </summary>
        /// <param name="deviceName"></param>
        public void DoScan(string deviceName)
        {
            // Each call aborts any Mars scan thread still in progress and starts a new one for
            // deviceName.
            NormalSingleton<MarsService>.Instance.StartService(deviceName);
        }
    }

    public class MarsService : AbstractService<MarsService>
    {
        public void StartService(string deviceName)
        {
            //停止之前的扫描
            this.StopService();
            this._deviceInfoThread = new Thread(new ParameterizedThreadStart(this.DoScan));
            this._deviceInfoThread.IsBackground = true;
            this._deviceInfoThread.Start(deviceName);
        }

        public void StopService()
        {
            //停止线程
            if (this._deviceInfoThread != null && this._deviceInfoThread.IsAlive)
            {
                //线程终止
                this._deviceInfoThread.Abort();
                this._deviceInfoThread = null;
            }
        }

        private Thread _deviceInfoThread = null;

        public void DoScan(object deviceName)//param为传入的参数对象
        {
            // Exceptions are swallowed so that the finally block always announces ScanMarsFinshed,
            // even when clearing or connecting fails.
            try
            {
                //清除搜到的Mars设备
                NormalSingleton<EquipmentManagerService>.Instance.ClearControllerReceiverCardMars();
                // Previously found Mars devices are cleared first, so the connect pass rebuilds
                // the list from the current equipment.
                NormalSingleton<XxControllerInfoService>.Instance.ComplateConnectAllControllerEventHandler(LCTMarsServerProxy.Instance.Equipments, Convert.ToString(deviceName));
            }
            catch (Exception)
            {
            }
            finally
            {
                //发送扫描结束
                CustomEvent eventArgs = new CustomEvent();
                eventArgs.EventType = CustomEventEnum.ScanMarsFinshed;
                NormalSingleton<CustomEventCenter>.Instance.TriggerEvent(eventArgs);
            }
        }
    }
}
