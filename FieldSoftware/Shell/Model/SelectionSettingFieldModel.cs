using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using CalvaVo.FieldSoftware.Model;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.Shell.Model
{
    /// <summary>
    /// This non-generic base lets views read ValueString and ValueFont without knowing T.
    /// </summary>
    public abstract class SelectionSettingFieldModel : DetailedMenuModel
    {
        protected SelectionSettingFieldModel()
        {
        }

        public abstract string ValueString { get; }

        public Font ValueFont { get; set; }

    }

    /// <summary>
    /// A MenuModel for a Selection setting, which launches a selection dialog
    /// and displays the seleceted value (ValueString)
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class SelectionSettingFieldModel<T> : SelectionSettingFieldModel
    {
        protected T selectedValue;
        private Action<T> saveAction;

        private string Key;

        /// <summary>
        /// A MenuModel to launch a selection dialog, when a value is selected,
        /// it is automatically saved to a Settings instance.
        /// </summary>
        /// <param name="key">The settings key</param>
        /// <param name="title">A bold title item like "Weight Units" </param>
        /// <param name="description">A small, italic description of the title, like "Select Not to update the system time after GPS acquisition."</param>
        /// <param name="selectionDialogDisplayer"></param>
        /// <param name="getItems">A function to provide a group of T items as key-value pairs</param>
        /// <param name="synchronizer"></param>
        /// <param name="settings"></param>
        /// <param name="get">Converts a settings string into a T instance</param>
        /// <param name="set">Converts a T instance to a string</param>
        public SelectionSettingFieldModel(string key, string title, string description, ISelectionDialogDisplayer selectionDialogDisplayer, Func<IEnumerable<T>> getItems, ISynchronizer synchronizer, Settings settings, Func<string, T> get, Func<T, string> set) : this(title, description, selectionDialogDisplayer, getItems, synchronizer)
        {
            this.Key = key;

            // The setting is read once, here. Later changes to settings do not reach
            // selectedValue.
            selectedValue = get(settings[key]);
            // Every accepted selection writes the key and saves the settings at once.
            saveAction = (value) =>
            {
                settings[key] = set(selectedValue);
                settings.Save();
            };
        }

        /// <summary>
        /// A MenuModel to launch a selection dialog
        /// </summary>
        /// <param name="title">A bold title item like "Weight Units" </param>
        /// <param name="description">A small, italic description of the title, like "Select Not to update the system time after GPS acquisition."</param>
        /// <param name="selectionDialogDisplayer"></param>
        /// <param name="getItems">A function to provide a group of T items as key-value pairs</param>
        /// <param name="synchronizer"></param>
        /// <param name="selectedValue">The default value that is shown as selected</param>
        /// <param name="saveAction">This action is invoked after a new item is selected, to allow for saving of the selection</param>
        public SelectionSettingFieldModel(string title, string description, ISelectionDialogDisplayer selectionDialogDisplayer, Func<IEnumerable<T>> getItems, ISynchronizer synchronizer, T selectedValue, Action<T> saveAction) 
            : this (title, description, selectionDialogDisplayer, getItems, synchronizer)
        {
            // The base constructor's Action reads these fields when it runs, so assigning them
            // after it is safe.
            this.selectedValue = selectedValue;
            this.saveAction = saveAction;
        }

        /// <summary>
        /// Base constructor
        /// </summary>
        protected SelectionSettingFieldModel(string title, string description, ISelectionDialogDisplayer selectionDialogDisplayer, Func<IEnumerable<T>> getItems, ISynchronizer synchronizer)
        {
            Title = title;
            Description = description;
            ArrowVisible = true;
            // Tahoma 9 regular is only the default; ValueFont can be replaced through its setter.
            ValueFont = new Font("Tahoma", 9, FontStyle.Regular);
            // Returns true only when the dialog yields an item. A null result counts as cancel and
            // leaves selectedValue unchanged.
            Action = () => 
                {
                    bool result = false;

                    // getItems runs on every open, so the list is fresh. The current value is
                    // passed so the dialog can preselect it.
                    T item = selectionDialogDisplayer.Select(synchronizer, Title, getItems(), selectedValue);
                    if (item != null)
                    {
                        selectedValue = item;
                        saveAction(selectedValue);
                        result = true;
                    }

                    return result;
                };
        }

        /// <summary>
        /// Gets the display string for the selected value.
        /// </summary>
        public override string ValueString
        {
            get 
            {
                //If the key is the SelectedLanguage, only show the language name without the part in parentheses
                if (Key == "SelectedLanguage" && selectedValue != null)
                {
                    CultureInfoViewModel ci = selectedValue as CultureInfoViewModel;                   
                    // "English (United States)" gives an index of 8 and Substring(0, 7), so the
                    // space before the parenthesis is dropped too.
                    int i = ci.Value.NativeName.IndexOf("(");
                    return ci.Value.NativeName.Substring(0, i-1);                    
                }
                else
                {
                    // With nothing selected, an empty string is shown.
                    return selectedValue != null ? selectedValue.ToString() : string.Empty;
                }
            }
        }
    }
}
