/*
 * Holds the text, fonts and layout numbers of one menu row together with the function it runs. The
 * public constructors wrap a plain Action in a function that returns false, while subclasses may
 * assign their own function. Execute runs that function only when the action is enabled or
 * ForceAction is set.
 */
using System;
using System.Drawing;

namespace CalvaVo.FieldSoftware.Shell.Model
{
    public class DetailedMenuModel
    {
        /// <summary>
        /// Every row starts with a 9-point and a 12-point Tahoma font, padding of 5 and an enabled
        /// action. The public constructors chain here first, and derived classes reach it
        /// implicitly.
        /// </summary>
        protected DetailedMenuModel()
        {
            DescriptionFont = new Font("Tahoma", 9, FontStyle.Regular);
            TitleFont = new Font("Tahoma", 12, FontStyle.Regular);
            Padding = 5;
            ActionEnabled = true;
        }

        public DetailedMenuModel(Action action, string title, string description) : this()
        {
            Action = () =>
             {
                 action();
                 return false;
             };
            Title = title;
            Description = description;
        }

        public DetailedMenuModel(Action action, string title, string description, bool actionEnabled) : this()
        {
            Action = () =>
            {
                action();
                return false;
            };
            ActionEnabled = actionEnabled;
            Title = title;
            Description = description;
        }

        public bool ActionEnabled { get; set; }

        public bool ArrowVisible { get; set; }

        public string Description { get; set; }

        public Font DescriptionFont { get; set; }

        public int DescriptionHeightScalled { get; set; }

        public bool ForceAction { get; set; }

        public int Padding { get; set; }

        public string Title { get; set; }

        public Font TitleFont { get; set; }

        public int TitleHeightScalled { get; set; }

        public int TotalHeight { get; set; }

        protected Func<bool> Action { get; set; }

        /// <summary>
        /// Returns false when no function is set, or when both ActionEnabled and ForceAction are
        /// false. Otherwise it returns whatever the function returns.
        /// </summary>
        public bool Execute()
        {
            bool result = false;
            if (Action != null)
            {
                if (ActionEnabled || ForceAction)
                {
                    result = Action();
                }
            }
            return result;
        }
    }
}
