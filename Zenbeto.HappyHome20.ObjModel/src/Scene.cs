/*
 * Describes a scene by id, name and participating actuators. It also holds KNX group addresses for
 * triggering the scene, plus the Zigbee group, scene id, name and transition time. The scene group
 * address subclass adds a scene number.
 */
using Zenbeto.HappyHome20.Attributes;
using System;
using System.Collections.Generic;

namespace Zenbeto.HappyHome20.ObjModel
{
    public class GroupAddressInfoScene : GroupAddressInfo
    {
        public byte SceneId;
    }

    public class Scene
	{
        public int Id;
        public bool Dirty;
        public string Name;
        public IEnumerable<ActuatorChannel> ParticipatingActuators;

        //KNX
        public IEnumerable<GroupAddressInfo> KNXSceneGroupAddress;


        //Zigbee
       
        public ushort ZigbeeGroupId;
        public byte ZigbeeSceneId;
        public string ZigbeeSceneName;
        public int ZigbeeTransitionTime;

        public virtual void View() { throw new NotImplementedException(); }

        public virtual void Learn() { throw new NotImplementedException(); }
    }
}
