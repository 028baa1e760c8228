using Zenbeto.HappyHome20.Attributes;
using Zenbeto.HappyHome20.ObjModel;
using System.Collections.Generic;

namespace Zenbeto.HappyHome20.ObjModel
{
    [SupervisionClass]
    public class SupervisionView
    {
        public ElveVo ContainingHub;

        [MainLocation]
        public IList<Zone> Zones { get; set; }
        public IList<DataLogger> DataLoggers;

        public string Id;
        public string AssociatedRole;
        public bool CanCreateSceneSequences = false;

        public bool CanCreateTimers = false;
        public bool CanCreateLogics = false;
        public bool CanCreateLoadControllers = false;
        public bool CanCreateIrrigationCycle = false;

        public string ViewName;
        public string ViewIcon;
        public string ZonesImage;
    }

    [SupervisionClass]
    public class Zone
    {
        public int Id;
        public string Name;
        public string Icon;
        public string RoomsImage;
        public int? X, Y, W, H;

        [MainLocation]
        public IList<Room> Rooms;
    }

    [SupervisionClass]
    public class Room
    {
        public int Id;
        public string Name;
        public string Icon;
        public string PlantImage;
        public int? X, Y, W, H;

        [MainLocation]
        public IList<Element> Elements;
    }

    [SupervisionClass]
    public class Element
    {
        public int Id; // The GW object Id
        public string Name; // The description of the object
        public string Icon; // Customized object icon
        public bool IsInstanceEligibleForPerFunctionView = false; // Controls whether this instance can appear in a FunctionView
        public bool IsFunctionViewOnly = false;

        /// <summary>
        /// Defines which widget should be displayed to represent this element
        /// </summary>
        public WidgetType? Widget = null;
        public string Unit; // The measurement unit, valid for certain widgets
        public string Description; // A short descriptive text (only used in list views)

        /// <summary>
        /// Settings specific to the visual representation of elements, according to the widget type
        /// </summary>
        public Dictionary<string, object> Settings = null; // Visualization settings
        /// <summary>
        /// The function channel that Id references
        /// </summary>
        public FunctionChannel Channel; // The function channel that Id references
        /// <summary>
        /// Optional list of interaction modes supported by the element
        /// </summary>
        public List<ActuationModes> InteractionModes;
        /// <summary>
        /// List that, for each interaction mode if present, indicates the function channel to use to activate that mode
        /// It won't be used for the default mode
        /// </summary>
        public List<FunctionChannel> AssociatedChannelPerInteractionMode;

        public bool CanWrite; // True if the element shall show the control buttons
        public bool CanEdit; // True if the user can enter in the detail view

        public int? X, Y, W, H;
    }
}
