/*
 * A concrete tree node that adds no behavior, passing each constructor's arguments unchanged to
 * TreeNodeBase.
 */
namespace Talvirel.Windows.Forms
{
    public class TreeNodeNormal : TreeNodeBase
    {
        public TreeNodeNormal(string text)
            : base(text)
        {
        }

        /// <summary>
        /// Both image indexes go through unchecked here, so their valid range is whatever
        /// TreeNodeBase accepts.
        /// </summary>
        public TreeNodeNormal(string text, int imageIndex, int selectedImageIndex)
            : base(text, imageIndex, selectedImageIndex)
        {
        }

    } // eof class

} // eof namespace
