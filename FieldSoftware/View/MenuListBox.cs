/*
 * A scrollable list control that binds to a data source through a CurrencyManager and draws every
 * item into one tall bitmap held by a PictureBox inside a clipping panel. Scrolling only moves
 * that PictureBox, placing its top at the negative of the vertical scroll bar value. Data,
 * property and selection changes all go through UpdateCachedRendering. That method runs Render,
 * which first measures each item into itemPositions and then draws them. Hit testing,
 * EnsureVisible, ScrollToTop and DrawCount all read those positions, so they depend on a render
 * having run. Taps are told apart from drags by counting mouse moves, and on devices where
 * SafeNativeMethods.IsRanger3 is true a gesture recognizer also drives a PhysicsEngine for kinetic
 * scrolling.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.Collections;
using CalvaVo.FieldSoftware.Native;
using Microsoft.WindowsMobile.Gestures;

namespace CalvaVo.FieldSoftware.View
{
    /// <summary>
    /// Implements IMenuItemRenderer itself so that it can serve as the last fallback renderer, used
    /// when neither the item nor DefaultItemRenderer supplies one.
    /// </summary>
    public class MenuListBox : Panel, IMenuItemRenderer
    {
        /// <summary>
        /// Keys into the inherited Events handler list. The add/remove accessors of each event and
        /// the matching CallEvent must use the same string.
        /// </summary>
        private const string itemDeselectedEventKey = "MenuListBox.ItemDeselected";
        private const string itemSelectedEventKey = "MenuListBox.ItemSelected";
        private const string maxSelectionsExceededEventKey = "MenuListBox.MaxSelectionsExceeded";
        private const string selectedIndexChangedEventKey = "MenuListBox.SelectedIndexChanged";

        /// <summary>
        /// Holds the full list bitmap and receives all mouse input. Its Location.Y always equals
        /// the negative scroll bar value, and its height can exceed the viewport.
        /// </summary>
        private PictureBox cachedRendering;
        /// <summary>
        /// Docked-fill viewport that clips the tall PictureBox; the scroll bar docks to the right
        /// of it.
        /// </summary>
        private Panel container;
        /// <summary>
        /// Stays null until PrepareDataSource finds a list binding, and Render treats null the same
        /// as an empty list.
        /// </summary>
        private CurrencyManager currencyManager;
        /// <summary>
        /// Zones are in coordinates relative to an item's top-left corner and apply equally to
        /// every item.
        /// </summary>
        private List<CustomHitTarget> customHitTargets;
        private object dataSource;
        private string dataMember;

        /// <summary>
        /// Derived from ItemFont in its setter; the built-in renderer gives every item this height.
        /// </summary>
        private int defaultItemHeight;
        private IMenuItemRenderer defaultItemRenderer;
        private Color defaultSelectionColor;

        private string displayMember;
        
        // Dispose with class
        private GestureRecognizer gestureRecognizer;
        private Font itemFont;
        protected int itemTopPadding;
        /// <summary>
        /// Keyed by list index and rebuilt on every non-empty Render. It stays empty until the
        /// first such render.
        /// </summary>
        private Dictionary<int, MenuItemPosition> itemPositions;

        private int maxSelections;
        private bool multiSelect;
        /// <summary>
        /// A press stays a tap until more than this many moves have arrived. The constructor sets
        /// it to 4 or 10 depending on the device.
        /// </summary>
        private int numberOfMouseMovesBeforePan;
        /// <summary>
        /// Reference point for the next drag step, in PictureBox coordinates.
        /// </summary>
        private Point last;

        // Dispose with class
        private PhysicsEngine physicsEngine;
        /// <summary>
        /// Starts at 0 even with no data, and nothing checks it against the list count.
        /// </summary>
        private int selectedIndex;
        /// <summary>
        /// List indices checked in multi-select mode. Changing it re-renders through its
        /// ListChanged subscription.
        /// </summary>
        private BindingList<int> selections;
        private int simulatedPanCount;
        /// <summary>
        /// Maps a list item to its display text. While it is null, the built-in renderer draws a
        /// placeholder string.
        /// </summary>
        protected Func<object, string> textSelector;

        /// <summary>
        /// Set while a render is pending or running so that extra UpdateCachedRendering calls are
        /// dropped; Render clears it at the end.
        /// </summary>
        private bool isRendering;

        public MenuListBox()
        {
            selectedIndex = 0;
            maxSelections = 1;
            selections = new BindingList<int>();
            // Selection highlighting is baked into the bitmap, so any change to the checked set
            // must redraw it.
            selections.ListChanged += OnDataSourceListChanged;

            container = new Panel();
            container.Dock = DockStyle.Fill;
            Controls.Add(container);

            // Hidden until content is taller than the viewport. Its ValueChanged handler is the
            // only path that moves the PictureBox during manual scrolling.
            VerticalScrollBar = new VScrollBar();
            VerticalScrollBar.Dock = DockStyle.Right;
            VerticalScrollBar.Width = 25;
            VerticalScrollBar.Visible = false;
            VerticalScrollBar.ValueChanged += OnVerticalScrollBarValueChanged;
            Controls.Add(VerticalScrollBar);

            cachedRendering = new PictureBox();
            cachedRendering.Location = new Point(0, 0);
            // The PictureBox covers the whole control, so its clicks are forwarded to let the
            // control's own Click and DoubleClick still fire.
            cachedRendering.Click += (sender, e) => OnClick(e);
            cachedRendering.DoubleClick += (sender, e) => OnDoubleClick(e);
            container.Controls.Add(cachedRendering);

            itemPositions = new Dictionary<int, MenuItemPosition>();

            customHitTargets = new List<CustomHitTarget>();

            // Here the physics engine animates only the Y axis, moving the PictureBox inside the
            // container, and gesture events feed it. The tap threshold is also lower than on other
            // devices.
            if (SafeNativeMethods.IsRanger3())
            {
                numberOfMouseMovesBeforePan = 4;

                physicsEngine = new PhysicsEngine();
                physicsEngine.ExtentControl = cachedRendering;
                physicsEngine.ViewportControl = container;
                physicsEngine.AnimateXAxis = false;
                physicsEngine.AnimateYAxis = true;

                gestureRecognizer = new GestureRecognizer(cachedRendering);
                gestureRecognizer.Begin += OnGestureRecognizerBegin;
                gestureRecognizer.End += OnGestureRecognizerEnd;
                gestureRecognizer.Scroll += OnGestureRecognizerScroll;
            }
            else
            {
                numberOfMouseMovesBeforePan = 10;
            }

            // Attached on every device; together these implement tap-to-select and finger drag
            // scrolling.
            cachedRendering.MouseDown += OnCachedRenderingMouseDown;
            cachedRendering.MouseMove += OnCachedRenderingMouseMove;
            cachedRendering.MouseUp += OnCachedRenderingMouseUp;

            // Assigned through the property so that defaultItemHeight and itemTopPadding get
            // measured.
            ItemFont = new Font("Tahoma", 18, FontStyle.Regular);

            ItemSelectedKeyTriggers = new List<Keys>();
            // Enter raises item selection by default; callers can add more keys to this list.
            ItemSelectedKeyTriggers.Add(Keys.Enter);

            defaultSelectionColor = Color.FromArgb(20, 121, 200);
        }
        
        /// <summary>
        /// Setting a different object rebinds through ResetData, while assigning the same reference
        /// does nothing.
        /// </summary>
        public object DataSource
        {
            get
            {
                return dataSource;
            }
            set
            {
                if (dataSource != value)
                {
                    dataSource = value;
                    ResetData();
                }
            }
        }

        /// <summary>
        /// Optional path passed along with DataSource when looking up the CurrencyManager; null or
        /// empty binds the data source itself.
        /// </summary>
        public string DataMember
        {
            get
            {
                return dataMember;
            }

            set
            {
                if (dataMember != value)
                {
                    dataMember = value;
                    ResetData();
                }
            }
        }

        /// <summary>
        /// Used for items that do not implement IMenuItemRenderer themselves; when it is null, the
        /// control's own renderer is used.
        /// </summary>
        public IMenuItemRenderer DefaultItemRenderer
        {
            get
            {
                return defaultItemRenderer;
            }
            set
            {
                if (defaultItemRenderer != value)
                {
                    defaultItemRenderer = value;
                    UpdateCachedRendering();
                }
            }
        }

        public Color DefaultSelectionColor
        {
            get
            {
                return defaultSelectionColor;
            }
            set
            {
                if (defaultSelectionColor != value)
                {
                    defaultSelectionColor = value;
                    UpdateCachedRendering();
                }
            }
        }

        /// <summary>
        /// Clears textSelector before rebinding. If the rebind fails, PrepareDescriptors never runs
        /// and the built-in renderer draws its placeholder text.
        /// </summary>
        public string DisplayMember
        {
            get
            {
                return displayMember;
            }

            set
            {
                if (displayMember != value)
                {
                    displayMember = value;
                    textSelector = null;
                    ResetData();
                }
            }
        }

        /// <summary>
        /// Counts how many items of average height fit in the control. For example, Height 300 with
        /// an average of 30 gives 10. It needs itemPositions to have been filled by a render.
        /// </summary>
        protected int DrawCount
        {
            get
            {
                return (int)(Height / itemPositions.Average(item => item.Value.Height));
            }
        }

        public Font ItemFont
        {
            get
            {
                return itemFont;
            }

            set
            {
                if (itemFont != value)
                {
                    itemFont = value;
                    // For example, if "A" measures 20.4 px high, defaultItemHeight is (int)26.52 =
                    // 26. The padding is (int)5.6 = 5, and integer division by 2 then gives 2 px
                    // above the text.
                    using (var graphics = CreateGraphics())
                    {
                        var fontHeight = graphics.MeasureString("A", value).Height;
                        defaultItemHeight = (int)(fontHeight * 1.3);
                        itemTopPadding = (int)(defaultItemHeight - fontHeight) / 2;
                    }

                    UpdateCachedRendering();
                }
            }
        }

        public IList<Keys> ItemSelectedKeyTriggers { get; private set; }

        public int MaxSelections
        {
            get
            {
                return maxSelections;
            }

            // Trims checked indices from the end of the list down to the new limit. With five
            // selections and a value of 2, entries 4, 3 and 2 are removed, while zero or any
            // negative value removes them all. The removals do not raise any event.
            set
            {
                if (maxSelections != value)
                {
                    maxSelections = value;
                    for (var index = selections.Count - 1; index >= 0 && index >= value; index--)
                    {
                        selections.RemoveAt(index);
                    }
                }
            }
        }

        public bool MultiSelect
        {
            get
            {
                return multiSelect;
            }
            set
            {
                if (multiSelect != value)
                {
                    multiSelect = value;
                    UpdateCachedRendering();
                }
            }
        }

        /// <summary>
        /// Resizing the scroll bar changes the width left for items, so the list is redrawn.
        /// </summary>
        public int ScrollBarWidth
        {
            get
            {
                return VerticalScrollBar.Width;
            }
            set
            {
                if (VerticalScrollBar.Width != value)
                {
                    VerticalScrollBar.Width = value;
                    UpdateCachedRendering();
                }
            }
        }

        public int SelectedIndex
        {
            get
            {
                return selectedIndex;
            }

            set
            {
                // SelectedIndexChanged fires before scrolling and redrawing. EnsureVisible uses
                // positions from the previous render, and no range check is made on the value.
                if (selectedIndex != value)
                {
                    selectedIndex = value;
                    Events.CallEvent(selectedIndexChangedEventKey, this, EventArgs.Empty);

                    EnsureVisible(value);

                    UpdateCachedRendering();
                }
            }
        }

        /// <summary>
        /// Returns the live BindingList, so a caller adding or removing indices triggers a
        /// re-render without going through OnItemSelected.
        /// </summary>
        public IList<int> Selections
        {
            get
            {
                return selections;
            }
        }

        protected VScrollBar VerticalScrollBar { get; private set; }
        
        /// <summary>
        /// The action receives the index of the tapped item. A matching zone takes precedence over
        /// normal selection in OnCachedRenderingMouseUp.
        /// </summary>
        public void AddCustomHitTarget(Rectangle zone, Action<int> action)
        {
            customHitTargets.Add(new CustomHitTarget
                                        {
                                            Zone = zone,
                                            Action = action
                                        });
        }

        /// <summary>
        /// Scrolls by the minimum needed. For example, for an item spanning 40 to 70 with the
        /// viewport at top 0 and height 60, the bottom is 60 &lt;= 70, so Value becomes 70 - 60 =
        /// 10. An index with no measured position is ignored.
        /// </summary>
        protected void EnsureVisible(int index)
        {
            if (!itemPositions.ContainsKey(index))
            {
                return;
            }

            // Despite the name, this holds the item's whole position record, not just its height.
            var itemHeight = itemPositions[index];

            // Get the top of the current rendering
            var cachedTop = Math.Abs(cachedRendering.Location.Y);

            // Get the bottom of the current rendering
            var cachedBottom = cachedTop + ClientSize.Height;

            // If the item falls below the bottom, ensure we're scrolled to where the bottom of the item fits
            if (cachedBottom <= itemHeight.EndPosition)
            {
                // Aligns the item's bottom with the viewport's bottom. An item ending exactly on
                // the edge yields the current top, so nothing moves.
                VerticalScrollBar.Value = itemHeight.EndPosition - ClientSize.Height;
                return;
            }

            // otherwise, if the item falls above the top, ensure we're scrolled to where the item is the first thing visible
            if (itemHeight.StartPosition < cachedTop)
            {
                VerticalScrollBar.Value = itemHeight.StartPosition;
            }
        }

        /// <summary>
        /// Both comparisons are strict, so a point exactly on a boundary matches no item. With
        /// items at 0–30 and 30–60, y = 30 returns null, and so does any point below the last item.
        /// </summary>
        protected MenuItemPosition HitTest(int verticalPosition)
        {
            return itemPositions.Values.Where(item => item.StartPosition < verticalPosition && item.EndPosition > verticalPosition).FirstOrDefault();
        }

        private void OnCachedRenderingMouseDown(object sender, MouseEventArgs e)
        {
            // Each press starts a fresh tap-or-drag decision.
            last = new Point(e.X, e.Y);
            simulatedPanCount = 0;
        }

        /// <summary>
        /// The moves counted before the threshold do not scroll, and last keeps the press point. As
        /// a result, the first panning step covers all the movement since the press.
        /// </summary>
        private void OnCachedRenderingMouseMove(object sender, MouseEventArgs e)
        {
            // A shortlived pan to avoid jumping when it might not be intentional
            if (simulatedPanCount > numberOfMouseMovesBeforePan)
            {
                // The finger movement is inverted so that dragging up raises the scroll value,
                // which moves the content up.
                var diff = new Point(e.X, e.Y).Subtract(last);
                var yMove = diff.Y * -1;

                // Clamped to Maximum - LargeChange + 1, the highest value the scroll bar reaches
                // by user action. The change actually applied is recomputed after clamping.
                var newValue = Math.Max(VerticalScrollBar.Minimum, Math.Min(VerticalScrollBar.Maximum - VerticalScrollBar.LargeChange + 1, VerticalScrollBar.Value + yMove));
                yMove = newValue - VerticalScrollBar.Value;
                VerticalScrollBar.Value = newValue;
                // The PictureBox moved under the finger, so the reference point is shifted by the
                // applied move. For example, with last.Y at 100 and the finger at 90, the list
                // scrolls 10 and last becomes 100, so the next event at the same screen spot reads
                // zero movement. When clamped, yMove is 0 and last is simply 90.
                last = new Point(e.X, e.Y + yMove);
            }
            else
            {
                simulatedPanCount++;
            }
        }

        /// <summary>
        /// Only a press that never started panning counts as a tap, and a tap outside every item
        /// does nothing.
        /// </summary>
        private void OnCachedRenderingMouseUp(object sender, MouseEventArgs e)
        {
            // This is a simulated pan
            if (simulatedPanCount <= numberOfMouseMovesBeforePan)
            {
                // The touch should have landed on an item
                var hit = HitTest(e.Y);

                if (hit != null)
                {
                    // Determine if the pen-like touch fell within a custom hit area
                    var customHit = customHitTargets.Where(item => item.Zone.Contains(e.X, e.Y - hit.StartPosition)).FirstOrDefault();

                    if (customHit != null && customHit.Action != null)
                    {
                        // If so, perform the action
                        customHit.Action(hit.Index);
                    }
                    else
                    {
                        // Otherwise, process the push over the item
                        SelectedIndex = hit.Index;
                        // In multi-select mode this toggles the checked state; otherwise it raises
                        // ItemSelected.
                        OnItemSelected(new EventArgs<int>(SelectedIndex));
                    }
                }
            }
        }

        /// <summary>
        /// Shared by the selections list and the bound CurrencyManager. Only additions, deletions,
        /// item changes and resets trigger a redraw, while moves and property-descriptor changes
        /// are ignored.
        /// </summary>
        private void OnDataSourceListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemAdded ||
                e.ListChangedType == ListChangedType.ItemDeleted ||
                e.ListChangedType == ListChangedType.ItemChanged ||
                e.ListChangedType == ListChangedType.Reset)
            {
                UpdateCachedRendering();
            }
        }

        /// <summary>
        /// Keeps the control following the binding's current position, which also raises
        /// SelectedIndexChanged and scrolls to it.
        /// </summary>
        private void OnDataSourcePositionChanged(object sender, EventArgs e)
        {
            SelectedIndex = currencyManager.Position;
        }

        /// <summary>
        /// Stops any coasting the moment a new gesture starts, so the finger catches the list.
        /// </summary>
        private void OnGestureRecognizerBegin(object sender, GestureEventArgs e)
        {
            physicsEngine.Stop();
        }

        /// <summary>
        /// When no animation is running at gesture end, the engine is started with zero angle and
        /// zero velocity.
        /// </summary>
        private void OnGestureRecognizerEnd(object sender, GestureEventArgs e)
        {
            if (!physicsEngine.IsAnimating)
            {
                physicsEngine.Angle = 0;
                physicsEngine.Velocity = 0;
                physicsEngine.Start();
            }
        }

        /// <summary>
        /// Restarts the engine with the flick's direction and speed, replacing any animation
        /// already running.
        /// </summary>
        private void OnGestureRecognizerScroll(object sender, GestureScrollEventArgs e)
        {
            physicsEngine.Stop();
            physicsEngine.Angle = e.Angle;
            physicsEngine.Velocity = e.Velocity;
            physicsEngine.Start();

        }

        /// <summary>
        /// In multi-select mode, an already checked index is unchecked and ItemDeselected fires. A
        /// new index is added only while the count is below MaxSelections; otherwise
        /// MaxSelectionsExceeded fires and nothing changes. Changing selections triggers a redraw
        /// through its ListChanged handler.
        /// </summary>
        protected virtual void OnItemSelected(EventArgs<int> args)
        {
            if (multiSelect)
            {
                if (selections.Contains(args.Value))
                {
                    selections.Remove(args.Value);
                    Events.CallEvent<EventArgs<int>>(itemDeselectedEventKey, this, args);
                }
                else
                {
                    if (selections.Count < maxSelections)
                    {
                        selections.Add(args.Value);
                        Events.CallEvent<EventArgs<int>>(itemSelectedEventKey, this, args);
                    }
                    else
                    {
                        Events.CallEvent(maxSelectionsExceededEventKey, this, EventArgs.Empty);
                    }
                }
            }
            else
            {
                Events.CallEvent<EventArgs<int>>(itemSelectedEventKey, this, args);
            }
        }

        /// <summary>
        /// Maps the scroll value to a negative offset. For example, a value of 120 places the
        /// PictureBox at y = -120, so content from row 120 down is visible.
        /// </summary>
        private void OnVerticalScrollBarValueChanged(object sender, EventArgs e)
        {
            var yPos = VerticalScrollBar.Value * -1;
            if (cachedRendering.Location.Y != yPos)
            {
                cachedRendering.Location = new Point(0, yPos);
            }
        }

        /// <summary>
        /// Detaches from any previous manager first, so a rebind never leaves an old list calling
        /// in. Returns false when BindingContext or DataSource is null, or when the binding is not
        /// a list-based CurrencyManager.
        /// </summary>
        private bool PrepareDataSource()
        {
            if (currencyManager != null)
            {
                currencyManager.PositionChanged -= OnDataSourcePositionChanged;
                currencyManager.ListChanged -= OnDataSourceListChanged;
                currencyManager = null;
            }

            if (BindingContext != null && dataSource != null)
            {
                if (string.IsNullOrEmpty(dataMember))
                {
                    currencyManager = BindingContext[dataSource] as CurrencyManager;
                }
                else
                {
                    currencyManager = BindingContext[dataSource, dataMember] as CurrencyManager;
                }

                if (currencyManager != null)
                {
                    currencyManager.PositionChanged += OnDataSourcePositionChanged;
                    currencyManager.ListChanged += OnDataSourceListChanged;
                }
            }

            return currencyManager != null;
        }

        /// <summary>
        /// Always installs a ToString selector first; null items show as empty text. A
        /// DisplayMember naming no existing property silently keeps that fallback, so as written
        /// the result is always true.
        /// </summary>
        protected virtual bool PrepareDescriptors()
        {
            textSelector = (obj) => { return obj == null ? string.Empty : obj.ToString(); };

            if (!string.IsNullOrEmpty(displayMember))
            {
                var properties = currencyManager.GetItemProperties();
                var displayProperty = properties[displayMember];

                if (displayProperty != null)
                {
                    textSelector = (obj) => { var value = displayProperty.GetValue(obj); return value == null ? string.Empty : value.ToString(); };
                }
            }

            return textSelector != null;
        }

        /// <summary>
        /// When either step fails, no render is requested, so the previously drawn bitmap stays
        /// visible.
        /// </summary>
        private void ResetData()
        {
            if (PrepareDataSource() && PrepareDescriptors())
            {
                UpdateCachedRendering();
            }
        }

        private void Render()
        {
            var drawingSuspended = false;
            try
            {
                // With no binding or no items, the image is detached before being disposed so that
                // the PictureBox never paints a disposed bitmap.
                if (currencyManager == null || currencyManager.Count == 0)
                {
                    VerticalScrollBar.Visible = false;
                    var image = cachedRendering.Image;
                    cachedRendering.Image = null;
                    if (image != null)
                    {
                        image.Dispose();
                    }
                }
                else
                {
                    var totalHeight = 0;

                    itemPositions.Clear();
                    // First pass: measures every item so the total height, and with it the bitmap
                    // size, is known before any drawing. Renderers are chosen in order: the item
                    // itself, then DefaultItemRenderer, then this control.
                    using (var graphics = new Control().CreateGraphics())
                    {
                        for (var index = 0; index < currencyManager.List.Count; index++)
                        {
                            var item = new MenuItemPosition();
                            item.Index = index;
                            item.StartPosition = totalHeight;

                            var itemValue = currencyManager.List[index];
                            var renderer = itemValue as IMenuItemRenderer ?? defaultItemRenderer ?? this;

                            item.Height = renderer.ComputeItemHeight(graphics, ClientSize, itemValue);
                            // EndPosition equals start plus height, so adjacent items share a
                            // boundary. Heights of 26 and 40 give spans of 0–26 and 26–66.
                            item.EndPosition = (totalHeight += item.Height);
                            itemPositions[index] = item;
                        }
                    }

                    // Maximum is the content height and LargeChange is the viewport height, so the
                    // highest reachable Value shows the last viewport-full of content.
                    VerticalScrollBar.Visible = totalHeight > ClientSize.Height;
                    VerticalScrollBar.SmallChange = currencyManager.Count;
                    VerticalScrollBar.LargeChange = ClientSize.Height;
                    VerticalScrollBar.Maximum = totalHeight;

                    // The flag records the suspension so that the catch block can resume drawing
                    // if anything below throws.
                    this.SuspendDrawing();
                    drawingSuspended = true;

                    if (cachedRendering.Image != null)
                    {
                        var oldImage = cachedRendering.Image;
                        cachedRendering.Image = null;
                        oldImage.Dispose();
                    }

                    // The bitmap is at least as tall as the viewport, so a short list still fills
                    // the control with BackColor.
                    var cache = new Bitmap(ClientSize.Width, totalHeight < ClientSize.Height ? ClientSize.Height : totalHeight);
                    using (var gr = Graphics.FromImage(cache))
                    {
                        gr.Clear(BackColor);

                        var verticalPos = 0;
                        // Pens and brushes are shared by name across all renderers for this pass,
                        // created on first request and disposed together after drawing. Renderers
                        // should therefore not dispose what they get from this cache.
                        var components = new Cache<string, IDisposable>();
                        for (var index = 0; index < currencyManager.List.Count; index++)
                        {
                            var itemHeight = itemPositions[index];
                            var item = currencyManager.List[index];

                            // In multi-select mode, the highlight shows checked items rather than
                            // the current index.
                            var isSelected = index == SelectedIndex;
                            if (multiSelect)
                            {
                                isSelected = selections.Contains(index);
                            }

                            var renderer = item as IMenuItemRenderer ?? defaultItemRenderer ?? this;
                            renderer.Render(gr, components, item, isSelected, ClientSize.Width, verticalPos);

                            // Marks the keyboard cursor in multi-select mode with a white
                            // rectangle overdrawn by a black dashed one, separate from the checked
                            // highlight.
                            if (multiSelect && index == SelectedIndex)
                            {
                                var selectionIndicationBounds = new Rectangle(0, verticalPos, ClientSize.Width - 1, itemHeight.Height - 1);
                                gr.DrawRectangle(components.Get<Pen, IDisposable>("WhitePen", () => new Pen(Color.White)), selectionIndicationBounds);
                                var blackDashedPen = components.Get<Pen, IDisposable>("DashPen", () => new Pen(Color.Black));
                                blackDashedPen.DashStyle = DashStyle.Dash;
                                gr.DrawRectangle(blackDashedPen, selectionIndicationBounds);
                            }

                            verticalPos += itemHeight.Height;
                        }

                        foreach (var component in components)
                        {
                            component.Value.Dispose();
                        }
                    }

                    // The PictureBox is sized to the whole bitmap so it extends below the viewport
                    // and can be moved to scroll.
                    cachedRendering.Width = cache.Width;
                    cachedRendering.Height = cache.Height;
                    cachedRendering.Image = cache;

                    this.ResumeDrawing();
                    drawingSuspended = false;
                }
            }
            catch
            {
                // Rendering failures are ignored; the next rendering pass redraws the list.
                if (drawingSuspended)
                {
                    this.ResumeDrawing();
                }
            }
            // Cleared on both success and failure so that later UpdateCachedRendering calls are
            // not blocked.
            isRendering = false;
        }

        /// <summary>
        /// Puts the given item at the top of the viewport; an index with no measured position
        /// scrolls to the top.
        /// </summary>
        public void ScrollToTop(int index)
        {
            VerticalScrollBar.Value = itemPositions.ContainsKey(index) ? itemPositions[index].StartPosition : 0;
        }

        /// <summary>
        /// Renders immediately on the UI thread, or queues the render with BeginInvoke when called
        /// from another thread. A request made while one is already pending or running is dropped,
        /// not queued.
        /// </summary>
        public void UpdateCachedRendering()
        {
            if (!isRendering)
            {
                isRendering = true;

                Action action = Render;
                if (InvokeRequired)
                {
                    BeginInvoke(action);
                }
                else
                {
                    action();
                }
            }
        }

        /// <summary>
        /// Raised in multi-select mode when a tap or trigger key unchecks an item; the argument is
        /// its index.
        /// </summary>
        public event EventHandler<EventArgs<int>> ItemDeselected
        {
            add
            {
                Events.AddHandler(itemDeselectedEventKey, value);
            }
            remove
            {
                Events.RemoveHandler(itemDeselectedEventKey, value);
            }
        }

        /// <summary>
        /// Raised with the item index on every single-select tap or trigger key, and in
        /// multi-select mode only when an item gets checked.
        /// </summary>
        public event EventHandler<EventArgs<int>> ItemSelected
        {
            add
            {
                Events.AddHandler(itemSelectedEventKey, value);
            }
            remove
            {
                Events.RemoveHandler(itemSelectedEventKey, value);
            }
        }

        /// <summary>
        /// Raised when multi-select would check an item beyond MaxSelections.
        /// </summary>
        public event EventHandler MaxSelectionsExceeded
        {
            add
            {
                Events.AddHandler(maxSelectionsExceededEventKey, value);
            }
            remove
            {
                Events.RemoveHandler(maxSelectionsExceededEventKey, value);
            }
        }

        /// <summary>
        /// Raised whenever SelectedIndex changes, including changes from keys, taps and the binding
        /// position.
        /// </summary>
        public event EventHandler SelectedIndexChanged
        {
            add
            {
                Events.AddHandler(selectedIndexChangedEventKey, value);
            }
            remove
            {
                Events.RemoveHandler(selectedIndexChangedEventKey, value);
            }
        }
       
        /// <summary>
        /// Unhooks events before disposing the gesture recognizer and physics engine. Those exist
        /// only on devices where the constructor created them, hence the null checks.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (gestureRecognizer != null)
                {
                    gestureRecognizer.Begin -= OnGestureRecognizerBegin;
                    gestureRecognizer.End -= OnGestureRecognizerEnd;
                    gestureRecognizer.Scroll -= OnGestureRecognizerScroll;
                    gestureRecognizer.SafeDispose();
                    gestureRecognizer = null;
                }

                if (physicsEngine != null)
                {
                    physicsEngine.SafeDispose();
                    physicsEngine = null;
                }

                if (cachedRendering != null)
                {
                    cachedRendering.MouseDown -= OnCachedRenderingMouseDown;
                    cachedRendering.MouseMove -= OnCachedRenderingMouseMove;
                    cachedRendering.MouseUp -= OnCachedRenderingMouseUp;
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Navigation applies only while bound. Up and Down wrap around, so with 5 items, Down on
        /// index 4 goes to 0. PageUp and PageDown move by DrawCount and clamp to the list ends.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (currencyManager != null && !e.Handled)
            {
                switch (e.KeyCode)
                {
                    case Keys.Down:
                        SelectedIndex = SelectedIndex == (currencyManager.Count - 1) ? 0 : SelectedIndex + 1;
                        break;

                    case Keys.Up:
                        SelectedIndex = SelectedIndex == 0 ? (currencyManager.Count - 1) : SelectedIndex - 1;
                        break;

                    case Keys.PageDown:
                        SelectedIndex = Math.Min(currencyManager.Count - 1, SelectedIndex + DrawCount);
                        break;

                    case Keys.PageUp:
                        SelectedIndex = Math.Max(0, SelectedIndex - DrawCount);
                        break;

                    case Keys.Home:
                        SelectedIndex = 0;
                        break;

                    case Keys.End:
                        SelectedIndex = currencyManager.Count - 1;
                        break;
                }

                // Checked after navigation, so a key that both moves and triggers raises selection
                // for the new index.
                if (ItemSelectedKeyTriggers.Any(item => item == e.KeyCode))
                {
                    OnItemSelected(new EventArgs<int>(SelectedIndex));
                }
            }

            base.OnKeyDown(e);
        }

        /// <summary>
        /// Every item drawn by the built-in renderer gets the same height, derived from ItemFont.
        /// </summary>
        int IMenuItemRenderer.ComputeItemHeight(Graphics measuringGraphics, Size clientSize, object item)
        {
            return defaultItemHeight;
        }

        /// <summary>
        /// A selected item gets a key-style background in DefaultSelectionColor with white text;
        /// otherwise the text colour comes from BackColor.ComputeTextColor. Text starts 5 px from
        /// the left and is padded down by itemTopPadding.
        /// </summary>
        void IMenuItemRenderer.Render(Graphics graphics, Cache<string, IDisposable> components, object item, bool isSelected, int width, int verticalOffSet)
        {
            Brush brush = null;
            if (isSelected)
            {
                graphics.DrawVistaStyleKey(new Rectangle(0, verticalOffSet, width, defaultItemHeight), defaultSelectionColor);
                brush = components.Get<SolidBrush, IDisposable>("Selected", () => new SolidBrush(Color.White));
            }
            else
            {
                brush = components.Get<SolidBrush, IDisposable>("Normal", () => new SolidBrush(BackColor.ComputeTextColor()));
            }

            graphics.DrawString(textSelector == null ? "Missing Text Selector" : textSelector(item), ItemFont, brush, 5, verticalOffSet + itemTopPadding);
        }

        /// <summary>
        /// An item's vertical span in bitmap pixels: StartPosition is where it begins, and
        /// EndPosition is StartPosition plus Height.
        /// </summary>
        protected class MenuItemPosition
        {
            public int Index { get; set; }
            public int StartPosition { get; set; }
            public int EndPosition { get; set; }
            public int Height { get; set; }
        }

        /// <summary>
        /// A tappable rectangle in item-relative coordinates, paired with an action that receives
        /// the tapped item's index.
        /// </summary>
        protected class CustomHitTarget
        {
            public Rectangle Zone { get; set; }

            public Action<int> Action { get; set; }
        }
    }
}
