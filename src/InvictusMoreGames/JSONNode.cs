using System.Collections.Generic;

namespace InvictusMoreGames
{
    /// <summary>
    /// The cross-promotion module's JSON node: a view of a SimpleJSON node, which does the work.
    /// </summary>
    public class JSONNode
    {
        private readonly SimpleJSON.JSONNode node;

        public JSONNode(SimpleJSON.JSONNode node)
        {
            this.node = node;
        }

        /// <summary>
        /// A member missing from an object reads as SimpleJSON's JSONLazyCreator, whose Children is
        /// empty.
        /// </summary>
        public JSONNode this[string aKey]
        {
            get { return new JSONNode(node[aKey]); }
        }

        public IEnumerable<JSONNode> Children
        {
            get
            {
                foreach (SimpleJSON.JSONNode child in node.Children)
                    yield return new JSONNode(child);
            }
        }

        /// <summary>
        /// Compact JSON text.
        /// </summary>
        public override string ToString()
        {
            return node.ToString();
        }
    }
}
