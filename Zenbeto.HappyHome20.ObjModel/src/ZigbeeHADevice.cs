/*
 * Zigbee home-automation device. Its IEEE address becomes the individual address, e.g. ZB:
 * followed by the hex string. Its properties supply the firmware version and offline state.
 * Whether its receiver is always on comes from RxOnWhenIdle or, failing that, from a cluster
 * attribute on its endpoints.
 */
using Zenbeto.HappyHome20.Attributes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenbeto.HappyHome20.ObjModel
{
    [DomoticBus("Zigbee")]
    public class ZigbeeHADevice : HADevice
    {
        public ZigbeeAddress Address;
        public ZigbeeDeviceCapabilities Capabilities;
        public bool RxOnWhenIdle;

        [MainLocation]
        public IEnumerable<ZigbeeEndpoint> EndPoints;

        [MainLocation]
        public List<ZigbeeBinding> Bindings;

        public override string IndividualAddress { get { return "ZB:" + Address.ToString(); } }

        public override string FWVersion { get
            {
                // Returns ? when Property.appVersion is absent.
                if (!Properties.ContainsKey("Property.appVersion"))
                    return "?";
                else
                    return Properties["Property.appVersion"].ToString();
            }
        }

        public override string ToString()
        {
            return $"{Description} [{Address}]";
        }

        [ExcludeFromJson]
        protected bool RxCapable
        {
            get
            {
                // Without RxOnWhenIdle, the device counts as receiving only if attribute 1 of the
                // first cluster with id 32 on any endpoint holds a value no greater than 7.
                if (!RxOnWhenIdle)
                {
                    var val = EndPoints?.SelectMany(x =>
                                x.Clusters.Where(y => y.Id == 32))
                                .FirstOrDefault()?.Attributes?.Where(x => x.Id == 1)
                                .FirstOrDefault()?.Value;

                    // No endpoints, cluster, attribute or value falls back to uint.MaxValue, which
                    // fails the test below.
                    if (val == null)
                        val = uint.MaxValue;

                    // For example, a value of 5 gives true and a value of 8 gives false.
                    return Convert.ToUInt32(val) <= 7u;
                }

                return true;
            }
        }

        [ExcludeFromJson]
        public override bool IsReceiverAlwaysOn
        {
            get { return RxCapable; } 
        }

        [ExcludeFromJson]
        public override bool IsVirtual
        {
            get
            {
                // Virtual when the IEEE string is null, starts with FFFFFF in any letter case, or
                // has a DEVICE_OFFLINE property that converts to true.
                return
                    Address.IEEE == null ||
                    Address.IEEE.ToUpper().StartsWith("FFFFFF") ||
                    (Properties != null && Properties.ContainsKey("DEVICE_OFFLINE") && Convert.ToBoolean(Properties["DEVICE_OFFLINE"]));
            }
        }
    }
}
