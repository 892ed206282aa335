using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Properties;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility
{
    /// <summary>
    /// Pick lists of enum values named by this application's resources.
    /// </summary>
    public static class EnumExtensions2
    {
        /// <summary>
        /// One item per distinct value (aliases appear once), in declaration order.
        /// </summary>
        public static IEnumerable<FieldItem<T>> ToFieldItem<T>() where T : struct, IConvertible
        {
            return Enum.GetValues(typeof(T)).Cast<T>().Distinct()
                .Select(item => new FieldItem<T>(item, Resources.ResourceManager.GetEnumString(item, Resources.Culture)))
                .ToList();
        }
    }
}
