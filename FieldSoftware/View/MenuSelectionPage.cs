/*
 * Backs a menu page with a single docked MenuListBox, created in InitializeComponent. The
 * constructor then binds a default item renderer to that list box. The chainable methods register
 * type transformers and per-type renderers on that renderer. The data source, selected index and
 * ItemSelected event all pass straight through to the list box.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.Shell;
using CalvaVo.FieldSoftware.Shell.View;

namespace CalvaVo.FieldSoftware.View
{
    public class MenuSelectionPage : BaseUserControl, IMenuSelectionPage
    {
        private DefaultMenuSelectionItemRenderer itemRenderer;

        public MenuSelectionPage()
        {
            // Must run first, because it creates menuListBox, which the renderer constructor
            // receives and which would otherwise still be null.
            this.InitializeComponent();
            this.itemRenderer = new DefaultMenuSelectionItemRenderer(this.menuListBox);
            this.menuListBox.DefaultItemRenderer = itemRenderer;
            // Makes the Right arrow key one of the keys that trigger item selection.
            this.menuListBox.ItemSelectedKeyTriggers.Add(Keys.Right);
        }

        /// <summary>
        /// The index sets where this transformer sits among those already registered; returning
        /// this lets calls be chained.
        /// </summary>
        public MenuSelectionPage InsertTypeTransformer(int index, Func<Type, bool> isMatch, Func<Type,Type> transform)
        {
            this.itemRenderer.Transformers.Insert(index, new DefaultMenuSelectionItemRenderer.TypeTransformer(isMatch, transform));
            return this;
        }

        public MenuSelectionPage AddRenderer(Type modelType, IMenuItemRenderer renderer)
        {
            // Assigning through the indexer replaces any renderer already registered for the same
            // model type, so a duplicate type does not throw.
            this.itemRenderer.Renderers[modelType] = renderer;
            return this;
        }

        public object MenuDataSource { set { this.menuListBox.DataSource = value; } }
        public int SelectedMenuIndex { get { return this.menuListBox.SelectedIndex; } }

        void IMenuSelectionPage.Invalidate()
        {
            // Rebuilds the list box's cached item drawings so that changed item data is shown.
            this.menuListBox.UpdateCachedRendering();
        }

        public event EventHandler<EventArgs<int>> ItemSelected
        {
            add { this.menuListBox.ItemSelected += value; }
            remove { this.menuListBox.ItemSelected -= value; }
        }

        public override void Add(IList controls)
        {
            base.Add(controls);
            // Focus is set after the base call so that keyboard input goes to the menu list.
            this.menuListBox.Focus();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.menuListBox = new CalvaVo.FieldSoftware.View.MenuListBox();
            this.SuspendLayout();
            // menuListBox
            this.menuListBox.Dock = DockStyle.Fill;
            this.menuListBox.ItemFont = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.menuListBox.Location = new System.Drawing.Point(0, 0);
            this.menuListBox.Name = "menuListBox";
            this.menuListBox.Size = new System.Drawing.Size(320, 181);
            // MenuSelectionPage
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.menuListBox);
            this.Name = "MenuSelectionPage";
            this.Size = new System.Drawing.Size(320, 181);
            this.ResumeLayout(false);
        }

        private IContainer components;
        private MenuListBox menuListBox;

    }

}
