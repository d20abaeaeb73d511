/*
 * xUnit tests drive the discovery singletons and check the scan flags, the found-device lists and
 * listener bookkeeping. Every service is a process-wide singleton. The constructor therefore
 * resets the two scan flags and the shared controller list before each test, while the
 * found-device lists carry over. RunUntil is the common pattern: register a one-shot listener,
 * start the scan, wait up to five seconds, unregister, and assert that the event came.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Nova.SILayer.FourthGenerationNetworkLayer;
using Singleton;
using SI.ControllerMode.Enum;
using SI.ControllerMode.Event;
using SI.ControllerNetworkLayer;
using SI.MarsProxy.Mars;
using Xunit;
using static SI.ControllerMode.Enum.CustomEventEnum;

namespace Discovery
{
    public class DiscoveryTests
    {
        private readonly Discovery _discovery = NormalSingleton<Discovery>.Instance;
        private readonly EquipmentManagerService _found = NormalSingleton<EquipmentManagerService>.Instance;
        private readonly ReceiverCardScanService _cards = NormalSingleton<ReceiverCardScanService>.Instance;
        private readonly XxControllerScanService _xserver = NormalSingleton<XxControllerScanService>.Instance;

        public DiscoveryTests()
        {
            this._cards.StopScan();
            this._xserver.StopScan();
            // One shared list {"a","b"} feeds both sources, and the later asserts expect it as the
            // connected controllers.
            NormalSingleton<UServerService>.Instance.Controllers = LCTMarsServerProxy.Instance.Equipments = new List<string> { "a", "b" };
        }

        private void RunUntil(Action scan, CustomEventEnum eventType)
        {
            // A ManualResetEvent stays set, so an event raised before WaitOne is reached still
            // counts.
            ManualResetEvent arrived = new ManualResetEvent(false);
            CustomEventHandler handler = e => arrived.Set();
            this._discovery.AddEventListener(eventType, handler);
            scan();
            bool heard = arrived.WaitOne(5000);
            // Removal comes before the assert, so a failed wait leaves no listener behind for
            // later tests.
            this._discovery.RemoveEventListener(eventType, handler);
            Assert.True(heard);
        }

        [Fact]
        public void DoScanRunsAllFourParts()
        {
            // The outer SystemScanFinshed listener is registered before the inner scan starts, so
            // both finish events must arrive, each within its own wait.
            this.RunUntil(() => this.RunUntil(() => this._discovery.DoScan("a"), ScanMarsFinshed), SystemScanFinshed);
            Assert.True(this._cards.IsScanning && this._xserver.IsServiceStarted);
            // The single argument "a" is expected to act both as the UServer key, holding the
            // shared list, and as the Mars device name that leaves only "a".
            Assert.Equal(new[] { "a", "b" }, this._found.ControllerUServer["a"]);
            Assert.Equal(new[] { "a" }, this._found.ControllerReceiverCardMars);
        }

        [Fact]
        public void DoScanLCTRefreshesNamedOrAllMarsDevices()
        {
            this._found.ControllerReceiverCardMars.Add("a");
            this.RunUntil(() => this._discovery.DoScanLCT("b"), ScanMarsFinshed);
            // Naming "b" is expected to replace the earlier "a" with its one match, and calling
            // with no name is expected to list every equipment.
            Assert.Equal(new[] { "b" }, this._found.ControllerReceiverCardMars);

            this.RunUntil(() => this._discovery.DoScanLCT(), ScanMarsFinshed);
            Assert.Equal(new[] { "a", "b" }, this._found.ControllerReceiverCardMars);
        }

        [Fact]
        public void ListenerHearsItsEventOnceUntilRemoved()
        {
            int heard = 0;
            CustomEventHandler handler = e => heard++;
            CustomEventCenter center = NormalSingleton<CustomEventCenter>.Instance;
            // The null and duplicate registrations give false. Traced count: the SystemScanFinshed
            // trigger skips the handler (0), the ScanMarsFinshed one reaches it once (1), and
            // after removal nothing is added, so the count ends at 1.
            Assert.False(this._discovery.AddEventListener(ScanMarsFinshed, null));
            Assert.True(this._discovery.AddEventListener(ScanMarsFinshed, handler));
            Assert.False(this._discovery.AddEventListener(ScanMarsFinshed, handler));
            center.TriggerEvent(new CustomEvent { EventType = SystemScanFinshed });
            center.TriggerEvent(new CustomEvent { EventType = ScanMarsFinshed });
            Assert.True(this._discovery.RemoveEventListener(ScanMarsFinshed, handler));
            Assert.False(this._discovery.RemoveEventListener(ScanMarsFinshed, handler));
            center.TriggerEvent(new CustomEvent { EventType = ScanMarsFinshed });
            Assert.Equal(1, heard);
        }

        [Fact]
        public void DirectScanStartsAndStops()
        {
            NormalSingleton<DiscoveryDirect>.Instance.DoScan();
            Assert.True(this._cards.IsScanning);
            NormalSingleton<DiscoveryDirect>.Instance.StopScan();
            Assert.False(this._cards.IsScanning);
        }

        [Fact]
        public void XserverStartsScanThenInfoService()
        {
            NormalSingleton<XxControllerInfoService>.Instance.StopService();
            NormalSingleton<DiscoveryXserver>.Instance.DoScan();
            NormalSingleton<DiscoveryXserver>.Instance.DoScan();
            Assert.True(this._xserver.IsServiceStarted && NormalSingleton<XxControllerInfoService>.Instance.IsServiceStarted);
            NormalSingleton<DiscoveryXserver>.Instance.StopScan();
            Assert.False(this._xserver.IsServiceStarted);
        }

        [Fact]
        public void UServerScanConnectsAndANewScanAbortsTheRunningOne()
        {
            Thread first = null;
            CustomEventHandler handler = e =>
            {
                first = Thread.CurrentThread;
                // The handler blocks its thread forever, so that thread ends only if something
                // interrupts or aborts it.
                Thread.Sleep(Timeout.Infinite);
            };
            this._discovery.AddEventListener(SystemScanFinshed, handler);
            NormalSingleton<DiscoveryUServer>.Instance.DoScan("b");
            // This succeeds only if the event is raised off the test thread, since a handler run
            // on this thread would block the test for good.
            bool inHandler = SpinWait.SpinUntil(() => first != null, 5000);
            this._discovery.RemoveEventListener(SystemScanFinshed, handler);
            this.RunUntil(() => NormalSingleton<DiscoveryUServer>.Instance.DoScan("c"), SystemScanFinshed);
            // Join succeeding means the second scan on "c" ended the blocked first one, and the
            // second scan stores the shared list under "c".
            Assert.True(inHandler && first.Join(5000));
            Assert.Equal(new[] { "a", "b" }, this._found.ControllerUServer["c"]);
        }
    }
}
