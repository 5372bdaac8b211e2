using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace Talvirel.Windows.Forms.Actions
{
	/// <summary>
	/// Holds the program's actions and binds menu items and toolbar buttons to them. A bound menu
	/// item runs its action on Click, a bound toolbar button through its ToolBar's ButtonClick, and
	/// an action's Shortcut runs it when pressed in a form that is not a dialog.
	/// </summary>
	public class ActionList : Component, IMessageFilter
	{
		private const int WM_KEYDOWN = 0x100;
		private const int WM_SYSKEYDOWN = 0x104;

		private ArrayList _actions = new ArrayList();
		private Hashtable _buttonActions = new Hashtable();
		private ImageList _imageList;
		private bool _showTextOnToolBar;
		private object _tag;

		public ActionList(IContainer container)
		{
			container.Add(this);
			Application.AddMessageFilter(this);
		}

		protected override void Dispose(bool disposing)
		{
			Application.RemoveMessageFilter(this);
			base.Dispose(disposing);
		}

		public ArrayList Actions
		{
			get { return _actions; }
		}

		/// <summary>
		/// The designer writes the count; it always follows Actions.
		/// </summary>
		public int Count
		{
			get { return _actions.Count; }
			set { }
		}

		public ImageList ImageList
		{
			get { return _imageList; }
			set { _imageList = value; }
		}

		public bool ShowTextOnToolBar
		{
			get { return _showTextOnToolBar; }
			set { _showTextOnToolBar = value; }
		}

		public object Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}

		public void SetAction(MenuItem menuItem, Action action)
		{
			menuItem.Click += new EventHandler(action.OnExecute);
			action.Bind(this, menuItem);
		}

		/// <summary>
		/// The button must already stand on its ToolBar.
		/// </summary>
		public void SetAction(ToolBarButton button, Action action)
		{
			_buttonActions[button] = action;
			button.Parent.ButtonClick -= new ToolBarButtonClickEventHandler(OnButtonClick);
			button.Parent.ButtonClick += new ToolBarButtonClickEventHandler(OnButtonClick);
			action.Bind(this, button);
		}

		/// <summary>
		/// The shortcut is not left to the menu: Mono's MDI menus are copies of the items whose
		/// Enabled does not follow the actions.
		/// </summary>
		public bool PreFilterMessage(ref Message m)
		{
			if (m.Msg != WM_KEYDOWN && m.Msg != WM_SYSKEYDOWN)
				return false;

			Control control = Control.FromChildHandle(m.HWnd);
			Form form = (control == null) ? null : control.FindForm();
			if (form == null || form.Modal)
				return false;

			Shortcut shortcut = (Shortcut)((Keys)(int)m.WParam | Control.ModifierKeys);
			foreach (Action action in _actions)
			{
				if (action.Shortcut != Shortcut.None && action.Shortcut == shortcut)
				{
					if (action.Enabled)
						action.OnExecute(this, EventArgs.Empty);
					return true;
				}
			}
			return false;
		}

		private void OnButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			Action action = _buttonActions[e.Button] as Action;
			if (action != null)
				action.OnExecute(e.Button, e);
		}
	}
}
