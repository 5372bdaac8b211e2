using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace Talvirel.Windows.Forms.Actions
{
	/// <summary>
	/// A command of the program. Its state reaches every menu item and toolbar button bound to it by
	/// an ActionList, also when it changes later, and clicking one of them raises Execute with the
	/// action as sender.
	/// </summary>
	public class Action : Component
	{
		private ArrayList _items = new ArrayList();
		private ActionList _actionList;
		private bool _checked;
		private bool _enabled = true;
		private bool _visible = true;
		private string _hint;
		private string _text;
		private int _imageIndex = -1;
		private Shortcut _shortcut = Shortcut.None;
		private object _tag;

		public event EventHandler Execute;

		public Action(IContainer container)
		{
			container.Add(this);
		}

		public bool Checked
		{
			get { return _checked; }
			set { _checked = value; UpdateItems(); }
		}

		public bool Enabled
		{
			get { return _enabled; }
			set { _enabled = value; UpdateItems(); }
		}

		public bool Visible
		{
			get { return _visible; }
			set { _visible = value; UpdateItems(); }
		}

		/// <summary>
		/// The tooltip of the bound toolbar buttons.
		/// </summary>
		public string Hint
		{
			get { return _hint; }
			set { _hint = value; UpdateItems(); }
		}

		public string Text
		{
			get { return _text; }
			set { _text = value; UpdateItems(); }
		}

		public int ImageIndex
		{
			get { return _imageIndex; }
			set { _imageIndex = value; UpdateItems(); }
		}

		public Shortcut Shortcut
		{
			get { return _shortcut; }
			set { _shortcut = value; UpdateItems(); }
		}

		public object Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}

		internal void Bind(ActionList actionList, Component item)
		{
			_actionList = actionList;
			_items.Add(item);
			UpdateItems();
		}

		internal void OnExecute(object sender, EventArgs e)
		{
			if (Execute != null)
				Execute(this, EventArgs.Empty);
		}

		private void UpdateItems()
		{
			foreach (Component item in _items)
			{
				MenuItem menuItem = item as MenuItem;
				if (menuItem == null)
				{
					Update((ToolBarButton)item);
					continue;
				}

				Update(menuItem);
				MenuItem parent = menuItem.Parent as MenuItem;
				if (parent != null)
				{
					parent.Popup -= new EventHandler(OnParentPopup);
					parent.Popup += new EventHandler(OnParentPopup);
				}
			}
		}

		/// <summary>
		/// Mono shows an MDI parent's menu as copies of its items, made once for each child window,
		/// and a copy keeps the Popup handlers of its original. When such a copy of a bound item's
		/// parent opens, the copies of the bound items, found by their text, are brought in step.
		/// </summary>
		private void OnParentPopup(object sender, EventArgs e)
		{
			foreach (MenuItem menuItem in ((MenuItem)sender).MenuItems)
			{
				if (menuItem.Text == _text)
					Update(menuItem);
			}
		}

		private void Update(MenuItem menuItem)
		{
			menuItem.Checked = _checked;
			menuItem.Enabled = _enabled;
			menuItem.Visible = _visible;
			menuItem.Text = _text;
			menuItem.Shortcut = _shortcut;
		}

		private void Update(ToolBarButton button)
		{
			button.Pushed = _checked;
			button.Enabled = _enabled;
			button.Visible = _visible;
			button.ToolTipText = _hint;
			button.ImageIndex = _imageIndex;
			if (_actionList.ShowTextOnToolBar)
				button.Text = _text;
		}
	}
}
