/*
 * Shows an OpmlDocument as a tree and keeps the two in step both ways. Populate builds the top
 * level, either under one title node or directly in the tree. Folder nodes get a placeholder
 * child, so their children are built only when OnBeforeExpand runs. New folders, deletes and
 * drag-and-drop moves change the outline collections and the nodes together. Changes made
 * elsewhere arrive through DocumentPropertyChanged and rebuild the affected nodes on the UI
 * thread. Double-clicking a feed node raises FavoriteClick.
 */
namespace Talvirel.Windows.Forms
{
  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;

  using Talvirel.Xml;

  [ToolboxBitmap(typeof(TreeView))]
  public class TreeViewOpmlDocument : TreeView, IRssFeedDataAdaptorOpmlView
  {
    public delegate void DocumentPropertyChangedDelegate(object sender, TreeNodeOpmlOutline node, PropertyChangedEventArgs e);

    /// <summary>
    /// Source and target pairings that MoveNode picks from the dragged node's IsFolder, the
    /// target's IsFolder and whether the target is the Document root; None moves nothing.
    /// </summary>
    private enum DragDropActions
      {
        None,
        FavFo,
        FavFav,
        FoFo,
        FoFav,
        FavRoot,
        FoRoot
      }

    /// <summary>
    /// Decides whether childless feed outlines get nodes at all; Populate adds them only for
    /// FavoriteFeedsOnly.
    /// </summary>
    private ContentType  _contentType;

    /// <summary>
    /// Read by Populate. Document puts everything under one root node titled from the head, while
    /// Flat puts top-level outlines straight into the tree.
    /// </summary>
    private ViewStyle    _viewStyle;

    /// <summary>
    /// Holds the nodes for the document body's items: the root node's children in Document style,
    /// or the tree's own Nodes in Flat style. The node whose Nodes is this collection is the
    /// Document root, which has no outline.
    /// </summary>
    private TreeNodeCollection _rootCollection;

    private OpmlDocument _document;

    private ImageList    _imageList;

    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Above zero while this tree changes the document itself and places the nodes on its own; the
    /// document's change events are then left to the other views of the document.
    /// </summary>
    private int _ownChanges;


    public TreeViewOpmlDocument(System.ComponentModel.IContainer container)
    {
      container.Add(this);
      InitializeComponent();
    }

    public TreeViewOpmlDocument()
    {
      InitializeComponent();
    }


    #region Properties

    [Category("View")]
    public ContentType ContentType
    {
      get
      {
        return _contentType;
      }

      set
      {
        _contentType = value;
      }
    }

