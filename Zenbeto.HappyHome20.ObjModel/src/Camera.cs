/*
 * Holds a camera's name, icon, credentials, ONVIF host and external port, with one stream entry
 * per ONVIF profile giving its external RTSP port and URI.
 */
using Zenbeto.HappyHome20.Attributes;

namespace Zenbeto.HappyHome20.ObjModel
{
    public class Camera
    {
        public int Id;
        public string Name;
        public string Icon;
        public string Login;
        public string Password;
        public string OnvifHost;
        public ushort OnvifExternalPort;
        [MainLocation]
        public CameraStream[] Streams;
    }
    public class CameraStream
    {
        public StreamName Name;
        public string OnvifProfileName;
        public ushort ExternalRTSPPort;
        public string URI;
    }
}
