namespace Zenbeto.RestartWifi.Backend
{
    // This corresponds to CriticalEvent in the connector
    public enum CriticalEvent : byte
    {
        Ok = 0,                     // Nessun evento critico
        AutotestOccured = 1,        // Autotest azionato
        Restart = 2,                // Riarmo azionato
        GlassOpened = 3,            // Sensore di sicurezza pannello aperto
        CTOCTOBlock = 4,            // Blocco per superato limite cto-cto
        FixedBlock = 5,             // Tutti i blocchi a leva bassa eccetto CTOCTOBlock
        Block_RMTop = 6,            // Blocco della leva alta nel RM_TOP Fault">720 Ohm
        Block_Pro = 7,              // Blocco per bassa resistenza nel RM_PRO
        Block_Normal = 8,           // Blocco per bassa resistenza nel RM_NORMAL
        Engine = 9,                 // Anomalia contatti monitorati e motore
        ContactsSec_Helios = 10,    // Contatti secondari e Trip Rele' Helios
        Lever = 11,                 // Leva non in posizione alta per intervento scatto meccanico
        TripHelios = 12,            // Trip relè Helios

        Rotary_RMTop = 13, /*Errore rotativo su RMTOP*/
        ChkSetup = 14,    /*versione non compatibile con webpage*/
        ChkFault = 15   /*errore vale 0 quando modello RM*/
    }

}
