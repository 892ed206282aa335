/*
 * Declares one method that takes a FlowRateResults object and returns nothing.
 */
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.Orion
{
    public interface IFlowRateResultParser
    {
        void Parse(FlowRateResults data);
    }
}
