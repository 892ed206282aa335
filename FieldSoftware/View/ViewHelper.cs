namespace CalvaVo.FieldSoftware.View
{
   using System.Linq;
   using System.Windows.Forms;

   public static class ViewHelper
   {
      /// <summary>
      /// When data source is assigned, it will remove all existing bindings and create new binding.
      /// Apparently, using the Form.DataBindings doesn't work when wanting to change datasources.
      /// </summary>
      public static void LoadDataSource(this ComboBox comboBox, BindingSource bindingSource, object dataSource, string displayMember, string valueMember)
      {
         // Pause the combo's own bindings so swapping lists does not push values through them
         // midway. Distinct suspends and resumes each source once.
         comboBox
            .DataBindings
            .Cast<Binding>()
            .Select(item => item.DataSource as BindingSource)
            .Where(item => item != null)
            .Distinct()
            .ForEach(item => item.SuspendBinding());

         if (comboBox.DataSource != null)
         {
            // Clear the old list before setting the members, because ValueMember is checked
            // against the current data source and throws if that list lacks it.
            comboBox.DataSource = null;
         }
         comboBox.DisplayMember = displayMember;
         comboBox.ValueMember = valueMember;

         if (bindingSource.DataSource != null)
         {
            bindingSource.DataSource = null;
         }

         // Fill the binding source before attaching it, so the combo binds straight to the new
         // items.
         bindingSource.DataSource = dataSource;
         comboBox.DataSource = bindingSource;


         comboBox
            .DataBindings
            .Cast<Binding>()
            .Select(item => item.DataSource as BindingSource)
            .Where(item => item != null)
            .Distinct()
            .ForEach(item => item.ResumeBinding());
      }
   }
}
