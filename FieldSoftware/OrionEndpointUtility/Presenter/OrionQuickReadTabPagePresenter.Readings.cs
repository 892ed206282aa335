namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter
{
    using System.ComponentModel;

    using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
    using CalvaVo.FieldSoftware.OrionEndpointUtility.Properties;

    /// <summary>
    ///   Orion Quick Read Tab Page Presenter Class: adding readings and following the model.
    /// </summary>
    public partial class OrionQuickReadTabPagePresenter
    {
        /// <summary>
        /// Adds a heard message to the readings (and to the unique readings, where a later message
        /// of a serial number replaces its earlier row) unless a serial number filter excludes it.
        /// Runs on the radio thread; the lists are changed on the view's thread.
        /// </summary>
        private void AddReading(MobileMessageViewModel reading)
        {
            var currentModel = this.model;
            var currentView = this.view;
            if (currentModel == null || currentView == null)
            {
                return;
            }

            if (currentModel.SerialNumberFilter.HasValue && currentModel.SerialNumberFilter.Value != reading.SerialNumber)
            {
                return;
            }

            currentView.Invoke(() =>
                {
                    lock (currentModel.ReadingsLocker)
                    {
                        currentModel.Readings.Insert(0, reading);
                        var index = currentModel.UniqueSerialNumbers.IndexOf(reading.SerialNumber);
                        if (index < 0)
                        {
                            currentModel.UniqueSerialNumbers.Insert(0, reading.SerialNumber);
                            currentModel.UniqueReadings.Insert(0, reading);
                        }
                        else
                        {
                            // The unique list keeps the order of the serial numbers list.
                            currentModel.UniqueReadings[index] = reading;
                        }

                        currentModel.TotalCount = currentModel.Readings.Count;
                        currentModel.SerialNumberCount = currentModel.UniqueSerialNumbers.Count;
                        currentModel.EnableSave = true;
                    }
                });
        }

        /// <summary>
        /// Follows the model: the unique/all choice swaps the grid's rows; a new serial number
        /// filter starts a new list and names the count after it.
        /// </summary>
        private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.model == null || this.view == null)
            {
                return;
            }

            switch (e.PropertyName)
            {
                case "Unique":
                    this.ResetGridDataSource();
                    break;
                case "SerialNumberFilter":
                    this.ClearGrid();
                    this.ResetStatistics();
                    this.model.SerialNumberCountText = this.model.SerialNumberFilter.HasValue ? Resources.Specific_Count : Resources.Unique_Count;
                    break;
            }
        }
    }
}
