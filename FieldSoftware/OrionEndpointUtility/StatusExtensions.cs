/*
 * Turns a meter status into a text of its flagged conditions for display. Each supported status
 * type has its own converter, registered by type in the static constructor. The public extension
 * passes the status to that registry and joins the strings it returns with ";". Each converter
 * adds resource labels in a fixed order and joins them with ", ", so the order of its checks sets
 * the order of the text. Tamper and leak are often folded into one combined label.
 */
namespace CalvaVo.FieldSoftware.OrionEndpointUtility
{
    using System;
    using System.Collections.Generic;
    using CalvaVo.FieldSoftware;
    using CalvaVo.FieldSoftware.Orion;
    using CalvaVo.FieldSoftware.OrionEndpointUtility.Properties;

    /// <summary>
    /// encapsulates extensions for the status enumeration
    /// </summary>
    public static class StatusExtensions
    {
        /// <summary>
        /// Holds the converter for each status type; it is filled once, in the static constructor,
        /// before any call.
        /// </summary>
        private static FunctionTypeWalker<string> priorityStringWalker;

        static StatusExtensions()
        {
            // Each registration pairs a status type with the private overload below for that type;
            // a status type that is not listed here gets no converter.
            priorityStringWalker = new FunctionTypeWalker<string>();
            priorityStringWalker.Add<ADEStatus>(ToPriorityString);
            priorityStringWalker.Add<CeStatus>(ToPriorityString);
            priorityStringWalker.Add<ELCDStatus>(ToPriorityString);
            priorityStringWalker.Add<GasStatus>(ToPriorityString);
            priorityStringWalker.Add<MagMeterStatus>(ToPriorityString);
            priorityStringWalker.Add<RTRStatus>(ToPriorityString);
        }

        /// <summary>
        /// Excecutes the specialized PriorityString function for the instance
        /// </summary>
        /// <param name="status"> the status that is being extended </param>
        /// <returns>The instance's status in string </returns>
        public static string ToPriorityString(this Status status)
        {
            // The status is passed as object, so the walker chooses the converter by the runtime
            // type rather than by overload. Its results are joined with ";", which keeps them
            // apart from the ", " used inside each converter.
            return priorityStringWalker.Apply((object)status).DelimitStrings(";");
        }

        /// <summary>
        /// converts an ADE status to a priority string
        /// </summary>
        /// <param name="status"> flags that are being converetd </param>
        /// <returns>The status of ADE</returns>
        private static string ToPriorityString(ADEStatus status)
        {
            // Labels appear in check order. For example, LowBattery with Tamper and Leak gives the
            // low-battery label, then the tamper-leak label.
            List<string> priorityList = new List<string>();

            if (status.LowBattery)
            {
                priorityList.Add(Resources.Low_Battery);
            }

            // Tamper with Leak gives only the combined label; the plain tamper and plain leak
            // checks below both exclude this case.
            if (status.Tamper && status.Leak)
            {
                priorityList.Add(Resources.Tamper_Leak);
            }

            if (status.Tamper && !status.Leak)
            {
                priorityList.Add(Resources.Tamper);
            }

            // Either encoder flag gives a single device-error label, even when both are set.
            if (status.EncoderError || status.BadEncoder)
            {
                priorityList.Add(Resources.Device_Error);
            }

            if (status.ReverseFlow)
            {
                priorityList.Add(Resources.Reverse_Flow);
            }

            if (status.Leak && !status.Tamper)
            {
                priorityList.Add(Resources.Leak);
            }

            if (status.NoUsage)
            {
                priorityList.Add(Resources.No_Usage);
            }

            if (status.Programmed)
            {
                priorityList.Add(Resources.Programmed);
            }

            return priorityList.DelimitStrings(", ");
        }

        /// <summary>
        /// converts a CE status to a priority string
        /// </summary>
        /// <param name="status"> flags that are being converetd </param>
        /// <returns>The status of CE</returns>
        private static string ToPriorityString(CeStatus status)
        {
            List<string> priorityList = new List<string>();

            // Unlike the ADE version, this one has no low-battery or programmed label and uses an
            // encoder-error label instead of device error.
            if (status.Leak && status.Tamper)
            {
                priorityList.Add(Resources.Tamper_Leak);
            }

            if (status.Tamper && !status.Leak)
            {
                priorityList.Add(Resources.Tamper);
            }

            if (status.ReverseFlow)
            {
                priorityList.Add(Resources.Reverse_Flow);
            }

            if (status.EncoderError)
            {
                priorityList.Add(Resources.Encoder_Error);
            }

            // Leak is hidden when NoUsage or Tamper is set, and NoUsage is hidden when Leak is
            // set. So Leak with NoUsage and no Tamper shows neither label, and Leak with NoUsage
            // and Tamper shows only the tamper-leak label.
            if (status.Leak && !status.NoUsage && !status.Tamper)
            {
                priorityList.Add(Resources.Leak);
            }

            if (status.NoUsage && !status.Leak)
            {
                priorityList.Add(Resources.No_Usage);
            }

            return priorityList.DelimitStrings(", ");
        }

