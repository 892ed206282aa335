/*
 * A maximized progress dialog that mirrors its title, progress, text and bar style into controls,
 * and also serves as an editable list of Error values. Most setters store the value in a field,
 * then push it to the control through InvokeIfRequired, so getters answer from fields. Errors are
 * wrapped in ErrorViewModel objects kept in a BindingList that is the menu list box's data source.
 * Menu entries are keyed by their text, and adding the same text again rewires the existing entry
 * instead of adding one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using CalvaVo.FieldSoftware.Model;
using CalvaVo.FieldSoftware.RouteReading.View;
using CalvaVo.FieldSoftware.Shell;

namespace CalvaVo.FieldSoftware.View
{
	public partial class ProgressReporterForm :	BaseForm,
												IProgressReporterForm
	{
		/// <summary>
		/// Backing values for the interface properties; getters read these rather than the
		/// controls.
		/// </summary>
		string title;
		int maxProgress;
		int progress;
		bool progressDisplayVisible;
		string progressText;

		BindingList<ErrorViewModel> errors;

		/// <summary>
		/// View models keyed by item text; AddMenu reuses an entry whose text matches.
		/// </summary>
		Dictionary<string, DialogMenuViewModel> menuViewModels;
		
		public ProgressReporterForm()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
			
			errors = new BindingList<ErrorViewModel>();
			menuListBox.DataSource = errors;
			
			// Controls start visible, so the flag begins true and a first set to true changes
			// nothing.
			progressDisplayVisible = true;
			// title is still null here; the bar shows a real title only once Title is set.
			batteryTitleBar.Text = title;
			
			menuViewModels = new Dictionary<string, DialogMenuViewModel>();
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Disposes the designer container only on explicit disposal, not from a finalizer.
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		#region IProgressReporterForm Members

		public bool ProgressDisplayVisible
		{
			get 
			{
				return progressDisplayVisible;
			}
			
			set
			{
				if (progressDisplayVisible != value)
				{
					progressDisplayVisible = value;

					this.InvokeIfRequired(() => this.progressDisplay.Visible = value);
				} // End if.

			} // End fun.
		} // End prop.

		public string Title
		{
			get 
			{
				return title;
			}
			set
			{
				title = value;
				this.InvokeIfRequired((Action)(() =>
				                        {
				                        	this.batteryTitleBar.Text = value;
				                        }));
			}
		} // End prop.

		public DialogMenuViewModel AddMenu(string text, Action onClick)
		{
			DialogMenuViewModel viewModel;
							
			// Reuse creates no new MenuItem; the shown item changes only through the
			// PropertyChanged handler attached when it was made.
			if (menuViewModels.ContainsKey(text))
			{
				viewModel = menuViewModels[text];

				viewModel.Text = text;
				viewModel.Action = onClick;
				viewModel.Enabled = true;
			}
			else
			{
				viewModel = new DialogMenuViewModel()
									{
										Text = text,
										Action = onClick,
										Enabled = true
									};

				// The lambda captures viewModel, so a click runs whatever Action it holds then,
				// including one replaced by a later AddMenu.
				this.InvokeIfRequired((Action)(() =>
				                        {
				                        	if (Menu == null)
				                        		Menu = new MainMenu();

				                        	var mi = new MenuItem();

				                        	// Each property change copies both Text and Enabled to
				                        	// the item.
				                        	viewModel.PropertyChanged += (obj, args) =>
																			InvokeIfRequired(() =>
											                                  {
																					mi.Text = viewModel.Text;
																					mi.Enabled = viewModel.Enabled;
								              									  });

				                        	mi.Text = viewModel.Text;
				                        	mi.Click += (sender, e) => viewModel.Action();
				                        	
				                        	Menu.MenuItems.Add(mi);
				                        }));
				
				menuViewModels[text] = viewModel;
			} // End else.
							
			return viewModel;
		}

		/// <summary>
		/// Explicit, so the interface's Close goes through InvokeIfRequired while Form.Close stays
		/// directly callable.
		/// </summary>
		void IProgressReporterForm.Close()
		{
			this.InvokeIfRequired((Action)this.Close);
		} // End fun.

		public void Display()
		{
			// ShowDialog runs the form modally until it is closed.
			this.InvokeIfRequired((Action)(() => this.ShowDialog()));
		} // End fun.
		
		/// <summary>
		/// Only stored; nothing in this class sets or reads it.
		/// </summary>
		public bool Canceled { get; set; }

		public int MaxProgress
		{
			get 
			{
				return maxProgress;
			}
			set
			{
				// Set this before Progress, because Progress values above the stored maximum are
				// dropped.
				maxProgress = value;
				this.InvokeIfRequired((Action)(() => this.progressBarControl1.Maximum = value));
			}
		}

		public int Progress
		{
			get 
			{
				return progress;
			}
			set
			{
				// We can't go more than we are supposed to. 
				if (value > maxProgress)
					return;
				
				// Example: with maxProgress 100, setting 150 returns early and leaves the field
				// and bar unchanged.
				progress = value;

				this.InvokeIfRequired((Action)(() => progressBarControl1.Value = value));
			}
		} // End prop.

		public string ProgressText
		{
			get 
			{
				return progressText;
			}
			set
			{
				progressText = value;
				this.InvokeIfRequired((Action)(() => this.lblProgressText.Text = value));
			} // End fun.
		} // End prop.

		public ProgressStyle Style
		{
			get
			{
				// Unlike the other getters, this reads the control directly, without a cached
				// field.
				return progressBarControl1.Style;
			}
			set
			{
				this.InvokeIfRequired((Action)(() => progressBarControl1.Style = value));
			}
		}

		#endregion

		#region IList<Error> Members


		public int IndexOf(Error item)
		{
			// Searches with a fresh wrapper, so a match relies on ErrorViewModel equality, as in
			// Contains and Remove.
			return errors.IndexOf(new ErrorViewModel(item));
		}

		public void Insert(int index, Error item)
		{
			errors.Insert(index, new ErrorViewModel(item));
		}

		public void RemoveAt(int index)
		{
			errors.RemoveAt(index);
		}

		public Error this[int index]
		{
			get
			{
				return errors[index].Error;
			}
			set
			{
				// Swaps the Error inside the existing wrapper; the list slot keeps the same
				// wrapper object.
				errors[index].Error = value;
			}
		}

		#endregion

		#region ICollection<Error> Members

		public void Add(Error item)
		{
			errors.Add(new ErrorViewModel(item));
		}

		public void Clear()
		{
			errors.Clear();
		}

		public bool Contains(Error item)
		{
			return errors.Contains(new ErrorViewModel(item));
		}

		public void CopyTo(Error[] array, int arrayIndex)
		{
			// Unwraps into a temporary list so that List.CopyTo applies its bounds checks to the
			// array.
			errors.Select(item => item.Error).ToList().CopyTo(array, arrayIndex);
		}

		public int Count
		{
			get { return errors.Count; }
		}

		public bool IsReadOnly
		{
			// Always false, since every list operation is supported.
			get { return false; }
		}

		public bool Remove(Error item)
		{
			return errors.Remove(new ErrorViewModel(item));
		}

		#endregion

		#region IEnumerable<Error> Members

		public IEnumerator<Error> GetEnumerator()
		{
			// Projects each wrapper to its Error lazily as enumeration advances.
			return (from item in errors
			        select item.Error).GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion
	} // End class.
} // End ns.
