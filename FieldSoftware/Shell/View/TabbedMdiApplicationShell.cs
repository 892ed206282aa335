/*
 * Hosts the application's main maximized window: a strip of hand-drawn tabs along the top, each
 * tab owning a panel below it, with a permanent home tab whose list of options lets the user ask
 * for a module to open. Tab layout is worked out during OnPaint, which stores each tab's Bounds
 * and CloseBounds; the mouse, keyboard and hit-test overrides then read those stored rectangles to
 * drive hover, selection and closing. SelectTab is the single place where the selected tab and the
 * visible panel change. Outward requests (open a module, close a module, open settings) go out
 * through Events under string keys that the public event accessors register with, and a close can
 * be vetoed by a handler.
 */
using CalvaVo.FieldSoftware.View;
using CalvaVo.FieldSoftware.WinForms.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace CalvaVo.FieldSoftware.Shell.View
{
    public partial class TabbedMdiApplicationShell : BaseForm, IApplicationShell
    {
        /// <summary>
        /// String keys shared by the event accessors below and the Events.CallEvent calls; a raise
        /// reaches only handlers added under the identical key.
        /// </summary>
        private const string closeModuleApplicationKey = "TabbedMdiApplicationShell.CloseModuleApplication";
        private const string openModuleApplicationKey = "TabbedMdiApplicationShell.OpenModuleApplication";
        public const string openSettingsKey = "TabbedMdiApplicationShell.OpenSetting";
        /// <summary>
        /// The one tab whose panel is visible; set only by SelectTab, and never null after the
        /// constructor runs.
        /// </summary>
        private TabModel selected;
        /// <summary>
        /// List shown on the home tab's panel; its item positions are the integers sent with
        /// OpenModuleApplication.
        /// </summary>
        private ListView homeSelections;
        /// <summary>
        /// Holds the home list's large icons, keyed by option name.
        /// </summary>
        private ImageList imageList;
        /// <summary>
        /// Area of the settings icon, assigned in OnPaint only while SettingsEnabled is true; until
        /// then it is empty, so the Contains checks on it never match.
        /// </summary>
        private Rectangle settingsBounds;
        private bool settingsHovered;
        private bool settingsEnabled;
        /// <summary>
        /// Home panel still waiting for its one-time sizing in OnActivated; null once that has run.
        /// </summary>
        private Control panelToResize;

        /// <summary>
        /// Gets or sets the tab pages.
        /// </summary>
        /// <value>The tab pages.</value>
        public List<TabModel> TabPages { get; private set; }

        /// <summary>
        /// Gets or sets the default renderer.
        /// </summary>
        /// <value>The default renderer.</value>
        public Action<Graphics, TabModel> DefaultRenderer { get; set; }

        /// <summary>
        /// Constructs a new instance of <see cref="TabbedMdiApplicationShell"/>.
        /// </summary>
        public TabbedMdiApplicationShell()
        {
            InitializeComponent();

            // Switches the layout to its glass offsets: tabs at y 26 instead of 1, panels at
            // GlassMargins instead of y 27, separator at y 51 instead of 26.
            AllowWindowPainting = true;

            // With KeyPreview the form's OnKeyDown sees Ctrl+Tab and Ctrl+F4 even while a child
            // control such as the home list has focus.
            KeyPreview = true;

            Location = new Point(0,0);
            TabPages = new List<TabModel>();

            // The home tab has no Name and keeps CanClose false, so it can't be closed by click,
            // middle click or Ctrl+F4, and it stays at index 0.
            var homeTab = new TabModel 
            {
                Text = "Home",
                BackColor = Color.FromArgb(68, 136, 229),
                BorderColor = Color.FromArgb(31, 72, 161),
                TextColor = Color.White,
                Renderer = (g,tab) =>
                {
                    DrawSelectedTab(g, tab);
                    // DrawSelectedTab runs for the home tab in every state, so it always appears
                    // filled; only its bottom edge changes with selection.
                    if(tab.State.HasFlag(TabState.Selected))
                    {
                        // Selected: the bottom edge is repainted in the tab's own fill color so
                        // the tab looks joined to the panel below.
                        using (var pen = new Pen(tab.BackColor.Value))
                        {
                            g.DrawLine(pen, tab.Bounds.X + tab.Bounds.Width - 2, tab.Bounds.Y + tab.Bounds.Height, tab.Bounds.X + 2, tab.Bounds.Y + tab.Bounds.Height);
                        }
                    }
                    else
                    {
                        // Not selected: the bottom edge is drawn in the same gray as the separator
                        // line from OnPaintBackground, which lies at the tabs' bottom y, so the
                        // tab sits on that line.
                        using(var pen = new Pen(Color.FromArgb(182,186,191)))
                        {
                            g.DrawLine(pen, tab.Bounds.X + tab.Bounds.Width - 1, tab.Bounds.Y + tab.Bounds.Height, tab.Bounds.X + 2, tab.Bounds.Y + tab.Bounds.Height);
                        }
                    } 
                    DrawText(g, tab);
                } 
            };

            // 256x256 icons at 32-bit depth; AddHomeScreenOption adds images here and the home
            // list uses it as its LargeImageList.
            imageList = new ImageList();
            imageList.ImageSize = new System.Drawing.Size(256, 256);
            imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;

            // TabPages is empty here, so the home tab gets index 0, which the drawing code and
            // RemoveTab rely on.
            homeTab.Index = TabPages.Count;
            homeTab.Panel = new BaseUserControl();

            homeSelections = new StyledListView();
            homeSelections.MultiSelect = false;
            homeSelections.Dock = DockStyle.Fill;
            homeSelections.LargeImageList = imageList;
            homeSelections.DoubleClick += OnModulesDoubleClick;
            homeSelections.KeyPress += OnModulesKeyPress;
            homeSelections.BorderStyle = BorderStyle.None;
            homeSelections.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular);
            homeTab.Panel.Controls.Add(homeSelections);

            homeTab.Panel.BackColor = Color.White;
            // Added hidden; the SelectTab call below is what makes it visible. Its position and
            // size wait for OnActivated.
            homeTab.Panel.Visible = false;
            Controls.Add(homeTab.Panel);

            TabPages.Add(homeTab);

            // SelectTab only invalidates, so DefaultRenderer, assigned below, exists before the
            // first paint needs it.
            SelectTab(homeTab);

            // Set the panel so that it sizes properly
            panelToResize = homeTab.Panel;

            // Used for every tab without its own Renderer. A tab that is neither selected nor
            // hovered gets only its text, with no outline and no close button.
            DefaultRenderer = (g, tab) =>
            {
                if (tab.State.HasFlag(TabState.Selected))
                {
                    DrawSelectedTab(g, tab);
                }
                else if (tab.State.HasFlag(TabState.Hovered))
                {
                    DrawHoveredTab(g, tab);
                }
                DrawText(g, tab);
            };
        }

        /// <summary>
        /// Enter (character 13) with exactly one item selected asks for that module, the same as a
        /// double click.
        /// </summary>
        void OnModulesKeyPress(object sender, KeyPressEventArgs e)
        {
            if(e.KeyChar == (char)13 &&
                homeSelections.SelectedItems.Count == 1)
            {
                // The argument is the item's position in the list, not its text, so removing an
                // earlier option moves the positions of the ones after it.
                Events.CallEvent(openModuleApplicationKey, this, new EventArgs<int>(homeSelections.SelectedItems[0].Index));
            }
        }

        void OnModulesDoubleClick(object sender, System.EventArgs e)
        {
            if(homeSelections.SelectedItems.Count == 1)
            {
                Events.CallEvent(openModuleApplicationKey, this, new EventArgs<int>(homeSelections.SelectedItems[0].Index));
            }
        }

        /// <summary>
        /// Paints a soft white glow: quarter-circle caps of radius bounds.Height at each end, each
        /// shaded by a path gradient that is white at the cap's inner bottom corner and transparent
        /// at its rim, joined by a vertical transparent-to-white gradient in between.
        /// </summary>
        private void DrawBackgroundHighlight(Rectangle bounds, Graphics g)
        {
            g.SmoothingMode = SmoothingMode.Default;

            using (var left = new GraphicsPath())
            {
                using (var right = new GraphicsPath())
                {
                    left.AddArc(bounds.X, bounds.Y, bounds.Height * 2, bounds.Height * 2, 180f, 90f);
                    left.AddLine(bounds.X + bounds.Height, bounds.Y, bounds.X + bounds.Height, bounds.Height + bounds.Y);
                    left.CloseFigure();

                    // The right cap is placed from bounds.Width alone, so it meets the right edge
                    // only when bounds.X is 0, as in every call in OnPaintBackground.
                    right.AddArc(bounds.Width - (bounds.Height * 2), bounds.Y, bounds.Height * 2, bounds.Height * 2, 270f, 90f);
                    right.AddLine(bounds.Width, bounds.Y + bounds.Height, bounds.Width - bounds.Height, bounds.Y + bounds.Height);
                    right.CloseFigure();

                    using (PathGradientBrush pathBrush = new PathGradientBrush(left))
                    {
                        pathBrush.CenterPoint = new PointF(bounds.X + bounds.Height, bounds.Y + bounds.Height);
                        pathBrush.CenterColor = Color.White;
                        pathBrush.SurroundColors = new Color[] { Color.Transparent };
                        g.FillPath(pathBrush, left);
                    }

                    using(PathGradientBrush pathBrush = new PathGradientBrush(right))
                    {
                        pathBrush.CenterPoint = new PointF(bounds.Width - bounds.Height, bounds.Y + bounds.Height);
                        pathBrush.CenterColor = Color.White;
                        pathBrush.SurroundColors = new Color[] { Color.Transparent };
                        g.FillPath(pathBrush, right);
                    }
                }
            }

            // Middle band runs from X+Height for Width-2*Height-X pixels; with the 50-high bands
            // used here and a 1000-wide form it spans x 50 to 950.
            using (LinearGradientBrush gradient = new LinearGradientBrush(new Rectangle(bounds.X + bounds.Height, bounds.Y, bounds.Width - bounds.Height - bounds.Height - bounds.X, bounds.Height), Color.Transparent, Color.White, LinearGradientMode.Vertical))
            {
                g.FillRectangle(gradient, new Rectangle(bounds.X + bounds.Height, bounds.Y, bounds.Width - bounds.Height - bounds.Height - bounds.X, bounds.Height));
            }
        }

        /// <summary>
        /// Draws the tab's label left-aligned 6 px inside its bounds, vertically centered, with an
        /// ellipsis if it is trimmed. The 6 px matches the padding OnPaint adds when it sizes the
        /// tab.
        /// </summary>
        public void DrawText(Graphics g, TabModel tab)
        {
            var tabText = new StringFormat();
            tabText.Alignment = StringAlignment.Near;
            tabText.LineAlignment = StringAlignment.Center;
            tabText.Trimming = StringTrimming.EllipsisCharacter;

            var bounds = new RectangleF(tab.Bounds.X + 6, tab.Bounds.Y, tab.Bounds.Width, tab.Bounds.Height);
            using (var textBrush = new SolidBrush(tab.TextColor))
            {
                g.DrawString(tab.Text, Font, textBrush, bounds, tabText);
            }
        }

        /// <summary>
        /// Outlines the tab with rounded top corners: an outer line in BorderColor (gray when null)
        /// and a white line one pixel inside it. The bottom is left open and the tab is not filled.
        /// </summary>
        private void DrawHoveredTab(Graphics g, TabModel tab)
        {
            var bounds = new Rectangle(tab.Bounds.X + 2, tab.Bounds.Y, tab.Bounds.Width - 2, tab.Bounds.Height);
            using (var pen = new Pen(tab.BorderColor ?? Color.FromArgb(182, 186, 191)))
            {
                g.DrawLine(pen, bounds.X, bounds.Y + bounds.Height, bounds.X, bounds.Y + 3);
                g.DrawArc(pen, bounds.X, bounds.Y, 5, 5, 180, 90);

                g.DrawLine(pen, bounds.X + 3, bounds.Y, bounds.X + bounds.Width - 3, bounds.Y);

                g.DrawArc(pen, bounds.X + bounds.Width - 6, bounds.Y, 5, 5, 275, 90);
                g.DrawLine(pen, bounds.X + bounds.Width - 1, bounds.Y + 3, bounds.X + bounds.Width - 1, bounds.Y + bounds.Height);
            }
            using (var pen = new Pen(Color.White))
            {
                g.DrawLine(pen, bounds.X + 1, bounds.Y + bounds.Height - 1, bounds.X + 1, bounds.Y + 3);
                g.DrawArc(pen, bounds.X + 1, bounds.Y + 1, 3, 3, 180, 90);

                g.DrawLine(pen, bounds.X + 3, bounds.Y + 1, bounds.X + bounds.Width - 3, bounds.Y + 1);

                g.DrawArc(pen, bounds.X + bounds.Width - 5, bounds.Y + 1, 3, 3, 275, 90);
                g.DrawLine(pen, bounds.X + bounds.Width - 2, bounds.Y + 3, bounds.X + bounds.Width - 2, bounds.Y + bounds.Height - 1);
            }

            if(tab.CanClose)
            {
                DrawCloseButton(g, tab);
            }
        }

        /// <summary>
        /// Draws the selected look: a rounded outline, a fill in BackColor (white when null), and a
        /// bottom edge in the form's back color that hides the separator line under the tab.
        /// </summary>
        private void DrawSelectedTab(Graphics g, TabModel tab)
        {
            var bounds = new Rectangle(tab.Bounds.X + 2, tab.Bounds.Y, tab.Bounds.Width - 2, tab.Bounds.Height);
            using (var pen = new Pen(tab.BorderColor ?? Color.FromArgb(182, 186, 191)))
            {
                // Every tab but index 0 gets small outward arcs at both bottom corners that flare
                // into the separator line; the first tab has none, and its side lines stop 1 px
                // above the bottom rather than 2.
                if(tab.Index != 0) g.DrawArc(pen, tab.Bounds.X - 3, bounds.Y + bounds.Height - 5, 5, 5, 0, 90);

                g.DrawLine(pen, bounds.X, bounds.Y + bounds.Height - (tab.Index == 0 ? 1 : 2), bounds.X, bounds.Y + 3);
                g.DrawArc(pen, bounds.X, bounds.Y, 5, 5, 180, 90);

                g.DrawLine(pen, bounds.X + 3, bounds.Y, bounds.X + bounds.Width - 3, bounds.Y);

                g.DrawArc(pen, bounds.X + bounds.Width - 6, bounds.Y, 5, 5, 275, 90);
                g.DrawLine(pen, bounds.X + bounds.Width - 1, bounds.Y + 3, bounds.X + bounds.Width - 1, bounds.Y + bounds.Height - (tab.Index == 0 ? 1 : 2));

                if (tab.Index != 0) g.DrawArc(pen, bounds.X + bounds.Width - 1, bounds.Y + bounds.Height - 5, 5, 5, 90, 90);
            }

            // Fill
            using (var path = new GraphicsPath())
            {
                path.AddLine(bounds.X + 1, bounds.Y + bounds.Height - 2, bounds.X + 1, bounds.Y + 3);
                path.AddArc(bounds.X + 1, bounds.Y + 1, 3, 3, 180f, 90f);

                path.AddLine(bounds.X + 3, bounds.Y + 1, bounds.X + bounds.Width - 3, bounds.Y + 1);

                path.AddArc(bounds.X + bounds.Width - 5, bounds.Y + 1, 3, 3, 275f, 90f);
                path.AddLine(bounds.X + bounds.Width - 2, bounds.Y + 3, bounds.X + bounds.Width - 2, bounds.Y + bounds.Height - 2);

                // The fill path closes along the full-width bottom of the tab, so the fill covers
                // the whole base.
                path.AddLine(tab.Bounds.X + tab.Bounds.Width, tab.Bounds.Y + tab.Bounds.Height, tab.Bounds.X, tab.Bounds.Y + tab.Bounds.Height);
                path.CloseFigure();

                using (var fill = new SolidBrush(tab.BackColor ?? Color.White))
                {
                    g.FillPath(fill, path);
                }
            }

            // Bottom Edge
            using (var pen = new Pen(BackColor))
            {
                // For index 0 this edge ends 1 px short of the right side; for other tabs it
                // reaches the full width.
                g.DrawLine(pen, tab.Bounds.X + tab.Bounds.Width - (tab.Index != 0 ? 0 : 1), tab.Bounds.Y + tab.Bounds.Height, tab.Bounds.X + 2, tab.Bounds.Y + tab.Bounds.Height);
            }

            if (tab.CanClose)
            {
                DrawCloseButton(g, tab);
            }
        }

        /// <summary>
        /// Draws the close X inside CloseBounds. While the mouse is over it (CloseHovered), a red
        /// disc is filled behind it and the X turns white; otherwise the X is blue-gray.
        /// </summary>
        private void DrawCloseButton(Graphics g, TabModel tab)
        {
            var closeButtonColor = Color.FromArgb(128, 154, 186);
            // Close Button Highlight
            if (tab.State.HasFlag(TabState.CloseHovered))
            {
                using (var b = new SolidBrush(Color.FromArgb(192, 52, 52)))
                {
                    g.FillEllipse(b, tab.CloseBounds);
                }
                closeButtonColor = Color.White;
            }

            // Close Button           
            DrawCloseButtonX(g, tab.CloseBounds, closeButtonColor);
        }

        private void DrawCloseButtonX(Graphics g, Rectangle bounds, Color closeButtonColor)
        {
            using (var pen = new Pen(closeButtonColor))
            {
                pen.Width = 2f;
                // Each stroke is inset 3 px from every side; on the 12x12 CloseBounds that OnPaint
                // assigns, the first stroke runs from (x+3, y+3) to (x+9, y+9).
                var offSet = 3;
                g.DrawLine(pen, bounds.X + offSet, bounds.Y + offSet, bounds.X + bounds.Width - offSet, bounds.Y + bounds.Height - offSet);
                g.DrawLine(pen, bounds.X + bounds.Width - offSet, bounds.Y + offSet, bounds.X + offSet, bounds.Y + bounds.Height - offSet);
            }
        }

        /// <summary>
        /// Selects the specified tab.
        /// </summary>
        /// <param name="tab">The tab.</param>
        private void SelectTab(TabModel tab)
        {
            // De-select the current tab;
            if (selected != null)
            {
                // The old tab's panel is hidden before the new one is shown, so one panel at most
                // is visible. Reselecting the current tab clears the flag and then sets it again.
                selected.State &= ~TabState.Selected;
                selected.Panel.Visible = false;
            }

            // Add the selected state to the new tab to select
            tab.State |= TabState.Selected;

            // Make our new tab the visible tab
            tab.Panel.Visible = true;

            // Keep track of the new selected tab
            selected = tab;
           
            // The tab strip is painted by the form itself, so a repaint is needed for the new
            // selection to show.
            Invalidate();
        }

        /// <summary>
        /// Raises CloseModuleApplication with the tab's Name; if any handler sets Cancel, the tab
        /// stays open.
        /// </summary>
        private void RemoveTabWithConfirmation(TabModel tab)
        {
            var args = new CancelEventArgs<string>(tab.Name);

            Events.CallEvent(closeModuleApplicationKey, this, args);
            if (!args.Cancel)
            {
                RemoveTab(tab);
            }
            else
            {
                // On cancel the close-hover flag is cleared so the red close highlight is not left
                // behind on a tab that stays open.
                tab.State &= ~TabState.CloseHovered;
                Invalidate();
            }
        }

        /// <summary>
        /// Removes the tab from the list; it does not check CanClose, so callers decide whether a
        /// tab may go.
        /// </summary>
        private void RemoveTab(TabModel tab)
        {
            TabPages.Remove(tab);
           
            // Renumbering keeps each Index equal to the tab's list position, which Ctrl+Tab uses
            // to index TabPages and the drawing code uses to spot the first tab.
            var idx = 0;
            foreach(var i in TabPages)
            {
                i.Index = idx++;
            }

            // Only the closing tab itself is renumbered-safe here: its Index still holds its old
            // position, so when it was the selected tab this selects the tab that sat to its left.
            // The home tab has index 0 and cannot be closed, so a closable tab always has an index
            // of at least 1.
            if (selected == tab)
            {
                SelectTab(TabPages[tab.Index - 1]);
            }
            else
            {
                Invalidate();
            }
        }

        #region IApplicationShell Members

        string IApplicationShell.Text
        {
            get
            {
                return Text;
            }
            set
            {
                // Writes are passed to InvokeIfRequired; reads return Text directly.
                InvokeIfRequired(() => Text = value);
            }
        }

        /// <summary>
        /// Only a flag: OnPaint reads it to decide whether to place and draw the settings icon.
        /// </summary>
        public bool SettingsEnabled
        {
            get { return settingsEnabled; }
            set { settingsEnabled = value; }
        }

        /// <summary>
        /// Finds a tab by Name, ignoring case, and selects it; an unknown name does nothing.
        /// </summary>
        public void ActivateVisualContext(string name)
        {
            InvokeIfRequired(() =>
            {
                var tab = TabPages.FirstOrDefault(item => string.Equals(item.Name, name, StringComparison.OrdinalIgnoreCase));
                if (tab != null)
                {
                    SelectTab(tab);
                }
            });
        }

        /// <summary>
        /// With an image, the image is stored under the option's name and the new item points at it
        /// by index; without one, the item is added with no icon.
        /// </summary>
        public void AddHomeScreenOption(string name, Image image)
        {
            if (image != null)
            {
                imageList.Images.Add(name, image);
                homeSelections.Items.Add(name, imageList.Images.IndexOfKey(name));
            }
            else
            {
                homeSelections.Items.Add(name);
            }
            
        }

        /// <summary>
        /// Creates a closable tab at the end of the strip with a hidden panel sized the same way
        /// OnActivated sizes the home panel. The tab is not selected and has no Bounds until the
        /// next paint, so it can't be clicked until then.
        /// </summary>
        public IParentView AllocateVisualContext(string name)
        {
            var tab = new TabModel
            {
                Name = name,
                Text = name,
                CanClose = true,
                Index = TabPages.Count,
                Panel = new BaseUserControl()
            };
            tab.Panel.BackColor = Color.White;
            // Without glass painting the panel starts at y 27 and is 27 px shorter than the client
            // area; with it, the panel is inset by GlassMargins on every side.
            tab.Panel.Location = new System.Drawing.Point(AllowWindowPainting ? GlassMargins.Left : 0, AllowWindowPainting ? GlassMargins.Top : 27);
            tab.Panel.Width = ClientRectangle.Width - (AllowWindowPainting ? GlassMargins.Right + GlassMargins.Left : 0);
            tab.Panel.Height = ClientRectangle.Height - (AllowWindowPainting ? GlassMargins.Top + GlassMargins.Bottom : 27);
            // Anchoring on all four sides keeps the panel filling the area as the window resizes.
            tab.Panel.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            tab.Panel.Visible = false;
            Controls.Add(tab.Panel);
            TabPages.Add(tab);
            Invalidate();
            return tab.Panel;
        }

        public void Display()
        {
            // Application.Run shows the form and runs the message loop on the calling thread,
            // returning only when the form closes.
            Application.Run(this);
        }

        public void RemoveHomeScreenOption(string name)
        {
            // Exact, case-sensitive match on the item text; only the first matching item is
            // removed.
            var item = homeSelections.Items
                .OfType<ListViewItem>()
                .FirstOrDefault(option => string.Equals(option.Text, name));

            if (item != null)
            {
                homeSelections.Items.Remove(item);
            }
        }

        public void RemoveVisualContext(string name)
        {
            // Looks up by Text with an exact match, while ActivateVisualContext looks up by Name
            // ignoring case; both are set to the same value in AllocateVisualContext.
            var tab = TabPages.FirstOrDefault(item => string.Equals(item.Text, name));
            if (tab != null)
            {
                RemoveTab(tab);
            }
        }


        System.Drawing.Icon IApplicationShell.Icon
        {
            get => this.Icon;
            set => this.Icon = value;
        }

        #endregion

        /// <summary>
        /// The three events store their handlers in Events under the string keys above rather than
        /// in delegate fields, so the Events.CallEvent calls in this class reach them.
        /// </summary>
        public event EventHandler<CancelEventArgs<string>> CloseModuleApplication
        {
            add
            {
                Events.AddHandler(closeModuleApplicationKey, value);
            }
            remove
            {
                Events.RemoveHandler(closeModuleApplicationKey, value);
            }
        }

        public event EventHandler<EventArgs<int>> OpenModuleApplication
        {
            add
            {
                Events.AddHandler(openModuleApplicationKey, value);
            }
            remove
            {
                Events.RemoveHandler(openModuleApplicationKey, value);
            }
        }

        public event EventHandler OpenSetting
        {
            add
            {
                Events.AddHandler(openSettingsKey, value);
            }
            remove
            {
               Events.RemoveHandler(openSettingsKey, value);
            }
        }

        /// <summary>
        /// p is in screen coordinates, so each tab rectangle and the settings rectangle are
        /// converted before testing. Reporting HTCLIENT over them makes the window deliver ordinary
        /// client mouse messages there, which OnMouseMove and OnMouseClick need.
        /// </summary>
        protected override IntPtr HitTestNonClientArea(Point p)
        {
            if (TabPages.Any(item => RectangleToScreen(item.Bounds).Contains(p)) ||
                RectangleToScreen(settingsBounds).Contains(p))
            {
                return new IntPtr((int)Constants.HitTests.HTCLIENT);
            }
            else
            {
                var result = base.HitTestNonClientArea(p);
                var viewNeedsRefresh = false;
                // Once the pointer is over non-client area, OnMouseMove stops firing, so hover and
                // close-hover flags and the settings hover are cleared here instead; otherwise
                // they would stay lit.
                if (result.ToInt32() != (int)Constants.HitTests.HTCLIENT)
                {
                    var hoveredItem = TabPages.FirstOrDefault(item => item.State.HasFlag(TabState.Hovered));
                    if (hoveredItem != null)
                    {
                        hoveredItem.State &= ~TabState.Hovered;
                        viewNeedsRefresh = true;

                    }
                    var closeHoveredItem = TabPages.FirstOrDefault(item => item.State.HasFlag(TabState.CloseHovered));
                    if (closeHoveredItem != null)
                    {
                        closeHoveredItem.State &= ~TabState.CloseHovered;
                        viewNeedsRefresh = true;
                    }

                    if (settingsHovered)
                    {
                        settingsHovered = false;
                        viewNeedsRefresh = true;
                    }
                    if (viewNeedsRefresh) Invalidate();
                    return result;
                }
            }
            // Reached when the base method itself reported client area.
            return new IntPtr((int)Constants.HitTests.HTCLIENT);
        }

        #region Overrides
        protected override void OnActivated(EventArgs e)
        {
            // The glass top margin is 52 or 27, matching the 51 or 26 y of the separator line plus
            // one.
            GlassMargins.Top = AllowWindowPainting ? 52 : 27;
            
            if (panelToResize != null)
            {
                // The size can't be calculated before the form is shown so it is set here
                panelToResize.Location = new System.Drawing.Point(AllowWindowPainting ? GlassMargins.Left : 0, AllowWindowPainting ? GlassMargins.Top : 27);
                panelToResize.Width = ClientRectangle.Width - (AllowWindowPainting ? GlassMargins.Right + GlassMargins.Left : 0);
                panelToResize.Height = ClientRectangle.Height - (AllowWindowPainting ? GlassMargins.Top + GlassMargins.Bottom : 27);
                panelToResize.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
                panelToResize = null;
            }
            base.OnActivated(e);
        }

        protected override void OnShown(EventArgs e)
        {
            // Without a window manager (Xvfb) the shown form is never activated; the home panel
            // is then sized here.
            if (panelToResize != null)
            {
                // OnActivated clears panelToResize, so a later real activation will not size the
                // panel again.
                OnActivated(e);
            }
            base.OnShown(e);
        }

        /// <summary>
        /// Ctrl+Tab moves to the next tab and Ctrl+Shift+Tab to the previous one, both wrapping
        /// around; Ctrl+F4 closes the selected tab if it can be closed.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if(e.Control && e.KeyCode == Keys.Tab && selected != null)
            {
                var idx = 0;
                if(e.Shift)
                {
                    // With three tabs, going back from index 0 gives 2.
                    idx = selected.Index == 0 ? TabPages.Count - 1 : selected.Index - 1;
                }
                else
                {
                    // With three tabs, going forward from index 2 gives (2+1) % 3 = 0.
                    idx = (selected.Index + 1) % TabPages.Count;
                }
                SelectTab(TabPages[idx]);
            }
            else if(e.Control && e.KeyCode == Keys.F4 && selected != null && selected.CanClose)
            {
                RemoveTabWithConfirmation(selected);
            }
        }

        /// <summary>
        /// A click first selects the tab under the pointer. A left click on its close button or a
        /// middle click anywhere on it then asks to close it, so closing an unselected tab selects
        /// it first and RemoveTab then moves the selection to its left neighbor.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            var tab = TabPages.FirstOrDefault(item =>
            {
                // The IsEmpty check skips tabs added after the last paint, whose Bounds are still
                // empty.
                return !item.Bounds.IsEmpty && item.Bounds.Contains(e.Location);
            });
            if (tab != null && selected != tab)
            {
                SelectTab(tab);
                this.Invalidate();
            }

            if(tab != null && tab.CanClose && e.Button == MouseButtons.Left && tab.CloseBounds.Contains(e.Location))
            {
                RemoveTabWithConfirmation(tab);
            }
            else if (tab != null && tab.CanClose && e.Button == MouseButtons.Middle)
            {
                RemoveTabWithConfirmation(tab);
            }

            // Clicking the settings icon raises OpenSetting with empty args.
            if (settingsBounds.Contains(e.Location))
            {
                settingsHovered = true;
                Events.CallEvent(openSettingsKey, this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Keeps at most one tab Hovered and one CloseHovered, matching the pointer, plus the
        /// settings hover flag, and repaints only when something changed.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            var invalidate = false;

            var hoveredTab = TabPages.FirstOrDefault(item => item.Bounds.Contains(e.Location));
            var alreadyHovered = TabPages.FirstOrDefault(item => item.State.HasFlag(TabState.Hovered));
            if (hoveredTab != null && hoveredTab != alreadyHovered)
            {
                hoveredTab.State |= TabState.Hovered;
                if (alreadyHovered != null) alreadyHovered.State &= ~TabState.Hovered;
                invalidate = true;
            }
            if(hoveredTab == null && alreadyHovered != null)
            {
                alreadyHovered.State &= ~TabState.Hovered;
                invalidate = true;
            }

            // A non-closable tab's CloseBounds is 2 px negative in width, so it never contains the
            // pointer; tabs that are not yet painted have empty CloseBounds, which never contain
            // it either.
            var tabWithCloseHovered = TabPages.FirstOrDefault(item => item.CloseBounds.Contains(e.Location));
            var alreadyCloseHovered = TabPages.FirstOrDefault(item => item.State.HasFlag(TabState.CloseHovered));
            if (tabWithCloseHovered != null && tabWithCloseHovered != alreadyCloseHovered)
            {
                tabWithCloseHovered.State |= TabState.CloseHovered;
                if(alreadyCloseHovered != null) alreadyCloseHovered.State &= ~TabState.CloseHovered;
                invalidate = true;
                Invalidate();
            }
            if(tabWithCloseHovered == null && alreadyCloseHovered != null)
            {
                alreadyCloseHovered.State &= ~TabState.CloseHovered;
                invalidate = true;
            }

            if (settingsBounds.Contains(e.Location) && !settingsHovered)
            {
                settingsHovered = true;
                invalidate = true;
             }
            else if(!settingsBounds.Contains(e.Location) && settingsHovered)
            {
                settingsHovered = false;
                invalidate = true;
            }

            if (invalidate)
            Invalidate();
        }

        /// <summary>
        /// Lays out the tabs left to right while drawing them: the stored Bounds and CloseBounds
        /// are what all hit testing reads, so they match the last paint.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (TabPages.Count > 0)
            {
                // With glass painting the strip starts 6 px in; each tab then starts where the
                // previous one ends.
                var x = AllowWindowPainting ? 6 : 0;
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                foreach (var tab in TabPages)
                {
                    var maxMeasurement = e.Graphics.MeasureString(tab.Text, Font);
                    // The 12x12 close box sits 1 px past the measured text. Non-closable tabs get
                    // a width of -2, which cancels the 2 px gap in the width sum below.
                    tab.CloseBounds = tab.CanClose ? new Rectangle(x + 6 + (int)maxMeasurement.Width + 1, AllowWindowPainting ? 32 : 7, 12, 12) : new Rectangle(0, 0, -2, 0);
                    // Width is 6 + text + 2 + close width + 6: a 40 px label gives 66 px when
                    // closable (6+40+2+12+6) and 52 px when not (6+40+2-2+6). The tab is always 25
                    // px high.
                    tab.Bounds = new Rectangle(x, AllowWindowPainting ? 26 : 1, 6 + (int)maxMeasurement.Width + 2 + tab.CloseBounds.Width + 6, 25);

                    (tab.Renderer ?? DefaultRenderer)(e.Graphics, tab);

                    x += tab.Bounds.Width;
                }
            }

            if (SettingsEnabled)
            {
                // A 23x23 icon placed 25 px in from the right edge, inside the right glass margin
                // when glass painting is on.
                settingsBounds = new Rectangle(ClientRectangle.Width - (AllowWindowPainting ? GlassMargins.Right : 0) - 25, AllowWindowPainting ? 27 : 1, 23, 23);
                e.Graphics.DrawImage(settingsHovered ? Resources.SettingsSelected : Resources.SettingsNormal, settingsBounds);
            }
        }

        /// <summary>
        /// Stacks three glow bands across the top and then draws the gray separator line, from x 7
        /// to Width-8, that the tabs sit on.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            // Each band blends over the ones already drawn, so overlapping bands build up the
            // white.
            DrawBackgroundHighlight(new Rectangle(0, 15, this.Width, 50), e.Graphics);
            DrawBackgroundHighlight(new Rectangle(0, 15, this.Width, 50), e.Graphics);
            DrawBackgroundHighlight(new Rectangle(0, 10, this.Width, 50), e.Graphics);

            using (var p1 = new Pen(Color.FromArgb(182, 186, 191)))
            {
                e.Graphics.DrawLine(p1, new Point(7, AllowWindowPainting ? 51 : 26), new Point(Width - 8, AllowWindowPainting ? 51 : 26));
            }
        }

        #region Nested Classes

        /// <summary>
        /// Per-tab state shared between layout, drawing and input: OnPaint writes Bounds and
        /// CloseBounds, the input handlers change State, and Index must equal the tab's position in
        /// TabPages.
        /// </summary>
        public class TabModel
        {
            public TabModel()
            {
                State = TabState.Normal;
                BackColor = null;
                BorderColor = null;
                TextColor = Color.Black;
            }

            public int Index { get; set; }

            public string Name { get; set; }

            public string Text { get; set; }

            /// <summary>
            /// Empty until the tab is first painted.
            /// </summary>
            public Rectangle Bounds { get; set; }

            public TabState State { get; set; }

            public Rectangle CloseBounds { get; set; }

            public bool CanClose { get; set; }

            /// <summary>
            /// Null colors fall back when drawn: BackColor to white for the fill, BorderColor to
            /// the standard gray.
            /// </summary>
            public Color? BackColor { get; set; }

            public Color? BorderColor { get; set; }

            public Color TextColor { get; set; }

            /// <summary>
            /// When null, DefaultRenderer draws the tab instead.
            /// </summary>
            public Action<Graphics, TabModel> Renderer { get; set; }

            /// <summary>
            /// The content area shown below the strip while this tab is selected; SelectTab needs
            /// it to be non-null.
            /// </summary>
            public BaseUserControl Panel { get; set; }
        }

        [Flags]
        public enum TabState
        {
            /// <summary>
            /// Normal is a nonzero bit that stays set as the other flags are added and removed; the
            /// checks in this class look only at Selected, Hovered and CloseHovered.
            /// </summary>
            Normal = 0x1,
            Selected = 0x2,
            Hovered = 0x4,
            CloseHovered = 0x8
        }
        #endregion

        #endregion
    }
}
