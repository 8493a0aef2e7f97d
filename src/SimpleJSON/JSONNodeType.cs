namespace SimpleJSON
{
    /// <summary>
    /// What a node holds. None is a JSONLazyCreator: a member that does not exist yet.
    /// </summary>
    public enum JSONNodeType
    {
        Array,
        Object,
        String,
        Number,
        Boolean,
        NullValue,
        None
    }
}
