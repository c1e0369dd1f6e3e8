// Stand-in for the host framework's wait indicator (Sage.Windows.Forms.Controls.WaitProgressControl),
// which can't be had here: its text lines over a moving bar.
using System;
using System.Windows.Forms;

namespace Sage.Windows.Forms.Controls
{
	public class WaitProgressControl : UserControl
	{
		private Label _textLbl = new Label();
		private ProgressBar _bar = new ProgressBar();

		public WaitProgressControl()
		{
			_bar.Dock = DockStyle.Bottom;
			_bar.Height = 12;
			_bar.Style = ProgressBarStyle.Marquee;
			_bar.MarqueeAnimationSpeed = 0;
			_textLbl.Dock = DockStyle.Fill;
			Controls.Add(_textLbl);
			Controls.Add(_bar);
		}

		/// <summary>
		/// The lines shown above the bar.
		/// </summary>
		public string[] ControlText
		{
			get { return _textLbl.Text.Split('\n'); }
			set { _textLbl.Text = string.Join("\n", value); }
		}

		public void Start()
		{
			_bar.MarqueeAnimationSpeed = 30;
		}

		public void Stop()
		{
			_bar.MarqueeAnimationSpeed = 0;
		}
	}
}
