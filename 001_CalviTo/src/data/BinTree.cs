/*
 * A generic binary tree node with a value and optional left and right children; it counts as a
 * leaf when both children are null.
 */
namespace CalviTo.data
{
    public class BinTree<T>
    {
        public BinTree<T> Left
        {
            get;
            set;
        }

        public BinTree<T> Right
        {
            get;
            set;
        }

        public T Value
        {
            get;
            set;
        }
        
        public bool IsLeaf {
            get
            {
                return Left == null && Right == null;
            }
        }

        
    }
}
