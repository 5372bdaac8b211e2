using System.Windows.Forms;

namespace Talvirel.Windows.Forms
{
  /// <summary>
  /// Summary description for TreeNodeOpmlOutline.
  /// </summary>
  public class TreeNodeOpmlOutline : TreeNode
  {
    private Talvirel.Xml.OpmlOutline _outline;

    #region Constructors
    public TreeNodeOpmlOutline(Talvirel.Xml.OpmlOutline outline, int imageIndex, int selectedImageIndex)
    {
      _outline  = outline;
      if (_outline != null)
        this.Text = _outline.Text;
      ImageIndex         = imageIndex;
      SelectedImageIndex = selectedImageIndex;
    }
    #endregion

    #region Public Properties
    public Talvirel.Xml.OpmlOutline OpmlOutlineItem
    {
      get
      {
        return _outline;
      }
      set
      {
        _outline = value;
      }
    }

    public bool IsFolder
    {
      get
      {
        if (_outline == null)
          return true;

        // A node counts as a folder when it has child outlines or no feed URL. A node with no
        // outline, such as the root or the placeholder, also counts as a folder.
        return _outline.Items.Count > 0 || _outline.XmlUrl == null;
      }
    }
    #endregion

    #region Methods
    public virtual void AddDummyNode()
    {
      // Insert a dummy node (prevents + display) until populate is performed
      // Means we do not have to directly populate all nodes
      // Not perfect, but it can be usefull in some cases.
      TreeNodeOpmlOutline node = new TreeNodeOpmlOutline(null, -1, -1);
      // RemoveDummyNode finds the placeholder by this text, so both places must use the same text.
      node.Text = "@@Dummy@@";
      Nodes.Add (node);
    }

    public virtual void RemoveDummyNode()
    {
      // The placeholder is removed only when it is the sole child, so real children are never
      // removed.
      if (Nodes.Count == 1 && Nodes[0].Text == "@@Dummy@@") 
      {
        // remove dummy node
        Nodes[0].Remove();
      }
    }

    #endregion
  }
}
