/*
 * Receiver that MsgDispatcher calls with each whole message for its module.
 */
using Newtonsoft.Json.Linq;

namespace NRTCService.Ipc
{
    public interface IpcMsgHandler
    {
        void OnIpcMsg(JToken jsonValue);
    }
}
