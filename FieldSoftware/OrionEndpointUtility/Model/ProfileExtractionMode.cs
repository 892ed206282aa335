using System;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Model
{
    /// <summary>
    /// How the Profile Extraction page reaches the endpoint: a CE or an ME endpoint at the IR head,
    /// or an ME endpoint over the radio transceiver.
    /// </summary>
    public enum ProfileExtractionMode
    {
        OrionCEIR,
        OrionMEIR,
        OrionMERF
    }
}
