/*
 * Builds a menu row holding an on/off value that flips each time the row is executed. The first
 * constructor binds the value to a settings key and writes and saves it on every toggle. The
 * second starts from a given value and passes itself to a callback after flipping. Both actions
 * return true, unlike those built by the base class's public constructors.
 */
using System;
using CalvaVo.FieldSoftware.Model;

namespace CalvaVo.FieldSoftware.Shell.Model
{
    public class BooleanSettingFieldModel : DetailedMenuModel
    {
        public BooleanSettingFieldModel(string key, string title, string description, Settings settings)
        {
            Title = title;
            Description = description;
            ArrowVisible = false;
            // A missing or unconvertible setting reads as false, because the nullable result falls
            // back to its default.
            Value = settings[key].ToBoolean().GetValueOrDefault();
            Action = () =>
            {
                Value = !Value;
                settings[key] = Value.ToString();
                settings.Save();
                return true;
            };
        }

        public BooleanSettingFieldModel(string title, string description, bool value, System.Action<BooleanSettingFieldModel> action)
        {
            Title = title;
            Description = description;
            ArrowVisible = false;
            Value = value;
            Action = () =>
            {
                Value = !Value;
                action(this);
                return true;
            };
        }

        public bool Value { get; set; }
    }
}
