/*
 * Data classes that map JSON from the audio/video device layer: device entries and lists, a custom
 * audio format, video start options and a video subtype. Each derives from NimJsonObject and uses
 * the JSON keys named in its attributes. Device lists arrive as a bare array and are wrapped
 * before parsing.
 */
using System.Collections.Generic;

using Newtonsoft.Json;
using NimUtility;

namespace NRTCService.Nrtc
{
    public class NRTCDeviceInfo : NimJsonObject<NRTCDeviceInfo>
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("path")]
        public string Path { get; set; }

        public NRTCDeviceInfo() { }
    }

    public class NRTCDeviceInfoList : NimJsonObject<NRTCDeviceInfoList>
    {
        [JsonProperty("list")]
        public List<NRTCDeviceInfo> DeviceList { get; set; }

        /// <summary>
        /// Maps a bare JSON array of devices onto DeviceList.
        /// </summary>
        public static NRTCDeviceInfoList Deserialize(string json)
        {
            // The array has no property name of its own, so it is wrapped under "list" to match
            // the JsonProperty on DeviceList; for example [{"name":"a","path":"p"}] becomes
            // {"list":[{"name":"a","path":"p"}]}.
            json = "{\"list\":" + json + "}";
            return NimUtility.Json.JsonParser.Deserialize<NRTCDeviceInfoList>(json);
        }

        public NRTCDeviceInfoList() { }
    }

    public class NRTCCustomAudioDataInfo : NimJsonObject<NRTCCustomAudioDataInfo>
    {
	    [JsonProperty("sample_rate")]
        public int SampleRate { get; set; }

        [JsonProperty("sample_bit")]
        public int SampleBit { get; set; }

        /// <summary>
        /// Defaults of 16000 Hz and 16-bit samples apply whenever the caller sets nothing else.
        /// </summary>
        public NRTCCustomAudioDataInfo()
        {
            SampleRate = 16000;
            SampleBit = 16;
        }
    }

    public class NRTCStartDeviceJsonEX : NimJsonObject<NRTCStartDeviceJsonEX>
    {
        [JsonProperty(PropertyName="width", NullValueHandling=NullValueHandling.Ignore)]
        public int VideoWidth { get; set; }

        [JsonProperty(PropertyName="height", NullValueHandling=NullValueHandling.Ignore)]
        public int VideoHeight { get; set; }

        /// <summary>
        /// Defaults to a 640x480 frame unless the caller overrides it.
        /// </summary>
        public NRTCStartDeviceJsonEX()
        {
            VideoWidth = 640;
            VideoHeight = 480;
        }
    }

    public class NIMVChatCustomVideoJsonEx : NimJsonObject<NIMVChatCustomVideoJsonEx>
    {
        [JsonProperty("subtype")]
        public int VideoSubType { get; set; }
    }
}
