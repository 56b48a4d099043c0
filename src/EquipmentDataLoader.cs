/*
 * Helpers for the gear data of add-ons.
 */
using System;
using System.IO;

public class EquipmentDataLoader
{
    /// <summary>
    /// The folder directly under dir whose name is name, ignoring case, or null when there is none.
    /// </summary>
    public static DirectoryInfo CheckNamedDir(DirectoryInfo dir, string name)
    {
        foreach (DirectoryInfo sub in dir.GetDirectories())
        {
            if (string.Equals(sub.Name, name, StringComparison.OrdinalIgnoreCase))
            {
                return sub;
            }
        }
        return null;
    }
}
