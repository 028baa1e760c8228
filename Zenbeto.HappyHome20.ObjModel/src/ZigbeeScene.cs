/*
 * Scene stored on a Zigbee endpoint: group and scene ids, name, transition time and a list of
 * extensions that starts empty.
 */
using Zenbeto.HappyHome20.Attributes;
using System.Collections.Generic;

namespace Zenbeto.HappyHome20.ObjModel
{
    [SerializeAlways]
    public class ZigbeeScene
    {
        public int GroupId;
        public byte SceneId;
        public string SceneName;
        public int TransitionTime;
        public List<ZigbeeSceneExtension>
            Extensions = new List<ZigbeeSceneExtension>();
    }
}
