// Stand-in for the NativeShare plugin (the system share sheet): nothing is shared here. The files
// added are recorded, and Share logs what it would have handed to the share sheet.
using System.Collections.Generic;
using UnityEngine;

public class NativeShare
{
    private readonly List<string> files = new List<string>();

    public NativeShare AddFile(string filePath)
    {
        files.Add(filePath);
        return this;
    }

    public void Share()
    {
        Debug.Log("NativeShare: not shared (no share sheet here): " + string.Join(", ", files));
    }
}
