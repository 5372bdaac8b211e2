using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace Talvirel.Windows.Forms.Actions
{
	/// <summary>
	/// Holds the program's actions and binds menu items and toolbar buttons to them. A bound menu
	/// item runs its action on Click, a bound toolbar button through its ToolBar's ButtonClick.
	/// </summary>
	public class ActionList : Component
	{
		private ArrayList _actions = new ArrayList();
		private Hashtable _buttonActions = new Hashtable();
		private ImageList _imageList;
		private bool _showTextOnToolBar;
		private object _tag;

		public ActionList(IContainer container)
		{
			container.Add(this);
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

		private void OnButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			Action action = _buttonActions[e.Button] as Action;
			if (action != null)
				action.OnExecute(e.Button, e);
		}
	}
}
