/*
 * Numbered device channels that select the target of the thermostat property and command calls in
 * IRestServices.
 */
using System;

namespace JalnoVel.Models.Enum
{
    public enum ThermoIceChannel
    {
        ThermoICE = 0,
        TemperatureSensor = 1,
        AuxTemperatureSensor = 2,
        ValveController = 3,
        HumiditySensor = 4,
        HumidityController = 5
    }
}
