namespace InvictusMoreGames
{
    public static class JSON
    {
        /// <summary>
        /// Parses with SimpleJSON; malformed text throws FormatException.
        /// </summary>
        public static JSONNode Parse(string aJSON)
        {
            return new JSONNode(SimpleJSON.JSONNode.Parse(aJSON));
        }
    }
}