    [Category("View")]
    public ViewStyle ViewStyle
    {
      get
      {
        return _viewStyle;
      }

      set
      {
        _viewStyle = value;
      }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// The handler is moved only when a different document arrives, so populating the same document
    /// again does not subscribe twice. Every call rebuilds all nodes; a style other than Document
    /// or Flat leaves the tree empty and keeps the previous _rootCollection.
    /// </summary>
    public void Populate(OpmlDocument document)
    {
      bool documentChanged = !System.Object.ReferenceEquals(_document, document);

      if (documentChanged)     
      {
        if (_document != null)
        {
          _document.PropertyChanged -= new PropertyChangedEventHandler(DocumentPropertyChanged);
        }
      }

      _document = document;

      if (documentChanged)     
      {
        _document.PropertyChanged += new PropertyChangedEventHandler(DocumentPropertyChanged);
      }  

      Cursor = Cursors.WaitCursor;
      // BeginUpdate and EndUpdate bracket the rebuild so the tree repaints once. EndUpdate and the
      // cursor reset run in finally even when building throws.
      this.BeginUpdate();
      Nodes.Clear();

      try
      {
        switch (_viewStyle)
        {
          case ViewStyle.Document:
            // Images 0 and 1 belong to the root; CreateTreeNode uses 2 and 3 for folders and 4 and
            // 5 for feeds.
            TreeNodeOpmlOutline node = new TreeNodeOpmlOutline(null, 0, 1);
            node.Text = document.Head.Title;
            _rootCollection = node.Nodes;
            Populate(_rootCollection, document.Body.Items);
            this.Nodes.Add(node);
            node.Expand();
            break;

          case ViewStyle.Flat:
            _rootCollection = this.Nodes;
            Populate(_rootCollection, document.Body.Items);
            break;
        }
      }
      catch (Exception exc)
      {
        throw exc;
      }
      finally
      {
        Cursor = Cursors.Default;
        EndUpdate();
      }
    }

    /// <summary>
    /// No url is passed, so the new outline keeps its own type.
    /// </summary>
    public TreeNodeOpmlOutline CreateNewFolder(TreeNodeOpmlOutline parent, OpmlOutline outline)
    {
      return CreateNewFolder(parent, outline, null);
    }

    /// <summary>
    /// Returns the new node already placed: under parent, or at the top level when parent is null
    /// or is the Document root.
    /// </summary>
    public TreeNodeOpmlOutline CreateNewFolder(TreeNodeOpmlOutline parent, OpmlOutline outline, Uri url)
    {
      TreeNodeOpmlOutline node = CreateTreeNode(outline, true);

      _ownChanges++;
      try
      {
        // A parent that is the Document root has no outline, so the folder goes to the document body.
        if ((parent != null) && !(parent.Nodes.Equals(_rootCollection))) 
        {
          // The folder's nodes are filled before the outline joins them, so that filling them
          // later does not put the new node's twin in its place.
          parent.Expand();
          parent.OpmlOutlineItem.Items.Add(outline);
          parent.Nodes.Add(node);
        }
        else 
        {
          _document.Body.Items.Add(outline);
          _rootCollection.Add(node);
        }

        // Only the url's presence matters, and its value is not stored; the resulting
        // "text/x-opml" type makes Populate show the outline as a folder and OnBeforeExpand refuse
        // to open it.
        if (url != null)
          node.OpmlOutlineItem.Type = "text/x-opml";
      }
      finally
      {
        _ownChanges--;
      }

      return node;
    }

    /// <summary>
    /// A null node and the Document root are ignored. The outline leaves its parent outline or the
    /// body, and the node leaves the tree. The node object can still be added again, which MoveNode
    /// relies on.
    /// </summary>
    public void DeleteNode(TreeNodeOpmlOutline node) 
    {
      if ((node != null) && !(node.Nodes.Equals(_rootCollection)))
      {
        _ownChanges++;
        try
        {
          TreeNodeOpmlOutline parent = node.Parent as TreeNodeOpmlOutline;

          if ((parent != null) && !(parent.Nodes.Equals(_rootCollection)))
          {
            parent.OpmlOutlineItem.Items.Remove(node.OpmlOutlineItem );
            parent.Nodes.Remove(node);
          }
          else
          {
            _document.Body.Items.Remove(node.OpmlOutlineItem);
            // Detaches the node from whichever collection holds it, the Document root's included.
            node.Remove();
          }
        }
        finally
        {
          _ownChanges--;
        }
      }
    }

    /// <summary>
    /// The checks below run in order, and a later match overrides an earlier one. For example, a
    /// feed dropped on the Document root first matches FavFo, because a node without an outline
    /// counts as a folder, and then matches FavRoot, so it goes to the top level. A target that is
    /// not a TreeNodeOpmlOutline leaves None.
    /// </summary>
    private void MoveNode(TreeNodeOpmlOutline sourceNode, TreeNode targetNode)
    {
        DragDropActions action = DragDropActions.None;

      TreeNodeOpmlOutline opmlTarget = targetNode as TreeNodeOpmlOutline;

      // A folder dropped into its own subtree would become its own descendant, so nothing moves.
      for (TreeNode parent = targetNode; parent != null; parent = parent.Parent)
        if (parent == sourceNode)
          return;

      if (!sourceNode.IsFolder && (opmlTarget != null) && !opmlTarget.IsFolder)
            action = DragDropActions.FavFav;

      if (!sourceNode.IsFolder && (opmlTarget != null) && opmlTarget.IsFolder)
        action = DragDropActions.FavFo;

      if (sourceNode.IsFolder && (opmlTarget != null) && !opmlTarget.IsFolder)
              action = DragDropActions.FoFav;

      if (sourceNode.IsFolder && (opmlTarget != null) && opmlTarget.IsFolder)
                    action = DragDropActions.FoFo;

      if (sourceNode.IsFolder && (opmlTarget != null) && opmlTarget.OpmlOutlineItem == null && targetNode.Nodes.Equals(_rootCollection))
                  action = DragDropActions.FoRoot;

      if (!sourceNode.IsFolder && (opmlTarget != null) && opmlTarget.OpmlOutlineItem == null && targetNode.Nodes.Equals(_rootCollection))
        action = DragDropActions.FavRoot;

      TreeNodeOpmlOutline tNode;

      // The nested DeleteNode calls raise and lower the counter again, which is why it is a count
      // rather than a flag.
      _ownChanges++;
      try
      {
        switch (action)
        {
          case DragDropActions.FavFav:

            tNode = opmlTarget.Parent as TreeNodeOpmlOutline;

            // The Document root has no outline, so a drop beside a top-level item goes to the body.
            if ((tNode != null) && !(tNode.Nodes.Equals(_rootCollection)))
            {
              DeleteNode(sourceNode);
              tNode.OpmlOutlineItem.Items.Add(sourceNode.OpmlOutlineItem);
              // Inserting at the target's index places the moved node just before the target. A
              // collapsed parent is expanded instead, and OnBeforeExpand rebuilds its children
              // from the outline if their count no longer matches.
              if (tNode.IsExpanded)
                tNode.Nodes.Insert(tNode.Nodes.IndexOf(opmlTarget), sourceNode);
              else
                tNode.Expand();
            }
            else
            {
              DeleteNode(sourceNode);
              _rootCollection.Add(sourceNode);
              _document.Body.Items.Add(sourceNode.OpmlOutlineItem);
            }

            break;
          case DragDropActions.FoFo:

            DeleteNode(sourceNode);
            opmlTarget.OpmlOutlineItem.Items.Add(sourceNode.OpmlOutlineItem);
            // An expanded folder shows the moved node first; a collapsed one is expanded and
            // filled from its outline instead.
            if (opmlTarget.IsExpanded)
              opmlTarget.Nodes.Insert(0, sourceNode);
            else
              opmlTarget.Expand();
            break;

          case DragDropActions.FavFo:

            DeleteNode(sourceNode);
            opmlTarget.OpmlOutlineItem.Items.Add(sourceNode.OpmlOutlineItem);
            if (opmlTarget.IsExpanded)
              opmlTarget.Nodes.Insert(0, sourceNode);
            else
              opmlTarget.Expand();
            break;

          case DragDropActions.FoRoot:
          case DragDropActions.FavRoot:

            // A drop on the Document root appends the item at the top level, in both the body and
            // _rootCollection.
            DeleteNode(sourceNode);
            _rootCollection.Add(sourceNode);
            _document.Body.Items.Add(sourceNode.OpmlOutlineItem);
            break;
        }
      }
      finally
      {
        _ownChanges--;
      }
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Folders, meaning outlines typed "text/x-opml" or outlines with children, always get a node
    /// with a placeholder child. A childless outline of any other type gets a node only in
    /// FavoriteFeedsOnly mode and is skipped otherwise.
    /// </summary>
    private void Populate(TreeNodeCollection nodeCollection, OpmlOutlineCollection itemCollection)
    {
      foreach (OpmlOutline item in itemCollection)
      {
        if (item.Type == "text/x-opml")
        {
          nodeCollection.Add(CreateTreeNode(item, true));
          continue;
        }

        if (item.Items.Count > 0 && item.Type != "text/x-opml")
        {
          nodeCollection.Add(CreateTreeNode(item, true));
          continue;
        }

        if (_contentType == ContentType.FavoriteFeedsOnly)
        {
          nodeCollection.Add(CreateTreeNode(item, false));
          continue;
        }
      }
    }

    /// <summary>
    /// Only parents get the placeholder, so the expand glyph shows before their children are built.
    /// </summary>
    private TreeNodeOpmlOutline CreateTreeNode(OpmlOutline outline, bool isParent)
    {
      TreeNodeOpmlOutline treeNodeOutline = new TreeNodeOpmlOutline(outline, 4, 5);

      if (isParent)
      {
        treeNodeOutline.ImageIndex         = 2;
        treeNodeOutline.SelectedImageIndex = 3;
      }

      if (isParent)
        treeNodeOutline.AddDummyNode();

      return treeNodeOutline;
    }

    /// <summary>
    /// Searches depth first in tree order and returns the first node whose outline equals the given
    /// one, or null. Children hidden behind a placeholder have no nodes yet and are not found.
    /// </summary>
    private TreeNodeOpmlOutline FindNodeRecursive(OpmlOutline outline, TreeNodeCollection nodes)
    {
      foreach (TreeNodeOpmlOutline node in nodes)
      {
        if ((node.OpmlOutlineItem != null) && (node.OpmlOutlineItem.Equals(outline)))
        {
          return node;
        }

        TreeNodeOpmlOutline tNode =  FindNodeRecursive(outline, node.Nodes);

        if (tNode != null)
        {
          return tNode;
        }
      }

      return null;
    }

    #endregion

    #region Events Handling

    private void DocumentPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (_ownChanges > 0)
        return;

      // Document change events may be raised on another thread. The node is looked up and
      // applied on the UI thread.
      if (this.InvokeRequired)
      {
        // Invoke blocks until the UI thread has run this handler again; there InvokeRequired is
        // false, so the other branch runs.
        this.Invoke(new PropertyChangedEventHandler(DocumentPropertyChanged), new object[]{sender, e});
      }
      else
      {
        // When the body itself changed, sender is not an OpmlOutline; the looked-up node is then
        // unused, and the handler below rebuilds the whole tree.
        OnDocumentPropertyChanged(sender, FindNodeRecursive(sender as OpmlOutline, Nodes), e);
      }
    }

    protected override void OnDoubleClick(EventArgs e)
    {
      base.OnDoubleClick (e);

      if (SelectedNode == null)
        return;

      TreeNodeOpmlOutline node = SelectedNode as TreeNodeOpmlOutline;

      if (node.IsFolder) 
        return;

      if (FavoriteClick != null)
      {
        // Non-folder outlines are cast to OpmlOutlineFavorite, so every feed outline shown here
        // must be one.
        OnFavoriteClick(new OpmlFavoriteItemClickedEventArgs((OpmlOutlineFavorite)node.OpmlOutlineItem));
      }
    }

    protected virtual void OnFavoriteClick(OpmlFavoriteItemClickedEventArgs e)
    {
      if (FavoriteClick != null)
      {
        FavoriteClick(this, e);
      }
    }

    /// <summary>
    /// "Items" rebuilds the children of the matching node, or the whole tree when the body changed;
    /// an outline with no node is ignored. "Text" copies the new text to the label unless the user
    /// is editing it, so an edit in progress is not overwritten.
    /// </summary>
    protected virtual void OnDocumentPropertyChanged(
      object                 sender, 
      TreeNodeOpmlOutline    node, 
      PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "Items")
      {
        if (sender is OpmlOutline)
        {
          OpmlOutline outline = (OpmlOutline)sender;

          if (node == null) 
            return;

          // The node's open state is kept across the rebuild of its children.
          bool expanded = node.IsExpanded;

          node.Nodes.Clear();
          Populate(node.Nodes, outline.Items);

          if (expanded)
            node.Expand();
        }
        else if (sender is OpmlBody)
        {
          this.Nodes.Clear();
          // Populate clears and rebuilds from the stored document; the subscription is kept
          // because the document is the same object.
          this.Populate(_document);
        }
        return;
      }

      if (e.PropertyName == "Text")
      {
        OpmlOutline outline = (OpmlOutline)sender;

        if (node != null && !node.IsEditing)
          node.Text = outline.Text;
      }
    }

