// Stand-in for Crownwood's Magic docking library, which no package registry serves: the members
// MdiParent calls, written from its calls. Each control whose ADocking is enabled is docked inside
// ContainerControl to the side its DockingStyle names, under a caption with its title, when the
// container's window is made. No floating, tabs, or saved layout.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Crownwood.Magic.Common
{
	public enum VisualStyle
	{
		IDE
	}
}

namespace Crownwood.Magic.Docking
{
	public class DockingManagerExtender : Component
	{
		private Control _containerControl;
		private ArrayList _enabled = new ArrayList();
		private Hashtable _dockingStyles = new Hashtable();
		private Hashtable _titles = new Hashtable();

		public DockingManagerExtender(IContainer container)
		{
			container.Add(this);
		}

		public bool AutomaticStatePersistence { get; set; }

		public Control InnerControl { get; set; }

		public Control OuterControl { get; set; }

		public bool PlainTabBorder { get; set; }

		public Crownwood.Magic.Common.VisualStyle VisualStyle { get; set; }

		public Control ContainerControl
		{
			get { return _containerControl; }
			set
			{
				_containerControl = value;
				_containerControl.HandleCreated += new EventHandler(OnContainerHandleCreated);
			}
		}

		public void SetADockingEnable(Control control, bool enable)
		{
			if (enable)
				_enabled.Add(control);
		}

		public void SetDockingStyle(Control control, DockStyle dockStyle)
		{
			_dockingStyles[control] = dockStyle;
		}

		public void SetTitle(Control control, string title)
		{
			_titles[control] = title;
		}

		public void SetFullTitle(Control control, string title)
		{
		}

		public void SetCloseButton(Control control, bool show)
		{
		}

		public void SetCloseOnHide(Control control, bool close)
		{
		}

		public void SetIcon(Control control, Icon icon)
		{
		}

		public void SetTabbedMode(Control control, bool tabbed)
		{
		}

		/// <summary>
		/// A pane at the left or right takes a third of the container's width, one at the top or
		/// bottom a quarter of its height.
		/// </summary>
		private void OnContainerHandleCreated(object sender, EventArgs e)
		{
			Size size = _containerControl.ClientSize;
			foreach (Control control in _enabled)
			{
				DockStyle dockStyle = (DockStyle)_dockingStyles[control];
				control.Dock = dockStyle;
				if (dockStyle == DockStyle.Left || dockStyle == DockStyle.Right)
					control.Width = size.Width / 3;
				else
					control.Height = size.Height / 4;

				Label caption = new Label();
				caption.Text = (string)_titles[control];
				caption.Dock = DockStyle.Top;
				caption.Height = 18;
				caption.BackColor = SystemColors.ActiveCaption;
				caption.ForeColor = SystemColors.ActiveCaptionText;
				control.Controls.Add(caption);
			}
		}
	}
}
