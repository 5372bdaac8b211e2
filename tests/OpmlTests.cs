/*
 * Tests loading, saving, change relay and tree display of OPML outline documents. Most tests load
 * the same three-folder sample, build one or more TreeViewOpmlDocument views over it, edit through
 * a view, then check both the document model and every view. Views are expanded before edits so
 * that added or moved children must not show up twice. The last tests cover the stylesheet
 * transform, the editor window's dirty flag and favorites loading.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Talvirel.Windows.Forms;
using Talvirel.Xml;
using Xunit;

namespace Talvirel.Tests
{
	public class OpmlTests : FormTest
	{
		/// <summary>
		/// Body holds three top-level outlines, Folder (One, Two), Other, and Second (Three); only
		/// One has a type, and only Folder and Second have children.
		/// </summary>
		private const string Opml = @"<opml version=""1.0""><head><title>Feeds</title></head><body>
<outline text=""Folder""><outline text=""One"" type=""rss"" xmlUrl=""http://127.0.0.1/1.xml""/><outline text=""Two"" xmlUrl=""http://127.0.0.1/2.xml""/></outline>
<outline text=""Other"" xmlUrl=""http://127.0.0.1/3.xml""/>
<outline text=""Second""><outline text=""Three"" xmlUrl=""http://127.0.0.1/4.xml""/></outline></body></opml>";

		/// <summary>
		/// Counts nodes with the given text at every depth, so a node listed twice anywhere in the
		/// tree counts 2.
		/// </summary>
		private static int Count(TreeNodeCollection nodes, string text)
		{
			int count = 0;
			foreach (TreeNode node in nodes)
				count += (node.Text == text ? 1 : 0) + Count(node.Nodes, text);
			return count;
		}

		/// <summary>
		/// Builds a view over the document in the given style, Flat unless stated; Populate must
		/// come after ViewStyle is set so the first fill uses it.
		/// </summary>
		private static TreeViewOpmlDocument View(OpmlDocument document, ViewStyle style = ViewStyle.Flat)
		{
			TreeViewOpmlDocument view = new TreeViewOpmlDocument();
			view.ViewStyle = style;
			view.Populate(document);
			return view;
		}

		[Fact]
		public void SavesNestedOutlinesThatLoadBackTheSame()
		{
			OpmlDocument document = new OpmlDocument(new Uri(Write("a.opml", Opml)));
			document.Save(Path.Combine(Folder, "b.opml"));
			OpmlDocument again = new OpmlDocument(new Uri(Path.Combine(Folder, "b.opml")));

			Assert.Equal("Feeds", again.Head.Title);
			OpmlOutline folder = again.Body.Items[0];
			Assert.Equal("Folder", folder.Text);
			// A folder outline carries no xmlUrl, so saving must not write an empty one.
			Assert.Null(folder.XmlUrl);
			Assert.Equal(2, folder.Items.Count);
			Assert.Equal("rss", folder.Items[0].Type);
			Assert.Equal("http://127.0.0.1/2.xml", folder.Items[1].XmlUrl);
			Assert.Equal("Other", again.Body.Items[1].Text);
		}

		[Fact]
		public void DocumentRelaysItsPartsChangesWithThePartAsSender()
		{
			OpmlDocument document = new OpmlDocument();
			List<object> senders = new List<object>();
			List<string> names = new List<string>();
			// Each event's sender and name are recorded in order so the test can check which part
			// raised it.
			document.PropertyChanged += (sender, e) => { senders.Add(sender); names.Add(e.PropertyName); };
			OpmlOutline folder = new OpmlOutline();
			OpmlOutline feed = new OpmlOutline();

			document.Body.Items.Add(folder);
			folder.Items.Add(feed);
			feed.Text = "Feed";
			document.Head.Title = "T";

			Assert.Equal(new object[] { document.Body, folder, feed, document.Head }, senders);
			Assert.Equal(new[] { "Items", "Items", "Text", "Title" }, names);

			// Once removed, the folder and its child are no longer relayed, so the list must stay
			// empty.
			document.Body.Items.Remove(folder);
			senders.Clear();
			feed.Text = "Gone";
			Assert.Empty(senders);
		}

		[Fact]
		public void NewFolderShowsOnceInItsTreeAndInAnotherView()
		{
			OpmlDocument document = new OpmlDocument(new Uri(Write("a.opml", Opml)));
			TreeViewOpmlDocument tree = View(document);
			TreeViewOpmlDocument other = View(document);
			TreeNodeOpmlOutline folderNode = (TreeNodeOpmlOutline)tree.Nodes[0];
			// Both trees show the folder's children before the edit, so new children arrive only
			// through change notices and each must appear exactly once.
			folderNode.Expand();
			other.Nodes[0].Expand();

			OpmlOutline top = new OpmlOutline();
			top.Text = "Top";
			// A null parent puts the new folder at the top level.
			TreeNodeOpmlOutline node = tree.CreateNewFolder(null, top);
			OpmlOutline inner = new OpmlOutline();
			inner.Text = "Inner";
			tree.CreateNewFolder(folderNode, inner);

			Assert.Same(top, node.OpmlOutlineItem);
			Assert.Equal(1, Count(tree.Nodes, "Top"));
			Assert.Equal(1, Count(tree.Nodes, "Inner"));
			Assert.Equal(1, Count(other.Nodes, "Top"));
			Assert.Equal(1, Count(other.Nodes, "Inner"));
			// Folder already holds One and Two, so the inner folder becomes its third item.
			Assert.Same(inner, document.Body.Items[0].Items[2]);
		}

		[Fact]
		public void MovingIntoAnExpandedFolderShowsTheNodeOnce()
		{
			OpmlDocument document = new OpmlDocument(new Uri(Write("a.opml", Opml)));
			TreeViewOpmlDocument tree = View(document);
			tree.Nodes[0].Expand();
			tree.Nodes[2].Expand();

			// Moves One from Folder into Second; Second then holds Three and One, and Folder keeps
			// only Two.
			Call(tree, "MoveNode", tree.Nodes[0].Nodes[0], tree.Nodes[2]);

			Assert.Equal(1, Count(tree.Nodes, "One"));
			Assert.Equal(2, tree.Nodes[2].Nodes.Count);
			Assert.Equal(2, document.Body.Items[2].Items.Count);
			Assert.Single(document.Body.Items[0].Items);
		}

		[Fact]
		public void DocumentRootTakesTopLevelDeletesMovesAndNewFolders()
		{
			OpmlDocument document = new OpmlDocument(new Uri(Write("a.opml", Opml)));
			// Document style adds one root node titled from the head, with the top-level outlines
			// beneath it.
			TreeViewOpmlDocument tree = View(document, ViewStyle.Document);
			TreeNode root = tree.Nodes[0];
			Assert.Equal("Feeds", root.Text);
			root.Nodes[0].Expand();

			// Dropping onto Other, a top-level item without children, appends One to the body,
			// giving Folder, Other, Second, One.
			Call(tree, "MoveNode", root.Nodes[0].Nodes[0], root.Nodes[1]);

			Assert.Equal("One", document.Body.Items[3].Text);
			Assert.Equal(1, Count(tree.Nodes, "One"));

			// Deleting Other leaves Folder, Second and One in the body.
			tree.DeleteNode((TreeNodeOpmlOutline)root.Nodes[1]);

			Assert.Equal(3, document.Body.Items.Count);
			Assert.Equal(0, Count(tree.Nodes, "Other"));

			OpmlOutline folder = new OpmlOutline();
			folder.Text = "New";
			tree.CreateNewFolder((TreeNodeOpmlOutline)root, folder);

			Assert.Same(folder, document.Body.Items[3]);
			Assert.Equal(1, Count(tree.Nodes, "New"));
		}

		[Fact]
		public void OpmlStylesheetListsTheOutlines()
		{
			OpmlDocument document = new OpmlDocument(new Uri(Write("a.opml", Opml)));
			// The output paths are relative, so both files land in the working directory.
			document.Transform(new XmlTextReader(typeof(OpmlDocument).Assembly.GetManifestResourceStream("Talvirel.Xml.Editors.opml.xslt")), "rssfeed.xml", "rssfeed.html");

			string html = File.ReadAllText("rssfeed.html");
			Assert.Contains("<h1>Feeds</h1>", html);
			Assert.Contains("<a href=\"http://127.0.0.1/2.xml\">Two</a>", html);
		}

		[Fact]
		public void OpmlWindowMarksEveryChangeDirty()
		{
			using (FormWindowKindOpml window = new FormWindowKindOpml())
			{
				IChildWindow child = window;
				child.Open(new Uri(Write("a.opml", Opml)));
				int raised = 0;
				// Subscribed after Open, so only later edits count.
				child.PropertyChanged += delegate { raised++; };
				TreeViewOpmlDocument tree = Get<TreeViewOpmlDocument>(window, "_tvOutline");

				Assert.Equal("Feeds", window.Text);
				Assert.Equal(3, tree.Nodes.Count);
				Assert.False(child.Dirty);

				tree.DeleteNode((TreeNodeOpmlOutline)tree.Nodes[1]);

				Assert.True(child.Dirty);
				Assert.True(raised > 0);
				// The window reports the embedded OPML stylesheet as its transform.
				Assert.Equal("Talvirel.Xml.Editors.opml.xslt", child.XsltStyleSheet);
			}
		}

		[Fact]
		public void FavoritesStartEmptyWithoutAFileAndHoldFavoriteOutlines()
		{
			// A missing file yields an empty body, not an exception.
			Assert.Empty(new OpmlDocumentFavorites(new Uri(Path.Combine(Folder, "missing.opml"))).Body.Items);

			OpmlDocumentFavorites favorites = new OpmlDocumentFavorites(new Uri(Write("a.opml", Opml)));
			// Two has no type attribute, yet still loads as a favorite.
			Assert.IsType<OpmlOutlineFavorite>(favorites.Body.Items[0].Items[1]);
		}
	}
}