    protected override void OnKeyUp(KeyEventArgs e)
    {
      switch (e.KeyCode)
      {
        case (Keys.Delete):
          // DeleteNode ignores a null selection and the Document root.
          DeleteNode(SelectedNode as TreeNodeOpmlOutline);
          e.Handled = true;
          break;
        case Keys.F2:
          // OnBeforeLabelEdit then cancels the edit if the selected node is the Document root.
          if (SelectedNode != null)
            SelectedNode.BeginEdit();
          e.Handled = true;
          break;
      }

      base.OnKeyUp (e);
    }

    protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
    {
      TreeNodeOpmlOutline node = e.Node as TreeNodeOpmlOutline;

      // The Document root and placeholder nodes have no outline and expand without any rebuilding.
      if (node == null || node.OpmlOutlineItem == null)
      {
        base.OnBeforeExpand (e);
        return;
      }

      if (node.OpmlOutlineItem.Type != "text/x-opml") 
      {
        Cursor.Current = Cursors.WaitCursor;

        // For example, a folder with three outlines that showed only its placeholder has zero
        // nodes once the placeholder is removed, so 0 against 3 triggers a rebuild. A folder
        // already built with a matching count is left as it is.
        try 
        {
          // remove dummy node
          node.RemoveDummyNode();

          // check for prepopulation
          if (e.Node.Nodes.Count != node.OpmlOutlineItem.Items.Count) 
          {
            // repopulate child elements
            node.Nodes.Clear();
            Populate(e.Node.Nodes, node.OpmlOutlineItem.Items);
          }
        }
        catch (Exception)
        {
            // Does nothing ...
        }
        finally 
        {
          Cursor.Current = Cursors.Default;
        }
      } 
      else 
      {
        // Outlines typed "text/x-opml" never expand, so their children are not shown in this tree.
        e.Cancel = true;
      }

      base.OnBeforeExpand (e);
    }

