/*
 * Runnable automation actions. Each subclass sets a `Name` and implements `Go`, and every `Go`
 * first writes a diagnostic line through the `Log` extension, whose prefix includes `Name` and the
 * runtime type name. Some actions only log. Others call a scene, a scene sequence or an always-on
 * logic, or reach a channel by reflection. Actions that implement `IReferencesObjects` expose the
 * objects they point at.
 */
using Zenbeto.HappyHome20.Attributes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

namespace Zenbeto.HappyHome20.ObjModel
{
    [SerializeAlways]
    public abstract class Action
    {
        /// <summary>
        /// `Name` is read by `Log` on every call, so a subclass whose `Name` throws also makes its
        /// `Go` throw.
        /// </summary>
        public abstract string Name { get; }
        
        public string ConfiguratorViewIndex { get; set; }
        public abstract void Go();
    }

    public class NullAction : Action
    {
        public override string Name { get { return "Null"; } }
        public override void Go()
        {
			this.Log();
        }
    }

    public class SetChannelPropertyAction : Action, IReferencesObjects
    {
        /// <summary>
        /// A null `Description` gives just "SET: ".
        /// </summary>
        public override string Name { get { return "SET: " + Description; } }
        public string Description { get; set; }
        public ChannelPropertyRef TargetPropertyRef { get; set; }
        
		[ExcludeFromJson]
		public ChannelProperty TargetProperty { get { return TargetPropertyRef?.Property; } }
        public object TargetValue { get; set; }
        [ExcludeFromJson]
        public IEnumerable<Object> ReferencedObjects
        {
            // Always a one-element array, and that element is null when `TargetPropertyRef` is
            // null.
            get { return new FunctionChannel[] { TargetPropertyRef?.FunctionChannel }; }
        }
        
		/// <summary>
		/// Finds the channel that holds the target property and checks that the channel's type has
		/// a public property with the same name; if either is missing, only an error is logged.
		/// Otherwise it reads that property's value object and sets its public `State` property to
		/// `TargetValue`, converted to `State`'s declared type. The value object must expose a
		/// writable `State` property.
		/// </summary>
		public override void Go()
        {
            // get the containing object
            var cc = TargetProperty?.ContainingChannel;

            // if does not exist, log the error
            if (cc == null)			
	            this.Log(String.Format("[TargetProperty = {0}] ERROR: target channel is null", TargetProperty));
	        
            else if (cc.GetType().GetProperty(TargetProperty.Name) == null)
            	this.Log(String.Format("[TargetProperty = {0}] ERROR: property not found in object", TargetProperty));
	        
            // else, set the target property
            else
            {
				// get the object getting the property
			    var targetObj = cc.GetType().GetProperty(TargetProperty.Name).GetValue(cc);

				// let's log this as well
				this.Log(String.Format("id = {0}.{1}, value = {2}", TargetProperty.ContainingChannel.Id, TargetProperty.Name, TargetValue));

				// now, let's set the inner property (whose name is 'State')
				targetObj.GetType().GetProperty("State").SetValue(targetObj, Conversion.DefaultConverter(TargetValue, targetObj.GetType().GetProperty("State").PropertyType));
			}
        }
    }

    public class InvokeFunctionChannelMethodAction : Action, IReferencesObjects
    {
        public override string Name { get { return "INVOKE: " + Description; } }
        public string Description { get; set; }
        public FunctionChannel FunctionChannel { get; set; }
	    public string MethodName { get; set; }
        public object[] Parameters { get; set; }
        [ExcludeFromJson]
        public IEnumerable<Object> ReferencedObjects
        {
            get { return new FunctionChannel[] { this.FunctionChannel }; }
        }
        /// <summary>
        /// A null `Parameters` is replaced by an empty array and stored back, so later reads see
        /// the array.
        /// </summary>
        public override void Go()
        {
            Parameters = Parameters ?? new object[0];

            this.Log("Invoke " + FunctionChannel?.Id + "." + MethodName + "(" + String.Join(", ", Parameters.Select(x => x?.ToString())) + ")");

            // Picks the first public method whose name equals the capitalized `MethodName` and
            // whose parameter count equals the number of supplied parameters. A null
            // `FunctionChannel` leaves `method` null, so the call is only logged.
            var method = FunctionChannel?.GetType().GetMethods().Where(x => x.Name == FunctionChannel.Capitalize(MethodName) && x.GetParameters().Length == Parameters.Length).FirstOrDefault();

            // Si ha trovato il metodo invocalo, altrimenti non fare nulla

            if (method != null)
            {
                var pp = method.GetParameters();
                var converted = new object[method.GetParameters().Length];

                // Each supplied value is converted to the declared type of its parameter before
                // the method is invoked on the channel.
                for (int i = 0; i < pp.Length; i++)
	                converted[i] = Parameters.Length > i ? Conversion.DefaultConverter(Parameters[i], pp[i].ParameterType) : null;
                method?.Invoke(this.FunctionChannel, converted);
            }
        }
    }      
    
    public class SendEMailAction : Action
    {
        public override string Name { get { return "E-Mail: " + To; } }
        public string To { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        /// <summary>
        /// Only writes a diagnostic line with the recipient, subject and body; nothing is sent
        /// here.
        /// </summary>
        public override void Go()
        {
			this.Log("To: " + To + ", Subject: " + Subject + ", Body: " + Body);
		}
    }

