using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
namespace CalvaVo.FieldSoftware.Properties {
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    internal class Resources {
        private static System.Resources.ResourceManager resourceMan;
        private static System.Globalization.CultureInfo resourceCulture;
        internal Resources() {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("CalvaVo.FieldSoftware.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        internal static string An_unexpected_error_was_encountered_connecting_to_IR_head {
            get {
                return ResourceManager.GetString("An_unexpected_error_was_encountered_connecting_to_IR_head", resourceCulture);
            }
        }
        internal static string An_unexpected_error_was_encountered_during_GPS {
            get {
                return ResourceManager.GetString("An_unexpected_error_was_encountered_during_GPS", resourceCulture);
            }
        }
        internal static string An_unexpected_error_was_encountered_during_IR_communications_Please_realign_the_IR_head {
            get {
                return ResourceManager.GetString("An_unexpected_error_was_encountered_during_IR_communications_Please_realign_the_" +
                        "IR_head", resourceCulture);
            }
        }
        internal static string An_unexpected_error_was_encountered_executing_IR_command {
            get {
                return ResourceManager.GetString("An_unexpected_error_was_encountered_executing_IR_command", resourceCulture);
            }
        }
        internal static string An_unexpected_error_was_encountered_while_connecting_with_device {
            get {
                return ResourceManager.GetString("An_unexpected_error_was_encountered_while_connecting_with_device", resourceCulture);
            }
        }
        internal static string cb_must_be_non_negative_number {
            get {
                return ResourceManager.GetString("cb_must_be_non_negative_number", resourceCulture);
            }
        }
        internal static string Changing_the_Key_is_not_allowed_while_hash_is_in_process {
            get {
                return ResourceManager.GetString("Changing_the_Key_is_not_allowed_while_hash_is_in_process", resourceCulture);
            }
        }
        internal static string Checksum_Mismatch {
            get {
                return ResourceManager.GetString("Checksum_Mismatch", resourceCulture);
            }
        }
        internal static string Communication_port_disconnected {
            get {
                return ResourceManager.GetString("Communication_port_disconnected", resourceCulture);
            }
        }
        internal static string Connect_send_command_when_client_is_disposed {
            get {
                return ResourceManager.GetString("Connect_send_command_when_client_is_disposed", resourceCulture);
            }
        }
        internal static string Device_GPS_is_not_configured {
            get {
                return ResourceManager.GetString("Device_GPS_is_not_configured", resourceCulture);
            }
        }
        internal static string Device_IR_Head_is_not_configured {
            get {
                return ResourceManager.GetString("Device_IR_Head_is_not_configured", resourceCulture);
            }
        }
        internal static string Enter_Password {
            get {
                return ResourceManager.GetString("Enter_Password", resourceCulture);
            }
        }
        internal static string Exception {
            get {
                return ResourceManager.GetString("Exception", resourceCulture);
            }
        }
        internal static string GPS_Device_not_responding {
            get {
                return ResourceManager.GetString("GPS_Device_not_responding", resourceCulture);
            }
        }
        internal static string Information_Code {
            get {
                return ResourceManager.GetString("Information_Code", resourceCulture);
            }
        }
        internal static string IR_Break_Response_never_cleared_happened_twice_in_a_row {
            get {
                return ResourceManager.GetString("IR_Break_Response_never_cleared_happened_twice_in_a_row", resourceCulture);
            }
        }
        internal static string Key_could_not_be_found {
            get {
                return ResourceManager.GetString("Key_could_not_be_found", resourceCulture);
            }
        }
        internal static string Key_could_not_be_found_for_Type {
            get {
                return ResourceManager.GetString("Key_could_not_be_found_for_Type", resourceCulture);
            }
        }
        internal static string Maintenance_Code {
            get {
                return ResourceManager.GetString("Maintenance_Code", resourceCulture);
            }
        }
        internal static string Password_Invalid {
            get {
                return ResourceManager.GetString("Password_Invalid", resourceCulture);
            }
        }
        internal static string Password_Required {
            get {
                return ResourceManager.GetString("Password_Required", resourceCulture);
            }
        }
        internal static string Reader_Code {
            get {
                return ResourceManager.GetString("Reader_Code", resourceCulture);
            }
        }
        internal static string Route {
            get {
                return ResourceManager.GetString("Route", resourceCulture);
            }
        }
        internal static string Skipped {
            get {
                return ResourceManager.GetString("Skipped", resourceCulture);
            }
        }
        internal static string String1 {
            get {
                return ResourceManager.GetString("String1", resourceCulture);
            }
        }
        internal static string T_must_be_an_enumerated_type {
            get {
                return ResourceManager.GetString("T_must_be_an_enumerated_type", resourceCulture);
            }
        }
        internal static string The_destination_stream_must_be_writable {
            get {
                return ResourceManager.GetString("The_destination_stream_must_be_writable", resourceCulture);
            }
        }
        internal static string The_operation_has_timed_out_ {
            get {
                return ResourceManager.GetString("The_operation_has_timed_out_", resourceCulture);
            }
        }
        internal static string The_source_stream_must_be_readable {
            get {
                return ResourceManager.GetString("The_source_stream_must_be_readable", resourceCulture);
            }
        }
        internal static string Touch_device_is_not_configured {
            get {
                return ResourceManager.GetString("Touch_device_is_not_configured", resourceCulture);
            }
        }
        internal static string Trouble_Code {
            get {
                return ResourceManager.GetString("Trouble_Code", resourceCulture);
            }
        }
        internal static string Unable_to_find_a_sutiable_constructor_for_Type {
            get {
                return ResourceManager.GetString("Unable_to_find_a_sutiable_constructor_for_Type", resourceCulture);
            }
        }
        internal static string Unable_to_load_Gas_Drive_Circles {
            get {
                return ResourceManager.GetString("Unable_to_load_Gas_Drive_Circles", resourceCulture);
            }
        }
        internal static string Unable_to_load_test_Circles {
            get {
                return ResourceManager.GetString("Unable_to_load_test_Circles", resourceCulture);
            }
        }
        internal static string Unable_to_open_communications {
            get {
                return ResourceManager.GetString("Unable_to_open_communications", resourceCulture);
            }
        }
        internal static string Unable_to_open_communications_ensure_other_application_are_not_using_the_same_port {
            get {
                return ResourceManager.GetString("Unable_to_open_communications_ensure_other_application_are_not_using_the_same_por" +
                        "t", resourceCulture);
            }
        }
        internal static string Unable_to_open_GPS_communications {
            get {
                return ResourceManager.GetString("Unable_to_open_GPS_communications", resourceCulture);
            }
        }
        internal static string Unable_to_resolve_host_name {
            get {
                return ResourceManager.GetString("Unable_to_resolve_host_name", resourceCulture);
            }
        }
        internal static string Unexpected_data_stream_encountered__Please_ensure_the_correct_com_port_is_selected_for_the_IR_head {
            get {
                return ResourceManager.GetString("Unexpected_data_stream_encountered__Please_ensure_the_correct_com_port_is_selected" +
                        "_for_the_IR_head", resourceCulture);
            }
        }
        internal static string Unexpected_serial_port_end_of_stream_while_reading_Length {
            get {
                return ResourceManager.GetString("Unexpected_serial_port_end_of_stream_while_reading_Length", resourceCulture);
            }
        }
        internal static string Unread {
            get {
                return ResourceManager.GetString("Unread", resourceCulture);
            }
        }
        internal static string Wakeup_message_sent_twice_neither_elicited_a_response {
            get {
                return ResourceManager.GetString("Wakeup_message_sent_twice_neither_elicited_a_response", resourceCulture);
            }
        }
    }
}
