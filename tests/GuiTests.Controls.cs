using System.Drawing;
using System.Windows.Forms;
using Dranefen.GUI;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The skinned controls of part 002 on a form shown under Xvfb, loading their skins from
	/// the skin set and painting.
	/// </summary>
	public partial class GuiTests
	{
		[Fact]
		public void SkinnedControlsWithTheirDefaultSkinsPaint()
		{
			Dranefen.GUI.Button button = new Dranefen.GUI.Button { Text = "OK", Size = new Size(80, 24) };
			Dranefen.GUI.Panel panel = new Dranefen.GUI.Panel { Size = new Size(120, 60) };

			ShowAndPaint(button, panel);

			Assert.False(button.GetImageSize().IsEmpty);
			Assert.False(panel.GetImageSize().IsEmpty);

			// With effects off, a progress bar shows a new value at once.
			Dranefen.GUI.ProgressBar progress = new Dranefen.GUI.ProgressBar { EffectsEnabled = ExpandedBoolean.False };
			progress.Value = 60;
			Assert.Equal(60f, typeof(Dranefen.GUI.ProgressBar).GetField("displayedValue", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(progress));
		}

		[Fact]
		public void SkinnedControlWhoseSkinIsMissingOpensWithItsDefaultSkin()
		{
			Dranefen.GUI.Button button = new Dranefen.GUI.Button { Text = "OK", Size = new Size(80, 24) };
			button.SkinPath = "#123";

			ShowAndPaint(button);

			Assert.Equal(new Dranefen.GUI.Button().GetImageSize(), button.GetImageSize());
		}

		private static void ShowAndPaint(params Control[] controls)
		{
			using (Form form = new Form())
			{
				form.Controls.AddRange(controls);
				form.Show();
				Application.DoEvents();
				foreach (Control control in controls)
				{
					using (Bitmap bitmap = new Bitmap(control.Width, control.Height))
						control.DrawToBitmap(bitmap, new Rectangle(Point.Empty, control.Size));
				}
				form.Close();
			}
		}
	}
}
