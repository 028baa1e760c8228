/*
 * An always-on logic that pairs a system event with an action to run, plus a reference id, a
 * minute offset and an optional weekday mask. Binding, unbinding and initialization do nothing
 * here. Its referenced objects come from its action.
 */
using Zenbeto.HappyHome20.Attributes;
using System.Collections.Generic;

namespace Zenbeto.HappyHome20.ObjModel
{
	public class ActionOnSystemEvent : AlwaysOnLogicBase
	{
		public override void BindPropertyChange()
		{
		}

		public override void UnbindPropertyChange()
		{
		}

		/// <summary>
		/// The base class passes this name to `ElveVo` when `Enabled` changes.
		/// </summary>
		protected override string ContainerName { get { return nameof(ElveVo.ActionsOnSystemEvents); } }

		#region Properties

		public SystemEvents Event { get; set; }
		public Action Action { get; set; }
		public string RefId { get; set; }
		public int DeltaMinutes { get; set; }
		public byte? WeekdayMask { get; set; }

        #endregion

        #region AlwaysOnLogic-implementation

        [ExcludeFromJson]
        public override IEnumerable<object> ReferencedObjects
        {
            // Yields an empty array when the action does not implement `IReferencesObjects` or
            // returns null.
            get { return (Action as IReferencesObjects)?.ReferencedObjects ?? new FunctionChannel[] { }; }
        }

        [ExcludeFromJson]
		public bool IsValid
		{
			get
			{
				// `Id` must be non-null; ids beginning with "TEMP-" are reported as invalid.
				return !Id.StartsWith("TEMP-");
			}
		}
		public override void Init()
		{
		}

		#endregion implementation
	}
}
