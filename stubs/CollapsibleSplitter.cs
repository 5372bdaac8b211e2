// Stand-in for NJFLib's CollapsibleSplitter, which no package registry serves: the members
// FormWindowKindRss sets, written from its calls. A splitter that hides its ControlToHide when
// clicked and shows it again on the next click; no animation or drawn grip.
using System;
using System.Windows.Forms;

namespace NJFLib.Controls
{
	public enum VisualStyles
	{
		DoubleDots
	}

	public class CollapsibleSplitter : Splitter
	{
		public Control ControlToHide { get; set; }

		public int AnimationDelay { get; set; }

		public int AnimationStep { get; set; }

		public bool UseAnimations { get; set; }

		public bool ExpandParentForm { get; set; }

		public Border3DStyle BorderStyle3D { get; set; }

		public VisualStyles VisualStyle { get; set; }

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			if (ControlToHide != null)
				ControlToHide.Visible = !ControlToHide.Visible;
		}
	}
}
