using System;
using System.Collections.Generic;
using Zenbeto.HappyHome20.Attributes;

namespace Zenbeto.HappyHome20.ObjModel
{
    public class ChannelPropertyNumericInput : NumericInput, IReferencesObjects, IChannelPropertyLogicsInput
    {
        [ExcludeFromJson]
        public static Boolean InitialReadInProgress => ChannelPropertyLogicInput.InitialReadInProgress;

        public ChannelPropertyRef PropertyRef { get; set; }

        [ExcludeFromJson]
        public ChannelProperty Property => PropertyRef?.Property;

        [ExcludeFromJson]
        public override double Value
        {
            get
            {
                if (Property?.Feedback != null)
                    if (ReadAtInit || !InitialReadInProgress)
                        return Convert.ToDouble(Property?.Feedback);

                return InitialValue;
            }
        }

        [ExcludeFromJson]
        public override Boolean IsValid
        {
            get
            {
                return !ReadAtInit || !InitialReadInProgress;
            }
        }

        internal override Boolean ReadAtStart => ReadAtInit;


        public Double InitialValue { get; set; } = 0;
        public Boolean ReadAtInit { get; set; } = false;

        [ExcludeFromJson]
        public IEnumerable<object> ReferencedObjects => new FunctionChannel[] { PropertyRef?.FunctionChannel };

        public override void BindPropertyChange()
        {
            if (Property != null)
                Property.PropertyChanged += Property_PropertyChanged;
        }

        public override void UnbindPropertyChange()
        {
            if (Property != null)
                Property.PropertyChanged -= Property_PropertyChanged;
        }

        private void Property_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (!InitialReadInProgress)
            {
                /*
                 * This class is meant to be agnostic towards the actual used property,
                 * so they must not assume too much.
                 */
                if (e.PropertyName == "Feedback")
                {
                    // Re-emit a Value changed event
                    FirePropertyChanged(nameof(Value));
                }
                else if (e.PropertyName == "LastUpdate")
                {
                    // The stored LastUpdate is not to be confused with the underlying Property's LastUpdate.
                    // Setting the underlying Property's LastUpdate does not always generate a PropertyChanged
                    // event (because the main value triggers that), so we must relay manually
                    LastUpdate = DateTime.Now;
                    FirePropertyChanged(nameof(LastUpdate));
                }

            }     
        
        }
    }
}
