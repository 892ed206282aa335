/*
 * Drives the tabbed shell with its real WinForms views. Each test builds the container from the
 * same registries, shows TabbedMdiApplicationShell, and then acts as a user by invoking protected
 * handlers (OnPaint, OnMouseClick, OnKeyDown, OnDoubleClick, OnKeyPress) and reading private
 * fields through reflection. FakeDialogs takes the place of the dialog displayer, so every prompt
 * is recorded and answered with a chosen result. The constructor points XDG_DATA_HOME at a fresh
 * temp folder and Dispose restores it, so Settings.xml written by one container can be read back
 * by a later one. Modal Add Device dialogs are driven by a WinForms timer that ticks inside
 * ShowDialog's message loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.IocContainer;
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.OrionEndpointUtility;
using CalvaVo.FieldSoftware.Shell;
using CalvaVo.FieldSoftware.Shell.Messages;
using CalvaVo.FieldSoftware.Shell.Presenter;
using CalvaVo.FieldSoftware.Shell.View;
using CalvaVo.FieldSoftware.View;
using Xunit;
using ModelSettings = CalvaVo.FieldSoftware.Model.Settings;

namespace CalvaVo.FieldSoftware.Tests.Shell
{
    /// <summary>
    /// The tabbed shell with the real views, in-process: the container is built as ModuleApplication
    /// builds it (with the registries App.config lists); only the Yes/No and message dialogs are
    /// answered by a fake. Settings.xml goes to a temp folder (Mono reads LocalApplicationData
    /// from XDG_DATA_HOME on each call).
    /// </summary>
    public class ShellTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder; the "N"
        /// format leaves out hyphens.
        /// </summary>
        private readonly string dataHome = Path.Combine(Path.GetTempPath(), "shell-test-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Saved so Dispose can put it back; a null value makes SetEnvironmentVariable remove the
        /// variable again.
        /// </summary>
        private readonly string previousDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        private readonly FakeDialogs dialogs = new FakeDialogs();

        public ShellTests()
        {
            // The folder must exist before Settings writes Settings.xml under it.
            Directory.CreateDirectory(dataHome);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", previousDataHome);
            // An IOException while deleting is ignored so cleanup cannot fail the test; other
            // exceptions still propagate.
            try { Directory.Delete(dataHome, true); } catch (IOException) { }
        }

        /// <summary>A program start: a new container (and so a new Settings read from the file).</summary>
        private IContainer StartContainer()
        {
            // FieldSoftwareConfiguration adds its default to a static list, once per process.
            ModelSettings.DefaultAssignments.Remove("Password");
            // The same registries make up every start, so each call yields a container with its
            // own Settings read from the file.
            var container = new Container(config =>
            {
                config.Registry<FieldSoftwareConfiguration>().Registry<ShellConfiguration>();
                config.Registry<WinFormsConfiguration>().Registry<OrionConfiguration>().Registry<OrionEndpointUtilityConfiguration>();
            });
            // Injected after the build so that the container hands out the fake whenever a dialog
            // displayer is resolved.
            container.Inject<ITextDialogDisplayer>(dialogs);
            // Code that reads the static Container.Instance gets this container rather than one
            // from an earlier start.
            Container.Instance = container;
            return container;
        }

        private static object Call(object target, string method, params object[] arguments)
        {
            // Non-public instance methods are included so protected OnX handlers can be invoked.
            // The first method with the matching name and parameter count wins, and First throws
            // if there is none.
            var info = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .First(item => item.Name == method && item.GetParameters().Length == arguments.Length);
            return info.Invoke(target, arguments);
        }

        private static string[] Tabs(TabbedMdiApplicationShell shell)
        {
            return shell.TabPages.Select(item => item.Text).ToArray();
        }

        private static string Selected(TabbedMdiApplicationShell shell)
        {
            // Single throws unless exactly one tab carries the Selected flag.
            return shell.TabPages.Single(item => item.State.HasFlag(TabbedMdiApplicationShell.TabState.Selected)).Text;
        }

        /// <summary>Tab and gear bounds are measured while painting.</summary>
        private static void Paint(Control control)
        {
            // Math.Max keeps the bitmap at least 1×1, because Bitmap rejects a zero width or
            // height.
            using (var bitmap = new System.Drawing.Bitmap(Math.Max(control.Width, 1), Math.Max(control.Height, 1)))
            using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
            {
                // OnPaint is called directly so the tab, close-mark and gear bounds that later
                // clicks depend on get measured.
                Call(control, "OnPaint", new PaintEventArgs(graphics, control.ClientRectangle));
            }
        }

        private static void Click(Control control, MouseButtons button, System.Drawing.Point at)
        {
            // A single click with no wheel delta, at client coordinates.
            Call(control, "OnMouseClick", new MouseEventArgs(button, 1, at.X, at.Y, 0));
        }

        private static void PressButton(Control pane, string text)
        {
            var strip = pane.Controls.OfType<ButtonTabControl>().Single();
            // These buttons are RenderingModel items kept in the private "buttons" field, not
            // child controls, so they are found by reflection and fired with their own Click.
            var buttons = (IEnumerable<ButtonTabControl.RenderingModel>)typeof(ButtonTabControl)
                .GetField("buttons", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(strip);
            buttons.Single(item => item.Text == text).Click();
        }

        /// <summary>
        /// Runs <paramref name="steps"/> one by one on a timer while the Add Device dialog is up
        /// (its ShowDialog loop runs the timer), each with the open dialog.
        /// </summary>
        private static void WhileAddDeviceIsOpen(params Action<AddDeviceForm>[] steps)
        {
            var pending = new Queue<Action<AddDeviceForm>>(steps);
            // This is the WinForms timer, which ticks on the UI thread; that is why it still runs
            // while ShowDialog's modal loop is pumping.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (sender, e) =>
            {
                // Ticks before the dialog is visible do nothing, so steps only start once the form
                // is up.
                var form = Application.OpenForms.OfType<AddDeviceForm>().FirstOrDefault(item => item.Visible);
                if (form == null) return;
                // After the last step runs, the next tick that sees a visible form stops the
                // timer.
                if (pending.Count == 0) { timer.Stop(); return; }
                pending.Dequeue()(form);
            };
            timer.Start();
        }

        private static Control Field(Form form, string name)
        {
            // Only direct children are searched, and Single requires exactly one with that name.
            return form.Controls.OfType<Control>().Single(item => item.Name == name);
        }

        private static Button FormButton(Form form, string text)
        {
            return form.Controls.OfType<Button>().Single(item => item.Text == text);
        }

        /// <summary>
        /// Home lists the module's applications; double-click and Enter open one in its own tab,
        /// the OpenModuleApplication message opens one by name (an open one is only brought to the
        /// front), Ctrl+Tab cycles, and Ctrl+F4 / middle-click / the close mark close a tab after
        /// a Yes (a No keeps it). Closing the window disconnects the module.
        /// </summary>
        [Fact]
        public void HomeOpensApplicationsInTabsThatCloseAfterAYes()
        {
            var container = StartContainer();
            var presenter = container.GetInstance<ApplicationShellPresenter>();
            var shell = (TabbedMdiApplicationShell)container.GetInstance<IApplicationShell>();
            shell.Show();
            // Lets the handlers queued by Show run before the tabs are inspected.
            Application.DoEvents();

            Assert.Equal(new[] { "Home" }, Tabs(shell));
            var home = shell.TabPages[0].Panel.Controls.OfType<ListView>().Single();
            Assert.Equal(new[] { "IR Programming", "Quick Read", "Radio Raw", "Profile Extraction" },
                home.Items.Cast<ListViewItem>().Select(item => item.Text).ToArray());

            home.Items[0].Selected = true;
            // Opens the selected item, which is IR Programming.
            Call(home, "OnDoubleClick", EventArgs.Empty);
            Assert.Equal(new[] { "Home", "IR Programming" }, Tabs(shell));
            Assert.Equal("IR Programming", Selected(shell));
            Assert.NotEmpty(shell.TabPages[1].Panel.Controls);

            // The first item is deselected so only Profile Extraction is open to the Enter key
            // press.
            home.Items[0].Selected = false;
            home.Items[3].Selected = true;
            Call(home, "OnKeyPress", new KeyPressEventArgs('\r'));
            Assert.Equal(new[] { "Home", "IR Programming", "Profile Extraction" }, Tabs(shell));

            var mediator = container.GetInstance<IMediator>();
            // IR Programming is already open, so no tab is added and it is only selected.
            mediator.Publish(new OpenModuleApplication("IR Programming"));
            Assert.Equal(3, shell.TabPages.Count);
            Assert.Equal("IR Programming", Selected(shell));
            mediator.Publish(new OpenModuleApplication("Quick Read"));
            Assert.Equal(new[] { "Home", "IR Programming", "Profile Extraction", "Quick Read" }, Tabs(shell));
            Assert.Equal("Quick Read", Selected(shell));

            // Quick Read is the last tab, so Ctrl+Tab wraps to Home and then moves on in tab
            // order.
            Call(shell, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.Tab));
            Assert.Equal("Home", Selected(shell));
            Call(shell, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.Tab));
            Assert.Equal("IR Programming", Selected(shell));

            // With No, the tab stays and the recorded prompt names it.
            dialogs.Answer = TextDialogResult.No;
            Call(shell, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.F4));
            Assert.Equal(4, shell.TabPages.Count);
            Assert.Equal("Do you want to close IR Programming?", dialogs.Texts.Last());

            dialogs.Answer = TextDialogResult.Yes;
            // After Yes the tab is removed and selection moves to Home.
            Call(shell, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.F4));
            Assert.Equal(new[] { "Home", "Profile Extraction", "Quick Read" }, Tabs(shell));
            Assert.Equal("Home", Selected(shell));

            // Painting again refreshes the tab bounds used by the middle-click.
            Paint(shell);
            var quickRead = shell.TabPages[2];
            // Answer is still Yes, so any confirmation is accepted and the tab closes.
            Click(shell, MouseButtons.Middle, new System.Drawing.Point(quickRead.Bounds.X + 5, quickRead.Bounds.Y + 5));
            Assert.Equal(new[] { "Home", "Profile Extraction" }, Tabs(shell));
            Paint(shell);
            // The close-mark bounds shift after a tab closes, so they are read after a fresh
            // paint.
            var closeMark = shell.TabPages[1].CloseBounds;
            Click(shell, MouseButtons.Left, new System.Drawing.Point(closeMark.X + 6, closeMark.Y + 6));
            Assert.Equal(new[] { "Home" }, Tabs(shell));

            // A closed application opens again.
            home.Items[0].Selected = true;
            Call(home, "OnDoubleClick", EventArgs.Empty);
            Assert.Equal(new[] { "Home", "IR Programming" }, Tabs(shell));

            // Disposing the presenter closes the window and disconnects the module, which empties
            // the Home list.
            presenter.Dispose();
            Assert.True(shell.IsDisposed);
            Assert.Empty(home.Items);
        }

        /// <summary>
        /// The gear opens Settings with the Devices tab first and the module's pane; Add Device
        /// stores the device in Settings.xml, a new start lists it again, and Remove deletes it.
        /// </summary>
        [Fact]
        public void DeviceAddedInSettingsIsThereAfterARestartAndRemoves()
        {
            var container = StartContainer();
            var presenter = container.GetInstance<ApplicationShellPresenter>();
            var shell = (TabbedMdiApplicationShell)container.GetInstance<IApplicationShell>();
            shell.Show();
            Application.DoEvents();

            // The gear's bounds live in the private settingsBounds field and are set only while
            // painting.
            Paint(shell);
            Assert.True(shell.SettingsEnabled);
            var gear = (System.Drawing.Rectangle)typeof(TabbedMdiApplicationShell)
                .GetField("settingsBounds", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(shell);
            Click(shell, MouseButtons.Left, new System.Drawing.Point(gear.X + 10, gear.Y + 10));
            Assert.Equal("Settings", Selected(shell));
            var settingsTabs = shell.TabPages.Last().Panel.Controls.OfType<VerticalTabControl>().Single();
            Assert.Equal(new[] { "Devices", "Basic Settings" }, settingsTabs.TabPages.Cast<TabPage>().Select(item => item.Text).ToArray());
            var pane = settingsTabs.TabPages[0].Controls.OfType<DeviceSettingsPane>().Single();

            // The steps are queued before pressing the button, because PressButton blocks inside
            // ShowDialog until OK closes the form.
            WhileAddDeviceIsOpen(form =>
            {
                Field(form, "port").Text = "/dev/ttyUSB7";
                FormButton(form, "OK").PerformClick();
            });
            PressButton(pane, "Add Device");
            Assert.Equal(new[] { "IR Head (/dev/ttyUSB7)" }, pane.Controls.OfType<ListView>().Single().Items.Cast<ListViewItem>().Select(item => item.Text).ToArray());
            // Disposing the presenter ends this start; the checks below read only what was written
            // to the file.
            presenter.Dispose();

            // The file alone: a fresh Settings reads the device back.
            var file = Directory.GetFiles(dataHome, "Settings.xml", SearchOption.AllDirectories).Single();
            // A Settings built outside the container reads Settings.xml from the temp folder, so
            // finding the device proves it was saved.
            var stored = new ModelSettings(new Mediator()).DeviceSettings.Single();
            Assert.Equal("IR Head", stored["Type"]);
            Assert.Equal("/dev/ttyUSB7", stored["Port"]);

            // Restart: the Devices pane lists it; Remove deletes it from the file.
            container = StartContainer();
            // Resolves the Devices pane presenter on its own; its view is read from the private
            // "view" field.
            using (var devices = container.GetInstance<DeviceSettingsPanePresenter>())
            {
                var restarted = (DeviceSettingsPane)typeof(DeviceSettingsPanePresenter)
                    .GetField("view", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(devices);
                var list = restarted.Controls.OfType<ListView>().Single();
                Assert.Equal(new[] { "IR Head (/dev/ttyUSB7)" }, list.Items.Cast<ListViewItem>().Select(item => item.Text).ToArray());

                list.Items[0].Selected = true;
                PressButton(restarted, "Remove Device");
                Assert.Empty(list.Items);
            }
            // Both a fresh Settings and the file's text must show the device is gone; device
            // entries carry "Device[" in the file.
            Assert.Empty(new ModelSettings(new Mediator()).DeviceSettings);
            Assert.DoesNotContain("Device[", File.ReadAllText(file));

            // A file that cannot be read gives the defaults, and is left as it is.
            File.WriteAllText(file, "<Settings><Setting name=");
            // Truncated XML gives the default settings, and the file is not rewritten.
            Assert.Empty(new ModelSettings(new Mediator()).DeviceSettings);
            Assert.Equal("<Settings><Setting name=", File.ReadAllText(file));
        }

        /// <summary>
        /// OK with no port shows "A port is required" and the dialog stays open; Cancel then adds
        /// nothing.
        /// </summary>
        [Fact]
        public void AddDeviceWithoutAPortIsRefused()
        {
            var container = StartContainer();
            // Set only by the second step, which proves the dialog stayed open after the first OK.
            var stillOpen = false;
            WhileAddDeviceIsOpen(
                form => FormButton(form, "OK").PerformClick(),
                form => { stillOpen = true; FormButton(form, "Cancel").PerformClick(); });

            using (var presenter = container.GetInstance<AddDeviceFormPresenter>())
            {
                // After Cancel, Display returns null.
                Assert.Null(presenter.Display());
            }
            Assert.True(stillOpen);
            // Only the warning is recorded; since it is an OK-only dialog, the fake answers OK.
            Assert.Equal(new[] { "A port is required to add a new device" }, dialogs.Texts);
            // The container's Settings holds no device after Cancel.
            Assert.Empty(container.GetInstance<ModelSettings>().DeviceSettings);
        }

        private class FakeDialogs : ITextDialogDisplayer
        {
            public FakeDialogs()
            {
                // Yes by default, so close prompts pass unless a test sets No.
                Answer = TextDialogResult.Yes;
                Texts = new List<string>();
            }

            public TextDialogResult Answer { get; set; }

            public List<string> Texts { get; private set; }

            /// <summary>
            /// Records every text; dialogs that only offer OK get OK, all others get Answer.
            /// </summary>
            public TextDialogResult Show(string text, string caption, TextDialogButtons buttons)
            {
                Texts.Add(text);
                return buttons == TextDialogButtons.OK ? TextDialogResult.OK : Answer;
            }

            public TextDialogResult ShowOn(ISynchronizer synchroniser, string text, string caption, TextDialogButtons buttons)
            {
                return Show(text, caption, buttons);
            }

            /// <summary>
            /// The modifyDialog callback is never invoked; the text is recorded and Answer is
            /// returned.
            /// </summary>
            public TextDialogResult ShowOn(ISynchronizer synchronizer, string text, string caption, Action<ITextDialog> modifyDialog)
            {
                Texts.Add(text);
                return Answer;
            }
        }
    }
}
