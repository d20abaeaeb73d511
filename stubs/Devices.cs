// 替身：LED 控制器硬件和它的服务器不在这里，这些类只保存硬件会有的设备和状态。
using System.Collections.Generic;
using Singleton;

namespace Nova.SILayer.FourthGenerationNetworkLayer
{
    public class ReceiverCardScanService
    {
        public bool IsScanning;

        public void StartScan()
        {
            this.IsScanning = true;
        }

        public void StopScan()
        {
            this.IsScanning = false;
        }
    }
}

namespace SI.ControllerNetworkLayer
{
    public class XxControllerScanService
    {
        public bool IsServiceStarted;

        public void StartScan()
        {
            this.IsServiceStarted = true;
        }

        public void StopScan()
        {
            this.IsServiceStarted = false;
        }
    }

    public class XxControllerInfoService
    {
        public bool IsServiceStarted;

        public void StartService()
        {
            this.IsServiceStarted = true;
        }

        public void StopService()
        {
            this.IsServiceStarted = false;
        }

        public void ComplateConnectAllUServerController(List<string> controllers, string ip)
        {
            NormalSingleton<EquipmentManagerService>.Instance.ControllerUServer[ip] = controllers;
        }

        public void ComplateConnectAllControllerEventHandler(List<string> equipments, string deviceName)
        {
            NormalSingleton<EquipmentManagerService>.Instance.ControllerReceiverCardMars.AddRange(equipments.FindAll(name => deviceName == "" || name == deviceName));
        }
    }

    public class UServerService
    {
        public List<string> Controllers = new List<string>();

        public List<string> GetControllerList()
        {
            return new List<string>(this.Controllers);
        }
    }

    public class EquipmentManagerService
    {
        public List<string> ControllerReceiverCardMars { get; } = new List<string>();

        public Dictionary<string, List<string>> ControllerUServer { get; } = new Dictionary<string, List<string>>();

        public void ClearControllerReceiverCardMars()
        {
            this.ControllerReceiverCardMars.Clear();
        }
    }
}

namespace SI.MarsProxy.Mars
{
    public class LCTMarsServerProxy
    {
        public static LCTMarsServerProxy Instance { get; } = new LCTMarsServerProxy();

        public List<string> Equipments = new List<string>();
    }
}
