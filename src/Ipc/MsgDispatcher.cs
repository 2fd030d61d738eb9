/*
 * Routes each parsed IPC message to the one handler registered under the text of its "module"
 * field. Lookups take a read lock and registration takes the write lock, so handler changes wait
 * for a dispatch in progress to finish.
 */
using System.Collections.Generic;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace NRTCService.Ipc
{
    public class MsgDispatcher
    {
        /// <summary>
        /// One handler per module key; the key is compared with the string text of the "module"
        /// value.
        /// </summary>
        private Dictionary<string, IpcMsgHandler> handlers = new Dictionary<string, IpcMsgHandler>();

        private ReaderWriterLock handlersLock = new ReaderWriterLock();

        /// <summary>
        /// Messages without "module", or with no handler for it, are dropped silently; the handler
        /// receives the whole message, not just its params.
        /// </summary>
        public void HandleProtocolMessage(JObject jsonValue)
        {
            JToken moduleField;
            bool ret = jsonValue.TryGetValue("module", out moduleField);
            if (ret)
            {
                // Holds the read lock during the handler call, so a handler adding or removing
                // handlers would block.
                handlersLock.AcquireReaderLock(-1);
                try
                {
                    if (handlers.TryGetValue(moduleField.ToString(), out var handler))
                    {
                        handler.OnIpcMsg(jsonValue);
                    }
                }
                finally
                {
                    handlersLock.ReleaseReaderLock();
                }
            }
        }

        public void AddHandler(string key, IpcMsgHandler handler)
        {
            handlersLock.AcquireWriterLock(-1);
            // Dictionary.Add throws on a duplicate key.
            try
            {
                handlers.Add(key, handler);
            }
            finally
            {
                handlersLock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Returns false when no handler was registered under key.
        /// </summary>
        public bool RemoveHandler(string key)
        {
            handlersLock.AcquireWriterLock(-1);
            bool ret = handlers.Remove(key);
            handlersLock.ReleaseWriterLock();
            return ret;
        }
    }
}
