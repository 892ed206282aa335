namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// Uses int so negative values can exist. Negative values are types with no non-negative code.
    /// Values 12 and 19 are unassigned. Dual types are the single type plus 10, except Valve.
    /// </summary>
    public enum EndpointType : int
    {
        // Base register and Solid types, which BootloaderFileLoader maps to legacy bootloader
        // files; no status carries a code for them.
        SolidEconomyLCD = -19,
        SolidLCD = -18,
        SolidFireLine = -17,
        SolidGas = -16,
        SolidECL = -15,
        SolidEconomy = -14,
        Solid = -13,
        BaseRegisterReedSwitch = -12,
        BaseRegisterEncoderLCD = -11,
        BaseRegisterEncoder = -10,
        BaseRegisterGasRemote = -9,
        BaseRegisterWaterTemp = -8,
        BaseRegisterWater = -7,
        BaseRegisterGas = -6,
        BaseRegisterNoLCD = -5,
        BaseRegisterLCD = -4,
        WMM = -3,
        Unknown = -2,
        Gas = -1,

        RTR = 0,
        ADE = 1,
        GasIntegral = 2,
        ELCD = 3,
        Permalog = 4,
        GasRemote = 5,
        MagMeter = 6,
        ReedSwitch = 7,
        HRE = 8,
        Valve = 9,

        DualRTR = 10,
        DualADE = 11,
        DualELCD = 13,
        DualPermalog = 14,
        DualGasRemote = 15,
        DualMagMeter = 16,
        DualReedSwitch = 17,
        DualHRE = 18,

        // A mag meter endpoint switched to report as ADE or ELCD.
        MagMeterAde = ADE,
        MagMeterDualAde = DualADE,
        MagMeterElcd = ELCD,
        MagMeterDualElcd = DualELCD,

        Repeater = 20,
        RepeatedGas = 21,
        RepeatedWater = 22,
        RepeatedPermalog = 23,

        // A V5 cellular endpoint whose meter input is a pulse (PT500) register: it reports the
        // reed switch type (the V5 advanced page's Set Type).
        Pulse = ReedSwitch,

        // The five type bits all set: a V5 cellular endpoint with no meter attached.
        NoEndPoint = 31,

        // Families that the CE IR programming presenter tells apart; no status carries a code for
        // them, so they are negative as the remark above says.
        OrionME = -20,
        OrionCellCenterTower = -21,
    }
}
