/*
 * Starts the helper process from the port and app key on its command line. It builds an IpcClient
 * whose MsgDispatcher routes "nrtc" messages to an NrtcClient, and that client sends its replies
 * back through the same IpcClient. It initialises nrtc.dll with a log folder under local
 * application data, then connects to the main app. If either step fails the application shuts
 * down, and so does losing the connection. On exit the IPC connection is stopped before the native
 * library is cleaned up.
 */
using System;
using System.IO;
using System.Windows;
using NRTCService.Ipc;
using NRTCService.Nrtc;

namespace NRTCService
{
    /// <summary>
    /// Started by the main app as "NRTCService.exe PORT APPKEY". It lives on between meetings and
    /// shuts down once the main app goes away.
    /// </summary>
    public partial class App : Application
    {
        private IpcClient _ipcClient;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // Args[0] must be a decimal port and Args[1] the app key; with fewer arguments the
            // indexing throws before anything is started.
            int port = Convert.ToInt32(e.Args[0]);
            string appKey = e.Args[1];

            var dispatcher = new MsgDispatcher();
            _ipcClient = new IpcClient();
            _ipcClient.MsgDispatcher = dispatcher;
            var nrtcClient = new NrtcClient(_ipcClient);
            dispatcher.AddHandler("nrtc", nrtcClient);
            _ipcClient.OnReady = status => { };
            // BeginInvoke queues Shutdown on the application's UI dispatcher, whatever thread
            // reports the disconnect.
            _ipcClient.OnDisconnect = status => Dispatcher.BeginInvoke(new Action(Shutdown));

            string logDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "NRTCService", "log");
            Directory.CreateDirectory(logDir);
            // The || short-circuits, so the connection to the main app is attempted only after
            // nrtc_init has succeeded.
            if (!NrtcNativeMethods.nrtc_init(appKey, logDir, true, "") || !_ipcClient.Start(port))
            {
                Shutdown();
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            _ipcClient.Stop();
            NrtcNativeMethods.nrtc_cleanup("");
            base.OnExit(e);
        }
    }
}
