/*
 * A Windows Forms user control that displays a meter's status flags and its size/type and unit
 * values from a bound model, switching between an edit mode with buttons and a display-only mode
 * with labels. Callers assign DataContext, which points the binding source at the model and wires
 * the bindings on the first assignment only. The two change highlights keep their state as back
 * colors. The button clicks are exposed directly as events.
 */
using System;
using System.Windows.Forms;

namespace CalvaVo.FieldSoftware.View
{
  public class RTRExtendedStatusControl : BaseUserControl, IRtrExtendedStatusControl
  {
    /// <summary>
    /// Set after the first DataContext assignment so the bindings are added only once; adding a
    /// second binding for the same property throws.
    /// </summary>
    private bool dataBindingSetup;

    public RTRExtendedStatusControl()
    {
      InitializeComponent();
    }

    public bool IsEditable
    {
      get { return this.btnSizeAndType.Visible; }
      set
      {
        // Only act on a real change, because the label shifts are relative: setting true twice
        // without this check would move each value label down 4 pixels instead of 2.
        if (IsEditable != value)
        {
          this.btnSizeAndType.Visible = value;
          this.lblSizeAndType.Visible = !value;
          this.btnUnits.Visible = value;
          this.lblUnits.Visible = !value;
          var location = this.lblSizeAndTypeValue.Location;
          // Edit mode moves the value label down 2 pixels and display mode moves it up 2, so
          // switching true then false returns it to where it started.
          this.lblSizeAndTypeValue.Location = new System.Drawing.Point(location.X, location.Y + (value ? 2 : -2));
          location = this.lblUnitsValue.Location;
          this.lblUnitsValue.Location = new System.Drawing.Point(location.X, location.Y + (value ? 2 : -2));
        }
      }
    }

    public bool MeterSizeAndTypeChanged
    {
      // The Coral color itself is the stored state; the getter reads the panel while the setter
      // paints both the panel and its label.
      get { return this.pSizeAndType.BackColor == System.Drawing.Color.Coral; }
      set
      {
        if (MeterSizeAndTypeChanged != value)
        {
          // The color for the unchanged state is ControlLight, the same as the control's own
          // BackColor.
          this.lblSizeAndTypeValue.BackColor = this.pSizeAndType.BackColor = value ? System.Drawing.Color.Coral : System.Drawing.SystemColors.ControlLight;
        }
      }
    }

    public bool UnitOfMeasureChanged
    {
      // Unlike MeterSizeAndTypeChanged, the state is read from the label rather than from the
      // panel.
      get { return this.lblUnitsValue.BackColor == System.Drawing.Color.Coral; }
      set
      {
        if (UnitOfMeasureChanged != value)
        {
          this.pUnits.BackColor = this.lblUnitsValue.BackColor = value ? System.Drawing.Color.Coral : System.Drawing.SystemColors.ControlLight;
        }
      }
    }

    #region IRtrExtendedStatusControl Members

    #region properties

    public object DataContext
    {
      set
      {
        // Later assignments only replace the data source; the existing bindings go through
        // bsDataContext and so follow the new object.
        bsDataContext.DataSource = value;

        if (!dataBindingSetup)
        {
          // Binding to this control's own properties sends the model's values through the setters
          // above. DataSourceUpdateMode.Never makes every binding here one-way, from the model to
          // the view.
          DataBindings.Add(new Binding("IsEditable", bsDataContext, "IsEditable", true, DataSourceUpdateMode.Never));
          DataBindings.Add(new Binding("MeterSizeAndTypeChanged", bsDataContext, "MeterSizeAndTypeChanged", true, DataSourceUpdateMode.Never));
          DataBindings.Add(new Binding("UnitOfMeasureChanged", bsDataContext, "UnitOfMeasureChanged", true, DataSourceUpdateMode.Never));

          chkLeak.DataBindings.Add("Checked", bsDataContext, "Leak", true, DataSourceUpdateMode.Never);
          chkNoUsage.DataBindings.Add("Checked", bsDataContext, "NoUsage", true, DataSourceUpdateMode.Never);
          chkTamper.DataBindings.Add("Checked", bsDataContext, "Tamper", true, DataSourceUpdateMode.Never);
          chkLowBattery.DataBindings.Add("Checked", bsDataContext, "LowBattery", true, DataSourceUpdateMode.Never);
          chkIrProgrammed.DataBindings.Add("Checked", bsDataContext, "Programmed", true, DataSourceUpdateMode.Never);
          chkMobileMode.DataBindings.Add("Checked", bsDataContext, "MobileModeIndicator", true, DataSourceUpdateMode.Never);
          lblUnitsValue.DataBindings.Add("Text", bsDataContext, "UnitOfMeasure", true, DataSourceUpdateMode.Never);
          lblSizeAndTypeValue.DataBindings.Add("Text", bsDataContext, "MeterSizeAndType", true, DataSourceUpdateMode.Never);

          dataBindingSetup = true;
        }
      }
    }

