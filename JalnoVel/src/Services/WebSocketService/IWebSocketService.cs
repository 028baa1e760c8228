/*
 * Opens a WebSocket to one thermostat and streams its data as an observable.
 */
using System;
using JalnoVel.Models;

namespace JalnoVel.Services.WebSocketService
{
    public interface IWebSocketService
    {
        IObservable<WebSocketService.WebSocketData> OpenWsConnectionForThermostat(Thermostat thermostat);
    }
}
