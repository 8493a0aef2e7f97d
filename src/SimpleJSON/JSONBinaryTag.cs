namespace SimpleJSON
{
    /// <summary>
    /// The first byte of each node in SerializeBinary's output.
    /// </summary>
    public enum JSONBinaryTag
    {
        Array = 1,
        Object = 2,
        String = 3,
        Number = 4,
        Boolean = 5,
        Null = 6
    }
}
