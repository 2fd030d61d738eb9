/*
 * Value type for one attendee; NrtcClient keys dictionaries of these by uid.
 */
namespace NRTCService.Nrtc
{
    public struct Attendee
    {
        public int uid;
        public string name;
        public int status;
    }
}