    protected override void OnItemDrag(ItemDragEventArgs e)
    {
      if (e.Item is TreeNodeOpmlOutline) 
      {
        // The node goes into the drag data under its type's full name, which OnDragOver and
        // OnDragDrop read back.
        DoDragDrop(e.Item, DragDropEffects.All);
      }

      base.OnItemDrag (e);
    }

    protected override void OnDragOver(DragEventArgs drgevent)
    {
      TreeNodeOpmlOutline node = drgevent.Data.GetData(typeof(TreeNodeOpmlOutline).FullName) as TreeNodeOpmlOutline;
      // Drag coordinates are in screen space, so they are converted to client coordinates before
      // the hit test.
      TreeNode hoverNode       = this.GetNodeAt(this.PointToClient(new Point(drgevent.X, drgevent.Y)));

      // Foreign data gives a null node, which differs from any hovered node, so it still shows
      // Move; OnDragDrop sorts it out.
      drgevent.Effect = Object.Equals(node, hoverNode) ? DragDropEffects.None : DragDropEffects.Move;
      
      base.OnDragOver (drgevent);
    }

    protected override void OnDragDrop(DragEventArgs drgevent)
    {
      TreeNodeOpmlOutline node = drgevent.Data.GetData(typeof(TreeNodeOpmlOutline).FullName) as TreeNodeOpmlOutline;
      TreeNode targetNode      = this.GetNodeAt(this.PointToClient(new Point(drgevent.X, drgevent.Y)));
  
      // Drops of foreign data, drops onto empty space and drops onto the dragged node itself end
      // here. MoveNode also rejects drops into the node's own subtree.
      if ((node   == null) 
        || (targetNode == null) 
          || (Object.Equals(node, targetNode))) 
            return;

      MoveNode(node, targetNode);

      base.OnDragDrop (drgevent);
    }