    #endregion

    #region events

    public event EventHandler ChangeMeterSizeAndType
    {
      // Handlers attach straight to the button's Click, so the sender they receive is the button,
      // not this control.
      add { this.btnSizeAndType.Click += value; }
      remove { this.btnSizeAndType.Click -= value; }
    }

    public event EventHandler ChangeUnitOfMeasure
    {
      add { this.btnUnits.Click += value; }
      remove { this.btnUnits.Click -= value; }
    }

    #endregion

    #endregion

    #region IDisposable Members

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RTRExtendedStatusControl));
      this.bsDataContext = new System.Windows.Forms.BindingSource(this.components);
      this.chkLeak = new System.Windows.Forms.CheckBox();
      this.chkNoUsage = new System.Windows.Forms.CheckBox();
      this.chkTamper = new System.Windows.Forms.CheckBox();
      this.chkLowBattery = new System.Windows.Forms.CheckBox();
      this.chkIrProgrammed = new System.Windows.Forms.CheckBox();
      this.chkMobileMode = new System.Windows.Forms.CheckBox();
      this.lblUnitsValue = new System.Windows.Forms.Label();
      this.lblUnits = new System.Windows.Forms.Label();
      this.lblSizeAndType = new System.Windows.Forms.Label();
      this.lblSizeAndTypeValue = new System.Windows.Forms.Label();
      this.btnSizeAndType = new System.Windows.Forms.Button();
      this.btnUnits = new System.Windows.Forms.Button();
      this.pSizeAndType = new System.Windows.Forms.Panel();
      this.pUnits = new System.Windows.Forms.Panel();
      ((System.ComponentModel.ISupportInitialize)(this.bsDataContext)).BeginInit();
      this.pSizeAndType.SuspendLayout();
      this.pUnits.SuspendLayout();
      this.SuspendLayout();
      // 
      // chkLeak
      // 
      resources.ApplyResources(this.chkLeak, "chkLeak");
      this.chkLeak.AutoCheck = false;
      this.chkLeak.BackColor = System.Drawing.Color.Transparent;
      this.chkLeak.Name = "chkLeak";
      // 
      // chkNoUsage
      // 
      resources.ApplyResources(this.chkNoUsage, "chkNoUsage");
      this.chkNoUsage.AutoCheck = false;
      this.chkNoUsage.BackColor = System.Drawing.Color.Transparent;
      this.chkNoUsage.Name = "chkNoUsage";
      // 
      // chkTamper
      // 
      resources.ApplyResources(this.chkTamper, "chkTamper");
      this.chkTamper.Name = "chkTamper";
      // 
      // chkLowBattery
      // 
      resources.ApplyResources(this.chkLowBattery, "chkLowBattery");
      this.chkLowBattery.AutoCheck = false;
      this.chkLowBattery.BackColor = System.Drawing.Color.Transparent;
      this.chkLowBattery.Name = "chkLowBattery";
      // 
      // chkIrProgrammed
      // 
      resources.ApplyResources(this.chkIrProgrammed, "chkIrProgrammed");
      this.chkIrProgrammed.AutoCheck = false;
      this.chkIrProgrammed.BackColor = System.Drawing.Color.Transparent;
      this.chkIrProgrammed.Name = "chkIrProgrammed";
      // 
      // chkMobileMode
      // 
      resources.ApplyResources(this.chkMobileMode, "chkMobileMode");
      this.chkMobileMode.AutoCheck = false;
      this.chkMobileMode.BackColor = System.Drawing.Color.Transparent;
      this.chkMobileMode.Name = "chkMobileMode";
      // 
      // lblUnitsValue
      // 
      resources.ApplyResources(this.lblUnitsValue, "lblUnitsValue");
      this.lblUnitsValue.Name = "lblUnitsValue";
      // 
      // lblUnits
      // 
      resources.ApplyResources(this.lblUnits, "lblUnits");
      this.lblUnits.Name = "lblUnits";
      // 
      // lblSizeAndType
      // 
      resources.ApplyResources(this.lblSizeAndType, "lblSizeAndType");
      this.lblSizeAndType.Name = "lblSizeAndType";
      // 
      // lblSizeAndTypeValue
      // 
      resources.ApplyResources(this.lblSizeAndTypeValue, "lblSizeAndTypeValue");
      this.lblSizeAndTypeValue.Name = "lblSizeAndTypeValue";
      // 
      // btnSizeAndType
      // 
      resources.ApplyResources(this.btnSizeAndType, "btnSizeAndType");
      this.btnSizeAndType.Name = "btnSizeAndType";
      // 
      // btnUnits
      // 
      resources.ApplyResources(this.btnUnits, "btnUnits");
      this.btnUnits.Name = "btnUnits";
      // 
      // pSizeAndType
      // 
      resources.ApplyResources(this.pSizeAndType, "pSizeAndType");
      this.pSizeAndType.Controls.Add(this.lblSizeAndTypeValue);
      this.pSizeAndType.Name = "pSizeAndType";
      // 
      // pUnits
      // 
      resources.ApplyResources(this.pUnits, "pUnits");
      this.pUnits.Controls.Add(this.lblUnitsValue);
      this.pUnits.Name = "pUnits";
      // 
      // RTRExtendedStatusControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      resources.ApplyResources(this, "$this");
      this.BackColor = System.Drawing.SystemColors.ControlLight;
      this.Controls.Add(this.pUnits);
      this.Controls.Add(this.pSizeAndType);
      this.Controls.Add(this.lblSizeAndType);
      this.Controls.Add(this.lblUnits);
      this.Controls.Add(this.chkLeak);
      this.Controls.Add(this.chkNoUsage);
      this.Controls.Add(this.chkTamper);
      this.Controls.Add(this.chkLowBattery);
      this.Controls.Add(this.chkIrProgrammed);
      this.Controls.Add(this.chkMobileMode);
      this.Controls.Add(this.btnUnits);
      this.Controls.Add(this.btnSizeAndType);
      this.Name = "RTRExtendedStatusControl";
      ((System.ComponentModel.ISupportInitialize)(this.bsDataContext)).EndInit();
      this.pSizeAndType.ResumeLayout(false);
      this.pUnits.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    #endregion

    /// <summary>
    /// Holds bsDataContext, which is created with this container, so Dispose releases it.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.CheckBox chkLeak;
    private System.Windows.Forms.CheckBox chkNoUsage;
    private System.Windows.Forms.CheckBox chkTamper;
    private System.Windows.Forms.CheckBox chkLowBattery;
    private System.Windows.Forms.CheckBox chkIrProgrammed;
    private System.Windows.Forms.CheckBox chkMobileMode;
    private System.Windows.Forms.Label lblUnitsValue;
    private System.Windows.Forms.Label lblUnits;
    private System.Windows.Forms.Label lblSizeAndType;
    private System.Windows.Forms.Label lblSizeAndTypeValue;
    private System.Windows.Forms.BindingSource bsDataContext;
    private System.Windows.Forms.Button btnSizeAndType;
    private System.Windows.Forms.Button btnUnits;
    private System.Windows.Forms.Panel pSizeAndType;
    private System.Windows.Forms.Panel pUnits;


  }
}
