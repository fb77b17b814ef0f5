/*
 * Drives the skinned message box, exception, color, wizard and resize dialogs and the splash
 * screen by arming, before each blocking call, a callback that finds the shown form and clicks its
 * buttons. WhenFormShown polls the open forms on a WinForms timer, so its action runs on the UI
 * thread inside the modal loop that ShowDialog or MsgBox.Show starts. It must be armed before that
 * call, because the call doesn't return until the form closes. ControlsOf walks the control tree
 * depth first, and VisibleButtons and NamedButton pick skinned buttons out of it, so buttons
 * nested in panels are reached. Each test then checks what the dialog returned or exposes after
 * closing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using Dranefen.General.Forms;
using Dranefen.GUI;
using Dranefen.GUI.Dialogs;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The skinned forms and dialogs of part 002, shown under Xvfb and driven through their
	/// buttons as a user would.
	/// </summary>
	public partial class GuiTests
	{
		[Fact]
		public void MsgBoxOkCancelReturnsTheClickedButton()
		{
			// The second visible button, in the depth-first order ControlsOf gives, is expected to
			// be Cancel, which the assertion below checks.
			WhenFormShown<Form>(form => PressButton(VisibleButtons(form)[1]));

			DialogResultType result = MsgBox.Show("Message", "Caption", MessageBoxButtons.OKCancel);

			Assert.Equal(DialogResultType.Cancel, result);
		}

		[Fact]
		public void MsgBoxWithApplyToAllTickedReturnsTheAllResult()
		{
			WhenFormShown<Form>(form =>
			{
				// Single throws unless exactly one skinned check box is found; ticking it before
				// pressing the first button is what the test expects to turn OK into OKAll.
				ControlsOf(form).OfType<Dranefen.GUI.CheckBox>().Single().Checked = true;
				PressButton(VisibleButtons(form)[0]);
			});

			DialogResultType result = MsgBox.Show("Message", "Caption", MessageBoxButtons.OKCancel, "Apply to all", false, true);

			Assert.Equal(DialogResultType.OKAll, result);
		}

		[Fact]
		public void SkinnedFormLaysOutItsContainerPanel()
		{
			// The form is shown without a modal loop, so DoEvents is needed to let layout run
			// before the rectangles are read.
			using (ExceptionInformation form = new ExceptionInformation("Information", new InvalidOperationException("the failure")))
			{
				form.Show();
				Application.DoEvents();

				// The container panel is expected to fill the client area, and its single text box
				// to fill the panel.
				Assert.Equal(form.ClientRectangle, form.GetContainerPanelRectangle());
				Assert.Equal(form.ContainerPanel.ClientSize, ControlsOf(form.ContainerPanel).OfType<TextBox>().Single().Size);
				form.Close();
			}
		}

		[Fact]
		public void ExceptionDialogShowsTheExceptionDetails()
		{
			// Captured by the nested callback and read only after ShowDialog below has returned.
			string details = null;
			WhenFormShown<ExceptionDialog>(dialog =>
			{
				// Armed before the Details click, so its timer is already running whatever the
				// click opens, a modal form included.
				WhenFormShown<ExceptionInformation>(information =>
				{
					details = ControlsOf(information).OfType<TextBox>().Single().Text;
					information.Close();
				});
				PressButton(NamedButton(dialog, "butDetails"));
				// Ignore is queued with BeginInvoke, so its click runs later from the message
				// loop; it is what closes the dialog and lets ShowDialog below return.
				dialog.BeginInvoke(new Action(() => PressButton(NamedButton(dialog, "butIgnore"))));
			});

			using (ExceptionDialog dialog = new ExceptionDialog(true) { Exception = new InvalidOperationException("the failure") })
			{
				dialog.ShowDialog();
			}

			Assert.Contains("InvalidOperationException", details);
			Assert.Contains("the failure", details);
		}

		[Fact]
		public void ColorDialogReturnsThePickedColor()
		{
			Color picked = Color.FromArgb(255, 10, 200, 30);
			WhenFormShown<Dranefen.GUI.Dialogs.ColorDialog>(dialog =>
			{
				// The picker is set directly, and the OK button is found by its DialogResult
				// rather than by its position.
				ControlsOf(dialog).OfType<AdvancedColorPicker>().Single().Color = picked;
				PressButton(VisibleButtons(dialog).Single(button => button.DialogResult == DialogResult.OK));
			});

			using (Dranefen.GUI.Dialogs.ColorDialog dialog = new Dranefen.GUI.Dialogs.ColorDialog())
			{
				Assert.Equal(DialogResult.OK, dialog.ShowDialog());
				// Compared as ARGB integers, since Color equality also compares whether a color is
				// a named one.
				Assert.Equal(picked.ToArgb(), dialog.Color.ToArgb());
			}
		}

		[Fact]
		public void WizardStepsNextPreviousAndFinishes()
		{
			List<int> pages = new List<int>();
			WhenFormShown<TwoStepWizard>(wizard =>
			{
				// Next goes to page 1 and Previous back to 0, which the list records; the two
				// later Next presses reach page 1 and then finish the two-page wizard with OK.
				Dranefen.GUI.Button next = NamedButton(wizard, "_butNext");
				PressButton(next);
				pages.Add(wizard.Page);
				PressButton(NamedButton(wizard, "_butPrevious"));
				pages.Add(wizard.Page);
				PressButton(next);
				PressButton(next);
			});

			using (TwoStepWizard wizard = new TwoStepWizard())
			{
				Assert.Equal(DialogResult.OK, wizard.ShowDialog());
				Assert.True(wizard.Finished);
			}

			Assert.Equal(new[] { 1, 0 }, pages);
		}

		[Fact]
		public void ResizeDialogReturnsTheNewSize()
		{
			WhenFormShown<ResizeDialog>(dialog =>
			{
				// The test expects a width of 50 to turn 200×100 into 100×50, so the box is read
				// as a percentage, with the height following in proportion.
				ControlsOf(dialog).OfType<NumericUpDown>().Single(box => box.Name == "numericWidth").Value = 50;
				PressButton(NamedButton(dialog, "buttonOk"));
			});

			using (ResizeDialog dialog = new ResizeDialog(new Size(200, 100), false))
			{
				Assert.Equal(DialogResult.OK, dialog.ShowDialog());
				Assert.Equal(new Size(100, 50), dialog.NewSize);
				Assert.True(dialog.OriginalSizeChanged);
			}
		}

		[Fact]
		public void SplashShowsAndCloses()
		{
			Splash splash = new Splash(null) { SplashImage = new Bitmap(120, 60, PixelFormat.Format32bppArgb) };

			splash.Show();
			// The half-second wait gives the splash time to appear; it must still be open then,
			// and must report closed as soon as Close returns.
			System.Threading.Thread.Sleep(500);
			Assert.False(splash.IsClosed);
			splash.Close();

			Assert.True(splash.IsClosed);
		}

		/// <summary>The wizard with its two default pages, showing which one is selected.</summary>
		private sealed class TwoStepWizard : WizardBase
		{
			public int Page
			{
				// The selected index of the panel host, recorded by the wizard test after each
				// step.
				get { return this.PanelsHost.SelectedIndex; }
			}
		}

		/// <summary>Runs the action on the UI thread once a form of the type is shown.</summary>
		private static void WhenFormShown<T>(Action<T> action) where T : Form
		{
			// A WinForms timer ticks on the thread running the message loop, so the action runs
			// there even while a modal ShowDialog blocks the test method.
			Timer timer = new Timer { Interval = 100 };
			timer.Tick += (sender, e) =>
			{
				// Only a visible form of type T counts; until one appears, each tick returns and
				// polling goes on every 100 ms.
				T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
				if (form == null)
				{
					return;
				}
				// Disposing stops the timer before the action, so an action that enters a modal
				// loop or runs long gets no second call from a later tick.
				timer.Dispose();
				action(form);
			};
			timer.Start();
		}

		private static IEnumerable<Control> ControlsOf(Control parent)
		{
			// Each control is yielded before its children, recursively.
			foreach (Control control in parent.Controls)
			{
				yield return control;
				foreach (Control child in ControlsOf(control))
				{
					yield return child;
				}
			}
		}

		private static List<Dranefen.GUI.Button> VisibleButtons(Form form)
		{
			return ControlsOf(form).OfType<Dranefen.GUI.Button>().Where(button => button.Visible).ToList();
		}

		private static Dranefen.GUI.Button NamedButton(Form form, string name)
		{
			return ControlsOf(form).OfType<Dranefen.GUI.Button>().Single(button => button.Name == name);
		}

		private static void PressButton(IButtonControl button)
		{
			button.PerformClick();
		}
	}
}
