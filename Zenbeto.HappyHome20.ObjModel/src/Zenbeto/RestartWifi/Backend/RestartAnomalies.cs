using System;

namespace Zenbeto.RestartWifi.Backend
{
    // This corresponds to byte anomalies in the connector
    [Flags]
    public enum RestartAnomalies : ushort
    {
        None = 0,                        // 0 Nessuna
        Motor = 1 << 0,                  // 1 Guasto al motore del riarmo (meccanico o el.)
        SecCntNotClosed = 1 << 1,        // 2 Contatti Secondari non chiusi
        HandleNotLow = 1 << 2,           // 4 Leva in blocco meccanico
        TripRele_Helios = 1 << 3,        // 8 Trip relè Helios
        UnknownAnomaly1 = 1 << 4,        // 16 Not specified
        DispersionOrMaxAttempts_Mistral = 1 << 5, // 32 Dispersione o Tentativi max (RM PRO)
        InternalFault = 1 << 6,          // 64 Guasto interno (AT)
        RotaryError = 1 << 7,            // 128 Errore rotativo (RM TOP)
        HandleNotHigh = 1 << 8,          // 256 Leva non in posizione alta
        MotorNoStop = 1 << 9,            // 512 Motore non si ferma a fine stroke
        SecCntNotOpened_Helios = 1 << 10, // 1024 Secondari non aperti motore
        UnknownAnomaly2 = 1 << 11,       // 2048 Not specified
        TransScn_Helios = 1 << 12,       // 4096 Transizione SCN Helios
        TransMot_Helios = 1 << 13,       // 8192 Transizione Motore Helios
        TransCoil_Helios = 1 << 14,      // 16384 Transizione bobina Helios
        VlineSecShortCircuit = 1 << 15   // 32768 Cortocircuito secondario Vline
    }


}