    protected override void OnBeforeLabelEdit(NodeLabelEditEventArgs e)
    {
      // Only the Document root is refused, since it has no outline to take a label.
      e.CancelEdit = e.Node.Nodes.Equals(_rootCollection);
      base.OnBeforeLabelEdit (e);
    }

    protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e)
    {
      TreeNodeOpmlOutline node = e.Node as TreeNodeOpmlOutline;

      // A null label, which WinForms reports when the edit is cancelled or the text left
      // unchanged, leaves the outline as it was.
      if (node != null && !e.CancelEdit && e.Label != null)
        node.OpmlOutlineItem.Text = e.Label;

      base.OnAfterLabelEdit (e);
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if(components != null)
        {
          components.Dispose();
        }

        // A disposed tree no longer follows the document it showed.
        if (_document != null)
          _document.PropertyChanged -= new PropertyChangedEventHandler(DocumentPropertyChanged);
      }

      base.Dispose( disposing );
    }
    #endregion

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TreeViewOpmlDocument));
      this._imageList = new System.Windows.Forms.ImageList(this.components);
      // 
      // _imageList
      // 
      this._imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
      this._imageList.ImageSize = new System.Drawing.Size(16, 16);
      this._imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_imageList.ImageStream")));
      this._imageList.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // TreeViewOpmlDocument
      // 
      this.ImageIndex = 0;
      this.ImageList = this._imageList;
      this.SelectedImageIndex = 0;

    }
    #endregion

    #region IRssFeedDataAdaptorOpmlView Members

    /// <summary>
    /// A favorites document is shown like any other OpmlDocument, so the adaptor's call goes
    /// through the public Populate.
    /// </summary>
    void IRssFeedDataAdaptorOpmlView.Populate(OpmlDocumentFavorites document)
    {
      Populate(document);
    }

    /// <summary>
    /// Raised on a double-click of a feed node; RssFeedDataAdaptor subscribes to it in EndInit to
    /// open the feed.
    /// </summary>
    public event OpmlFavoriteItemClickDelegate FavoriteClick;

    #endregion
  }

}
