/*
 * Looks up localized text in a ResourceManager for enum values and free-form strings, turning
 * names into resource keys.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;

namespace System.Resources {
    public static class ResourceManagerExtensions {
        
        /// <summary>
        /// Each character outside ASCII letters and digits becomes one underscore, so "Low
        /// Battery!" maps to "Low_Battery_".
        /// </summary>
        private static Regex resourceKeyReplaceRegex = new Regex(@"[^a-zA-Z0-9]|\s+");
        
        public static String GetEnumString<T>(this ResourceManager resources, T target, CultureInfo culture) where T: struct, IConvertible {
            
            Type resourceType = typeof(T);
            
            // The struct and IConvertible constraints still admit non-enum types such as Int32, so
            // the enum check happens at run time.
            if(!resourceType.IsEnum) {
                throw new ArgumentException(CalvaVo.FieldSoftware.Properties.Resources.T_must_be_an_enumerated_type);
            }
            
            String text = resources.GetString(resourceType.GetResourceKey(target.ToString()), culture);
            if (text != null) {
                return text;
            }

            // Aliased members share a value, and ToString may give any of their names (Mono gives
            // e.g. MagMeterAde for EndpointType.ADE): the first member with that value that has a
            // resource string is used, else the first member's name.
            String firstName = null;
            // The public static fields of an enum type are its named members, so this visits every
            // name, aliases included.
            foreach (FieldInfo field in resourceType.GetFields(BindingFlags.Public | BindingFlags.Static)) {
                if (!Equals(field.GetValue(null), target)) {
                    continue;
                }
                firstName = firstName ?? field.Name;
                text = resources.GetString(resourceType.GetResourceKey(field.Name), culture);
                if (text != null) {
                    return text;
                }
            }

            // firstName stays null only when no member equals target, for example a combined flags
            // value; then ToString is returned.
            return firstName ?? target.ToString();
        }
        
        public static String SanitizeResourceKey(this String value) {
            return 
                ResourceManagerExtensions
                    .resourceKeyReplaceRegex
                    .Replace(value, "_");
        }
        
        /// <summary>
        /// Uses the current UI culture and returns null when no resource matches the sanitized key.
        /// </summary>
        public static String LookupString(this ResourceManager resources, String value) {
            return resources.GetString(ResourceManagerExtensions.SanitizeResourceKey(value));	
        }
    }
}
