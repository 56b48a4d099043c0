/*
 * Finds the add-on folders: every folder under Application.dataPath + "/BaseMods" is one add-on.
 * The list is read once, when the shared instance is first used, and is empty when there is no
 * such folder. Error_Report names the folder where loaders write their error files.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class Add_On
{
    private static Add_On _instance;

    public List<DirectoryInfo> DirList = new List<DirectoryInfo>();

    public static Add_On instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new Add_On();
            }
            return _instance;
        }
    }

    private Add_On()
    {
        string root = Application.dataPath + "/BaseMods";
        if (Directory.Exists(root))
        {
            DirList.AddRange(new DirectoryInfo(root).GetDirectories());
        }
    }

    /// <summary>
    /// Ends with a slash, so a file name can be appended; the folder is made when it is missing.
    /// </summary>
    public static string Error_Report
    {
        get
        {
            string path = Application.dataPath + "/BaseMods/";
            Directory.CreateDirectory(path);
            return path;
        }
    }

    public static Sprite GetPortrait(string src)
    {
        return Resources.Load<Sprite>(src);
    }
}
