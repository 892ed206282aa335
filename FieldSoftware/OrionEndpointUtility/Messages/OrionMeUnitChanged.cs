namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Messages
{
    using CalvaVo.FieldSoftware.Orion;
    using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;

    /// <summary>
    /// Published when the user toggles a dual ME endpoint to its other unit. CurrentUnit is the
    /// unit now shown and Data that unit's IR data.
    /// </summary>
    public class OrionMeUnitChanged
    {
        /// <summary>
        /// The publisher passes the data it showed until now; when that is the other unit's data,
        /// its partner (NextUnitData) is the data of the new current unit.
        /// </summary>
        public OrionMeUnitChanged(Unit currentUnit, OrionIRData data)
        {
            CurrentUnit = currentUnit;
            Data = (data != null && data.EndpointUnit != currentUnit && data.NextUnitData != null) ? data.NextUnitData : data;
        }

        public Unit CurrentUnit { get; private set; }

        public OrionIRData Data { get; private set; }
    }
}
