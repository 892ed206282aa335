/*
 * Runs a dialog for entering GPS coordinates and writing them to an endpoint over IR. The
 * constructor binds a new view model to the view and starts in manual entry. Display copies the
 * given coordinates in and shows the view. On OK, the model's values go back into the same
 * GPSCoordinates object and are sent with SetLocation, and the view closes only on an ok response.
 * Turning manual entry off disables editing and OK and clears both values.
 */
using System;
using System.ComponentModel;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.View;
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.Presenter;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter
{
	public class GPSInputDialogPresenter : BasePresenter
	{
		public GPSInputDialogPresenter(IGPSInputDialog view, Func<IOrionMeIRCommunications> communications)
		{
			this.view = view;
			this.communications = communications;
			model = new GPSInputViewModel();
			model.ManualEntry = true;
			model.EditEnabled = true;
			model.OkEnabled = true;
			model.Synchronizer = view;

			view.DataContext = model;

			model.PropertyChanged += OnModelPropertyChanged;
			
			view.OK += OnOK;
		}

		#region Methods

		public bool Display(GPSCoordinates data)
		{
			this.data = data;
			model.Latitude = data.Latitude;
			model.Longitude = data.Longitude;

			return view.Display();
		}

		private void OnOK(object sender, EventArgs e)
		{
			communications.AttemptIRAction(view, (meIrComs, strList) =>
			{
				// Both values must be present; otherwise nothing is sent and nothing is added to
				// the message list.
				if (model.Latitude.HasValue && model.Longitude.HasValue)
				{
					// Writes into the object passed to Display, so the caller's coordinates change
					// even if SetLocation fails.
					data.Latitude = model.Latitude;
					data.Longitude = model.Longitude;

					if (meIrComs.SetLocation(data) == SetResponse.ok)
					{
						view.Close();
						return;
					}
					strList.Add(Properties.Resources.Unable_to_set_GPS_cooridnates_to_endpoint);
				};
			});
		}

		private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (String.Equals(e.PropertyName, "ManualEntry"))
			{
				model.EditEnabled = model.ManualEntry;
				model.OkEnabled = model.ManualEntry;
				if (!model.ManualEntry)
				{
					model.Latitude = null;
					model.Longitude = null;
				}
			}
		}

		#endregion


		#region Data
		private IGPSInputDialog view;
		private Func<IOrionMeIRCommunications> communications;
		private GPSInputViewModel model;
		private GPSCoordinates data;

		#endregion

		/// <summary>
		/// Semantic items to free when class is disposed
		/// </summary>
		protected override void DisposeManaged()
		{
			if (view != null)
			{
				view.OK -= OnOK;
				view.DataContext = typeof(GPSInputViewModel);
				view.SafeDispose();
			}
			if (model != null)
			{
				model.PropertyChanged -= OnModelPropertyChanged;
			}
			communications = null;
			view = null;
			model = null;
		}
	}
}