	public class NotifyToApp : Action
	{
		public override string Name { get { return "Mobile Push Notification"; } }
		public string[] RecipientRoles { get; set; }
		public string Message { get; set; }
		public override void Go()
		{
			// `RecipientRoles` must not be null, because `string.Join` throws
			// `ArgumentNullException` on a null array.
			this.Log("To: (" + string.Join(", ", RecipientRoles) + "), Message: " + Message);
		}
	}

	/// <summary>
	/// Recipients are held as a single string, and `Go` only logs them with the message.
	/// </summary>
	public class SendSMS : Action
    {
        public string Username;
        public string Recipients;
	    public override string Name { get { return "SMS"; } }
        public string Message { get; set; }
        public override void Go()
        {
			this.Log("Recipients: " + Recipients + ", Message: " + Message);
		}
    }

    public class SendTweet : Action
    {
        public string Username;
        public override string Name { get { return "Tweet"; } }
        public string Message { get; set; }
        public override void Go()
        {
			this.Log("Username: " + Username + ", Message: " + Message);
        }
    }

    public class InvokeWebHook : Action
    {
        #region Properties
        public override string Name { get { return "WebHook"; } }
        public string Url { get; set; }
        public string Method { get; set; }
        public string ContentType { get; set; }
        public string Body { get; set; }
        #endregion

        #region Methods

        #region Methods-Public
        /// <summary>
        /// The log line puts the HTTP method before the URL; no request is made here.
        /// </summary>
        public override void Go()
        {
			this.Log("Url: " + Method + " " + Url + " -> Content-Type: " + ContentType + " | Body: " + Body);
		}

        #endregion

        #endregion
    }

    /// <summary>
    /// `Name` and `Go` both dereference `Scene`, so it must be set before either is used.
    /// </summary>
    public class ViewSceneAction : Action, ISceneReference, IReferencesObjects
    {
        public override string Name { get { return "Scene: " + Scene.Name; } }
        public Scene Scene { get; set; }
        [ExcludeFromJson]
        public IEnumerable<Object> ReferencedObjects
        {
            get { return new Scene[] { Scene }; }
        }
        public override void Go()
        {
            this.Log("scene = '" + Scene.Name + "'");
            // Logs first, then hands the work to `Scene.View`.
            this.Scene.View();
        }
    }

    
    public class LearnSceneAction : Action, ISceneReference, IReferencesObjects
    {
        public override string Name { get { return "Learn Scene: " + Scene.Name; } }
        public Scene Scene { get; set; }
        [ExcludeFromJson]
        public IEnumerable<Object> ReferencedObjects
        {
            get { return new Scene[] { Scene }; }
        }
        public override void Go()
        {
            this.Log("learn scene = '" + Scene.Name+ "'");
            // Logs, then hands the work to `Scene.Learn`.
            this.Scene.Learn();
        }
    }

    public class StartSceneSequenceAction : Action, ISceneSequenceReference, IReferencesObjects
    {
        /// <summary>
        /// The start, stop and pause sequence actions share the "Scene: " name, so only the type
        /// name in the log line tells them apart.
        /// </summary>
        public override string Name { get { return "Scene: " + SceneSequence.Name; } }
        public SceneSequence SceneSequence { get; set; }
        [ExcludeFromJson]
        public IEnumerable<Object> ReferencedObjects
        {
            get { return new SceneSequence[] { SceneSequence }; }
        }
        public override void Go()
        {
            this.Log("sceneSequence = '" + SceneSequence.Name + "'");
            this.SceneSequence.Start();
        }
    }

    public class StopSceneSequenceAction : Action, ISceneSequenceReference, IReferencesObjects
    {
        public override string Name { get { return "Scene: " + SceneSequence.Name; } }
        public SceneSequence SceneSequence { get; set; }
        [ExcludeFromJson]
        public IEnumerable<Object> ReferencedObjects
        {
            get { return new SceneSequence[] { SceneSequence }; }
        }
        public override void Go()
        {
            this.Log("sceneSequence = '" + SceneSequence.Name + "'");
            // Logs, then calls `Stop` on the sequence, which must not be null.
            this.SceneSequence.Stop();
        }
    }
    
    public class PauseSceneSequenceAction : Action, ISceneSequenceReference, IReferencesObjects
    {
        public override string Name { get { return "Scene: " + SceneSequence.Name; } }
        public SceneSequence SceneSequence { get; set; }
        [ExcludeFromJson]
        public IEnumerable<Object> ReferencedObjects
        {
            get { return new SceneSequence[] { SceneSequence }; }
        }

        public override void Go()
        {
            this.Log("sceneSequence = '" + SceneSequence.Name + "'");
            // Logs, then calls `Pause` on the sequence, which must not be null.
            this.SceneSequence.Pause();
        }
    }
    
    public class EnableDisableAlwaysOnLogic : Action, IAlwaysOnReference, IReferencesObjects
    {
        public bool Enabled { get; set; }
        public override string Name { get { return (Enabled ? "Enable" : "Disable") + " Always-On Logic: " + AlwaysOnLogic.Name; } }
        public IAlwaysOnLogic AlwaysOnLogic { get; set; }
        [ExcludeFromJson]
        public IEnumerable<Object> ReferencedObjects
        {
            // Returns the target logic's own referenced objects, not the logic itself.
            get { return AlwaysOnLogic.ReferencedObjects; }
        }
        public override void Go()
        {
            this.Log("alwaysOnLogic = '" + AlwaysOnLogic.Id + ": " + AlwaysOnLogic.Name + "' = " + AlwaysOnLogic.GetType().Name);
            // With `AlwaysOnLogicBase` targets, assigning the current value raises no events; only
            // a real change notifies.
            AlwaysOnLogic.Enabled = Enabled;
        }
    }   


}