        /// <summary>
        /// converts an ELCD status to a priority string
        /// </summary>
        /// <param name="status"> flags that are being converetd </param>
        /// <returns>The status of ELCD</returns>
        private static string ToPriorityString(ELCDStatus status)
        {
           // Same checks, in the same order, as the ADE converter.
           List<string> priorityList = new List<string>();

            if (status.LowBattery)
            {
                priorityList.Add(Resources.Low_Battery);
            }

            if (status.Tamper && status.Leak)
            {
                priorityList.Add(Resources.Tamper_Leak);
            }

            if (status.Tamper && !status.Leak)
            {
                priorityList.Add(Resources.Tamper);
            }

            if (status.EncoderError || status.BadEncoder)
            {
                priorityList.Add(Resources.Device_Error);
            }

            if (status.ReverseFlow)
            {
                priorityList.Add(Resources.Reverse_Flow);
            }

            if (status.Leak && !status.Tamper)
            {
                priorityList.Add(Resources.Leak);
            }

            if (status.NoUsage)
            {
                priorityList.Add(Resources.No_Usage);
            }

            if (status.Programmed)
            {
                priorityList.Add(Resources.Programmed);
            }

            return priorityList.DelimitStrings(", ");
        }

        /// <summary>
        /// converts a gas status to a priority string
        /// </summary>
        /// <param name="status"> flags that are being converetd </param>
        /// <returns>The status of gas</returns>
        private static string ToPriorityString(GasStatus status)
        {
            // Gas has no leak flag, so tamper is never combined here.
            List<string> priorityList = new List<string>();

            if (status.LowBattery)
            {
                priorityList.Add(Resources.Low_Battery);
            }

            if (status.Tamper)
            {
                priorityList.Add(Resources.Tamper);
            }

            // Cover removal is shown with the device-error label.
            if (status.CoveralRemoval)
            {
                priorityList.Add(Resources.Device_Error);
            }

            if (status.ReverseFlow)
            {
                priorityList.Add(Resources.Reverse_Flow);
            }

            if (status.NoUsage)
            {
                priorityList.Add(Resources.No_Usage);
            }

            // Index change is labelled only for gas.
            if (status.IndexChanged)
            {
                priorityList.Add(Resources.Index_Changed);
            }

            if (status.Programmed)
            {
                priorityList.Add(Resources.Programmed);
            }

            return priorityList.DelimitStrings(", ");
        }

        /// <summary>
        /// converts a MagMeter status to a priority string
        /// </summary>
        /// <param name="status"> flags that are being converetd </param>
        /// <returns>The status of MagMeter</returns>
        private static string ToPriorityString(MagMeterStatus status)
        {
            // Same checks, in the same order, as the ADE converter.
            List<string> priorityList = new List<string>();

            if (status.LowBattery)
            {
                priorityList.Add(Resources.Low_Battery);
            }

            if (status.Tamper && status.Leak)
            {
                priorityList.Add(Resources.Tamper_Leak);
            }

            if (status.Tamper && !status.Leak)
            {
                priorityList.Add(Resources.Tamper);
            }

            if (status.EncoderError || status.BadEncoder)
            {
                priorityList.Add(Resources.Device_Error);
            }

            if (status.ReverseFlow)
            {
                priorityList.Add(Resources.Reverse_Flow);
            }

            if (status.Leak && !status.Tamper)
            {
                priorityList.Add(Resources.Leak);
            }

            if (status.NoUsage)
            {
                priorityList.Add(Resources.No_Usage);
            }

            if (status.Programmed)
            {
                priorityList.Add(Resources.Programmed);
            }

            return priorityList.DelimitStrings(", ");
        }

        /// <summary>
        /// Method to convert status to priority string
        /// </summary>
        /// <param name="status">The status</param>
        /// <returns>return priority string if valid else empty string</returns>
        private static string ToPriorityString(RTRStatus status)
        {
            // Shorter list than ADE, with no encoder, reverse-flow or leak-only label.
            List<string> priorityList = new List<string>();

            if (status.LowBattery)
            {
                priorityList.Add(Resources.Low_Battery);
            }

            // Leak is shown only together with Tamper; Leak alone adds nothing to the text.
            if (status.Tamper && status.Leak)
            {
                priorityList.Add(Resources.Tamper_Leak);
            }

            if (status.Tamper && !status.Leak)
            {
                priorityList.Add(Resources.Tamper);
            }

            if (status.NoUsage)
            {
                priorityList.Add(Resources.No_Usage);
            }

            if (status.Programmed)
            {
                priorityList.Add(Resources.Programmed);
            }
            
            return priorityList.DelimitStrings(", ");
        }
    }
}
