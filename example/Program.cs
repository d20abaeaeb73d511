/*
 * Runs one discovery pass from the command line. The first argument goes to DoScan and the
 * remaining arguments become the controller and Mars equipment lists. After both finish events, or
 * after five seconds, it prints the scan flags and the found devices.
 */
using System;
using System.Linq;
using System.Threading;
using Nova.SILayer.FourthGenerationNetworkLayer;
using Singleton;
using SI.ControllerMode.Event;
using SI.ControllerNetworkLayer;
using SI.MarsProxy.Mars;
using static SI.ControllerMode.Enum.CustomEventEnum;

namespace Discovery
{
    /// <summary>
    /// 示例：扫描一次，打印找到的设备
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            // Both singletons get the same list object, so UServer controllers and Mars equipments
            // start identical; with fewer than two arguments the list is empty.
            NormalSingleton<UServerService>.Instance.Controllers = LCTMarsServerProxy.Instance.Equipments = args.Skip(1).ToList();
            CountdownEvent finished = new CountdownEvent(2);
            CustomEventHandler handler = e =>
            {
                Console.WriteLine(e.EventType);
                finished.Signal();
            };
            Discovery discovery = NormalSingleton<Discovery>.Instance;
            discovery.AddEventListener(SystemScanFinshed, handler);
            discovery.AddEventListener(ScanMarsFinshed, handler);
            discovery.DoScan(args.FirstOrDefault());
            // Wait gives false after 5000 ms if fewer than two signals came; that result is
            // ignored, so the report shows whatever state exists by then.
            finished.Wait(5000);
            EquipmentManagerService found = NormalSingleton<EquipmentManagerService>.Instance;
            Console.WriteLine("receiving cards scanning: {0}\nXServer scan started: {1}\nUServer controllers: {2}\nMars devices: {3}",
                NormalSingleton<ReceiverCardScanService>.Instance.IsScanning, NormalSingleton<XxControllerScanService>.Instance.IsServiceStarted,
                string.Join(", ", found.ControllerUServer.SelectMany(userver => userver.Value)), string.Join(", ", found.ControllerReceiverCardMars));
        }
    }
}
