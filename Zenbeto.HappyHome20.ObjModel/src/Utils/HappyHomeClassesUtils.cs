/*
 * Extension helpers that view a FunctionChannel through the interface a caller needs.
 * AsActuatorInterface tries, in order, a direct cast, the channel's own ToActuator, then its
 * AssociatedChannels, and returns null if all fail. AsOnOffSensor adapts alarm and generic sensors
 * into a read-only IOnOffSensor, using StatePropertyWrapper to turn a double value into on/off.
 * IsPtr decides from a member's type and attributes whether it counts as a pointer.
 */
using Zenbeto.HappyHome20.ObjModel.ActuationModesInterfaces;
using Zenbeto.HappyHome20.ObjModel.JSONConvert;
using System;
using System.Reflection;

namespace Zenbeto.HappyHome20.ObjModel.Utils
{
	public static class HappyHomeClassesUtils
	{
		public static bool IsPtr(this Type t, MemberInfo mi)
		{
			var isPrimitive = t.IsPrimitive || typeof(string).Equals(t) || typeof(object).Equals(t) || t.IsArray;

			// A member typed ZigbeeSceneExtension gives false because of SerializeAlways, and
			// SensorChannel.Targets gives false because of MainLocation. A string, int, object or
			// array member also gives false. A member of a plain class type with neither attribute
			// gives true, and a null mi always gives false.
			return mi != null && !t.IsValueType && !isPrimitive && t.GetCustomAttribute(typeof(Attributes.SerializeAlways), true) == null && mi.GetCustomAttribute(typeof(Attributes.MainLocation), true) == null;
		}

	
		public static T AsActuatorInterface<T>(this FunctionChannel sc) where T : class
		{
			if((sc is T))
			{
				return sc as T;
			}
			else
			{
				try
				{
					// ToActuator is found at run time. A channel without one raises a binder
					// exception, and a result that is not a T raises InvalidCastException, so both
					// fall to the catch below.
					dynamic sc2 = sc;
					T act = sc2.ToActuator() as T;
					if (act == null)
						throw new InvalidCastException();
					return act;
				}
				catch
				{
					// The catch takes any exception, including one thrown inside ToActuator
					// itself, and falls back to the first associated channel that is a T. If there
					// is none, or AssociatedChannels is null, the result is null.
					if(sc.AssociatedChannels != null)
					{
						foreach(var fc in sc.AssociatedChannels)
						{
							if (fc is T)
								return fc as T;
						}
					}
					return null;
				}
			}
			
		}
		/// <summary>
		/// Da un'istanza di channel, ne estrae la versione Interfaccia OnOffSensor. In caso no sia OnOffSenseor, viene wrappato un GenericSensor o GenericAlarmSensor
		/// </summary>
		/// <param name="sc"></param>
		/// <returns></returns>
		public static IOnOffSensor AsOnOffSensor(this FunctionChannel sc)
		{
			if (sc is IOnOffSensor)
				return sc as IOnOffSensor;
			else 
			{ 
				if(sc is IGenericAlarmSensor)
				{
					return new AsIOnOffSensorAdapter<IGenericAlarmSensor, IGenericAlarmSensor>(sc as IGenericAlarmSensor, (x) => x.IsActive);
				}
				else if(sc is IGenericSensor)
				{
					// Any non-zero Value counts as on: 0 gives false, while 3.5 or -1 gives true,
					// and so does NaN, since NaN != 0.
					return new AsIOnOffSensorAdapter<IGenericSensor, double>(sc as IGenericSensor, (x) => x.Value, (x) => (x != 0));
				}
			}

			return null;
		}

		internal class AsIOnOffSensorAdapter<T, Q> : IOnOffSensor
		{
			private T fc;
			private Func<T, IStateProperty<bool>> calculator;

			public AsIOnOffSensorAdapter(T functionChannel, Func<T, IStateProperty<bool>> onOffPropertyCalculator)
			{
				fc = functionChannel;
				this.calculator = onOffPropertyCalculator;
			}

			public AsIOnOffSensorAdapter(T functionChannel, Func<T, IStateProperty<Q>> onOffPropertyCalculator, Func<Q, bool> converter)
			{
				fc = functionChannel;
				this.calculator = (T x) =>
				{
					return new StatePropertyWrapper<Q, bool>(onOffPropertyCalculator(fc), converter);
				};
			}

			public IStateProperty<bool> OnOff => calculator(fc);

			/// <summary>
			/// The adapter is read-only: Off, On and Toggle all throw NotSupportedException.
			/// </summary>
			public void Off()
			{
				throw new NotSupportedException();
			}

			public void On()
			{
				throw new NotSupportedException();
			}

			public void Toggle()
			{
				throw new NotSupportedException();
			}
		}

		internal class StatePropertyWrapper<T, Q> : IStateProperty<Q>
		{
			private IStateProperty<T> sp;
			private Func<T, Q> converter;

			public StatePropertyWrapper(IStateProperty<T> originalStateProperty, Func<T, Q> func)
			{
				sp = originalStateProperty;
				this.converter = func;
			}

			/// <summary>
			/// Getters convert the wrapped property's current value on every read, and the setters
			/// discard what they are given.
			/// </summary>
			public Q Feedback { get => converter(sp.Feedback); set { } }
			public Q State { get => converter(sp.State); set { } }
			public ChannelProperty UnderlyingChannelProperty => sp.UnderlyingChannelProperty;
			public bool Exists => sp.Exists;
			public bool FeedbackValid => sp.FeedbackValid;
		}
	}
}
