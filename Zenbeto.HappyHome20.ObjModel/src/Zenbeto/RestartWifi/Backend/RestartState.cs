namespace Zenbeto.RestartWifi.Backend
{
    // This corresponds to RestartState in the connector
    public enum RestartState : byte
    {
        None = 0,                                 // Not available
        Active = 1,                               // Impianto attivo, riarmo abilitato
        Inactive = 2,                             // Impianto non attivo, riarmo disabilitato
        Resetting = 3,                            // Riarmo in corso
        Autotesting = 4,                          // Autotest in corso
        LowInsulationBlock_Normal = 5,            // Blocco per bassa resistenza Normal
        LowInsulationWaitBlock_Pro = 6,           // Attesa/Blocco per bassa resistenza Pro
        ConsecutiveBreaksBlock = 7,               // Blocco per Interventi Consecutivi, a Expire Riarmo abilitato. Autotest fault non resettabile
        ConsecutiveBreaksBlock_RMTop = 8,         // Blocco per Interventi Consecutivi, a Expire Riarmo abilitato, Interventi non azzerabili su RM_TOP
        CTOCTOBlock = 9,                          // Blocco in limite cto-cto
        LowHandle = 10,                           // Leva in posizione bassa: massima anomalia rilevabile solo in autotest
        UnknownState = 25,                        // Not specified
    }

}
