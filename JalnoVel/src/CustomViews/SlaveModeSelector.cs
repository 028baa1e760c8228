/*
 * A two-segment, switch-style control that toggles between Off and one other ice mode supplied
 * through SlaveMode. Assigning SlaveMode fills the segments with two images, and assigning
 * SelectedMode moves the highlight. A tap reaches the base control's SelectedCommand, which maps
 * the segment index back to a mode, records the old and new modes and forwards the mode, with the
 * thermostat taken from the binding context, to SelectedModeCommand.
 */
using System.Windows.Input;
using System.Collections.Generic;
using System;
using JalnoVel.PageModels.ThermostatPageModels;
using JalnoVel.Models;
using JalnoVel.Models.Enum;
using Xamarin.Forms;

namespace JalnoVel.CustomViews
{
    public class SlaveModeSelector : SegmentedControl
    {
        // Private
        #region Private
        Thermostat _thermostat;
        #endregion

        #region SlaveMode
        /// <summary>
        /// With the default None, segment images appear only after SlaveMode is set to a different
        /// value, since OnPropertyChanged runs on a change.
        /// </summary>
        public static readonly BindableProperty SlaveModeProperty = BindableProperty.Create(nameof(SlaveMode), typeof(ThermoIceMode), typeof(SlaveModeSelector), ThermoIceMode.None, BindingMode.TwoWay, null);
        public ThermoIceMode SlaveMode
        {
            get => (ThermoIceMode)GetValue(SlaveModeProperty);
            set => SetValue(SlaveModeProperty, value);
        }
        #endregion

        #region SelectedMode
        public static readonly BindableProperty SelectedModeProperty = BindableProperty.Create(nameof(SelectedMode), typeof(ThermoIceMode), typeof(SlaveModeSelector), ThermoIceMode.Off, BindingMode.TwoWay, null);
        public ThermoIceMode SelectedMode
        {
            get => (ThermoIceMode)GetValue(SelectedModeProperty);
            set => SetValue(SelectedModeProperty, value);
        }
        #endregion

        #region LastSelectedMode
        /// <summary>
        /// Written only in OnItemClick, where it receives SelectedMode as it was just before the
        /// latest tap.
        /// </summary>
        public static readonly BindableProperty LastSelectedModeProperty = BindableProperty.Create(nameof(LastSelectedMode), typeof(ThermoIceMode), typeof(SlaveModeSelector), ThermoIceMode.Off, BindingMode.TwoWay, null);
        public ThermoIceMode LastSelectedMode
        {
            get => (ThermoIceMode)GetValue(LastSelectedModeProperty);
            set => SetValue(LastSelectedModeProperty, value);
        }
        #endregion

        #region SelectedModeCommand
        /// <summary>
        /// CanExecute is asked with the bare mode, but Execute receives a
        /// ThermoIceSelectedModeParameters object.
        /// </summary>
        public static readonly BindableProperty SelectedModeCommandProperty = BindableProperty.Create(nameof(SelectedModeCommand), typeof(ICommand), typeof(SlaveModeSelector), null, BindingMode.TwoWay, null);
        public ICommand SelectedModeCommand
        {
            get => (ICommand)GetValue(SelectedModeCommandProperty);
            set => SetValue(SelectedModeCommandProperty, value);
        }
        #endregion

        // Constructor
        #region Constructor

        public SlaveModeSelector()
        {
            this.SetupUI();
        }
        #endregion

        #region OnBindingContextChanged

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // Bind thermostat
            if (this.BindingContext is Thermostat thermostat)
            {
                _thermostat = thermostat;
            }
        }
        #endregion


        #region OnPropertyChanged

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            // SlaveModeProperty
            if (propertyName != null && propertyName.Equals(SlaveModeProperty.PropertyName))
            {
                ChildrenAreImage = true;
                // Index 0 is Off and index 1 is the slave mode; SetupUI and the index mapping
                // below depend on this order.
                Children = new List<string>() { ThermoIceModeMethods.GetModeImageSource(ThermoIceMode.Off), ThermoIceModeMethods.GetModeImageSource(SlaveMode) };
            }

            // SelectedModeProperty
            if (propertyName != null && propertyName.Equals(SelectedModeProperty.PropertyName))
            {
                // Every mode except Off maps to segment 1, even one that differs from SlaveMode.
                SelectedIndexSegment = SelectedMode.Equals(ThermoIceMode.Off) ? 0 : 1;
            }
        }
        #endregion

        #region SetupUI

        void SetupUI()
        {
            IsSwitchStyle = true;

            SelectedCommand = new Command(() =>
            {
                // Any other index, such as one meaning nothing is selected, matches no case and
                // the tap is ignored.
                switch (SelectedIndexSegment)
                {
                    case 0:
                        this.OnItemClick(ThermoIceMode.Off);
                        break;
                    case 1:
                        this.OnItemClick(SlaveMode);
                        break;
                }
            });
        }
        #endregion

        #region OnItemClick
        void OnItemClick(ThermoIceMode thermoIceMode)
        {
            // The old value must be copied first. Setting SelectedMode then runs
            // OnPropertyChanged, which sets SelectedIndexSegment to the segment that was just
            // tapped.
            LastSelectedMode = SelectedMode;
            SelectedMode = thermoIceMode;

            // Both mode properties are already updated even if the command is missing or refuses
            // the mode.
            if (SelectedModeCommand != null && SelectedModeCommand.CanExecute(thermoIceMode))
            {
                ThermostatPageModel.ThermoIceSelectedModeParameters parameters = new ThermostatPageModel.ThermoIceSelectedModeParameters{Thermostat = this._thermostat, ThermoIceMode = thermoIceMode};
                SelectedModeCommand.Execute(parameters);
            }
        }
        #endregion
    }
}
