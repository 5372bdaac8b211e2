/*
 * Checks ActionList binding. An Action bound to a menu item and a toolbar button must raise
 * Execute with itself as sender. It must push its state to the bound items and to a cloned menu
 * once that menu pops up. Its shortcut must run it only while it is enabled. The constructor
 * builds one F5 action whose Execute handler records the sender.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using Talvirel.Windows.Forms.Actions;
using Xunit;
using Action = Talvirel.Windows.Forms.Actions.Action;

namespace Talvirel.Tests
{
	public class ActionTests
	{
		/// <summary>
		/// ToolBar's OnButtonClick is protected, so this subclass exposes it to simulate a click on
		/// one button.
		/// </summary>
		private class ClickableToolBar : ToolBar
		{
			public void Click(ToolBarButton button)
			{
				OnButtonClick(new ToolBarButtonClickEventArgs(button));
			}
		}

		private Container _container = new Container();
		private ActionList _actionList;
		private Action _action;
		private object _sender;

		public ActionTests()
		{
			_actionList = new ActionList(_container);
			_action = new Action(_container);
			_action.Text = "Refresh";
			_action.Shortcut = Shortcut.F5;
			_actionList.Actions.Add(_action);
			_action.Execute += delegate (object sender, EventArgs e) { _sender = sender; };
		}

		[Fact]
		public void BoundMenuItemAndToolbarButtonRaiseExecuteWithTheAction()
		{
			MenuItem menuItem = new MenuItem();
			ClickableToolBar toolBar = new ClickableToolBar();
			ToolBarButton button = new ToolBarButton();
			toolBar.Buttons.Add(button);
			_actionList.SetAction(menuItem, _action);
			_actionList.SetAction(button, _action);

			menuItem.PerformClick();
			Assert.Same(_action, _sender);

			_sender = null;
			toolBar.Click(button);
			Assert.Same(_action, _sender);
		}

		[Fact]
		public void StateReachesBoundItemsAndTheCopiesOfTheirMenu()
		{
			MenuItem parent = new MenuItem("&View");
			MenuItem menuItem = new MenuItem();
			parent.MenuItems.Add(menuItem);
			ToolBar toolBar = new ToolBar();
			ToolBarButton button = new ToolBarButton();
			toolBar.Buttons.Add(button);
			_actionList.SetAction(menuItem, _action);
			_actionList.SetAction(button, _action);
			_action.Hint = "Refreshes";
			MenuItem copy = parent.CloneMenu();

			_action.Enabled = false;

			Assert.False(menuItem.Enabled);
			Assert.False(button.Enabled);
			Assert.Equal("Refresh", menuItem.Text);
			Assert.Equal(Shortcut.F5, menuItem.Shortcut);
			Assert.Equal("Refreshes", button.ToolTipText);
			Assert.True(copy.MenuItems[0].Enabled);
			// The clone picks up the action's state only when it pops up, so the protected OnPopup
			// is invoked by reflection. Before that call, the clone still shows the old enabled
			// state.
			typeof(MenuItem).GetMethod("OnPopup", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(copy, new object[] { EventArgs.Empty });
			Assert.False(copy.MenuItems[0].Enabled);
		}

		[Fact]
		public void ShortcutRunsOnlyAnEnabledAction()
		{
			using (Form form = new Form())
			{
				TextBox textBox = new TextBox();
				form.Controls.Add(textBox);
				form.Show();
				Message message = Message.Create(textBox.Handle, 0x100, (IntPtr)Keys.F5, IntPtr.Zero);

				Assert.True(_actionList.PreFilterMessage(ref message));
				Assert.Same(_action, _sender);

				_sender = null;
				_action.Enabled = false;
				// A disabled action still consumes its shortcut key and returns true, but Execute
				// does not run. An unbound key returns false.
				Assert.True(_actionList.PreFilterMessage(ref message));
				Assert.Null(_sender);

				message.WParam = (IntPtr)Keys.F6;
				Assert.False(_actionList.PreFilterMessage(ref message));
			}
		}
	}
}
