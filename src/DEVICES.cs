/*
 * Numbers the supported device kinds. MLDEVICEUNKNOWN is zero and each later member takes the next
 * integer, so inserting a member shifts the values of those after it.
 */
namespace IPChanger
{
    public enum DEVICES
    {
        MLDEVICEUNKNOWN = 0x0,
        MLBERT,
        ML4054,
        MLDSO,
        SFP,
        TDA,
        AT4039E,
        ML4003BX,
        TDR,
        OPTICAL_SWITCH,
        CFP_CFP2,
        CFP4,
        CFP8,
        QSFP,
        SFPDD,
        UQSFP,
        QSFPDD,
        ML4062,
        OSFP,
        ODVT,
        ANALYSER_QSFP,
        ANALYSER_SFP,
        HE_QDD,
        HE_QSFP,
        HE_SFP,
        ANALYSER_QDD,
        ANALYSER_OSFP,
        OSFPTR
    };
}
