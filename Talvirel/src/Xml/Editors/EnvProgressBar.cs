/*
 * Wraps a docked ProgressBar as a progress window. Init sets the range and shows the control, and
 * the Value setter moves the bar. When the value reaches the maximum, a 500 ms timer starts and
 * its tick hides the control, while Abort hides it at once.
 */
using System;
using System.Windows.Forms;

using Talvirel.Windows.Forms;
namespace Talvirel.Xml.Editors
{
	public class EnvProgressBar : System.Windows.Forms.UserControl,IProgressBarWindow
	{
        private ProgressBar _progressBar;
        
        public EnvProgressBar()
		{
            _progressBar = new ProgressBar();
            _progressBar.Dock = DockStyle.Fill;
            this.Controls.Add(_progressBar);
		}

		#region IProgressBarWindow Members

        /// <summary>
        /// Call before setting Value: ProgressBar rejects values outside Minimum..Maximum, so the
        /// range must cover every later value.
        /// </summary>
        public void Init(int min, int max)
		{
            _progressBar.Minimum	= min;
            _progressBar.Maximum	= max;
			this.Visible			= true;
		}

        public int Value
		{
			get
			{
                return _progressBar.Value;
			}
			set
			{
				//
				// toggle the visibility when value has reached maximum
				// 
                _progressBar.Value = value;

                if (value == _progressBar.Maximum)
				{
					Timer timer = new Timer();
					timer.Interval = 500;
					timer.Tick += new EventHandler (timer_Tick);
					timer.Start();
				}
			}
		}

		public void Abort()
		{
			this.Visible = false;
		}

		/// <summary>
		/// Stops and disposes the timer that raised this tick, so it fires only once.
		/// </summary>
		private void timer_Tick(object sender, EventArgs e)
		{
			((Timer)sender).Stop();
			((Timer)sender).Dispose();
			//
			// set visibility to false on a delay
			//
			this.Visible = false;
		}

		#endregion


	}
}
