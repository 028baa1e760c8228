namespace Zenbeto.HappyHome20.ObjModel
{
    public enum WidgetType
    {
        BooleanButton = 0x0000,

        OnOff,
        TrueFalse,
        UpDown,
        IncDec,
        HeatCool,
        EnableDisable,
        AlarmNoAlarm,
        StartStop,
        CloseOpen,
        OpenDoor,
        Aux1,
        Aux2,
        CallLanding,
        VoiceMail,
        Privacy,
        Office,
        PriorityOnOff,
        PriorityUpDown,
        StepStop,
        LamellaeStepStop,
        U8,
        U16,
        U32,
        I8,
        I16,
        I32,
        Float16,
        Float32,
        Percent255,
        Scaling,      // <-- used only in 5.001, sent as iu1
        SignedPercent,
        HVACMode,
        Angle,
        RGB,
        Send0,  // ux_send_0 Bottone spingi per inviare 0
        Send1,  // ux_send_1 Bottone spingi per inviare 1
        CustomButtons,
        HVACContrMode // modalità funzionamento HVAC (usata anche nel Crono)
    }
}
